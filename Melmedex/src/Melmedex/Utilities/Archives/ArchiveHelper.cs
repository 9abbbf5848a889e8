/*
 * Archive puts the given files and directories into a FileSet, picks an archiver from the archive
 * path's extension, sets it up and runs it, then passes each error the archiver recorded to the
 * behavior. Unarchive picks an unarchiver the same way from the archive file's name and extracts
 * into the destination directory. ".zip" is checked first, ignoring case. Any other name must end
 * in one of the tar extensions, or an ArchiveException is thrown before anything is read or
 * written.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// Archives and unarchives with the archiver that the archive file's extension names (.zip, .tar, .tar.gz/.tgz,
    /// .tar.bz2/.tbz2).
    /// </summary>
    public static class ArchiveHelper
    {
        /// <summary>
        /// Archives the files and, whole, the directories (all given as absolute paths) under the base directory.
        /// </summary>
        public static void Archive(IArchiveBehavior behavior, string archivePath, string baseDirectory,
                                   IEnumerable<string> files, IEnumerable<string> directories, bool includeEmptyDirectories)
        {
            // The same includeEmptyDirectories flag goes to the FileSet and to the archiver.
            var fileSet = new FileSet(includeEmptyDirectories);
            fileSet.AddFiles(files);
            fileSet.AddDirectories(directories);
            // The archiver is picked before any property is set, so an unsupported extension fails
            // here with nothing written.
            IArchiver archiver = getArchiver(archivePath);
            archiver.ArchiveFile = new FileInfo(archivePath);
            archiver.BaseDirectory = baseDirectory;
            archiver.Files = fileSet;
            archiver.IncludeEmptyDirectories = includeEmptyDirectories;
            archiver.ErrorBehavior = behavior.ErrorBehavior;
            archiver.Compress(5);
            // Errors reach the behavior only after Compress has returned. If Compress throws, none
            // are reported.
            foreach (var error in archiver.GetErrors())
                behavior.OnFileError(error.Key, error.Value);
        }

        public static void Unarchive(FileInfo archiveFile, DirectoryInfo destinationDirectory, bool overwrite)
        {
            // Only the file name is matched, so the directory part of the path plays no part in
            // the choice.
            IUnarchiver unarchiver = getUnarchiver(archiveFile.Name);
            unarchiver.ArchiveFile = archiveFile;
            unarchiver.DestinationDirectory = destinationDirectory;
            unarchiver.Overwrite = overwrite;
            unarchiver.Extract();
        }

        private static IArchiver getArchiver(string archivePath)
        {
            // A ".zip" name gets ZipArchiver2. Every other name goes through getTarCompression,
            // which throws on an unknown extension.
            return isZip(archivePath) ? new ZipArchiver2() : new TarArchiver(getTarCompression(archivePath));
        }

        private static IUnarchiver getUnarchiver(string archivePath)
        {
            return isZip(archivePath) ? new ZipUnarchiver() : new TarUnarchiver(getTarCompression(archivePath));
        }

        private static bool isZip(string archivePath)
        {
            return archivePath.EndsWith(".zip", System.StringComparison.OrdinalIgnoreCase);
        }

        private static TarCompressionType getTarCompression(string archivePath)
        {
            // Lowercasing makes the checks ignore case. For example, "Backup.TAR.BZ2" gives BZip2,
            // "data.tgz" gives GZip, and "notes.txt" falls through to the exception.
            string name = archivePath.ToLowerInvariant();
            if (name.EndsWith(".tar.gz") || name.EndsWith(".tgz"))
                return TarCompressionType.GZip;
            if (name.EndsWith(".tar.bz2") || name.EndsWith(".tbz2"))
                return TarCompressionType.BZip2;
            if (name.EndsWith(".tar"))
                return TarCompressionType.None;
            throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Unsupported archive type for file '{0}'", archivePath));
        }
    }
}
