using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Project;
using Melmedex.Utilities.Collections;

namespace Melmedex.Core.FileManagement
{
    /// <summary>
    /// Where a project's files live: the project file, the "&lt;name&gt;_files" folder beside it (with
    /// "user_files" for the files the user brings in) and, until the project is first saved, a
    /// temporary folder in their place. Keeps the list of files registered with the project, each
    /// also a "File" entity of the project's data model (container "Files").
    /// While a saved project is open, "&lt;name&gt;_files_backup" beside it holds its files folder as
    /// last saved: a revert goes back to it, and one left behind by a session that ended without
    /// saving or reverting lets the next open recover the project.
    /// </summary>
    public class FileManager
    {
        public const string FilesDirectorySuffix = "_files";
        public const string UserFilesDirectoryName = "user_files";
        public const string BackupDirectorySuffix = "_backup";
        public const string CrashFileSuffix = "_crash";
        public const string FileEntityType = "File";

        private readonly ProjectModel _project;
        private readonly List<RegisteredFile> _files = new List<RegisteredFile>();
        private string _projectFilePath;
        private string _temporaryDirectory;
        private DataContainerReference _filesContainer;
        private int _fileCount;

        public FileManager(ProjectModel project)
        {
            _project = project;
        }

        /// <summary>The archive the project was restored from, or null.</summary>
        public string ProjectArchiveFilePath { get; internal set; }

        /// <summary>Set when the user quits without deciding about the unsaved files: they stay as they are for the next session.</summary>
        public bool AbortRevertProjectFiles { get; set; }

        public string ProjectFilesDirectoryPath
        {
            get { return GetProjectFilesDirectoryPath(); }
        }

        public bool IsProjectLocationTemporary
        {
            get { return _projectFilePath == null; }
        }

        public string GetProjectFilePath()
        {
            return _projectFilePath;
        }

        public string GetProjectFile()
        {
            return _projectFilePath;
        }

        public string GetProjectTemporaryDirectoryPath()
        {
            if (_temporaryDirectory == null)
            {
                _temporaryDirectory = Path.Combine(Path.Combine(Path.GetTempPath(), "Melmedex"), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(_temporaryDirectory);
            }
            return _temporaryDirectory;
        }

        /// <summary>The folder of the project's files: beside the project file, or the temporary one.</summary>
        public string GetProjectFilesDirectoryPath()
        {
            return _projectFilePath == null ? GetProjectTemporaryDirectoryPath() : GetProjectFilesDirectory(_projectFilePath);
        }

        public string GetUserFilesDirectoryPath()
        {
            return Path.Combine(GetProjectFilesDirectoryPath(), UserFilesDirectoryName);
        }

        public IList<RegisteredFile> GetRegisteredFiles()
        {
            lock (_files)
                return _files.ToList();
        }

        public RegisteredFile GetRegisteredFile(string path)
        {
            string full = Path.GetFullPath(path);
            lock (_files)
                return _files.FirstOrDefault(f => string.Equals(f.Path, full, StringComparison.Ordinal));
        }

        public RegisteredFile RegisterFile(string path, string fileType, bool deletable)
        {
            RegisteredFile file = GetRegisteredFile(path);
            if (file != null)
                return file;
            file = new RegisteredFile(Path.GetFullPath(path), fileType, deletable);
            file.Reference = AddEntity(file);
            lock (_files)
                _files.Add(file);
            _project.MarkModified();
            return file;
        }

        public bool UnregisterFile(string path)
        {
            RegisteredFile file = GetRegisteredFile(path);
            if (file == null)
                return false;
            lock (_files)
                _files.Remove(file);
            _project.DataModel.RemoveEntity(file.Reference);
            _project.MarkModified();
            return true;
        }

        public RegisteredFile GetRegisteredFile(DataReference reference)
        {
            lock (_files)
                return _files.FirstOrDefault(f => f.Reference == reference);
        }

        /// <summary>Changes the path of a registered file (and its entity's name and location).</summary>
        internal void SetFilePath(RegisteredFile file, string path)
        {
            file.Path = Path.GetFullPath(path);
            UpdateEntity(file);
            _project.MarkModified();
        }

        internal void SetFileDeletable(RegisteredFile file, bool deletable)
        {
            file.Deletable = deletable;
            UpdateEntity(file);
            _project.MarkModified();
        }

        private DataReference AddEntity(RegisteredFile file)
        {
            if (_filesContainer == null)
            {
                var spec = new DataEntitySpec(FileEntityType);
                spec.AddMember("FileName", new StringSpec());
                spec.AddMember("Location", new StringSpec());
                spec.AddMember("FileType", new AnySpec());
                spec.AddMember("Deletable", new BooleanSpec());
                spec.AddMember("IsRepositoryFile", new BooleanSpec());
                spec.AddMember("Icon", new StringSpec());
                spec.AddMember("DisplayText", new StringSpec());
                _project.DataModel.RegisterType(spec);
                _filesContainer = _project.DataModel.AddContainer("Files", "Files", true);
            }
            DataReference reference = _project.DataModel.AddEntity(_filesContainer, FileEntityType, "File" + (++_fileCount));
            file.Reference = reference;
            UpdateEntity(file);
            return reference;
        }

        private void UpdateEntity(RegisteredFile file)
        {
            ProjectDataModel model = _project.DataModel;
            model.SetProperty(file.Reference, "FileName", Path.GetFileName(file.Path), false);
            model.SetProperty(file.Reference, "DisplayText", Path.GetFileName(file.Path), false);
            model.SetProperty(file.Reference, "Location", file.Path, false);
            model.SetProperty(file.Reference, "FileType", (object)FileTypesContainer.GetFileType(file.FileType)
                ?? FileTypesContainer.GetFileTypesByExtension(Path.GetExtension(file.Path)).FirstOrDefault(), false);
            model.SetProperty(file.Reference, "Deletable", file.Deletable, false);
        }

        /// <summary>The properties the files view shows of a registered file, read from its entity and from the disk.</summary>
        internal Dictionary<string, object> GetFileProperties(RegisteredFile file)
        {
            var properties = new Dictionary<string, object>(_project.DataModel.GetProperties(file.Reference));
            var info = new FileInfo(file.Path);
            properties["IsRegistered"] = true;
            properties["LocalLocation"] = file.Path;
            properties["DisplayLocation"] = file.Path;
            properties["DisplayDirectory"] = info.DirectoryName;
            properties["IsMissingInRepository"] = false;
            properties["Exists"] = info.Exists;
            properties["Size"] = info.Exists ? info.Length : 0L;
            properties["LastModifiedTime"] = info.Exists ? info.LastWriteTime : DateTime.MinValue;
            return properties;
        }

        /// <summary>True when a path lies in the files folder of the open project.</summary>
        public bool IsProjectFilesFile(string path)
        {
            return IsUnder(GetProjectFilesDirectoryPath(), path);
        }

        /// <summary>True when the path is one of the program's own files of the open project: in its files folder, outside user_files.</summary>
        public bool IsProjectSessionFile(string path)
        {
            return IsProjectFilesFile(path) && !IsUnder(GetUserFilesDirectoryPath(), path);
        }

        /// <summary>The folder of the files folder that holds the file (the system it belongs to), or null for a file outside one.</summary>
        public string GetSystemDirectoryNameFromFile(string path)
        {
            string directory = GetProjectFilesDirectoryPath().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            if (!full.StartsWith(directory, StringComparison.Ordinal))
                return null;
            string[] parts = full.Substring(directory.Length).Split(Path.DirectorySeparatorChar);
            return parts.Length > 1 ? parts[0] : null;
        }

        /// <summary>Whether the project file, its files folder and its registered files (those asked for) are on disk.</summary>
        public bool AreProjectFilesOnDisk(bool checkProjectFile, bool checkFilesDirectory, bool checkRegisteredFiles, IQueryContext context)
        {
            if (checkProjectFile && (_projectFilePath == null || !File.Exists(_projectFilePath)))
                return false;
            if (checkFilesDirectory && !Directory.Exists(GetProjectFilesDirectoryPath()))
                return false;
            return !checkRegisteredFiles || GetRegisteredFiles().All(f => File.Exists(f.Path));
        }

        /// <summary>The files a revert deletes: those in the files folder that were not there when the project was last saved.</summary>
        public List<string> GetFilesToDeleteForRevert()
        {
            if (_projectFilePath == null || !Directory.Exists(GetProjectBackupDirectory(_projectFilePath)))
                return new List<string>();
            string backup = GetProjectBackupDirectory(_projectFilePath);
            string files = GetProjectFilesDirectoryPath();
            return ListFiles(files).Where(f => !File.Exists(Rebase(f, files, backup))).ToList();
        }

        /// <summary>Keeps the current files folder as the one last saved (the start of a revert).</summary>
        internal void RefreshBackup()
        {
            if (_projectFilePath == null)
                return;
            RemoveProjectBackupDirectory(_projectFilePath);
            Persistence.ProjectFile.CopyDirectory(GetProjectFilesDirectoryPath(), GetProjectBackupDirectory(_projectFilePath));
            Directory.CreateDirectory(GetProjectBackupDirectory(_projectFilePath));
        }

        /// <summary>Keeps a copy of the project file as "&lt;name&gt;_crash&lt;extension&gt;" beside it, before a recovery decides about the project.</summary>
        public void CopyAndRenameRecentProjectSessionFileAsCrashFile(string projectFilePath)
        {
            if (File.Exists(projectFilePath))
                File.Copy(projectFilePath, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectFilePath)),
                    Path.GetFileNameWithoutExtension(projectFilePath) + CrashFileSuffix + Path.GetExtension(projectFilePath)), true);
        }

        /// <summary>The project now lives at the given file; files that lay in the old files folder are moved with it.</summary>
        internal void SetProjectFilePath(string projectFilePath)
        {
            string oldDirectory = GetProjectFilesDirectoryPath();
            _projectFilePath = projectFilePath == null ? null : Path.GetFullPath(projectFilePath);
            string newDirectory = GetProjectFilesDirectoryPath();
            lock (_files)
                foreach (RegisteredFile file in _files)
                    file.Path = Rebase(file.Path, oldDirectory, newDirectory);
        }

        internal void ClearRegisteredFiles()
        {
            lock (_files)
                _files.Clear();
        }

        /// <summary>The project is closed: its temporary folder goes, and its backup too unless the user kept the files for the next session.</summary>
        internal void Close()
        {
            RemoveTemporaryDirectory();
            if (_projectFilePath != null && !AbortRevertProjectFiles)
                RemoveProjectBackupDirectory(_projectFilePath);
        }

        internal void RemoveTemporaryDirectory()
        {
            if (_temporaryDirectory != null && Directory.Exists(_temporaryDirectory))
            {
                try
                {
                    Directory.Delete(_temporaryDirectory, true);
                }
                catch (IOException)
                {
                }
            }
            _temporaryDirectory = null;
        }

        internal static string Rebase(string path, string oldDirectory, string newDirectory)
        {
            string prefix = oldDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, StringComparison.Ordinal) ? Path.Combine(newDirectory, path.Substring(prefix.Length)) : path;
        }

        public static string GetProjectFilesDirectory(string projectFilePath)
        {
            // A project not saved yet keeps its files in its temporary folder.
            if (projectFilePath == null)
                return Melmedex.Core.Commands.CurrentContext.Default.Project.FileManager.GetProjectFilesDirectoryPath();
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectFilePath)),
                Path.GetFileNameWithoutExtension(projectFilePath) + FilesDirectorySuffix);
        }

        public static string GetUserFilesDirectory(string projectFilePath)
        {
            return Path.Combine(GetProjectFilesDirectory(projectFilePath), UserFilesDirectoryName);
        }

        /// <summary>True when the path is one of the program's own files of the given project: in its files folder, outside user_files.</summary>
        public static bool IsProjectSessionFile(string projectFilePath, string path)
        {
            if (string.IsNullOrEmpty(projectFilePath) || string.IsNullOrEmpty(path))
                return false;
            return IsUnder(GetProjectFilesDirectory(projectFilePath), path) && !IsUnder(GetUserFilesDirectory(projectFilePath), path);
        }

        private static bool IsUnder(string directory, string path)
        {
            return !string.IsNullOrEmpty(path)
                && Path.GetFullPath(path).StartsWith(directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }

        private static IEnumerable<string> ListFiles(string directory)
        {
            return Directory.Exists(directory) ? Directory.GetFiles(directory, "*", SearchOption.AllDirectories) : new string[0];
        }

        private static IEnumerable<string> ListDirectories(string directory)
        {
            return Directory.Exists(directory) ? Directory.GetDirectories(directory, "*", SearchOption.AllDirectories) : new string[0];
        }

        /// <summary>
        /// When a session left the project's backup behind, what a recovery does: the files and
        /// folders that are not in the backup are deleted, and the backup's files replace theirs.
        /// False when there is no backup (nothing to recover).
        /// </summary>
        public static bool GetFilesAndDirectoriesToDeleteAndReplaceIfProjectIsRecoverableByUI(string projectFilePath,
            out List<string> filesToDelete, out List<string> directoriesToDelete, out List<string> filesToReplace,
            out Dictionary<string, Exception> filesFailedToRead, out Dictionary<string, Exception> directoriesFailedToRead)
        {
            filesToDelete = new List<string>();
            directoriesToDelete = new List<string>();
            filesToReplace = new List<string>();
            filesFailedToRead = new Dictionary<string, Exception>();
            directoriesFailedToRead = new Dictionary<string, Exception>();
            string backup = GetProjectBackupDirectory(projectFilePath);
            if (!Directory.Exists(backup))
                return false;
            string files = GetProjectFilesDirectory(projectFilePath);
            try
            {
                foreach (string directory in ListDirectories(files))
                    if (!Directory.Exists(Rebase(directory, files, backup)))
                        directoriesToDelete.Add(directory);
            }
            catch (Exception e)
            {
                directoriesFailedToRead[files] = e;
            }
            try
            {
                foreach (string file in ListFiles(files))
                    if (!File.Exists(Rebase(file, files, backup)) && !directoriesToDelete.Any(d => IsUnder(d, file)))
                        filesToDelete.Add(file);
            }
            catch (Exception e)
            {
                filesFailedToRead[files] = e;
            }
            try
            {
                foreach (string saved in ListFiles(backup))
                {
                    string file = Rebase(saved, backup, files);
                    if (!File.Exists(file) || !File.ReadAllBytes(file).SequenceEqual(File.ReadAllBytes(saved)))
                        filesToReplace.Add(file);
                }
            }
            catch (Exception e)
            {
                directoriesFailedToRead[backup] = e;
            }
            return true;
        }

        /// <summary>Puts the files folder back as the backup holds it and removes the backup; what fails is named in an InvalidFileOperationException.</summary>
        internal static void RestoreFromBackup(string projectFilePath, bool removeBackup)
        {
            List<string> filesToDelete, directoriesToDelete, filesToReplace;
            Dictionary<string, Exception> filesFailed, directoriesFailed;
            if (!GetFilesAndDirectoriesToDeleteAndReplaceIfProjectIsRecoverableByUI(projectFilePath, out filesToDelete,
                    out directoriesToDelete, out filesToReplace, out filesFailed, out directoriesFailed))
                return;
            var failedFiles = filesFailed.Keys.ToList();
            var failedDirectories = directoriesFailed.Keys.ToList();
            string backup = GetProjectBackupDirectory(projectFilePath);
            string files = GetProjectFilesDirectory(projectFilePath);
            foreach (string directory in directoriesToDelete.OrderByDescending(d => d.Length))
                Try(() => { if (Directory.Exists(directory)) Directory.Delete(directory, true); }, directory, failedDirectories);
            foreach (string file in filesToDelete)
                Try(() => File.Delete(file), file, failedFiles);
            foreach (string file in filesToReplace)
                Try(() =>
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.Copy(Rebase(file, files, backup), file, true);
                }, file, failedFiles);
            if (failedFiles.Count > 0 || failedDirectories.Count > 0)
                throw new InvalidFileOperationException(Locale.Message.Format("Some project files could not be restored."), failedFiles, failedDirectories);
            if (removeBackup)
                RemoveProjectBackupDirectory(projectFilePath);
        }

        private static void Try(Action action, string path, List<string> failed)
        {
            try
            {
                action();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failed.Add(path);
            }
        }

        /// <summary>
        /// The registered files of a saved project (relative to its files folder) that are not on disk,
        /// and the folders they lay in that are gone; nothing for a file that is no project file.
        /// </summary>
        public static void GetMissingProjectFilesAndDirectories(string projectFilePath, out Set<string> missingFiles, out Set<string> missingDirectories)
        {
            missingFiles = new Set<string>();
            missingDirectories = new Set<string>();
            if (!FileTypesContainer.IsValidProjectFile(projectFilePath) || !File.Exists(projectFilePath))
                return;
            string files = GetProjectFilesDirectory(projectFilePath);
            foreach (string path in Persistence.ProjectFile.ReadFilePaths(projectFilePath))
            {
                string full = Rebase(path, ".", files);
                if (!IsUnder(files, full) || File.Exists(full))
                    continue;
                string relative = full.Substring(files.Length + 1);
                string directory = Path.GetDirectoryName(full);
                if (Directory.Exists(directory))
                    missingFiles.Add(relative);
                else
                    missingDirectories.Add(Path.GetDirectoryName(relative));
            }
        }


        public static bool IsFilePathValid(string path, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                || Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errorMessage = Locale.Message.Format("The path \"{0}\" is not valid.", path);
                return false;
            }
            return true;
        }

        public static string GetProjectBackupDirectory(string projectFilePath)
        {
            return GetProjectFilesDirectory(projectFilePath) + BackupDirectorySuffix;
        }

        /// <summary>Deletes the copy of the files folder that a save keeps until it succeeded.</summary>
        public static void RemoveProjectBackupDirectory(string projectFilePath)
        {
            string backup = GetProjectBackupDirectory(projectFilePath);
            if (Directory.Exists(backup))
                Directory.Delete(backup, true);
        }
    }
}
