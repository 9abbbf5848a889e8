namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// How an archiver handles an error of the underlying library: stop at the first, or record it and go on.
    /// </summary>
    public enum ArchiveErrorBehavior : int
    {
        Stop = 0,
        Continue = 1
    }
}
