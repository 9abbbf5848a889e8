/*
 * Lazily registers the script command and runs it. The body adds the file to the recently used
 * journal files, then has the scripting engine execute it. JournalRecorder.Replaying() is in
 * effect until its scope is disposed, including when the script throws.
 */
using Melmedex.Core.Scripting;
using Melmedex.Core.Scripting.Commands;

namespace Melmedex.Core.Commands.Standard
{
    /// <summary>Runs a Python script or a recorded journal with the program's scripting engine.</summary>
    public static class RunScriptCommand
    {
        public const string Name = "Scripting.RunScript";

        public static void InvokeAndWait(IProtectedContext context, string filePath)
        {
            CommandManager commands = CommandHelper.KernelOf(context).CommandManager;
            // Registers the command on first use only; an existing spec under this name is kept.
            if (commands.GetCommand(Name) == null)
                commands.Register(new CommandSpec(Name, Execute));
            context.InvokeAsync(Name, "FilePath", filePath).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            // Recorded before the script runs, so a script that fails still appears in the recent
            // files.
            FileManagement.RecentlyUsedFilesManager.AddFile(args.Get<string>("FilePath"), FileManagement.FileTypesContainer.Journal_FileType_Name);
            using (JournalRecorder.Replaying())
                ScriptingEngineFactory.GetScriptingEngine().ExecuteFile(args.Get<string>("FilePath"));
            return null;
        }
    }
}
