namespace Melmedex.Utilities
{
    /// <summary>
    /// Logs changes the program makes to the file system.
    /// </summary>
    public static class FileSystemLogger
    {
        public static void LogDeleted(LogLevel level, bool isDirectory, string path)
        {
            LogService.Log(level, "Deleted {0} '{1}'", isDirectory ? "directory" : "file", path);
        }
    }
}
