namespace Melmedex.Core.DataSpecs
{
    /// <summary>How a property may be used: bit 1 read, bit 2 write, bit 4 written by the user.</summary>
    [System.Flags]
    public enum SpecAccess
    {
        None = 0,
        Read = 1,
        ReadOnly = Read,
        Output = Read,
        ReadWrite = 3,
        Input = ReadWrite,
        Default = ReadWrite,
        UserWritable = 7
    }
}
