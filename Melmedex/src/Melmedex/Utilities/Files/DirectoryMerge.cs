/*
 * Merges several copies of a common source directory back into it. The constructor snapshots the
 * common directory and each copy, then diffs each copy against the common one and keeps that
 * copy's added, modified and deleted relative paths as mutable lists. Merge first goes through
 * each pair from DistinctPairsOf looking for files deleted on one side and changed on the other,
 * or changed on both sides with different content, and lets the conflict handler choose an
 * outcome. Each resolved path is written to the common directory, deleted from every copy and
 * dropped from every copy's lists. applyMerge then replays the remaining changes copy by copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melmedex.Utilities.Files
{
    public class DirectoryMerge
    {
        /// <summary>
        /// One copy's diff, kept as paths relative to the copy root; conflict resolution edits
        /// these lists in place before applyMerge reads them.
        /// </summary>
        private class DirectoryToBeMerged
        {
            private readonly string _commonSourceDirectoryPath;

            public DirectoryToBeMerged(string commonSourceDirectoryPath,
                                       string directory, DirectoryDiff diff)
            {
                List<string> modifiedFiles, addedDirectories;
                diff.ExportAddedOrModified(out modifiedFiles, out addedDirectories);

                List<string> deletedFiles, deletedDirectories;
                diff.ExportDeleted(out deletedFiles, out deletedDirectories);

                // Every list goes through FileSystem.ConvertPathSeparator, so the later Intersect,
                // Remove and prefix checks between copies all compare converted strings.
                this.AddedOrModifiedFiles = normalizePathSeperators(modifiedFiles);
                this.AddedDirectories = normalizePathSeperators(addedDirectories);
                this.DeletedDirectories = normalizePathSeperators(deletedDirectories);
                this.DeletedFiles = normalizePathSeperators(deletedFiles);

                this.DirectoryPath = directory;
                this._commonSourceDirectoryPath = commonSourceDirectoryPath;
            }

            public List<string> AddedOrModifiedFiles { get; private set; }
            public List<string> AddedDirectories { get; private set; }
            public List<string> DeletedDirectories { get; private set; }
            public List<string> DeletedFiles { get; private set; }
            public string DirectoryPath { get; private set; }

            private static List<string> normalizePathSeperators(List<string> filePaths)
            {
                return filePaths.Select(FileSystem.ConvertPathSeparator).ToList();
            }

            /// <summary>
            /// Reads the disk at call time and strips the copy root plus a separator from each full
            /// name: root C:\a and file C:\a\x\y.txt give x\y.txt.
            /// </summary>
            public string[] GetFilesRecursive(string relativeSubdirectoryPath)
            {
                return FileSystem.GetFilesRecursive(new DirectoryInfo(Path.Combine(DirectoryPath, relativeSubdirectoryPath)))
                                 .Select(f => f.FullName.RemovePrefix(this.DirectoryPath + Path.DirectorySeparatorChar)).ToArray();
            }

            /// <summary>
            /// A file kept by conflict resolution may sit inside a directory this copy deleted, and
            /// applyMerge would then delete it along with that directory. That directory entry is
            /// therefore replaced by deletions of everything in it except the kept file.
            /// </summary>
            public void AdjustSoFileExists(string fileToBeRetained)
            {
                // Loops over a snapshot because the loop body removes entries from
                // DeletedDirectories.
                foreach (var deletedDirectory in this.DeletedDirectories.ToArray())
                {
                    if (isPathContainedWithinOtherPath(fileToBeRetained, deletedDirectory))
                    {
                        this.DeletedDirectories.Remove(deletedDirectory);
                        ensureFilesAndDirectoriesAreDeletedExceptFile(deletedDirectory, fileToBeRetained);
                    }
                }
            }

            /// <summary>
            /// Walks the directory in the common source, not in the copy. For deleted dir a and
            /// kept file a\b\f.txt, a\g.txt goes to DeletedFiles and sibling a\c goes to
            /// DeletedDirectories whole, while a\b is recursed into, so only a\b\f.txt survives.
            /// </summary>
            private void ensureFilesAndDirectoriesAreDeletedExceptFile(string dirToBeDeleted, string fileToBeRetained)
            {
                string absolutePathToDeleteDir = Path.Combine(this._commonSourceDirectoryPath, dirToBeDeleted);

                foreach (var containedFile in Directory.GetFiles(absolutePathToDeleteDir))
                {
                    var relToCommonSourcePath = Path.Combine(dirToBeDeleted, Path.GetFileName(containedFile));
                    // A plain string comparison, so the kept path must match the Path.Combine form
                    // built here.
                    if (fileToBeRetained != relToCommonSourcePath)
                    {
                        this.DeletedFiles.Add(relToCommonSourcePath);
                    }
                }
                foreach (var containedDirectory in Directory.GetDirectories(absolutePathToDeleteDir))
                {
                    string relativeDirectory = Path.Combine(dirToBeDeleted, Path.GetFileName(containedDirectory));
                    if (isPathContainedWithinOtherPath(fileToBeRetained, relativeDirectory))
                    {
                        this.ensureFilesAndDirectoriesAreDeletedExceptFile(relativeDirectory, fileToBeRetained);
                    }
                    else
                    {
                        this.DeletedDirectories.Add(relativeDirectory);
                    }
                }
            }
        }

        private readonly DirectoryToBeMerged[] _directoriesToBeMerged;

        private readonly string _commonSourceDirectoryPath;
        /// <summary>
        /// Snapshots are taken only here, so later disk changes do not reach the diff lists; only
        /// GetFilesRecursive looks at the disk again.
        /// </summary>
        public DirectoryMerge(string commonSourceDirectoryPath, params string[] directoriesToBeMerged)
        {
            this._commonSourceDirectoryPath = commonSourceDirectoryPath;
            var commonDirectorySnapshot = createDirectorySnapshot(commonSourceDirectoryPath);
            this._directoriesToBeMerged =
                directoriesToBeMerged.Select(dir => new DirectoryToBeMerged(this._commonSourceDirectoryPath, dir, createDirectorySnapshot(dir).GetDiff(commonDirectorySnapshot, true)))
                                     .ToArray();
        }

        /// <summary>
        /// Conflicts are handled first: processConflict strips each resolved path from every copy,
        /// so applyMerge cannot overwrite the handler's choice.
        /// </summary>
        public void Merge(IDirectoryMergeConflictHandler conflictHandler)
        {
            this.detectAndResolveConflicts(conflictHandler);
            this.applyMerge();
        }
                             
        private static DirectorySnapshot createDirectorySnapshot(string dirPath)
        {
            var result = new DirectorySnapshot();
            result.Take(null, new DirectoryInfo(dirPath), null, null);
            return result;
        }

        /// <summary>
        /// Delete-versus-change is checked in both directions for each pair, then files changed in
        /// both copies, then files inside directories that both copies added.
        /// </summary>
        private void detectAndResolveConflicts(IDirectoryMergeConflictHandler conflictHandler)
        {
            foreach (var dirPair in this._directoriesToBeMerged.DistinctPairsOf())
            {
                DirectoryToBeMerged dirA = dirPair.Item1, dirB = dirPair.Item2;
                processFileDeleteConflicts(dirA, dirB, conflictHandler);
                processFileDeleteConflicts(dirB, dirA, conflictHandler);

                // ToArray materializes the lazy Intersect before processConflict removes entries
                // from AddedOrModifiedFiles.
                foreach (var commonAddedOrModifiedFile in dirA.AddedOrModifiedFiles.Intersect(dirB.AddedOrModifiedFiles).ToArray())
                {
                    this.processFileContentConflict(dirA, dirB, conflictHandler, commonAddedOrModifiedFile);
                }
                foreach (var commonAddedDir in dirA.AddedDirectories.Intersect(dirB.AddedDirectories).ToArray())
                {
                    // Files inside a directory added by both copies are gathered from disk and
                    // compared by content.
                    foreach (var commonAddedOrModifiedFile in dirA.GetFilesRecursive(commonAddedDir).Intersect(dirB.GetFilesRecursive(commonAddedDir)).ToArray())
                    {
                        this.processFileContentConflict(dirA, dirB, conflictHandler, commonAddedOrModifiedFile);
                    }
                }
            }
        }

        /// <summary>
        /// Checks one direction only. Everything B added or modified, including files under
        /// directories B added, is reported if A deleted that file or a directory containing it.
        /// For example, A deleting docs while B adds docs\new.txt is a conflict on docs\new.txt.
        /// </summary>
        private void processFileDeleteConflicts(DirectoryToBeMerged dirA, DirectoryToBeMerged dirB,
                                                IDirectoryMergeConflictHandler conflictHandler)
        {
            var allAddedOrModifiedInB = dirB.AddedOrModifiedFiles.Concat(dirB.AddedDirectories.SelectMany(dirB.GetFilesRecursive)).ToArray();
            var addedOrModifiedFilesInAddedDirsInBThatWereDeletedInA =
                allAddedOrModifiedInB.Where(newFile => dirA.DeletedDirectories.Any(delDir => isPathContainedWithinOtherPath(newFile, delDir)));
            var removedFilesFromAButModifiedInB =
                dirA.DeletedFiles.Intersect(allAddedOrModifiedInB).Concat(addedOrModifiedFilesInAddedDirsInBThatWereDeletedInA);
            // Forced into an array before processConflict edits DeletedFiles and
            // AddedOrModifiedFiles.
            foreach (var commonFileModifiedOnOneSideDeletedOnOther in removedFilesFromAButModifiedInB.ToArray())
            {
                processConflict(conflictHandler, commonFileModifiedOnOneSideDeletedOnOther);
            }
        }

        private void processFileContentConflict(DirectoryToBeMerged dir1, DirectoryToBeMerged dir2,
                                                IDirectoryMergeConflictHandler conflictHandler, string commonAddedOrModifiedFile)
        {
            // A file with identical content in both copies is not a conflict, so it stays in the
            // lists for applyMerge to copy.
            if (!FileComparator.FileContentIsEqual(commonAddedOrModifiedFile, dir1.DirectoryPath, dir2.DirectoryPath))
            {
                this.processConflict(conflictHandler, commonAddedOrModifiedFile);
            }
        }

        /// <summary>
        /// The handler receives one MergeOperation per copy, in _directoriesToBeMerged order: Add
        /// with the copy's file if it exists there, otherwise Delete with the common file's path.
        /// </summary>
        private void processConflict(IDirectoryMergeConflictHandler conflictHandler, string commonAddedOrModifiedFile)
        {
            var absolutePathToCommonFile = Path.Combine(_commonSourceDirectoryPath, commonAddedOrModifiedFile);
            var mergeOperation = conflictHandler.HandleConflict(absolutePathToCommonFile,
                                                                         this._directoriesToBeMerged.Select(dirToBeMerged =>
                                                                         {
                                                                             var absoluteDir = Path.Combine(dirToBeMerged.DirectoryPath, commonAddedOrModifiedFile);
                                                                             return File.Exists(absoluteDir)
                                                                                        ? new MergeOperation(MergeOperationKind.Add, absoluteDir)
                                                                                        : new MergeOperation(MergeOperationKind.Delete, absolutePathToCommonFile);
                                                                         }).ToArray());
            // For Delete, a directory path throws NotSupportedException and a missing file is
            // ignored.
            if (mergeOperation.Kind == MergeOperationKind.Delete)
            {
                if (Directory.Exists(mergeOperation.Path))
                {
                    throw new NotSupportedException(string.Format("attempting to delete a directory via conflict resolution" +
                                                                  " which is not yet supported.  Directory is {0}", mergeOperation.Path));
                }
                if (File.Exists(mergeOperation.Path))
                {
                    File.Delete(mergeOperation.Path);
                }
            }
            else
            {
                // Before the chosen file overwrites the common one, each copy's deleted
                // directories are adjusted so the file is not removed again in applyMerge.
                foreach (var dirToBeMerged in this._directoriesToBeMerged)
                {
                    dirToBeMerged.AdjustSoFileExists(commonAddedOrModifiedFile);
                }
                
                FileSystem.CopyFile(mergeOperation.Path, absolutePathToCommonFile, DuplicateFileResolvePolicy.Overwrite);
            }

            // The path is removed from every copy's lists and from each copy on disk. Deleting it
            // on disk also keeps CopyDirectory in applyMerge from bringing the file back from an
            // added directory.
            foreach (var dir in this._directoriesToBeMerged)
            {
                dir.AddedOrModifiedFiles.Remove(commonAddedOrModifiedFile);
                dir.DeletedFiles.Remove(commonAddedOrModifiedFile);
                var absolutePathInDir = Path.Combine(dir.DirectoryPath, commonAddedOrModifiedFile);
                if (File.Exists(absolutePathInDir))
                {
                    File.Delete(absolutePathInDir);
                }
            }
        }

        /// <summary>
        /// Copies are processed one at a time: added directories first, with
        /// DuplicateFileResolvePolicy.Ignore, then overwriting copies of files, then deletions.
        /// Where copies change the same path without a detected conflict, the later copy's step
        /// runs last.
        /// </summary>
        private void applyMerge()
        {
            foreach (var directoryToBeMerged in this._directoriesToBeMerged)
            {
                foreach (var relAddedDir in directoryToBeMerged.AddedDirectories)
                {
                    FileSystem.CopyDirectory(Path.Combine(directoryToBeMerged.DirectoryPath, relAddedDir),
                                             Path.Combine(this._commonSourceDirectoryPath, relAddedDir),
                                             overwriteExisting: true,
                                             duplicateFileResolvePolicy: DuplicateFileResolvePolicy.Ignore);
                }
                foreach (var relAddedOrModifiedFile in directoryToBeMerged.AddedOrModifiedFiles)
                {
                    FileSystem.CopyFile(Path.Combine(directoryToBeMerged.DirectoryPath, relAddedOrModifiedFile),
                                Path.Combine(_commonSourceDirectoryPath, relAddedOrModifiedFile),
                                DuplicateFileResolvePolicy.Overwrite);
                }
                foreach (var relFileDeleted in directoryToBeMerged.DeletedFiles)
                {
                    FileSystem.DeleteFile(Path.Combine(_commonSourceDirectoryPath, relFileDeleted));
                }
                foreach (var relDeletedDir in directoryToBeMerged.DeletedDirectories)
                {
                    var absoluteDeletedDir = Path.Combine(_commonSourceDirectoryPath, relDeletedDir);
                    // The directory may already be gone, removed by an earlier copy or inside
                    // another deleted directory.
                    if (Directory.Exists(absoluteDeletedDir))
                    {
                        Directory.Delete(absoluteDeletedDir, recursive: true);
                    }
                }
            }
        }

        /// <summary>
        /// Requires the separator right after the prefix, so a\bc is not treated as inside a\b,
        /// while a\b\c.txt is; equal paths count as contained.
        /// </summary>
        private static bool isPathContainedWithinOtherPath(string inner, string outer)
        {
            return inner == outer || (inner.Length > outer.Length && inner.StartsWith(outer) &&
                                      inner[outer.Length] == Path.DirectorySeparatorChar);
        }
    }
}
