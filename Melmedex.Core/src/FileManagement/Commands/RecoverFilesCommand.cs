using Melmedex.Core.Commands;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Recovers the files folder of a project from the backup a session left behind, and removes the backup.</summary>
    public static class RecoverFilesCommand
    {
        public const string Name = "FileManagement.RecoverFiles";

        public static void InvokeAndWait(IProtectedContext context, string projectFilePath)
        {
            context.InvokeAsync(Name, "ProjectFilePath", projectFilePath).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager.RestoreFromBackup(args.Get<string>("ProjectFilePath"), true);
            return null;
        }
    }
}
