namespace Melmedex.Apip.Client
{
    /// <summary>
    /// Where the usage-report settings lie: the global switch file, the region file (which regions may report, and
    /// the server URL) and the user's own choice.
    /// </summary>
    public interface IConfigurationFilesProvider
    {
        string GetGlobalConfigurationFilePath();

        string GetRegionConfigurationFilePath();

        string GetUserConfigurationFilePath();
    }
}
