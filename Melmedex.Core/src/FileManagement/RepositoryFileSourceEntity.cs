namespace Melmedex.Core.FileManagement
{
    /// <summary>Files that come from a file repository.</summary>
    public static class RepositoryFileSourceEntity
    {
        /// <summary>The name the repository browser is registered under.</summary>
        public const string RepositoryRegistrationName = "FileRepository";
    }
}
