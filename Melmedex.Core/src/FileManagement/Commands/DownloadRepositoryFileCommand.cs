using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>
    /// Fetches a file from the file repository into the project's user files (a folder per server and
    /// workspace), registers it, and puts it at the top of the recently used files.
    /// </summary>
    public static class DownloadRepositoryFileCommand
    {
        public const string Name = "FileManagement.DownloadRepositoryFile";

        public static DataReference InvokeAndWait(IProtectedContext context, RepositoryFileInfo repositoryFile)
        {
            return (DataReference)context.InvokeAsync(Name, "RepositoryFile", repositoryFile).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            var repositoryFile = args.Get<RepositoryFileInfo>("RepositoryFile");
            FileManager files = context.Project.FileManager;
            string directory = Path.Combine(Path.Combine(files.GetUserFilesDirectoryPath(), repositoryFile.Server), repositoryFile.Workspace);
            string path = global::FileRepository.RepositoryServer.Fetch(repositoryFile.Server, repositoryFile.Workspace, repositoryFile.FilePath, directory);
            RegisteredFile file = RegisterFileCommand.InvokeAndWait(context, path, null, null);
            context.Project.DataModel.SetProperty(file.Reference, "IsRepositoryFile", true, false);
            DataReference type = FileTypesContainer.GetFileTypesByExtension(Path.GetExtension(path)).FirstOrDefault();
            RecentlyUsedFilesManager.AddRepositoryFile(path, type == null ? null : type.BaseName, repositoryFile);
            return file.Reference;
        }
    }
}
