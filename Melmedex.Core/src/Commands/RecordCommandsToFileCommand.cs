/*
 * Lazily registers the journal-recording command and runs it. The body takes the recorder
 * JournalRecorder keeps for the context and starts it writing to the "FilePath" argument.
 */
using Melmedex.Core.Scripting.Commands;

namespace Melmedex.Core.Commands
{
    /// <summary>Starts writing every command the user runs to a journal file, which runs back as a script.</summary>
    public static class RecordCommandsToFileCommand
    {
        public const string Name = "Scripting.RecordCommandsToFile";

        public static void InvokeAndWait(IProtectedContext context, string filePath)
        {
            // Registers the command on first use, so it is available in any context without setup.
            Register(context);
            // Wait throws a CommandFailedException if starting the recorder failed.
            context.InvokeAsync(Name, "FilePath", filePath).Wait();
        }

        internal static void Register(IQueryContext context)
        {
            CommandManager commands = CommandHelper.KernelOf(context).CommandManager;
            // A spec already registered under this name is kept, not replaced.
            if (commands.GetCommand(Name) == null)
                commands.Register(new CommandSpec(Name, Execute));
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            JournalRecorder.For(context).Start(args.Get<string>("FilePath"));
            return null;
        }
    }
}
