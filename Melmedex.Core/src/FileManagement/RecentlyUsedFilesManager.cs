/*
 * Keeps a process-wide list of recently used files, newest first and capped at MaxEntries per file
 * type, backed by a tab-separated text file. Loading is lazy: the public members that read or add
 * entries first call Load under the _files lock. Load rereads the file only when _loaded is false,
 * which happens at start, after StoragePath changes and after UpdateFileList. Entries from a
 * repository are never written, so they vanish whenever the list is reloaded. Changes are made
 * under the lock, and Notify runs after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement
{
    /// <summary>
    /// The recently used files, most recent first, at most MaxEntries of each file type; kept in a
    /// text file ("type TAB path" a line) in the user's application data folder.
    /// </summary>
    public static class RecentlyUsedFilesManager
    {
        /// <summary>
        /// Besides holding the entries, this list serves as the lock for _loaded, _storagePath and
        /// _maxEntries.
        /// </summary>
        private static readonly List<RecentFileInfo> _files = new List<RecentFileInfo>();
        /// <summary>
        /// Callbacks have their own lock, so registering one never waits on file input or output.
        /// </summary>
        private static readonly List<Action> _callbacks = new List<Action>();
        private static int _maxEntries = 10;
        /// <summary>
        /// False means the next Load discards the in-memory list, repository entries included, and
        /// rereads the file.
        /// </summary>
        private static bool _loaded;
        private static string _storagePath = Path.Combine(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melmedex"), "RecentFiles.txt");

        /// <summary>The file the list is kept in.</summary>
        public static string StoragePath
        {
            get { return _storagePath; }
            // Nothing is written to the new path here; the next access loads whatever that file
            // holds.
            set
            {
                lock (_files)
                {
                    _storagePath = value;
                    _loaded = false;
                }
            }
        }

        public static int MaxEntries
        {
            get { return _maxEntries; }
            set
            {
                lock (_files)
                {
                    // Clamps to 1..20: 0 becomes 1, 50 becomes 20, and 5 stays 5.
                    _maxEntries = Math.Max(1, Math.Min(20, value));
                    // Loads before trimming, so a lower limit also shortens the stored file when
                    // Save rewrites it.
                    Load();
                    Trim();
                    Save();
                }
                Notify();
            }
        }

        public static void RegisterCallback(Action callback)
        {
            lock (_callbacks)
                _callbacks.Add(callback);
        }

        /// <summary>Puts the file at the top of the list of its type.</summary>
        public static void AddFile(string path, string fileType)
        {
            lock (_files)
            {
                Load();
                // Drops a local entry of the same type and exact path so the file moves to the top
                // instead of appearing twice; the same path under another type stays.
                _files.RemoveAll(f => f.RepositoryFile == null && f.Type == fileType && string.Equals(f.Path, path, StringComparison.Ordinal));
                _files.Insert(0, new RecentFileInfo(path, fileType, null));
                Trim();
                Save();
            }
            Notify();
        }

        /// <summary>Puts a file fetched from a repository at the top of the list of its type (kept for this session only).</summary>
        internal static void AddRepositoryFile(string path, string fileType, RepositoryFileInfo repositoryFile)
        {
            lock (_files)
            {
                Load();
                // Two repository entries count as the same when their initial browser location
                // strings are equal; their local paths are not compared.
                _files.RemoveAll(f => f.RepositoryFile != null && f.Type == fileType && RepositoryHelper.CreateInitialBrowserLocation(f.RepositoryFile)
                    == RepositoryHelper.CreateInitialBrowserLocation(repositoryFile));
                _files.Insert(0, new RecentFileInfo(path, fileType, repositoryFile));
                // There is no Save here, so a local entry that Trim drops stays in the file until
                // the next Save.
                Trim();
            }
            Notify();
        }

        /// <summary>The index-th (from 0) repository file of the type(s), or null.</summary>
        public static RecentFileInfo GetRecentRepositoryFile(int index, string fileType)
        {
            return GetRecentRepositoryFile(index, new[] { fileType });
        }

        public static RecentFileInfo GetRecentRepositoryFile(int index, IEnumerable<string> fileTypes)
        {
            // The index counts only repository entries of the given types, in list order, so an
            // index out of range gives null.
            return GetRecentList(true).Where(f => f.RepositoryFile != null && fileTypes.Contains(f.Type)).ElementAtOrDefault(index);
        }

        /// <summary>Drops the repository file from the list of its type.</summary>
        public static void DeleteFile(RepositoryFileInfo repositoryFile, string fileType)
        {
            string location = RepositoryHelper.CreateInitialBrowserLocation(repositoryFile);
            // Removes from memory only; repository entries are never saved, so there is nothing to
            // rewrite.
            lock (_files)
                _files.RemoveAll(f => f.RepositoryFile != null && f.Type == fileType
                    && RepositoryHelper.CreateInitialBrowserLocation(f.RepositoryFile) == location);
            Notify();
        }

        public static ReadOnlyCollection<TypeNamePair> GetFileList()
        {
            lock (_files)
            {
                Load();
                // A copy that includes repository entries and gives raw paths rather than display
                // names.
                return _files.Select(f => new TypeNamePair(f.Type, f.Path)).ToList().AsReadOnly();
            }
        }

        public static IEnumerable<RecentFileInfo> GetRecentList(bool repository)
        {
            lock (_files)
            {
                Load();
                // With repository false, entries with a RepositoryFile are left out; ToList lets
                // callers enumerate outside the lock.
                return _files.Where(f => repository || f.RepositoryFile == null).ToList();
            }
        }

        /// <summary>The path of the index-th (from 0) file of the type, or null.</summary>
        public static string GetFileAtIndex(int index, string fileType)
        {
            lock (_files)
            {
                Load();
                // The index counts within the type: 0 is the newest file of that type.
                RecentFileInfo file = _files.Where(f => f.Type == fileType).ElementAtOrDefault(index);
                return file == null ? null : file.Path;
            }
        }

        public static string GetDisplayName(string path)
        {
            return GetDisplayName(path, null);
        }

        public static string GetDisplayName(string path, RepositoryFileInfo repositoryFile)
        {
            if (repositoryFile != null)
                return repositoryFile.Server + ":" + repositoryFile.FilePath;
            return path;
        }

        /// <summary>The folder of the most recent file of the type, or null.</summary>
        public static string GetLastDirectory(string fileType)
        {
            return GetLastDirectory(new[] { fileType });
        }

        public static string GetLastDirectory(IEnumerable<string> fileTypes)
        {
            // Only local entries count, and since the list runs newest first, FirstOrDefault gives
            // the latest match.
            string path = GetRecentList(false).Where(f => fileTypes.Contains(f.Type)).Select(f => f.Path).FirstOrDefault();
            return path == null ? null : Path.GetDirectoryName(path);
        }

        /// <summary>True when the file still exists; a file that is gone is dropped from the list.</summary>
        public static bool ValidatePath(string path, string fileType)
        {
            // When the file exists, nothing changes and no callbacks run.
            if (File.Exists(path))
                return true;
            lock (_files)
            {
                Load();
                // Paths are compared ordinally and with case, so an entry differing only in letter
                // case stays.
                _files.RemoveAll(f => f.Type == fileType && f.Path == path);
                Save();
            }
            Notify();
            return false;
        }

        /// <summary>Reads the list again from its file.</summary>
        public static void UpdateFileList()
        {
            lock (_files)
            {
                _loaded = false;
                Load();
            }
        }

        private static void Trim()
        {
            // GroupBy keeps list order within each group, so Skip drops the oldest entries; with
            // 12 "Project" entries and a limit of 10, the last two go. ToList copies each group
            // before Remove changes _files.
            foreach (var group in _files.GroupBy(f => f.Type).ToList())
                foreach (RecentFileInfo extra in group.Skip(_maxEntries).ToList())
                    _files.Remove(extra);
        }

        private static void Load()
        {
            if (_loaded)
                return;
            // Set before reading, so a missing file leaves an empty list and is not looked for
            // again until _loaded is reset.
            _loaded = true;
            _files.Clear();
            if (!File.Exists(_storagePath))
                return;
            foreach (string line in File.ReadAllLines(_storagePath))
            {
                int tab = line.IndexOf('\t');
                // Requires a non-empty type before the first tab and skips lines without one; the
                // path is everything after that tab.
                if (tab > 0)
                    _files.Add(new RecentFileInfo(line.Substring(tab + 1), line.Substring(0, tab), null));
            }
        }

        private static void Save()
        {
            // Creates the application data folder on first save; this does nothing if the folder
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(_storagePath));
            File.WriteAllLines(_storagePath, _files.Where(f => f.RepositoryFile == null).Select(f => f.Type + "\t" + f.Path).ToArray());
        }

        private static void Notify()
        {
            List<Action> callbacks;
            // Copies the callbacks, then runs them with no lock held, so a callback may call back
            // into this class.
            lock (_callbacks)
                callbacks = _callbacks.ToList();
            foreach (Action callback in callbacks)
                callback();
        }
    }
}
