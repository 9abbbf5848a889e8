/*
 * Records a folder tree as nested snapshots, one per folder. Each snapshot maps file names to size
 * and last write time, and subfolder names to child snapshots. Take walks the disk, and
 * TakeWithRetries repeats the walk when it fails with an I/O error. Filter prunes an existing
 * snapshot with the same kind of filters. GetDiff compares two snapshots folder by folder into a
 * DirectoryDiff, using each folder's stored full path to reopen files when content is compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melmedex.Utilities.Files
{
    /// <summary>
    /// The names, sizes and write times of a folder tree at one moment; comparing two snapshots gives a
    /// <see cref="DirectoryDiff"/>. Filters see the folder path below the root as a list of names and keep what
    /// they return true for; a null filter keeps everything.
    /// </summary>
    public class DirectorySnapshot
    {
        private class FileState
        {
            public long Length;
            public DateTime LastWriteTimeUtc;
        }

        private string _path;
        private readonly Dictionary<string, FileState> _files = new Dictionary<string, FileState>();
        private readonly Dictionary<string, DirectorySnapshot> _directories = new Dictionary<string, DirectorySnapshot>();

        /// <summary>
        /// Each attempt starts from a fresh snapshot. FuncRetries allows five attempts, pausing 100
        /// ms after each IOException, and rethrows the exception from the fifth.
        /// </summary>
        public static DirectorySnapshot TakeWithRetries(DirectoryInfo directory, Func<List<string>, bool> dirFilter, Func<List<string>, string, bool> fileFilter)
        {
            // Files come and go while the folder is walked; a walk that trips over one is taken again.
            return FuncRetries.Invoke(() =>
            {
                var snapshot = new DirectorySnapshot();
                snapshot.Take(null, directory, dirFilter, fileFilter);
                return snapshot;
            }, 5);
        }

        public void Take(List<string> relativePath, DirectoryInfo directory, Func<List<string>, bool> dirFilter, Func<List<string>, string, bool> fileFilter)
        {
            // The root is walked with an empty path. For root/a/b/x.txt the filters are called as
            // dirFilter(["a"]), dirFilter(["a","b"]) and fileFilter(["a","b"], "x.txt").
            relativePath = relativePath ?? new List<string>();
            _path = directory.FullName;
            // Clearing lets a snapshot be taken again without keeping entries from an earlier
            // walk.
            _files.Clear();
            _directories.Clear();
            foreach (var file in directory.GetFiles())
            {
                if (fileFilter == null || fileFilter(relativePath, file.Name))
                    _files[file.Name] = new FileState { Length = file.Length, LastWriteTimeUtc = file.LastWriteTimeUtc };
            }
            foreach (var subDirectory in directory.GetDirectories())
            {
                // A new list is made for each subfolder, so sibling and child paths never share
                // one list.
                var subPath = new List<string>(relativePath) { subDirectory.Name };
                // A refused folder is not walked at all, so nothing below it is recorded.
                if (dirFilter != null && !dirFilter(subPath))
                    continue;
                var sub = new DirectorySnapshot();
                sub.Take(subPath, subDirectory, dirFilter, fileFilter);
                _directories[subDirectory.Name] = sub;
            }
        }

        public void Filter(Func<List<string>, bool> dirFilter, Func<List<string>, string, bool> fileFilter)
        {
            filter(new List<string>(), dirFilter, fileFilter);
        }

        private void filter(List<string> relativePath, Func<List<string>, bool> dirFilter, Func<List<string>, string, bool> fileFilter)
        {
            if (fileFilter != null)
            {
                // ToArray copies the keys first, because removing from a dictionary while
                // enumerating it throws.
                foreach (var name in _files.Keys.Where(name => !fileFilter(relativePath, name)).ToArray())
                    _files.Remove(name);
            }
            foreach (var name in _directories.Keys.ToArray())
            {
                var subPath = new List<string>(relativePath) { name };
                if (dirFilter != null && !dirFilter(subPath))
                    _directories.Remove(name);
                else
                    _directories[name].filter(subPath, dirFilter, fileFilter);
            }
        }

        public DirectorySnapshot Clone()
        {
            // Makes a deep copy: file states and child snapshots are new objects, so filtering the
            // clone leaves the source as it was.
            var clone = new DirectorySnapshot { _path = _path };
            foreach (var file in _files)
                clone._files.Add(file.Key, new FileState { Length = file.Value.Length, LastWriteTimeUtc = file.Value.LastWriteTimeUtc });
            foreach (var directory in _directories)
                clone._directories.Add(directory.Key, directory.Value.Clone());
            return clone;
        }

        /// <summary>
        /// What changed from <paramref name="older"/> to this snapshot. A file of the same size counts as modified when
        /// its write time differs or, with <paramref name="compareContent"/>, when its bytes differ.
        /// </summary>
        public DirectoryDiff GetDiff(DirectorySnapshot older, bool compareContent)
        {
            var diff = new DirectoryDiff();
            foreach (var file in _files)
            {
                FileState olderFile;
                // Names are compared case-sensitively, so a file whose name only changes case
                // shows as one removed and one added. A size change marks a file modified without
                // reading it; only files of equal size reach the content or write-time check.
                if (!older._files.TryGetValue(file.Key, out olderFile))
                    diff.AddedFiles.Add(file.Key);
                else if (file.Value.Length != olderFile.Length ||
                         (compareContent
                              ? !FileComparator.FileContentIsEqual(Path.Combine(_path, file.Key), Path.Combine(older._path, file.Key))
                              : file.Value.LastWriteTimeUtc != olderFile.LastWriteTimeUtc))
                    diff.ModifiedFiles.Add(file.Key);
            }
            diff.RemovedFiles.AddRange(older._files.Keys.Where(name => !_files.ContainsKey(name)));
            foreach (var directory in _directories)
            {
                DirectorySnapshot olderDirectory;
                if (!older._directories.TryGetValue(directory.Key, out olderDirectory))
                {
                    diff.AddedDirectories.Add(directory.Key);
                    // A new folder is listed by name only; its contents are not listed separately.
                    continue;
                }
                var subDiff = directory.Value.GetDiff(olderDirectory, compareContent);
                // Unchanged subfolders are left out, so ModifiedDirectories holds only folders
                // with some change below them.
                if (subDiff.HasDiff())
                    diff.ModifiedDirectories.Add(directory.Key, subDiff);
            }
            diff.RemovedDirectories.AddRange(older._directories.Keys.Where(name => !_directories.ContainsKey(name)));
            return diff;
        }
    }
}
