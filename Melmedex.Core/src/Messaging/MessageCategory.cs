namespace Melmedex.Core.Messaging
{
    /// <summary>What a message is about, beyond its type.</summary>
    public enum MessageCategory
    {
        General,
        DataTransferQuality
    }
}
