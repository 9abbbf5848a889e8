/*
 * Unregisters a file and, when asked and the file is marked deletable, deletes it from disk. It
 * returns true only when a registered file was removed.
 */
using Melmedex.Core.Commands;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Removes a file from the project (a step that can be undone); the file can be deleted from disk too.</summary>
    public static class UnregisterFileCommand
    {
        public const string Name = "FileManagement.UnregisterFile";

        public static void InvokeAndWait(IProtectedContext context, object file, bool deleteFile, bool ignoreErrors)
        {
            context.InvokeAsync(Name, "File", file, "DeleteFile", deleteFile).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            RegisteredFile file = RegisterFileCommand.Find(files, args.Get<object>("File"), null);
            // An unknown file, or one UnregisterFile no longer finds, returns false and publishes
            // no event.
            if (file == null || !files.UnregisterFile(file.Path))
                return false;
            // When the file is deleted here no undo step is recorded; otherwise undo registers the
            // path again and redo unregisters it, each publishing its event.
            if (args.Get<bool>("DeleteFile") && file.Deletable && System.IO.File.Exists(file.Path))
                System.IO.File.Delete(file.Path);
            else
                CommandHelper.KernelOf(context).CommandManager.RecordUndo(new UndoEntry(Locale.Message.Format("Unregister File"),
                    () => RegisterFileCommand.Publish(context, "FilesRegistered", files.RegisterFile(file.Path, file.FileType, file.Deletable)),
                    () => { files.UnregisterFile(file.Path); RegisterFileCommand.Publish(context, "FilesUnregistered", file); }));
            RegisterFileCommand.Publish(context, "FilesUnregistered", file);
            return true;
        }
    }
}
