/*
 * Imports a file by looking up the import command named on its file type entity and running it
 * with the same progress monitor and path. When that name is this command itself, the file is
 * taken as a project archive. The archive is unpacked into a fresh temporary folder, and its
 * single project is merged into the open project between a ProjectAboutToReplace and a
 * ProjectReplaced event, both flagged as a merge.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Commands;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Utilities.Archives;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>
    /// Imports a file through the import command of its file type. A project archive's import command is this one:
    /// the archived project is added into the open project.
    /// </summary>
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
            // A null file type and a type without an ImportFileCommandName both end in the
            // user-readable failure below.
            string command = fileType == null ? null : (string)Queries.GetEntityPropertyQuery.InvokeAndWait(context, fileType, "ImportFileCommandName");
            if (command == null)
                throw new UserReadableFailureException(Locale.Message.Format("Files of this type cannot be imported: {0}", args.Get<string>("FilePath")));
            if (command == Name)
                return MergeArchive(context, args);
            // The path is passed under both ArchiveFilePath and FilePath, and the target command's
            // result becomes this command's result.
            return context.InvokeAsync(command, "ProgressMonitor", args["ProgressMonitor"], "ArchiveFilePath", args["FilePath"], "FilePath", args["FilePath"]).Wait();
        }

        /// <summary>Unpacks the archive into a temporary folder and merges the project found there into the open one.</summary>
        private static object MergeArchive(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            string archive = Path.GetFullPath(args.Get<string>("FilePath"));
            // Single throws unless the archive names exactly one project, so an archive with none
            // or several stops the import before anything is unpacked.
            string projectName = UnarchiveCommand.GetProjectNamesFromArchive(archive).Single();
            CommandHelper.Step(args, Locale.Message.Format("Importing archive"));
            // Each call unpacks into its own GUID-named folder under the system temp path, and the
            // finally block removes it even when extraction or the merge throws.
            string unpacked = Path.Combine(Path.GetTempPath(), "Melmedex", Guid.NewGuid().ToString("N"));
            try
            {
                new ZipUnarchiver { ArchiveFile = new FileInfo(archive), DestinationDirectory = new DirectoryInfo(unpacked), Overwrite = true }.Extract();
                PublishMerge(context, "ProjectAboutToReplace");
                ProjectFile.Merge(context.Project, Path.Combine(unpacked, projectName));
                PublishMerge(context, "ProjectReplaced");
            }
            finally
            {
                if (Directory.Exists(unpacked))
                    Directory.Delete(unpacked, true);
            }
            return null;
        }

        private static void PublishMerge(IProtectedContext context, string name)
        {
            var merge = new StandardEvent(name, "Project", "ImportFileCommand");
            // Both events carry Merge set to true, and PublishAndWait means the merge starts only
            // after the first event was published.
            merge.AddData("Merge", true);
            context.EventManager.PublishAndWait(merge);
        }
    }
}
