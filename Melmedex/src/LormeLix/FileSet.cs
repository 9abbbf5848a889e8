/*
 * Tracks a set of file paths together with a separate set of folders known to be empty, filled
 * from explicit paths or by walking a folder tree on disk. Enumeration and Count cover files only,
 * while Directories merges file folders with the empty ones. Removing a file consults the disk and
 * may record its folder as empty, and RemoveDirectory prunes both sets by path prefix. Files,
 * EmptyDirectories and Directories hand out new sets, so changes to them never reach the stored
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LormeLix.Collections;

namespace LormeLix
{
    public class FileSet : IEnumerable<string>
    {
        /// <summary>
        /// The set of files..
        /// </summary>
        private Set<string> _files;
        /// <summary>
        /// Folders recorded as empty, either found by AddDirectory or left behind by RemoveFile;
        /// kept out of _files so Count and enumeration see files only.
        /// </summary>
        private Set<string> _emptyDirs;

        public FileSet()
        {
            _files = new Set<string>();
            _emptyDirs = new Set<string>();
        }

        public FileSet(IEnumerable<string> files)
        {
            _files = new Set<string>(files);
            _emptyDirs = new Set<string>();
        }

        public FileSet(params string[] files) :this((IEnumerable<string>)files)
        {
        }

        /// <returns>false if the file already exists</returns>
        public bool AddFile(string filePath)
        {
            return _files.Add(filePath);
        }

        public void AddFiles(IEnumerable<string> files)
        {
            foreach (string file in files)
            {
                AddFile(file);
            }
        }

        /// <summary>
        /// Add all of the files from the directory..
        /// </summary>
        public void AddDirectory(string dirPath)
        {
            // A missing folder is skipped without error, adding nothing.
            DirectoryInfo fi = new DirectoryInfo(dirPath);
            if (fi.Exists)
            {
                foreach (FileInfo file in FileSystem.GetFilesRecursive(fi))
                {
                    AddFile(file.FullName);
                }
                // Empty folders are stored too, since they hold no files whose paths would imply
                // them.
                foreach (DirectoryInfo emptyDirs in FileSystem.GetEmptyDirectoryRecursive(fi))
                {
                    AddEmptyDir(emptyDirs.FullName);
                }
            }
        }

        /// <summary>
        /// Remove all instances of files in a directory..
        /// </summary>
        public void RemoveDirectory(string dirPath)
        {
            // Matches are gathered first and removed afterwards, so neither set is changed while
            // it is being iterated.
            Set<string> setOfFiles = new Set<string>();
            foreach (string file in _files)
            {
                // This prefix test is ordinal-culture and case sensitive, and matches only the
                // folder itself and paths below it.
                if (IsInDirectory(file, dirPath))
                {
                    setOfFiles.Add(file);
                }
            }
            _files.RemoveMany(setOfFiles);

            // The same buffer is reused for the empty-folder pass.
            setOfFiles.Clear();
            foreach (string file in _emptyDirs)
            {
                if (IsInDirectory(file, dirPath))
                {
                    setOfFiles.Add(file);
                }
            }
            _emptyDirs.RemoveMany(setOfFiles);
        }

        /// <summary>
        /// Remove the file..
        /// </summary>
        public bool RemoveFile(string filePath)
        {
            // Only a path that was actually in the set leads to the empty-folder check.
            bool ret = _files.Remove(filePath);
            if (ret == true)
            {
                string directoryPath = Path.GetDirectoryName(filePath);
                // Emptiness is judged by FileSystem.IsDirectoryEmpty on the folder on disk, not by
                // what remains in the set.
                if (FileSystem.IsDirectoryEmpty(new DirectoryInfo(directoryPath)))
                {
                    AddEmptyDir(directoryPath);
                }
            }
            return ret;
        }

        /// <summary>
        /// The number of files in the set.
        /// </summary>
        public int Count
        {
            get { return _files.Count; }
        }

        /// <summary>
        /// Check if the fileSet contains the specified file.
        /// </summary>
        public bool Contains(string filePath)
        {
            return _files.Contains(filePath);
        }


        /// <summary>
        /// Get a deduplicated list of directories
        /// </summary>
        public Set<string> Directories
        {
            get
            {
                // EmptyDirectories returns a copy, so adding file folders to dirs leaves
                // _emptyDirs untouched; each get rebuilds the set.
                Set<string> dirs = this.EmptyDirectories;
                foreach (string file in _files)
                {
                    string dir = Path.GetDirectoryName(file);
                    if (!dirs.Contains(dir))
                    {
                        dirs.Add(dir);
                    }
                }

                return dirs;
            }
        }

        /// <summary>
        /// Get the list of files..  forms a copy
        /// </summary>
        public Set<string> Files
        {
            get { return new Set<string>(_files); }
        }

        public Set<string> EmptyDirectories
        {
            get { return new Set<string>(_emptyDirs); }
        }

        /// <summary>
        /// The total size of the file set.
        /// </summary>
        public long TotalSize
        {
            get
            {
                // Sizes are read from disk on each get; paths whose files no longer exist add
                // zero.
                long size = 0;
                foreach (string file in _files)
                {
                    FileInfo fi = new FileInfo(file);
                    if (fi.Exists)
                    {
                        size += fi.Length;
                    }
                }

                return size;
            }
        }

        public Set<string> FilterFilesFromBaseDirectory(string baseDirectory)
        {
            return FilterStringSetStartsWith(this.Files, baseDirectory);
        }

        public Set<string> FilterDirectoriesFromBaseDirectory(string baseDirectory)
        {
            return FilterStringSetStartsWith(this.Directories, baseDirectory);
        }

        public Set<string> FilterEmptyDirectoriesFromBaseDirectory(string baseDirectory)
        {
            return FilterStringSetStartsWith(this.EmptyDirectories, baseDirectory);
        }

        public void Clear()
        {
            _files.Clear();
            _emptyDirs.Clear();
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Only file paths are enumerated; empty folders are reached through EmptyDirectories.
            return _files.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _files.GetEnumerator();
        }

        private static bool IsInDirectory(string path, string dirPath)
        {
            char[] seps = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string trimmed = dirPath.TrimEnd(seps);
            // Example: dirPath C:\a\ trims to C:\a; C:\a\b.txt matches by prefix and C:\a by its
            // equal trimmed form, while C:\ab\c fails because a separator must follow the trimmed
            // folder.
            return path == dirPath || path.TrimEnd(seps) == trimmed
                || path.StartsWith(trimmed + Path.DirectorySeparatorChar)
                || path.StartsWith(trimmed + Path.AltDirectorySeparatorChar);
        }

        private void AddEmptyDir(string dirPath)
        {
            if (!_emptyDirs.Contains(dirPath))
            {
                _emptyDirs.Add(dirPath);
            }
        }


        private static Set<string> FilterStringSetStartsWith(Set<string> stringSet, string startsWith)
        {
            Set<string> filteredStringSet = new Set<string>();
            foreach (string file in stringSet)
            {
                // The entry must be strictly longer than the prefix, so the base itself is
                // excluded; the test is a plain text prefix using the current culture and case, so
                // base C:\a also takes C:\ab\x.
                if (file.Length > startsWith.Length && file.StartsWith(startsWith))
                {
                    filteredStringSet.Add(file);
                }
            }
            return filteredStringSet;
        }


    }
}
