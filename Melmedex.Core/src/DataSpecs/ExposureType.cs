namespace Melmedex.Core.DataSpecs
{
    /// <summary>How far a member is exposed; anything past Pristine is not shown.</summary>
    public enum ExposureType
    {
        Pristine,
        Hidden
    }
}
