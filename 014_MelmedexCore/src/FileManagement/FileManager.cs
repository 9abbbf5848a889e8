using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.Project;

namespace Melmedex.Core.FileManagement
{
    /// <summary>
    /// Where a project's files live: the project file, the "&lt;name&gt;_files" folder beside it (with
    /// "user_files" for the files the user brings in) and, until the project is first saved, a
    /// temporary folder in their place. Keeps the list of files registered with the project.
    /// </summary>
    public class FileManager
    {
        public const string FilesDirectorySuffix = "_files";
        public const string UserFilesDirectoryName = "user_files";
        public const string BackupDirectorySuffix = "_backup";

        private readonly ProjectModel _project;
        private readonly List<RegisteredFile> _files = new List<RegisteredFile>();
        private string _projectFilePath;
        private string _temporaryDirectory;

        public FileManager(ProjectModel project)
        {
            _project = project;
        }

        /// <summary>The archive the project was restored from, or null.</summary>
        public string OpenedFromArchive { get; internal set; }

        public bool IsProjectLocationTemporary
        {
            get { return _projectFilePath == null; }
        }

        public string GetProjectFilePath()
        {
            return _projectFilePath;
        }

        public FileInfo GetProjectFile()
        {
            return _projectFilePath == null ? null : new FileInfo(_projectFilePath);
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
            _project.MarkModified();
            return true;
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
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectFilePath)),
                Path.GetFileNameWithoutExtension(projectFilePath) + FilesDirectorySuffix);
        }

        public static string GetUserFilesDirectory(string projectFilePath)
        {
            return Path.Combine(GetProjectFilesDirectory(projectFilePath), UserFilesDirectoryName);
        }

        /// <summary>True when the path lies in the files folder of the given project.</summary>
        public static bool IsProjectSessionFile(string projectFilePath, string path)
        {
            if (string.IsNullOrEmpty(projectFilePath) || string.IsNullOrEmpty(path))
                return false;
            string directory = GetProjectFilesDirectory(projectFilePath) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(directory, StringComparison.Ordinal);
        }

        /// <summary>True when the path lies in the files folder of the open project.</summary>
        public static bool IsProjectSessionFile(string path)
        {
            IQueryContext context = CurrentContext.AsQueryContext;
            if (context == null || string.IsNullOrEmpty(path))
                return false;
            string directory = context.Project.FileManager.GetProjectFilesDirectoryPath() + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(directory, StringComparison.Ordinal);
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
