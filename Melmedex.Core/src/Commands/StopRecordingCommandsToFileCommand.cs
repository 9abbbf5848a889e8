/*
 * Registers this command with the kernel's command manager if it is not yet known, then runs it
 * through the context and blocks until it finishes. The command body only stops the context's
 * journal recorder.
 */
using Melmedex.Core.Scripting.Commands;

namespace Melmedex.Core.Commands
{
    /// <summary>Stops writing commands to the journal file and closes it.</summary>
    public static class StopRecordingCommandsToFileCommand
    {
        public const string Name = "Scripting.StopRecordingCommandsToFile";

        public static void InvokeAndWait(IProtectedContext context, string filePath)
        {
            CommandManager commands = CommandHelper.KernelOf(context).CommandManager;
            // Registers only when the name is unknown, so calling this repeatedly never adds the
            // command twice.
            if (commands.GetCommand(Name) == null)
                commands.Register(new CommandSpec(Name, Execute));
            // Wait blocks the caller until the command's task completes.
            context.InvokeAsync(Name, "FilePath", filePath).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            JournalRecorder.For(context).Stop();
            return null;
        }
    }
}
