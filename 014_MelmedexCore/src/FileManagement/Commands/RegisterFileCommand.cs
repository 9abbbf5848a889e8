using Melmedex.Core.Commands;
using Melmedex.Core.Events;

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
            bool known = files.GetRegisteredFile(path) != null;
            RegisteredFile file = files.RegisterFile(path, type, false);
            if (!known)
            {
                kernel.CommandManager.RecordUndo(new UndoEntry(Locale.Message.Format("Register File"),
                    () => files.UnregisterFile(file.Path), () => files.RegisterFile(file.Path, file.FileType, file.Deletable)));
                Publish(context, "FileRegistered", file);
            }
            return file;
        }

        internal static void Publish(IProtectedContext context, string name, RegisteredFile file)
        {
            var fileEvent = new StandardEvent(name, "File", "FileManager");
            fileEvent.AddData("FilePath", file.Path);
            context.EventManager.PublishAndWait(fileEvent);
        }
    }
}
