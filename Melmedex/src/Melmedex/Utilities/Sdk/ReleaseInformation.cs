namespace Melmedex.Utilities.Sdk
{
    /// <summary>
    /// Information about the release that is running, read once by <see cref="ApplicationConfiguration"/>.
    /// </summary>
    public class ReleaseInformation
    {
    }
}
