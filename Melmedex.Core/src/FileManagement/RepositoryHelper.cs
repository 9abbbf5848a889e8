namespace Melmedex.Core.FileManagement
{
    /// <summary>Turns a repository file into the location a repository browser starts at or returns ("server|workspace|path"), and back.</summary>
    public static class RepositoryHelper
    {
        public static string CreateInitialBrowserLocation(RepositoryFileInfo repositoryFile)
        {
            return repositoryFile.Server + "|" + repositoryFile.Workspace + "|" + repositoryFile.FilePath;
        }

        public static RepositoryFileInfo GetBrowserSelection(string location)
        {
            string[] parts = location.Split(new[] { '|' }, 3);
            return parts.Length == 3 ? new RepositoryFileInfo(parts[0], parts[1], parts[2]) : null;
        }
    }
}
