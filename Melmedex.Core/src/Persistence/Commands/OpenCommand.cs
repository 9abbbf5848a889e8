using Melmedex.Core.Commands;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Opens the project saved in a file in place of the open one.</summary>
    public static class OpenCommand
    {
        public const string Name = "Persistence.Open";

        public static void InvokeAndWait(IProtectedContext context, string filePath)
        {
            InvokeAndWait(context, null, filePath);
        }

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string filePath)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "FilePath", filePath).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            Kernel kernel = CommandHelper.KernelOf(context);
            CommandHelper.Step(args, Locale.Message.Format("Opening project"));
            kernel.ReplaceProject(ProjectFile.Read(kernel, args.Get<string>("FilePath")));
            kernel.Project.FileManager.RefreshBackup();
            FileManagement.RecentlyUsedFilesManager.AddFile(kernel.Project.FileManager.GetProjectFilePath(), FileManagement.FileTypesContainer.Project_FileType_Name);
            return null;
        }
    }
}
