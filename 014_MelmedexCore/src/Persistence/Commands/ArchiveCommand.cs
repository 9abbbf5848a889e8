using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Utilities;
using Melmedex.Utilities.Archives;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Packs the saved project (its file and files folder) into a zip archive.</summary>
    public static class ArchiveCommand
    {
        public const string Name = "Persistence.Archive";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string archiveFilePath,
            bool includeUserFiles, bool includeResultFiles, bool includeExternalFiles, bool overwriteProject)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "ArchiveFilePath", archiveFilePath,
                "IncludeUserFiles", includeUserFiles, "IncludeResultFiles", includeResultFiles,
                "IncludeExternalFiles", includeExternalFiles).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            string projectFile = files.GetProjectFilePath();
            if (projectFile == null)
                throw new PersistenceException(Locale.Message.Format("Save the project before archiving it."), null);
            CommandHelper.Step(args, Locale.Message.Format("Archiving project"));
            var fileSet = new FileSet(true);
            fileSet.AddFile(projectFile);
            string filesDirectory = files.GetProjectFilesDirectoryPath();
            if (Directory.Exists(filesDirectory))
            {
                fileSet.AddDirectory(filesDirectory);
                string userFiles = files.GetUserFilesDirectoryPath();
                if (!args.Get<bool>("IncludeUserFiles") && Directory.Exists(userFiles))
                    fileSet.RemoveDirectory(userFiles);
            }
            string archive = Path.GetFullPath(args.Get<string>("ArchiveFilePath"));
            if (File.Exists(archive))
                File.Delete(archive);
            var archiver = new ZipArchiver2
            {
                ArchiveFile = new FileInfo(archive),
                BaseDirectory = Path.GetDirectoryName(projectFile),
                Files = fileSet,
                IncludeEmptyDirectories = true
            };
            archiver.Compress(6);
            return null;
        }
    }
}
