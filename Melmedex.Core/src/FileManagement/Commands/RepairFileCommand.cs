/*
 * Repoints a registered file at a new path given by the caller and publishes FilesRepaired with
 * the old and new paths. Only the recorded path and entity change; nothing is copied or checked on
 * disk.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Points a registered file that is missing at the file the user found in its place. Publishes FilesRepaired.</summary>
    public static class RepairFileCommand
    {
        public const string Name = "FileManagement.RepairFile";

        public static void InvokeAndWait(IProtectedContext context, DataReference file, string newFilePath)
        {
            context.InvokeAsync(Name, "File", file, "NewFilePath", newFilePath).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            RegisteredFile file = RegisterFileCommand.Find(files, args["File"], null);
            if (file == null)
                throw new DataModel.ProjectSystem.DataEntityNotFoundException(Locale.Message.Format("The file {0} is not registered.", args["File"]));
            // The old path is read before SetFilePath replaces it with the new full path, so the
            // event can carry both.
            string old = file.Path;
            files.SetFilePath(file, args.Get<string>("NewFilePath"));
            RegisterFileCommand.Publish(context, "FilesRepaired", file.Reference, old, file.Path);
            return null;
        }
    }
}
