namespace Melmedex.Core.Messaging
{
    /// <summary>A message for the user: its text, details, type and where it shows.</summary>
    public interface IMessage
    {
        string Message { get; }
        string Details { get; }
        MessageType MessageType { get; }
        MessageType MessageVisibility { get; }
        string Source { get; }
    }
}
