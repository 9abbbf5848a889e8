using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>
    /// Makes a file fetched from the file repository a local file of the project: copied into the
    /// user files folder and no longer marked as a repository file. Publishes FilesRepaired.
    /// </summary>
    public static class ConvertRepositoryFileToLocalFileCommand
    {
        public const string Name = "FileManagement.ConvertRepositoryFileToLocalFile";

        public static void InvokeAndWait(IProtectedContext context, DataReference file)
        {
            context.InvokeAsync(Name, "File", file).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            RegisteredFile file = RegisterFileCommand.Find(files, args["File"], null);
            if (file == null)
                throw new DataModel.ProjectSystem.DataEntityNotFoundException(Locale.Message.Format("The file {0} is not registered.", args["File"]));
            string old = file.Path;
            string local = Path.Combine(files.GetUserFilesDirectoryPath(), Path.GetFileName(old));
            if (local != old)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.Copy(old, local, true);
                files.SetFilePath(file, local);
            }
            context.Project.DataModel.SetProperty(file.Reference, "IsRepositoryFile", false, false);
            RegisterFileCommand.Publish(context, "FilesRepaired", file.Reference, old, file.Path);
            return null;
        }
    }
}
