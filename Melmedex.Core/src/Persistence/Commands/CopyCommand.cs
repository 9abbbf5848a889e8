using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Copies a saved project (its file and files folder) to a new file; the open project stays as it is.</summary>
    public static class CopyCommand
    {
        public const string Name = "Persistence.Copy";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string sourceFilePath, string targetFilePath,
            bool overwrite, bool includeUserFiles, bool includeResultFiles)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "Source", sourceFilePath, "Target", targetFilePath,
                "Overwrite", overwrite, "IncludeUserFiles", includeUserFiles, "IncludeResultFiles", includeResultFiles).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            string source = args.Get<string>("Source");
            string target = Path.GetFullPath(args.Get<string>("Target"));
            if (File.Exists(target) && !args.Get<bool>("Overwrite"))
                throw new PersistenceException(Locale.Message.Format("The file \"{0}\" already exists.", target), null);
            CommandHelper.Step(args, Locale.Message.Format("Copying project"));
            File.Copy(source, target, true);
            string targetFiles = FileManager.GetProjectFilesDirectory(target);
            if (Directory.Exists(targetFiles))
                Directory.Delete(targetFiles, true);
            ProjectFile.CopyDirectory(FileManager.GetProjectFilesDirectory(source), targetFiles);
            if (!args.Get<bool>("IncludeUserFiles") && Directory.Exists(Path.Combine(targetFiles, FileManager.UserFilesDirectoryName)))
                Directory.Delete(Path.Combine(targetFiles, FileManager.UserFilesDirectoryName), true);
            return null;
        }
    }
}
