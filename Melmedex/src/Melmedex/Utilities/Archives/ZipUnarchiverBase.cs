namespace Melmedex.Utilities.Archives
{
    using Melmedex.Utilities.Sdk;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Base for zip extractors. Subclasses do the reading and call the protected helpers, which
    /// refuse entries that land outside DestinationDirectory and report progress with a chance to
    /// cancel.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public abstract class ZipUnarchiverBase : IUnarchiver
    {
        /// <summary>
        /// Handler for UnarchiveProgress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public event UnarchiveProgressHandler OnUnarchiveProgress;

        /// <summary>
        /// Flag indicating if overwrite_files mode is selected.
        /// </summary>
        private bool _overwrite = true;

        /// <summary>
        /// Null until set, and nothing here checks it. Subclasses read it as given.
        /// </summary>
        private FileInfo _zipfile;

        private DirectoryInfo _toDir;

        private Encoding _encoding = null;

        private string _password;

        /// <summary>
        /// initialize all the required property value.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public ZipUnarchiverBase()
        {
        }

        /// <summary>
        /// Gets or sets input archive file (must be .zip file).
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public FileInfo ArchiveFile
        {
            get
            {
                return _zipfile;
            }

            set
            {
                _zipfile = value;
            }
        }

        /// <summary>
        /// Gets or sets the destination directory where files will be extracted.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public DirectoryInfo DestinationDirectory
        {
            get
            {
                return _toDir;
            }

            set
            {
                _toDir = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether overwrite mode,true option is used to overwrite any existing 
        /// files in the folder, false option is not used to overwrite any existing files in the folder.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public bool Overwrite
        {
            get
            {
                return _overwrite;
            }

            set
            {
                _overwrite = value;
            }
        }

        /// <summary>
        /// Gets or sets the password tp unarchive the zip file.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Gets or sets the archive file directory encoding.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public Encoding Encoding
        {
            get
            {
                // An OEM code page of 1 or less is treated as an invalid encoding value; UTF-8 is used instead.
                if (this._encoding == null)
                {
                    // The encoding is built on first read and kept, so later culture changes have
                    // no effect unless Encoding is set again.
                    int oemCodePage = CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
                    if (oemCodePage > 1)
                        this._encoding = Encoding.GetEncoding (oemCodePage);
                    else
                        this._encoding = new UTF8Encoding ();
                }
                return _encoding;
            }
            set
            {
                _encoding = value;
            }
        }

        /// <summary>
        /// Returns a read-only list of all the archive file entries. 
        /// Each item is a relative path (from the archive root) to a file or a directory.
        /// Directory entries end with a /
        /// </summary>
        /// <returns>Relative paths to all the files in a archive</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public abstract ReadOnlyCollection<string> ListArchiveContents ();

        /// <summary>
        /// Extracts the files to destination directory from a archive specified by FileInfo.
        /// </summary>
        [Published (SupportLevel.MelmedexInternal)]
        public abstract void Extract ();

        /// <summary>
        /// Find and return the project file as memory stream.
        /// </summary>
        internal abstract MemoryStream ExtractProjectFileToMemoryStream();

        /// <summary>
        /// UpdateUnArchiveProgress
        /// </summary>
        protected bool UpdateUnArchiveProgress(ZipUnarchiverBase sender, int totalNumberOfEntries, 
            int entryCurrentCount, string file, bool isDirectory)
        {
            // With no subscribers this always returns true, so extraction can't be cancelled.
            if (OnUnarchiveProgress != null)
            { 
                UnarchiveProgressEventArgs e = new UnarchiveProgressEventArgs() 
                {
                    TotalEntries = totalNumberOfEntries,
                    EntryNumber = entryCurrentCount,
                    EntryPath = file,
                    EntryIsDirectory = isDirectory
                };
                // Handlers run synchronously. A handler may set StopNow, and it is read after all
                // of them have run.
                OnUnarchiveProgress (this, e);
                
                // Return value tells the 'parent' class to cancel the decompression
                if (e.StopNow)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// This calls ListArchiveContents each time, so it costs a full listing of the archive.
        /// Directory entries are included in the count.
        /// </summary>
        protected int GetTotalNumberOfEntities ()
        {
            int totalEntries = ListArchiveContents().Count;
            return totalEntries;
        }

        /// <summary>
        /// Validate the folder path and file path for a entry
        /// </summary>
        protected FileInfo GetOsValidFileInfo (string dstDirName, string entryName)
        {
            // The entry name is combined as given, before any PathMapping remap, unlike
            // ExtractDirectory.
            FileInfo newFileInfo = new FileInfo (Path.Combine (dstDirName, entryName));

            // When Directory comes back null, "_" is appended and the path is rebuilt once. The
            // rebuilt result is not checked again.
            if (newFileInfo.Directory == null)
            {
                // if directory is null then the file name only has a trailing period
                TraceWriter.WriteLine ("Invalid OS file name, change {0} to {1}", entryName, entryName + "_");
                entryName += "_";

                newFileInfo = new FileInfo (Path.Combine (dstDirName, entryName));
            }

            // This runs after the rename, so the name that is finally used is the one checked.
            ensureInsideDirectory (dstDirName, newFileInfo.FullName, entryName);

            return newFileInfo;
        }

        /// <summary>
        /// Throws ArchiveException unless fullPath is the root itself or lies below it. An empty
        /// baseDir means the current directory.
        /// </summary>
        private static void ensureInsideDirectory (string baseDir, string fullPath, string entryName)
        {
            char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string root = string.IsNullOrEmpty (baseDir) ? Directory.GetCurrentDirectory () : Path.GetFullPath (baseDir);
            // Trailing separators are trimmed so "C:\out\" and "C:\out" compare equal. The
            // separator is then added back in the prefix test, so "C:\outside" does not pass as
            // being under "C:\out".
            root = root.TrimEnd (separators);
            string target = Path.GetFullPath (fullPath).TrimEnd (separators);
            // Backslash-separator systems compare without case. Elsewhere the comparison is exact.
            StringComparison comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (!string.Equals (target, root, comparison) && !target.StartsWith (root + Path.DirectorySeparatorChar, comparison))
            {
                var message = string.Format (CultureInfo.InvariantCulture, "Archive entry '{0}' resolves outside of the destination directory.", entryName);
                throw new ArchiveException (message, null);
            }
        }

        // Note: entryName is from the archive and could have forward slashes (/) on Windows, which don't 
        // work in System.IO's Directory/FileInfo.
        protected void ExtractDirectory (string entryName, DateTime entryDate)
        {
            // Remapping comes first so the containment check sees the path that is actually
            // created.
            entryName = remapEntryName(entryName);
            DirectoryInfo destDir = new DirectoryInfo (Path.Combine (DestinationDirectory.FullName, entryName));
            ensureInsideDirectory (DestinationDirectory.FullName, destDir.FullName, entryName);
            if (!destDir.Exists)
                try
                {
                    destDir.Create ();
                    // Setting the timestamp may hit temporary access errors, so the helper retries
                    // it (50 is passed as an argument). A failure that gets past it is wrapped as
                    // a creation failure, even though the directory already exists.
                    FileSystem.DoDespiteTempFileAccessError("Set directory's last-modification-time during unarchiving", () => {
                        destDir.LastWriteTime = entryDate;
               }, 50, null) ;
                    destDir.Refresh();
                }
                catch (Exception e)
                {
                    var message = string.Format(CultureInfo.InvariantCulture, "Directory '{0}' could not be created.", destDir.FullName);
                    throw new ArchiveException (message, e);
                }
        }
        
        /// <summary>
        /// An exact match on the whole name wins. Otherwise the parent part before the last '/' is
        /// remapped recursively and the last segment is kept. Example: with {"a/b": "x"},
        /// "a/b/c.txt" becomes "x/c.txt". A null PathMapping returns the name unchanged.
        /// </summary>
        protected string remapEntryName(string entryName)
        {
            if (this.PathMapping != null)
            {
                string stringToReplace;
                if(this.PathMapping.TryGetValue(entryName, out stringToReplace))
                {
                    entryName = stringToReplace;
                }
                else
                {
                    int lastDividerPos = entryName.LastIndexOf('/');
                    if (lastDividerPos != -1)
                        entryName = this.remapEntryName(entryName.Substring(0, lastDividerPos)) + "/" + entryName.Substring(lastDividerPos + 1);
                }
            }

            return entryName;
        }

        /// <summary>
        /// Keys and values use archive-style '/' separators. Matching is exact, including case.
        /// </summary>
        public Dictionary<string, string> PathMapping { get; set; }
    }
}
