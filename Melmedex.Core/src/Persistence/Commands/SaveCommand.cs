using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Core.Project;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>
    /// Saves the open project: to its own file (no path given) or to the file named, which it then
    /// lives in; its files folder goes along.
    /// </summary>
    public static class SaveCommand
    {
        public const string Name = "Persistence.Save";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string filePath, bool overwrite)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "FilePath", filePath, "Overwrite", overwrite).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            ProjectModel project = context.Project;
            FileManager files = project.FileManager;
            string filePath = args.Get<string>("FilePath") ?? files.GetProjectFilePath();
            if (filePath == null)
                throw new PersistenceException(Locale.Message.Format("The project has no file yet; give one to save it to."), null);
            filePath = Path.GetFullPath(filePath);
            string oldFilePath = files.GetProjectFilePath();
            bool sameFile = filePath == oldFilePath;
            if (!sameFile && File.Exists(filePath) && !args.Get<bool>("Overwrite"))
                throw new PersistenceException(Locale.Message.Format("The file \"{0}\" already exists.", filePath), null);
            CommandHelper.Step(args, Locale.Message.Format("Saving project"));
            context.EventManager.PublishAndWait(new Events.StandardEvent("ProjectAboutToSave", "Project", filePath));
            try
            {
                string directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                if (!sameFile)
                {
                    string target = FileManager.GetProjectFilesDirectory(filePath);
                    if (Directory.Exists(target))
                        Directory.Delete(target, true);
                    ProjectFile.CopyDirectory(files.GetProjectFilesDirectoryPath(), target);
                    Directory.CreateDirectory(target);
                    files.SetProjectFilePath(filePath);
                }
                ProjectFile.Write(project, filePath);
                project.MarkSaved();
                if (oldFilePath != null && !sameFile)
                    FileManager.RemoveProjectBackupDirectory(oldFilePath);
                files.RefreshBackup();
                RecentlyUsedFilesManager.AddFile(filePath, FileTypesContainer.Project_FileType_Name);
            }
            catch
            {
                // The views that the "about to" event blocked are let go again.
                context.EventManager.PublishAndWait(new Events.StandardEvent("ProjectOperationFailed", "Project", filePath));
                throw;
            }
            context.EventManager.PublishAndWait(new Events.StandardEvent("ProjectSaved", "Project", filePath));
            return null;
        }
    }
}
