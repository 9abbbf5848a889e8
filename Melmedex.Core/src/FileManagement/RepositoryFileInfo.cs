namespace Melmedex.Core.FileManagement
{
    /// <summary>A file kept in a file repository: its server, workspace and path there.</summary>
    public class RepositoryFileInfo
    {
        public RepositoryFileInfo(string server, string workspace, string filePath)
        {
            Server = server;
            Workspace = workspace;
            FilePath = filePath;
        }

        public string Server { get; private set; }
        public string Workspace { get; private set; }
        public string FilePath { get; private set; }
    }
}
