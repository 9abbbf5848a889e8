/*
 * Sets the deletable flag of a registered file, which UnregisterFileCommand checks before it
 * deletes a file from disk. An unknown file throws DataEntityNotFoundException.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Marks a registered file as one the project may (or may not) delete from disk.</summary>
    public static class SetFileDeletableCommand
    {
        public const string Name = "FileManagement.SetFileDeletable";

        public static void InvokeAndWait(IProtectedContext context, DataReference file, bool deletable)
        {
            context.InvokeAsync(Name, "File", file, "Deletable", deletable).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            RegisteredFile file = RegisterFileCommand.Find(files, args["File"], null);
            if (file == null)
                throw new DataModel.ProjectSystem.DataEntityNotFoundException(Locale.Message.Format("The file {0} is not registered.", args["File"]));
            // SetFileDeletable also writes the flag to the file's entity and marks the project
            // modified; no event is published and no undo step is recorded.
            files.SetFileDeletable(file, args.Get<bool>("Deletable"));
            return null;
        }
    }
}
