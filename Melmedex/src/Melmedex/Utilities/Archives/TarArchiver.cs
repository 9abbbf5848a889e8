using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.BZip2;
using System.IO;
using System.Globalization;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    // This enum is shared between zip and tar.  Note that not all methods actually support all
    //    methods of compression
    /// <summary>
    /// Compression Modes for tar files
    /// </summary>
    public enum TarCompressionType
    {
#pragma warning disable 1591
        /// <summary>
        /// None leaves the stream uncompressed; Compress maps to a raw deflate stream with
        /// SharpZipLib's deflater streams, not to Unix compress.
        /// </summary>
        None,
        Compress,
        GZip,
        BZip2
#pragma warning restore 1591
    }

    /// <summary>
    /// Allows the creation of tar archives.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class TarArchiver : IArchiver
    {
        /// <summary>
        /// The archive path is only read by Compress, which writes to this path with "_tmp"
        /// appended and then moves the result over the real path.
        /// </summary>
        FileInfo _tarFile = null;
        FileSet _filesToAdd = new FileSet(false);        
        bool _includeEmptyDirs = false;
        TarCompressionType _compressionType = TarCompressionType.None;
        string _userName;
        string _groupName;
        int _uid;
        int _gid;
        string _baseDirectory;
        ArchiveErrorBehavior _errorBehavior;
        /// <summary>
        /// Directory entry names already written, so one directory entry is written only once
        /// however many files share it.
        /// </summary>
        Set<string> _addedDirs = new Set<string>();
        /// <summary>
        /// Per-file failures kept when ErrorBehavior is Continue; keyed by path, so a second
        /// failure on the same path makes Add throw.
        /// </summary>
        Dictionary<string, Exception> _fileErrors = new Dictionary<string, Exception>();
        ///<summary>
        /// The basic constructor.
        ///</summary>
        [Published(SupportLevel.MelmedexInternal)]
        public TarArchiver() : this(TarCompressionType.None) { }

        /// <summary>
        /// Constructor with compression argument.
        /// </summary>
        /// <param name="compressionType">The Compression Type</param>
        [Published(SupportLevel.MelmedexInternal)]
        public TarArchiver(TarCompressionType compressionType)
        {
            // Reset sets owner info, error behavior and the empty-directory flag to defaults;
            // compression type is set after it because Reset does not touch it.
            Reset();
            _compressionType = compressionType;
            
        }
        /// <summary>
        /// OnArchiveProgress event is triggered when the archive object want (at any time)
        /// to inform the subscribers about its progress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public event ArchiveProgressHandler OnArchiveProgress;

        /// <summary>
        /// Archive File to create.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public FileInfo ArchiveFile
        {
            get { return _tarFile; }
            set { _tarFile = value; }
        }
        /// <summary>
        /// When True, empty directories are added to the archive
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public bool IncludeEmptyDirectories
        {
            get { return _includeEmptyDirs; }
            set { _includeEmptyDirs = value; }
        }
        /// <summary>
        /// Directory relative to which all paths in the archive should be recorded.
        /// For example, if files C:\data\file1.txt and C:\data\subdir\file2.txt are
        /// added to a tar archive with a base directory of C:\data, the the tar archive
        /// will contain "file1.txt" and "subdir/file2.txt".
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public string BaseDirectory
        {
            get { return _baseDirectory; }
            set { _baseDirectory = value; }
        }
        /// <summary>
        /// The ComressionType
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public TarCompressionType CompressionType
        {
            get { return _compressionType; }
            set { _compressionType = value; }
        }

        /// <summary>
        /// User Name
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public string UserName
        {
            get { return _userName; }
            set { _userName = value;}
        }

        ///<summary>
        /// User ID
        ///</summary>
        [Published(SupportLevel.MelmedexInternal)]
        public int UserID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        ///<summary>
        /// Group Name
        ///</summary>
        [Published(SupportLevel.MelmedexInternal)]
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        ///<summary>
        /// Group ID
        ///</summary>
        [Published(SupportLevel.MelmedexInternal)]
        public int GroupID
        {
            get { return _gid; }
            set { _gid = value; }
        }
        /// <summary>
        /// FileSet to compress
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public FileSet Files
        {
            get { return _filesToAdd; }
            set { _filesToAdd = value; }
        }
        /// <summary>
        /// ErrorBehavior determines how compression continues after an error occurs.  See also
        /// GetErrors.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public ArchiveErrorBehavior ErrorBehavior
        {
            get { return _errorBehavior; }
            set { _errorBehavior = value; }
        }
        ///<summary>
        /// GetErrors returns a list of Exceptions and the corresponding files that caused those
        /// exceptions.  This method uses a ReadOnlyDictionary: the behavior is expected to be much
        /// the same as a regular Dictionary<string, Exception>, but it cannot be modified through
        /// the ReadOnlyDictionary interface.  A ReadOnlyDictionary is returned instead of a
        /// normal Dictionary because we are expecting a list of errors to be infrequent relative
        /// to the number of files that are copied.  This function is expected to be `zeroed' when
        /// called - i.e. subsequent calls to GetErrors() will not return the same exceptions).
        /// 
        /// Some Examples of why an Error may occur include:
        /// 1) Files based on the given FileSet may be created separately or removed - these files
        ///    should not be included as an exception, as the exception is expected behavior, not
        ///    as an error.  If a file in the FileSet does not exist this is considered to be an
        ///    error (without exception).
        /// 2) Due to file permissions, some files may not be included in the tar file, resulting
        ///    in an Exception.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public ReadOnlyDictionary<string, System.Exception> GetErrors()
        {
            // Hands over the collected dictionary and starts a fresh one, so each error is
            // returned by only one call; with no errors a new empty dictionary is wrapped.
            Dictionary<string, Exception> errors = new Dictionary<string, Exception>();
            if (_fileErrors.Count > 0)
            {
                errors = _fileErrors;
                _fileErrors = new Dictionary<string, Exception>();
            }
            return new ReadOnlyDictionary<string, Exception>(errors);
        }
        ///<summary>
        /// Actual Compression Code
        ///  compressionLevel is a compression level number between 0-9
        ///  0 is no compression and 9 is highest (greatest reduction in size, but slowest).
        ///
        /// Typical possible compressionLevel options
        ///    0  => none
        ///    3  => fast computing
        ///    5  => regular computing
        ///    9  => very slow and good compression
        ///</summary>
        ///<param name="compressionLevel"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void Compress(int compressionLevel)
        {            
            TarArchive tarArchive             = null;
            Stream outStream            = null;
            // Errors left from an earlier run that GetErrors never collected are dropped here.
            _fileErrors.Clear();
            // Writing goes to a sibling file with "_tmp" appended, so a failed run never leaves a
            // partial archive at ArchiveFile; it is moved into place only after the tar is closed.
            FileInfo tempArchiveFile = new FileInfo(ArchiveFile.FullName + "_tmp");
            try
            {
                outStream = File.Create(tempArchiveFile.FullName);
                // Each compressing stream wraps the file stream, so closing the outermost stream
                // also closes the file.
                switch(CompressionType)
                {
                    case TarCompressionType.Compress:
                        outStream = new DeflaterOutputStream(outStream);
                        break;
                    case TarCompressionType.GZip:
                        outStream = new GZipOutputStream(outStream);
                        break;
                    case TarCompressionType.BZip2:
                        outStream = new BZip2OutputStream(outStream);
                        break;
                }
                // A blocking factor of 20 gives 20 records of 512 bytes, a 10240-byte block; the
                // reader in TarUnarchiver uses the same factor.
                tarArchive = TarArchive.CreateOutputTarArchive(outStream, 20);
                // Every entry gets these owner values; after each run Reset sets them back to uid
                // 0, gid 0, the current user name and group "None".
                tarArchive.SetUserInfo(UserID, UserName, GroupID, GroupName);

				// For users on unix OS.  Do not set the tarArchive.AsciiTranslate to true or you
				//    will currup your tar'ed file!  Note that Ascii saves a status to the file
				//    about files that are ASCII mode (and so TarCs convert and write files differently).
				//    There may be some issues with the Ascii settings when using the 
				//    tarArchive.SetKeepOldFiles(true) function.
				tarArchive.AsciiTranslate = false; 

                string baseDirectory = BaseDirectory;
                // this makes the code work when a Path.DirectorySeparatorChar is at the end of the base directory
                if(Path.GetPathRoot(baseDirectory) != baseDirectory)
                {
					baseDirectory = Path.GetDirectoryName(baseDirectory + Path.DirectorySeparatorChar);
                }
                // Paths come back under baseDirectory, so each starts with it and the Substring
                // calls below remove that prefix.
                Set<string> files = Files.FilterFilesFromBaseDirectory(baseDirectory);
                Set<string> emptyDirs = Files.FilterEmptyDirectoriesFromBaseDirectory(baseDirectory);
                // The progress total counts empty directories only when they will be written, so
                // fileCount reaches totalCount at the end.
                int totalCount = files.Count;
                if(IncludeEmptyDirectories)
                {
                    totalCount += emptyDirs.Count;
                }
                int fileCount = 0;
                foreach (string file in files)
                {
                    // With Continue a missing file is not recorded here; it falls through to
                    // CreateEntryFromFile below, and the failure there goes to HandleError.
                    if(!File.Exists(file))
                    {
                        if(ErrorBehavior == ArchiveErrorBehavior.Stop)
                            throw new FileNotFoundException(String.Format(CultureInfo.InvariantCulture,
                                "File '{0}' does not exist.", file));
                    }
                    // emit a progress event
                    if(OnArchiveProgress != null)
                    {
                        OnArchiveProgress(this, totalCount, ++fileCount, file, false);
                    }
                    string entryName = string.Empty;
					// "C:\data\subdir\file2.txt" with base "C:\data" gives "\subdir\file2.txt",
					// and the separator check below turns that into "subdir\file2.txt".
					entryName = file.Substring(baseDirectory.Length);
                    if (entryName.Length > 0 && entryName[0] == Path.DirectorySeparatorChar)
                        entryName = entryName.Substring(1);
                     // For a file directly under the base this is empty, and no directory entry is
                     // written.
                     string relativeDir = Path.GetDirectoryName(entryName);

					 if (Path.DirectorySeparatorChar == '\\')
					 {
				        // This is because 'Windows' filesystem actually uses a '\' while
					    // the tar doesn't use the '\' for directory names.  What we are
                        // trying to store is files organized by '/' regardless of the OS
                        // that the file was tared on.
					    relativeDir = relativeDir.Replace("\\", "/");
					 }

                    // Only the file name is kept; the directory is added back as a '/'-terminated
                    // prefix, e.g. "subdir/" + "file2.txt".
                    entryName = Path.GetFileName(entryName);                                                       
                    if (relativeDir.Length != 0)
                    {
                        // A trailing '/' marks a directory entry in tar and keeps the names stored
                        // in _addedDirs in one form.
                        if(!relativeDir.EndsWith("/"))
                        {
                            relativeDir += "/";
                        }
                        try
                        {
                            CreateDirectoryEntry(tarArchive, relativeDir);
                        }
                        catch(Exception ex)
                        {
                            // A failed directory entry is recorded under the file's directory, not
                            // the file, and the file itself is still tried.
                            if (!HandleError(new FileInfo(file).DirectoryName, ex))
                            {
                                throw;
                            }
                        }
                    }
                    try
                    {
                        // The entry is created from the file on disk and then renamed, so the
                        // archive holds the relative '/'-separated name and not the absolute path.
                        TarEntry currentEntry = TarEntry.CreateEntryFromFile(file);
                        currentEntry.Name = relativeDir + entryName;
                        // The true argument makes the library write this entry on its own; the
                        // file is added without walking subdirectories.
                        tarArchive.WriteEntry(currentEntry, true);
                    }
                    catch(Exception ex)
                    {
                        // With Continue the error is recorded and the next file is tried; with
                        // Stop the original exception reaches the outer catch.
                        if (!HandleError(file, ex))
                        {
                            throw;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                    // Output a progress Event regarding emptyDirectories. We have to output a progress event
                    // for empty directories - otherwise, the percentage completion value will
                    // never reach 100%.
                    if(IncludeEmptyDirectories)
                    {
                        foreach(string emptyDir in emptyDirs)
                        {
                            // emit a progress event
                            if(OnArchiveProgress != null)
                            {
                                OnArchiveProgress(this, totalCount, ++fileCount, emptyDir, true);
                            }
                            // The + 1 skips the separator after the base, so this assumes every
                            // empty directory lies below the base and not at it.
                            string entryName = emptyDir.Substring(baseDirectory.Length + 1);

                            if(Path.DirectorySeparatorChar == '\\')
                            {
                                // This is because 'Windows' filesystem actually uses a '\' while
                                // the tar doesnt use the '\' for directory names.  What we are
                                // trying to store is files organized by '/' regardless of the OS
                                // that the file was tared on.
                                entryName = entryName.Replace("\\", "/");
                            }
                            if(!entryName.EndsWith("/"))
                            {
                                entryName += "/";
                            }
                            try
                            {
                                // A directory already written as a file's parent is skipped
                                // through _addedDirs, so it is never written twice.
                                CreateDirectoryEntry(tarArchive, entryName);
                            }
                            catch(Exception ex)
                            {
                                if (!HandleError(emptyDir, ex))
                                {
                                    throw;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                    }

                // Closing the archive writes the tar end blocks and flushes every wrapping stream;
                // the move must come after it or a truncated archive would be moved.
                tarArchive.Close();
                FileSystem.MoveFile(tempArchiveFile.FullName, ArchiveFile.FullName, DuplicateFileResolvePolicy.Overwrite);
            }
            catch (Exception ex)
            {
                // Both streams are closed so the temp file can be deleted; the archive is closed
                // before the stream it writes to, and errors while closing are ignored so the
                // original error is kept.
                if (tarArchive != null)
                {
                    try { tarArchive.Close(); }
                    catch (Exception) { }
                }
                if (outStream != null)
                {
                    try { outStream.Close(); }
                    catch (Exception) { }
                }
                if(tempArchiveFile.Exists)
                {
                    tempArchiveFile.Delete();
                    FileSystemLogger.LogDeleted(LogLevel.DEBUG, false, tempArchiveFile.FullName);
                }
                // Every failure, including a FileNotFoundException under Stop, reaches the caller
                // as an ArchiveException with the original as inner exception.
                throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, 
                        "Tar file '{0}' could not be created.", ArchiveFile.FullName), ex);
            }
            finally
            {
                // Runs on success and failure alike, so settings made before this call do not
                // carry into the next one.
                Reset();
            }
        }

        /// <summary>
        /// True means the error was recorded and the caller goes on; false means the caller must
        /// rethrow.
        /// </summary>
        private bool HandleError(string fileOrDir, Exception ex)
        {
            if (ErrorBehavior == ArchiveErrorBehavior.Continue)
            {
                _fileErrors.Add(fileOrDir, ex);
                return true;
            }
           return false;
        }
        private void CreateDirectoryEntry(TarArchive archive, string entryName)
        {        
            if(!_addedDirs.Contains(entryName))
            {
                TarEntry dirEntry = TarEntry.CreateTarEntry(entryName);
                archive.WriteEntry(dirEntry, false);  // only writes one time.
                _addedDirs.Add(entryName);
            }
        }
        private void Reset()
        {
            _uid = 0;
            _gid = 0;
            // Environment.UserName is guarded against null so the tar header always gets a string.
            _userName = Environment.UserName == null ? String.Empty : Environment.UserName;
            _groupName = "None";
            _includeEmptyDirs = false;

            _addedDirs.Clear();
            _errorBehavior = ArchiveErrorBehavior.Continue;
        }
    }
}
