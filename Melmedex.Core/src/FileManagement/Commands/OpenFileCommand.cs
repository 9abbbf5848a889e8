/*
 * Opens a file with the application the operating system associates with it, through shell
 * execute, and can block until that application exits. The file is taken from its registration or,
 * failing that, from the FilePath argument.
 */
using System.Diagnostics;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Opens a file (given by its entity, or by path) in the application the system has for it.</summary>
    public static class OpenFileCommand
    {
        public const string Name = "FileManagement.OpenFile";

        public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataReference file, string filePath, bool waitForExit)
        {
            return context.InvokeAsync(Name, "File", file, "FilePath", filePath, "WaitForExit", waitForExit);
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            RegisteredFile file = RegisterFileCommand.Find(context.Project.FileManager, args.Get<DataReference>("File"), args.Get<string>("FilePath"));
            string path = file != null ? file.Path : args.Get<string>("FilePath");
            // Process.Start can return null when the shell reuses an existing process, and then
            // there is nothing to wait for; the handle is disposed either way.
            using (Process process = Process.Start(new ProcessStartInfo(path) { UseShellExecute = true }))
                if (process != null && args.Get<bool>("WaitForExit"))
                    process.WaitForExit();
            return null;
        }
    }
}
