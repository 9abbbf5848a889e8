using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Imports a file through the import command of its file type (a project archive is restored beside it and opened).</summary>
    public static class ImportFileCommand
    {
        public const string Name = "FileManagement.ImportFile";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string filePath, DataReference fileType)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "FilePath", filePath, "FileType", fileType).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            var fileType = args.Get<DataReference>("FileType");
            string command = fileType == null ? null : (string)Queries.GetEntityPropertyQuery.InvokeAndWait(context, fileType, "ImportFileCommandName");
            if (command == null)
                throw new UserReadableFailureException(Locale.Message.Format("Files of this type cannot be imported: {0}", args.Get<string>("FilePath")));
            return context.InvokeAsync(command, "ProgressMonitor", args["ProgressMonitor"], "ArchiveFilePath", args["FilePath"], "FilePath", args["FilePath"]).Wait();
        }
    }
}
