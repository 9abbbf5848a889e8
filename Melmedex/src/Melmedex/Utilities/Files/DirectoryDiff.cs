/*
 * Records the differences between two directory trees as a recursive structure and flattens it
 * into lists of relative paths. Each DirectoryDiff holds the names added, removed or modified in
 * one directory, plus a child DirectoryDiff for each changed subdirectory, keyed by its name.
 * HasDiff looks at one level only, while Equals recurses through ModifiedDirectories. The two
 * Export methods walk the same tree with a private worker that builds a "/"-joined prefix as it
 * descends and appends into lists shared by every level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Melmedex.Utilities.Files
{
    public class DirectoryDiff
    {
        public List<string> AddedFiles = new List<string>();
        /// <summary>
        /// Removed names must be bare names with no "/" or "\", or ExportDeleted throws.
        /// </summary>
        public List<string> RemovedFiles = new List<string>();
        public List<string> ModifiedFiles = new List<string>();
        public List<string> AddedDirectories = new List<string>();
        public List<string> RemovedDirectories = new List<string>();
        /// <summary>
        /// Keyed by subdirectory name, and each value describes the changes inside that
        /// subdirectory. On export the key becomes a path segment, so a key of "a" holding
        /// AddedFiles ["x.txt"] exports as "a/x.txt".
        /// </summary>
        public Dictionary<string, DirectoryDiff> ModifiedDirectories = new Dictionary<string, DirectoryDiff>();

        /// <summary>
        /// True when any list or the child map on this level is non-empty; a child entry counts
        /// even if its own diff is empty, because only the map's count is checked.
        /// </summary>
        public bool HasDiff()
        {
            return ((AddedFiles.Count > 0) ||
                    (RemovedFiles.Count > 0) ||
                    (ModifiedFiles.Count > 0) ||
                    (AddedDirectories.Count > 0) ||
                    (RemovedDirectories.Count > 0) ||
                    (ModifiedDirectories.Count() > 0));
        }

        //======================================================================

        public bool Equals(DirectoryDiff other)
        {
            // Equal counts are checked first so the loops below need only look one way, and the
            // order of entries in each list does not matter.
            if ((AddedFiles.Count != other.AddedFiles.Count) ||
                (RemovedFiles.Count != other.RemovedFiles.Count) ||
                (ModifiedFiles.Count != other.ModifiedFiles.Count) ||
                (AddedDirectories.Count != other.AddedDirectories.Count) ||
                (RemovedDirectories.Count != other.RemovedDirectories.Count) ||
                (ModifiedDirectories.Count() != other.ModifiedDirectories.Count()))
                return false;

            foreach (var added in AddedFiles)
            {
                if (!other.AddedFiles.Contains(added))
                    return false;
            }

            foreach (var removed in RemovedFiles)
            {
                if (!other.RemovedFiles.Contains(removed))
                    return false;
            }

            foreach (var modified in ModifiedFiles)
            {
                if (!other.ModifiedFiles.Contains(modified))
                    return false;
            }

            foreach (var added in AddedDirectories)
            {
                if (!other.AddedDirectories.Contains(added))
                    return false;
            }

            foreach (var removed in RemovedDirectories)
            {
                if (!other.RemovedDirectories.Contains(removed))
                    return false;
            }

            // Each child diff must exist under the same key in other and compare equal
            // recursively, so equality covers the whole subtree.
            foreach (var modifiedDict in ModifiedDirectories)
            {
                DirectoryDiff otherModifiedDirDiff;
                if (!other.ModifiedDirectories.TryGetValue(modifiedDict.Key, out otherModifiedDirDiff))
                    return false;
                if (!modifiedDict.Value.Equals(otherModifiedDirDiff))
                    return false;
            }

            return true;
        }

        //======================================================================

        public void ExportAddedOrModified(out List<string> addedOrModifiedFiles, out List<string> addedDirs)
        {
            // Fresh lists are created here and filled by the worker at every level, so paths from
            // nested directories land in the same two lists.
            addedOrModifiedFiles = new List<string>();
            addedDirs = new List<string>();
            ExportAddedOrModifiedWorker(null, addedOrModifiedFiles, addedDirs);
        }

        private void ExportAddedOrModifiedWorker(string relativePath, List<string> addedOrModifiedFiles, List<string> addedDirs)
        {
            // A null or empty relativePath marks the root and gives no prefix; otherwise a
            // trailing "/" is added. For example, root child "a" and then grandchild "b" give the
            // prefix "a/b/".
            string prefix = ((relativePath == null) || (relativePath.Length == 0) ? "" : relativePath + "/");
            // Throws if FileSystem.IsAbsolutePath judges the built prefix absolute, because
            // results are meant to be relative to the compared root.
            if (FileSystem.IsAbsolutePath(prefix))
                throw new InvalidOperationException(string.Format("Internal error: path \"{0}\" should not be absolute", prefix));

            // Files come first, then directories, then recursion, so a parent's entries come
            // before those of its modified subdirectories in each list.
            foreach (var file in AddedFiles)
                addedOrModifiedFiles.Add(prefix + file);

            foreach (var file in ModifiedFiles)
                addedOrModifiedFiles.Add(prefix + file);

            // Only the added directories themselves are listed; their contents are not expanded
            // here.
            foreach (var subDir in AddedDirectories)
                addedDirs.Add(prefix + subDir);

            foreach (var modifiedDict in ModifiedDirectories)
            {
                // For example, prefix "a/" and key "b" give "a/b", which the child turns into the
                // prefix "a/b/" for its own entries.
                string subDirRelativePath = prefix + modifiedDict.Key;
                modifiedDict.Value.ExportAddedOrModifiedWorker(subDirRelativePath, addedOrModifiedFiles, addedDirs);
            }
        }

        public void ExportDeleted(out List<string> deletedFiles, out List<string> deletedDirs)
        {
            deletedFiles = new List<string>();
            deletedDirs = new List<string>();
            ExportDeletedWorker(null, deletedFiles, deletedDirs);
        }

        private void ExportDeletedWorker(string relativePath, List<string> deletedFiles, List<string> deletedDirs)
        {
            string prefix = ((relativePath == null) || (relativePath.Length == 0) ? "" : relativePath + "/");
            if (FileSystem.IsAbsolutePath(prefix))
                throw new InvalidOperationException(string.Format("Internal error: path \"{0}\" should not be absolute", prefix));

            foreach (var file in RemovedFiles)
            {
                // A removed entry must be a bare name; a separator would make the joined path
                // point outside this directory, so it throws instead.
                if (file.Contains("/") || file.Contains(@"\"))
                    throw new InvalidOperationException(string.Format("Internal error: file name \"{0}\" is invalid", file));
                deletedFiles.Add(prefix + file);
            }

            foreach (var subDir in RemovedDirectories)
            {
                if (subDir.Contains("/") || subDir.Contains(@"\"))
                    throw new InvalidOperationException(string.Format("Internal error: dir name \"{0}\" is invalid", subDir));
                deletedDirs.Add(prefix + subDir);
            }

            // Removed directories are not descended into; only modified ones contribute nested
            // deletions.
            foreach (var modifiedDict in ModifiedDirectories)
            {
                string subDirRelativePath = prefix + modifiedDict.Key;
                modifiedDict.Value.ExportDeletedWorker(subDirRelativePath, deletedFiles, deletedDirs);
            }
        }
    }

}
