using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Melmedex.Utilities.Archives;

namespace Melmedex.Utilities.Files
{
    /// <summary>
    /// Compares a working folder against a snapshot recorded earlier and carries only the
    /// difference: changed files plus a ".diff" change list go into an archive, and on restore the
    /// list drives deletions.
    /// </summary>
    public class DirectoryDiffChecker
    {
        public const string DiffFileName = ".diff";
        private DirectoryDiff _diffForArchive = null;
        private readonly DirectoryInfo _root;
        private DirectorySnapshot _snapshot;
        private Func<List<string>, bool> _dirFilter;
        private Func<List<string>, string, bool> _fileFilter;
        /// <summary>
        /// Set by SetFilters and cleared by RecordStateOfTrackedDirectory, so filters can be
        /// defined only once per recorded snapshot.
        /// </summary>
        private bool _filetersDefined;

        public DirectoryDiffChecker(string directory)
        {
            this._root = new DirectoryInfo(directory);
        }

        public void SetFilters(Func<List<string>, bool> dirFilter, Func<List<string>, string, bool> fileFilter)
        {
            if (this._filetersDefined)
            {
                throw new InvalidOperationException("Fileters are already defined.");
            }
            this._filetersDefined = true;
            this._dirFilter = dirFilter;
            this._fileFilter = fileFilter;	
            // An existing snapshot is filtered too, so that later diffs compare two snapshots
            // taken under the same filters.
            if (this._snapshot != null)
            {
                this._snapshot.Filter(dirFilter, fileFilter);
            }
        }

        /// <summary>
        /// Should be called after the directory is stable but before any other code
        /// has a chance to modify it.
        /// </summary>
        public void RecordStateOfTrackedDirectory()
        {
            //Also set the dir and file filters to null so that all files are recorded.
            this._dirFilter = null;
            this._fileFilter = null;
            this._filetersDefined = false;
            // The recorded snapshot is unfiltered; SetFilters may narrow it afterwards, which is
            // why filters must be set after this call and not before.
            this._snapshot = this.getSnapshotOfTrackedDirectory();
        }

        public DirectoryDiffChecker Clone()
        {
            DirectoryDiffChecker clone = new DirectoryDiffChecker(this._root.FullName);
            // Filters are copied only when at least one is set, because SetFilters would mark the
            // clone's filters as defined even for two nulls.
            if (this._dirFilter != null || this._fileFilter != null)
            {
                clone.SetFilters(this._dirFilter, this._fileFilter);
            }
            if (this._snapshot != null)
            {
                // The snapshot is cloned rather than shared, so filtering one checker's snapshot
                // does not change the other's.
                clone._snapshot = this._snapshot.Clone();
            }
            return clone;
        }

        private DirectorySnapshot getSnapshotOfTrackedDirectory()
        {
            return DirectorySnapshot.TakeWithRetries(this._root, this._dirFilter, this._fileFilter);
        }

        /// <summary>
        /// Determines if the snapshot of the directory has changed since RecordSateOfTrackedDirectory was called.
        /// Since it compares timestamps and some file systems have different precisions for timestamps,
        /// it is possible for not detect modifications competed in a very short time.
        /// Do not call this method before copying the directory.  Otherwise there is a possibility of 
        /// missing changes between when calling this method to copying the directory.
        /// </summary>
        public bool HasChange()
        {
            return this.GetDiff().HasDiff();
        }


        public void SerializeAndArchiveChanges(IArchiveBehavior behavior, string archivePath)
        {
            this.PrepareToArchiveChanges();
            this.ArchiveChanges(behavior, archivePath);
        }
        public void DeserializeChanges(IUnarchiveDiffBehavior behavior, string archivePath)
        {
            ArchiveHelper.Unarchive(new FileInfo(archivePath), this._root, true);
            this.ApplyDeletionsAfterUnarchive(behavior, this._root.FullName);
        }

        public void PrepareToArchiveChanges()
        {
            // The diff is fixed here and reused by ArchiveChanges, so files changed between the
            // two calls are not picked up.
            this._diffForArchive = this.GetDiff();
            var xmlWriterSettings = new XmlWriterSettings() { CloseOutput = true };
            // The change list is written into the tracked folder itself, which is how it ends up
            // inside the archive under the name ".diff".
            using (var writer = XmlWriter.Create(new StreamWriter(this.getDiffFilePath()), xmlWriterSettings))
            {
                DirectoryDiffLog.Write(this._diffForArchive, writer);
                writer.Close();
            }
        }

        /// <summary>
        /// Archives changes.
        /// Some files are not automatically archived unless they are changed on the operating system level (not created when
        /// the directory is being archived, memory metrics).
        /// These files should be provided in additionalFiles and they will be archived.
        /// All additionalFiles should share a common path and that path is the root directory that is archived.
        /// All other file paths should be relative from the root when they are passed into this method.
        /// </summary>
        /// <param name="archivePath">file path to the archive</param>
        /// <param name="additionalFiles">List of files that belong to the same directory as the common directory that should be archived</param>
        public void ArchiveChanges(IArchiveBehavior behavior, string archivePath, params string[] additionalFiles)
        {
            // ArchiveChanges depends on both the stored diff and the ".diff" file produced by
            // PrepareToArchiveChanges.
            if (this._diffForArchive == null)
            {
                throw new InvalidOperationException("DirectoryDiffChecker: PrepareToArchiveChanges has not been called "
                                                    + "before call to ArchiveChanges");
            }
            List<string> modifiedFilesList, _;
            string directoryToBeArchived = this._root.FullName;
            this._diffForArchive.ExportAddedOrModified(out modifiedFilesList, out _);
            // The change list rides in the archive next to the changed files, so the restoring
            // side can find the deletions.
            modifiedFilesList.Add(DiffFileName);

            modifiedFilesList = this.makePathsAbsolute(modifiedFilesList);
            var removedFilesList = this.makePathsAbsolute(_);

            // Walks up from the tracked folder until every additional file lies beneath it,
            // stopping at the drive root; for example, "C:\a\b" with an extra file "C:\a\x.log"
            // gives "C:\a".
            while ((Path.GetPathRoot(directoryToBeArchived) != directoryToBeArchived) && !allFilesInDirectory(directoryToBeArchived, additionalFiles))
            {
                directoryToBeArchived = Path.GetDirectoryName(directoryToBeArchived);
            }

            // Reaching the root without every file below it means no shared base exists, so
            // archiving stops here.
            if (!allFilesInDirectory(directoryToBeArchived, additionalFiles))
            {
                throw new InvalidOperationException($"The additional files passed to ArchiveChanges are not in the same file tree as the given directory {directoryToBeArchived}");
            }
                
            modifiedFilesList.AddRange(additionalFiles);

            ArchiveHelper.Archive(behavior, archivePath, directoryToBeArchived, modifiedFilesList, removedFilesList, true);
            // Deletes ".diff" and resets the stored diff, so the next ArchiveChanges call requires
            // a fresh PrepareToArchiveChanges.
            this.cleanAfterArchive();
        }

        public void ApplyDeletionsAfterUnarchive(IUnarchiveDiffBehavior behavior, string targetDirectory)
        {
            // The ".diff" file must have come out of the archive into the tracked folder; without
            // it there is nothing to delete.
            this.checkDiffFileIsPresent();
            var diffFilePath = this.getDiffFilePath();
            DirectoryDiff diff;
            using (var reader = XmlReader.Create(new StreamReader(diffFilePath), new XmlReaderSettings() { CloseInput = true }))
            {
                diff = DirectoryDiffLog.Read(reader);
            }
            List<string> filesSubjectToDeletion;
            List<string> directoriesSubjectToDeletion;
            // Deleted file paths become absolute under the target directory here, while directory
            // paths are combined one at a time inside the loop below.
            diff.ExportDeleted(out filesSubjectToDeletion, out directoriesSubjectToDeletion);
            filesSubjectToDeletion = makePathsAbsolute(targetDirectory, filesSubjectToDeletion);
            try
            {
                foreach (var filePath in filesSubjectToDeletion)
                {
                    this.deleteFile(behavior, filePath);
                }
                foreach (var dirPath in directoriesSubjectToDeletion)
                {
                    var absoluteDirPath = FileSystem.SafePathCombine(targetDirectory, dirPath);
                    // Refuses to recursively delete a root or near-root path, since a bad entry in
                    // the change list could otherwise wipe a whole drive.
                    if (FileSystem.IsRootDirectory(absoluteDirPath) || FileSystem.IsPotentialRootDirectory(absoluteDirPath))
                    {
                        throw new InvalidOperationException(
                            $"Internal error: unexpected directory {dirPath} in removed list {diffFilePath}");
                    }

                    if (Directory.Exists(absoluteDirPath))
                    {
                        // Each file goes through deleteFile first so that the behavior sees every
                        // removal before the whole tree is deleted.
                        foreach (var file in FileSystem.GetFilesRecursive(new DirectoryInfo(absoluteDirPath)))
                        {
                            this.deleteFile(behavior, file.FullName);
                        }
                        Directory.Delete(absoluteDirPath, true);
                    }
                }
                this.cleanAfterArchive();
            }
            catch (Exception ex)
            {
                // Every failure, including the root guard above, goes to the behavior along with
                // the raw change list; ".diff" is left in place in that case, because the cleanup
                // call is skipped.
                behavior.OnFail(ex, targetDirectory, File.ReadAllText(diffFilePath));
            }
        }

        private void checkDiffFileIsPresent()
        {
            var diffFilePath = this.getDiffFilePath();
            if (!File.Exists(diffFilePath))
            {
                throw new InvalidOperationException($"expected diff file to be present at {diffFilePath}");
            }
        }

        private List<string> makePathsAbsolute(List<string> paths)
        {
            return makePathsAbsolute(this._root.FullName, paths);
        }

        private static List<string> makePathsAbsolute(string directory, List<string> paths)
        {
            return paths.Select(relPath => FileSystem.SafePathCombine(directory, relPath)).ToList();
        }

        private void deleteFile(IUnarchiveDiffBehavior behavior, string path)
        {
            // The behavior is notified even when the file is already gone.
            behavior.OnFileDelete(path);
            if (File.Exists(path))
            {
                try
                {
                    // A failed delete is logged and skipped so one locked file does not stop the
                    // remaining deletions.
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    LogService.Debug("DirectoryDiffChecker.deleteFile: Failed to delete file \"{0}\" - {1} at\n{2}",
                        new object[]
                        {
                            path, 
                            ex.Message,
                            ex.StackTrace
                        });
                    // sometimes files are open by 3rd party tools like Excel
                }
            }
        }

        private void cleanAfterArchive()
        {
            // Throws when ".diff" is missing, so cleanup cannot run twice for the same archive.
            this.checkDiffFileIsPresent();
            File.Delete(this.getDiffFilePath());
            this._diffForArchive = null;
        }

        private string getDiffFilePath()
        {
            return Path.Combine(this._root.FullName, DiffFileName);
        }

        private DirectoryDiff GetDiff()
        {
            // The current snapshot is taken with the filters now in force and compared against the
            // recorded one.
            return this.getSnapshotOfTrackedDirectory().GetDiff(this._snapshot, false);
        }
        
        private static bool allFilesInDirectory(string directoryPath, string[] additionalFiles)
        {
            // Holds trivially when there are no additional files, so the archive base stays at the
            // tracked folder.
            return additionalFiles.All(file => FileSystem.IsPathRootedFromQuick(file, directoryPath));
        }
    }
}
