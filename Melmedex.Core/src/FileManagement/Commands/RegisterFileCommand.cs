/*
 * Registers a file with the project as an undoable command. It also holds the helpers the other
 * file commands share: Find, which resolves the file an argument names, and Publish, which sends a
 * FileEvent on the file topic and waits for it.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Registers a file with the project (a step that can be undone).</summary>
    public static class RegisterFileCommand
    {
        public const string Name = "FileManagement.RegisterFile";

        public static RegisteredFile InvokeAndWait(IProtectedContext context, string filePath, string fileType, object system)
        {
            return (RegisteredFile)context.InvokeAsync(Name, "FilePath", filePath, "FileType", fileType).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            Kernel kernel = CommandHelper.KernelOf(context);
            FileManager files = context.Project.FileManager;
            string path = args.Get<string>("FilePath");
            string type = args.Get<string>("FileType");
            // Whether the path was registered before is checked first, because registering a known
            // path returns the existing entry, and then no undo step is recorded and no event is
            // published.
            bool known = files.GetRegisteredFile(path) != null;
            RegisteredFile file = files.RegisterFile(path, type, false);
            if (!known)
            {
                // Undo unregisters the file and publishes FilesUnregistered; redo registers the
                // same path, type and deletable flag again, which creates a new entity, and
                // publishes FilesRegistered.
                kernel.CommandManager.RecordUndo(new UndoEntry(Locale.Message.Format("Register File"),
                    () => { files.UnregisterFile(file.Path); Publish(context, "FilesUnregistered", file); },
                    () => Publish(context, "FilesRegistered", files.RegisterFile(file.Path, file.FileType, file.Deletable))));
                Publish(context, "FilesRegistered", file);
            }
            return file;
        }

        /// <summary>The registered file given as a RegisteredFile, its entity or its path; or the one at the path.</summary>
        internal static RegisteredFile Find(FileManager files, object file, string path)
        {
            if (file is RegisteredFile)
                return (RegisteredFile)file;
            if (file is DataReference)
                return files.GetRegisteredFile((DataReference)file);
            // A string passed as the file itself wins over the path argument; an empty or null
            // path yields null instead of a lookup.
            string p = file as string ?? path;
            return string.IsNullOrEmpty(p) ? null : files.GetRegisteredFile(p);
        }

        internal static void Publish(IProtectedContext context, string name, RegisteredFile file)
        {
            Publish(context, name, file.Reference, file.Path, null);
        }

        internal static void Publish(IProtectedContext context, string name, DataReference file, string path, string secondPath)
        {
            context.EventManager.PublishAndWait(new FileEvent(name, "FileManager", new[] { file }, new[] { path },
                secondPath == null ? null : new[] { secondPath }));
        }
    }
}
