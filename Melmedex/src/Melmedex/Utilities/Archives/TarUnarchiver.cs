/*
 * Extracts tar archives into a destination directory and lists their entry names without
 * extracting them; the archive may be plain or wrapped in deflate, gzip or bzip2 compression.
 * Extract first lists the whole archive through ListArchiveContents, which fills the shared
 * _allEntries list and supplies the entry total for progress events, and then opens the archive a
 * second time to extract it. Every listed name is checked against the destination before anything
 * is created or written. Both operations open the file through GetTarArchive, which picks the
 * decompression stream from the compression type.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.IO;
using Melmedex.Utilities;
using System.Globalization;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{    
    /// <summary>
    /// TarUnarchiver is used to extract Tar based archives.
    /// See Also:  TarArchiver
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class TarUnarchiver : IUnarchiver
    {
        FileInfo _tarFile = null;
        DirectoryInfo _toDir = null;
        TarCompressionType _compressionType = TarCompressionType.None;
        /// <summary>
        /// Defaults to true, so existing files are replaced unless a caller clears it before
        /// Extract.
        /// </summary>
        bool _overwrite = true;
        /// <summary>
        /// Counts the entries reported during extraction; Extract resets it to zero so the first
        /// progress event carries entry number 1.
        /// </summary>
        int _entryCurrentCount;
        /// <summary>
        /// Set from a full listing before extraction, so progress events can report a fixed total,
        /// for example entry 3 of 10.
        /// </summary>
        int _totalNumberOfEntries;
        /// <summary>
        /// Names filled by ShowTarContentHandler while listing; each listing starts with a new
        /// list.
        /// </summary>
        List<string> _allEntries = new List<string>();

        ///<summary>
        /// The basic constructor.
        ///</summary>
        [Published(SupportLevel.MelmedexInternal)]
        public TarUnarchiver() : this(TarCompressionType.None) { }
        /// <summary>
        /// Argument Constructor.
        /// </summary>
        /// <param name="compressionType">The CompressionType.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public TarUnarchiver(TarCompressionType compressionType)
        {
            _compressionType = compressionType;
            _overwrite = true;
        }
        /// <summary>
        /// Progress Event handler
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public event UnarchiveProgressHandler OnUnarchiveProgress;
        /// <summary>
        /// Archive Filename to extract.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public FileInfo ArchiveFile
        {
            get { return _tarFile; }
            set { _tarFile = value; }
        }
        /// <summary>
        /// Destination directory for files being uncompressed.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public DirectoryInfo DestinationDirectory
        {
            get { return _toDir; }
            set { _toDir = value; }
        }
        /// <summary>
        /// Whether to overwrite existing files/directory.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public bool Overwrite
        {
            get { return _overwrite; }
            set { _overwrite = value; }
        }

        /// <summary>
        /// Actual extraction logic.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public void Extract()
        {
            bool destinationDirWasCreated = false;
            // This opens and reads the whole archive once and refills _allEntries, which the path
            // check below depends on; a missing or unreadable archive throws here, before the try
            // block, so there is nothing to clean up.
            _totalNumberOfEntries = GetTotalNumberOfEntities();
            _entryCurrentCount = 0;            
            TarArchive tarFile = GetTarArchive();
            try
            {
                tarFile.ProgressMessageEvent += new ProgressMessageHandler(ExtractTarProgressMessageHandler);
                // Every entry is checked before the destination is created or any file is written,
                // so an archive with one escaping entry leaves nothing behind.
                foreach (string entryName in _allEntries)
                {
                    CheckEntryWithinDirectory(DestinationDirectory.FullName, entryName);
                }
                // The flag records that this call created the directory, so the error path deletes
                // only a directory it made and never one that already existed.
                if (!DestinationDirectory.Exists)
                {
                    DestinationDirectory.Create();
                    destinationDirWasCreated = true;
                }
                // in the TarCs - Overwrite is not the way it works.  Instead, you have to 
                // setKeepOldFiles
                tarFile.SetKeepOldFiles(!Overwrite);
                tarFile.ExtractContents(DestinationDirectory.FullName);
                tarFile.Close();
            }
            catch (Exception ex)
            {
                // The archive is set to null after closing so that the finally block skips
                // unsubscribing from an archive that is already closed.
                if (tarFile != null)
                {
                    tarFile.Close();
                    tarFile = null;
                }
                if (destinationDirWasCreated)
                {
                    DestinationDirectory.Delete(true);
                    FileSystemLogger.LogDeleted(LogLevel.DEBUG, true, DestinationDirectory.FullName);
                }
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
                    "Failed to uncompress archive file '{0}' to '{1}'.", ArchiveFile.FullName,
                        DestinationDirectory.FullName), ex);
            }
            finally
            {
                if (tarFile != null)
                {
                    tarFile.ProgressMessageEvent -= new ProgressMessageHandler(ExtractTarProgressMessageHandler);
                }
            }
        }

        /// <summary>
        /// Throws if an entry name would resolve outside the destination; a rooted name has its
        /// root stripped first. For example, with destination C:\out, the entry "../x.txt" resolves
        /// to C:\x.txt and is rejected, while "/etc/passwd" becomes etc\passwd under C:\out and
        /// passes.
        /// </summary>
        private static void CheckEntryWithinDirectory(string destinationDir, string entryName)
        {
            string name = entryName;
            if (Path.IsPathRooted(name))
            {
                name = name.Substring(Path.GetPathRoot(name).Length);
            }
            // Tar names use '/', so they are converted to the local separator before the path is
            // combined and resolved.
            name = name.Replace('/', Path.DirectorySeparatorChar);
            // A trailing separator is added to the root so that a sibling such as C:\outside does
            // not pass the prefix test for C:\out.
            string root = Path.GetFullPath(destinationDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(root, name));
            // The second test accepts an entry that resolves to the destination itself, such as
            // ".", whose full path is C:\out and matches the root only after a separator is
            // appended; both tests ignore case.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) &&
                !String.Equals(fullPath + Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
                    "Archive entry '{0}' is outside of the destination directory '{1}'.", entryName, destinationDir));
            }
        }

        /// <summary>
        /// Throws ArchiveException if the file is missing or the stream cannot be opened; with no
        /// compression type the raw file stream is passed straight to the tar reader.
        /// </summary>
        private TarArchive GetTarArchive()
        {
            Stream inStream = null;
            if (!ArchiveFile.Exists)
            {
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
                    "Archive file '{0}' does not exist.", ArchiveFile.FullName));
            }
            try
            {
                inStream = File.OpenRead(ArchiveFile.FullName);
                switch (_compressionType)
                {
                    case TarCompressionType.Compress:
                        inStream = new InflaterInputStream(inStream);
                        break;
                    case TarCompressionType.GZip:
                        inStream = new GZipInputStream(inStream);
                        break;
                    case TarCompressionType.BZip2:
                        inStream = new BZip2InputStream(inStream);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Closing the stream here releases the file when wrapping it in a decompression
                // stream fails.
                if (inStream != null)
                {
                    inStream.Close();
                }
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
                    "Failed to get tar archive from '{0}'.", ArchiveFile.FullName), ex);
            }
            return TarArchive.CreateInputTarArchive(inStream, 20);
        }
        /// <summary>
        /// Returns a list of all of the entries in the compressed file (without uncompressing
        /// the files.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public System.Collections.ObjectModel.ReadOnlyCollection<string> ListArchiveContents()
        {
            TarArchive tarFile = GetTarArchive();
            // A fresh list for each call means repeated listings do not accumulate names, and the
            // collection returned by an earlier call is not changed by a later one.
            _allEntries = new List<string>();
            tarFile.ProgressMessageEvent += new ProgressMessageHandler(ShowTarContentHandler);
            try
            {
                tarFile.ListContents();
            }
            catch (Exception ex)
            {
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
                "Problem reading zip archive file '{0}', it may not be a valid file.",
                ArchiveFile.FullName), ex);
            }
            finally
            {
                // Removing a new delegate works because delegates with the same target and method
                // compare as equal.
                tarFile.ProgressMessageEvent -= new ProgressMessageHandler(ShowTarContentHandler);
                tarFile.Close();
                tarFile = null;
            }
            return ListOperations.GetReadOnlyCollection(_allEntries);
        }
        /// <summary>
        /// Runs a full listing, so Extract reads the archive twice: once to count entries and check
        /// their names, and once to extract them.
        /// </summary>
        private int GetTotalNumberOfEntities()
        {
            return ListArchiveContents().Count;
        }

        private void ShowTarContentHandler(TarArchive archive, TarEntry entry, string message)
        {
            _allEntries.Add(entry.Name);

        }
        private void ExtractTarProgressMessageHandler(TarArchive archive, TarEntry entry, string message)
        {
            if (OnUnarchiveProgress != null)
            {
                // The entry number is incremented before it is reported, so numbering starts at 1
                // and can reach _totalNumberOfEntries.
                UnarchiveProgressEventArgs arg = new UnarchiveProgressEventArgs()
                {
                    TotalEntries = _totalNumberOfEntries,
                    EntryNumber = ++_entryCurrentCount,
                    EntryPath = entry.Name,
                    EntryIsDirectory = entry.IsDirectory
                };
                OnUnarchiveProgress(this, arg);
            }
        }
    }
}
