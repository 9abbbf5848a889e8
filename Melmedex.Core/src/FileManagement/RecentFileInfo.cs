namespace Melmedex.Core.FileManagement
{
    /// <summary>An entry of the recently used files: path, file type and, for a repository file, where it is kept.</summary>
    public class RecentFileInfo
    {
        public RecentFileInfo(string path, string type, RepositoryFileInfo repositoryFile)
        {
            Path = path;
            Type = type;
            RepositoryFile = repositoryFile;
        }

        public string Path { get; private set; }
        public string Type { get; private set; }
        public RepositoryFileInfo RepositoryFile { get; private set; }
    }
}
