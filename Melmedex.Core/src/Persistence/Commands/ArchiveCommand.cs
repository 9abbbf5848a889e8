using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Utilities;
using Melmedex.Utilities.Archives;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Packs the saved project (its file and files folder) into a zip archive, or a gzip tar for a .tar.gz.</summary>
    public static class ArchiveCommand
    {
        public const string Name = "Persistence.Archive";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string archiveFilePath,
            bool includeUserFiles, bool includeResultFiles, bool includeExternalFiles, bool overwriteProject)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "ArchiveFilePath", archiveFilePath,
                "IncludeUserFiles", includeUserFiles, "IncludeResultFiles", includeResultFiles,
                "IncludeExternalFiles", includeExternalFiles).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            string projectFile = files.GetProjectFilePath();
            // A project that has never been saved has no file to archive.
            if (projectFile == null)
                throw new PersistenceException(Locale.Message.Format("Save the project before archiving it."), null);
            CommandHelper.Step(args, Locale.Message.Format("Archiving project"));
            // A unique folder under the temp path, deleted in the finally block whether archiving
            // succeeds or fails.
            string staging = Path.Combine(Path.GetTempPath(), "Melmedex", Guid.NewGuid().ToString("N"));
            try
            {
                // With the external files, a copy of the project that holds them is archived in its place.
                var external = new List<string>();
                if (args.Get<bool>("IncludeExternalFiles"))
                    external = ProjectFile.CopyWithExternalFiles(projectFile, projectFile = Path.Combine(staging, Path.GetFileName(projectFile)));
                var fileSet = new FileSet(true);
                fileSet.AddFile(projectFile);
                string filesDirectory = FileManager.GetProjectFilesDirectory(projectFile);
                if (Directory.Exists(filesDirectory))
                {
                    fileSet.AddDirectory(filesDirectory);
                    string userFiles = FileManager.GetUserFilesDirectory(projectFile);
                    // User files are left out only when the files folder exists and holds them.
                    if (!args.Get<bool>("IncludeUserFiles") && Directory.Exists(userFiles))
                        fileSet.RemoveDirectory(userFiles);
                }
                fileSet.AddFiles(external);
                string archive = Path.GetFullPath(args.Get<string>("ArchiveFilePath"));
                // Any existing archive is removed before a new one is written.
                if (File.Exists(archive))
                    File.Delete(archive);
                // Only a name ending in ".tar.gz" (any letter case) gets a gzip tar. Every other
                // name, ".tgz" included, gets a zip.
                IArchiver archiver = archive.EndsWith(".tar.gz", StringComparison.OrdinalIgnoreCase) ? (IArchiver)new TarArchiver(TarCompressionType.GZip) : new ZipArchiver2();
                archiver.ArchiveFile = new FileInfo(archive);
                // Entry paths are relative to the folder of the project file.
                archiver.BaseDirectory = Path.GetDirectoryName(projectFile);
                archiver.Files = fileSet;
                archiver.IncludeEmptyDirectories = true;
                archiver.Compress(6);
            }
            finally
            {
                if (Directory.Exists(staging))
                    Directory.Delete(staging, true);
            }
            return null;
        }
    }
}
