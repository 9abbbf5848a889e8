using System;
using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Utilities.Archives;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>
    /// Restores an archived project: unpacks it as the given project file (or, without one, beside
    /// the archive) and opens it.
    /// </summary>
    public static class UnarchiveCommand
    {
        public const string Name = "Persistence.Unarchive";

        public static void InvokeAndWait(IProtectedContext context, IProgressMonitor monitor, string archiveFilePath,
            string targetProjectPath, bool overwrite)
        {
            context.InvokeAsync(Name, "ProgressMonitor", monitor, "ArchiveFilePath", archiveFilePath,
                "TargetProjectPath", targetProjectPath, "Overwrite", overwrite).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            string archive = Path.GetFullPath(args.Get<string>("ArchiveFilePath"));
            string projectName = GetProjectNamesFromArchive(archive).Single();
            string target = args.Get<string>("TargetProjectPath");
            target = Path.GetFullPath(string.IsNullOrEmpty(target) ? Path.Combine(Path.GetDirectoryName(archive), projectName) : target);
            if (File.Exists(target) && !args.Get<bool>("Overwrite"))
                throw new PersistenceException(Locale.Message.Format("The file \"{0}\" already exists.", target), null);
            CommandHelper.Step(args, Locale.Message.Format("Restoring archive"));
            string unpacked = Path.Combine(Path.GetTempPath(), "Melmedex", Guid.NewGuid().ToString("N"));
            try
            {
                IUnarchiver unarchiver = GetUnarchiver(archive);
                unarchiver.DestinationDirectory = new DirectoryInfo(unpacked);
                unarchiver.Overwrite = true;
                unarchiver.Extract();
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(unpacked, projectName), target, true);
                string targetFiles = FileManager.GetProjectFilesDirectory(target);
                if (Directory.Exists(targetFiles))
                    Directory.Delete(targetFiles, true);
                ProjectFile.CopyDirectory(FileManager.GetProjectFilesDirectory(Path.Combine(unpacked, projectName)), targetFiles);
            }
            finally
            {
                if (Directory.Exists(unpacked))
                    Directory.Delete(unpacked, true);
            }
            Kernel kernel = CommandHelper.KernelOf(context);
            kernel.ReplaceProject(ProjectFile.Read(kernel, target));
            kernel.Project.FileManager.ProjectArchiveFilePath = archive;
            kernel.Project.FileManager.RefreshBackup();
            return null;
        }

        internal static string[] GetProjectNamesFromArchive(string archive)
        {
            return GetUnarchiver(archive).ListArchiveContents()
                .Where(e => e.IndexOfAny(new[] { '/', '\\' }) < 0 && e.EndsWith(FileTypesContainer.Project_FileType_Extension, StringComparison.OrdinalIgnoreCase))
                .ToArray();
        }

        /// <summary>The unarchiver of the archive: a gzip tar for a .tar.gz, a zip otherwise.</summary>
        private static IUnarchiver GetUnarchiver(string archive)
        {
            IUnarchiver unarchiver = archive.EndsWith(".tar.gz", StringComparison.OrdinalIgnoreCase) ? (IUnarchiver)new TarUnarchiver(TarCompressionType.GZip) : new ZipUnarchiver();
            unarchiver.ArchiveFile = new FileInfo(archive);
            return unarchiver;
        }
    }
}
