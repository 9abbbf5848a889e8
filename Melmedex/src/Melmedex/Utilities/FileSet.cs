using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Represents an unordered set of unique file paths.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class FileSet : IEnumerable<string>
    {
        private Set<string> _files;
        private Set<string> _emptyDirs;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="includeEmptyDirectories">Flag that specifies if the empty directories should be included in the operations performed.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public FileSet(bool includeEmptyDirectories = false)
        {
            _files = new Set<string>();
            _emptyDirs = new Set<string>();

            IncludeEmptyDirectories = includeEmptyDirectories;
        }

        /// <summary>
        /// Initialization constructor.
        /// </summary>
        /// <param name="files">Initial list of files to be in this instance.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public FileSet(IEnumerable<string> files)
        {
            // This constructor leaves IncludeEmptyDirectories at its default of false, so Count,
            // Contains and enumeration ignore empty directories until the property is set.
            _files = new Set<string>(files);
            _emptyDirs = new Set<string>();
        }

        /// <summary>
        /// Initialization constructor.
        /// </summary>
        /// <param name="files">Initial list of files to be in this instance.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public FileSet(params string[] files) : this((IEnumerable<string>)files) { }

        /// <summary>
        /// Gets or sets a value indicating whether or not to include empty directories
        /// in the instance's file set.
        /// </summary>
        public bool IncludeEmptyDirectories { get; set; }

        /// <summary>
        /// Adds a file to this instance.
        /// </summary>
        /// <param name="filePath">File to add.</param>
        /// <returns>Returns true if the file was added and false if already in the FileSet.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public bool AddFile(string filePath)
        {
            return _files.Add(filePath);
        }

        /// <summary>
        /// Adds files to this instance.
        /// </summary>
        /// <param name="files">File paths to add.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public void AddFiles(IEnumerable<string> files)
        {
            foreach (string file in files)
                AddFile(file);
        }

        /// <summary>
        /// Adds directories to this FileSet instance.
        /// </summary>
        /// <param name="directories">Directory paths to add.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public void AddDirectories(IEnumerable<string> directories)
        {
            foreach (string dir in directories)
                AddDirectory(dir);
        }

        /// <summary>
        /// Adds files and empty directories recursively contained in the the specified 
        /// directory to this FileSet instance.
        /// </summary>
        /// <param name="dirPath">Directory to add.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public void AddDirectory(string dirPath)
        {
            var dir = new DirectoryInfo(dirPath);
            // A missing directory is silently ignored, so adding a nonexistent path changes
            // nothing and raises no error.
            if (dir.Exists)
            {
                // add all files recursively
                foreach (var file in FileSystem.GetFilesRecursive(dir))
                    AddFile(file.FullName);

                // add empty dirs recursively
                foreach (var emptyDir in FileSystem.GetEmptyDirectoriesRecursive(dir))
                    AddEmptyDir(emptyDir.FullName);
            }
        }

        /// <summary>
        /// Checks if there are any empty directories that snuck into the files list inside this instance of FileSet.
        /// </summary>
        public void CheckForEmptyDirectoriesInFilesList()
        {
            // The paths are copied into a list first because entries are moved out of _files
            // inside the loop, which would otherwise modify the set while it is being enumerated.
            List<string> fileList = new List<string>(_files);
            foreach (string file in fileList)
            {
                // Only paths that exist as directories on disk at call time are considered; paths
                // that no longer exist stay in the files list unchanged.
                if (Directory.Exists(file))
                {
                    var dir = new DirectoryInfo(file);
                    if (FileSystem.IsDirectoryEmpty(dir))
                    {
                        // found an empty folder - remove it from files and add to empty dirs list
                        _files.Remove(file);
                        _emptyDirs.Add(file);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all files and empty directories at, or under, the specified directory path.
        /// </summary>
        /// <param name="dirPath">Directory to remove.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public void RemoveDirectory(string dirPath)
        {
            Set<string> tempSet = new Set<string>();
            foreach (string file in _files)
            {
                // Matching is a string prefix test limited to the directory itself and paths below
                // it, so "C:\a" does not remove entries under "C:\ab".
                if (IsInDirectory(file, dirPath))
                    tempSet.Add(file);
            }
            // Matches are collected first and removed afterwards because the set is being
            // enumerated in the loop above and cannot be changed during that enumeration.
            _files.RemoveMany(tempSet);

            // The same temporary set is reused for the empty-directory pass, so it is cleared to
            // keep file matches from being removed a second time.
            tempSet.Clear();
            foreach (string dir in _emptyDirs)
            {
                if (IsInDirectory(dir, dirPath))
                    tempSet.Add(dir);
            }
            _emptyDirs.RemoveMany(tempSet);
        }

        /// <summary>
        /// Removes a file from this intance.
        /// </summary>
        /// <param name="filePath">File path of the file to remove.</param>
        [Published(SupportLevel.MelmedexInternal)]
        public bool RemoveFile(string filePath)
        {
            bool result = _files.Remove(filePath);
            if (result)
            {
                // removal was successful - check if dir empty, and add to empty dir list if true
                string dirPath = Path.GetDirectoryName(filePath);
                // The parent directory is checked on disk, not in this set, so it is only recorded
                // as empty when the actual folder holds no entries; a file still present on disk
                // keeps the folder from being added.
                if (FileSystem.IsDirectoryEmpty(new DirectoryInfo(dirPath)))
                    AddEmptyDir(dirPath);
            }
            return result;
        }
        
        /// <summary>
        /// Gets the number of file paths currently referenced by this instance.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public int Count
        {
            get 
            {
                // Empty directories are counted only when the flag is set; the two sets are kept
                // separate, so a path in both would be counted twice.
                if (IncludeEmptyDirectories)
                    return _files.Count + _emptyDirs.Count;
                else
                    return _files.Count;
            }
        }

        /// <summary>
        /// Determines if a given file path is included in this instance or not.
        /// </summary>
        /// <param name="filePath">File to locate in this instance.</param>
        /// <returns>Returns true if file found; otherwise false.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public bool Contains(string filePath)
        {
            if (_files.Contains(filePath))
                return true;
            else
            {
                // Empty directories only count as members when the flag is set, matching Count and
                // the enumerators.
                if (IncludeEmptyDirectories && _emptyDirs.Contains(filePath))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets a set of all directories contained in this instance.
        /// </summary>
        /// <returns>Returns the set of directories (including empty directories if present).</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> GetDirectories()
        {
            // start by copying all empty directories to our new set object
            // the empty dirs are sets themselves so we don't need to check 'Contains' before adding
            Set<string> dirs = GetEmptyDirectories();

            // iterate through all files to capture their directories and add to our new set object
            foreach (string file in _files)
            {
                // Only the immediate parent of each file is captured; intermediate folders between
                // a base and that parent are not added unless one of them holds a file directly.
                string containingDir = Path.GetDirectoryName(file);
                if (!dirs.Contains(containingDir))
                    dirs.Add(containingDir);
            }

            return dirs;
        }

        /// <summary>
        /// Gets a new instance of the set of file paths represented by this instance.
        /// </summary>
        /// <returns>Returns a set of file paths represented by this instance.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> GetFiles()
        {
            return new Set<string>(_files);
        }

        /// <summary>
        /// Gets a new instance of the set of empty directories represented by this instance.
        /// </summary>
        /// <returns>Returns a set of empty directories.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> GetEmptyDirectories()
        {
            return new Set<string>(_emptyDirs);
        }

        /// <summary>
        /// Gets the total size of all the files, in bytes, represented by this instance.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public long TotalSize
        {
            get
            {
                long size = 0;
                // Only regular files are sized; empty directories add nothing, and files that no
                // longer exist on disk are skipped instead of failing.
                foreach (string filePath in _files)
                {
                    var info = new FileInfo(filePath);
                    if (info.Exists)
                        size += info.Length;
                }
                return size;
            }
        }
        
        /// <summary>
        /// Filters a file set by base directory path.
        /// </summary>
        /// <param name="baseDirectory">Base directory path to filter by.</param>
        /// <returns>Returns the filtered subset as a Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> FilterFilesFromBaseDirectory(string baseDirectory)
        {
            // The filter works on a copy, so the returned set can be changed without affecting
            // this instance.
            return FilterStringSetStartsWith(GetFiles(), baseDirectory);
        }
        
        /// <summary>
        /// Filters the directory set by base directory path.
        /// </summary>
        /// <param name="baseDirectory">Base directory path to filter by.</param>
        /// <returns>Returns the filtered subset as a Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> FilterDirectoriesFromBaseDirectory(string baseDirectory)
        {
            // This includes parent folders of files and, regardless of IncludeEmptyDirectories,
            // all recorded empty directories.
            return FilterStringSetStartsWith(GetDirectories(), baseDirectory);
        }
        
        /// <summary>
        /// Filters the empty directories set by base directory path.
        /// </summary>
        /// <param name="baseDirectory">Base directory path to filter by.</param>
        /// <returns>Returns the filtered subset as a Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        public Set<string> FilterEmptyDirectoriesFromBaseDirectory(string baseDirectory)
        {
            return FilterStringSetStartsWith(GetEmptyDirectories(), baseDirectory);
        }

        /// <summary>
        /// Removes all file paths currently in this instance.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public void Clear()
        {
            _files.Clear();
            _emptyDirs.Clear();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An System.Collections.IEnumerator object that can be used to iterate through the collection.
        /// </returns>
        [Published(SupportLevel.MelmedexInternal)]
        public IEnumerator<string> GetEnumerator()
        {
            // Files are yielded before empty directories; the order within each set follows the
            // set's own enumeration.
            if (IncludeEmptyDirectories)
                return _files.Concat(_emptyDirs).GetEnumerator();
            else
                return _files.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An System.Collections.IEnumerator object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // This must stay in step with the generic enumerator above so both interfaces yield
            // the same entries.
            if (IncludeEmptyDirectories)
                return _files.Concat(_emptyDirs).GetEnumerator();
            else
                return _files.GetEnumerator();
        }
                
        /// <summary>
        /// Adds an empty directory to the instance's File Set.
        /// </summary>
        /// <param name="dirPath">Path to directory to add to the instance data.</param>
        private void AddEmptyDir(string dirPath)
        {
            // The check keeps the private set free of duplicates even though callers may report
            // the same directory more than once.
            if (!_emptyDirs.Contains(dirPath)) // only add if not already in set
                _emptyDirs.Add(dirPath);
        }

        private static bool IsInDirectory(string path, string dirPath)
        {
            char[] seps = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string trimmed = dirPath.TrimEnd(seps);
            return path == dirPath || path.TrimEnd(seps) == trimmed
                || path.StartsWith(trimmed + Path.DirectorySeparatorChar)
                || path.StartsWith(trimmed + Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Filters a set of string values based on what they start with.
        /// </summary>
        /// <param name="stringSet">Set of strings to filter.</param>
        /// <param name="startsWith">Base string value for filtering.</param>
        /// <returns>Returns a new subset of the given stringSet.</returns>
        private static Set<string> FilterStringSetStartsWith(Set<string> stringSet, string startsWith)
        {
            var filteredSet = new Set<string>();

            foreach (string value in stringSet)
            {
                // Only values strictly longer than the prefix are kept, so an entry equal to the
                // base directory itself is excluded; with base "C:\a", "C:\a" is dropped while
                // "C:\a\b" is kept.
                if (value.Length > startsWith.Length)
                {
                    // This is an ordinal-free, culture-sensitive prefix test with no separator
                    // check, so a sibling whose name begins with the base name also matches.
                    if (value.StartsWith(startsWith))
                        filteredSet.Add(value);
                }
            }

            return filteredSet;
        }
    }
}
