using Melmedex.Core.Commands;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Puts the files folder of the saved project back as it was last saved (unless the user chose to keep it for the next session).</summary>
    public static class RevertFilesCommand
    {
        public const string Name = "FileManagement.RevertFiles";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            if (files.AbortRevertProjectFiles || files.IsProjectLocationTemporary)
                return null;
            CommandHelper.Step(args, Locale.Message.Format("Reverting project files"));
            FileManager.RestoreFromBackup(files.GetProjectFilePath(), false);
            return null;
        }
    }
}
