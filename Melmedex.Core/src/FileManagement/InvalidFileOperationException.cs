using System;
using System.Collections.Generic;

namespace Melmedex.Core.FileManagement
{
    /// <summary>Files or folders of the project could not be changed as asked; it names them.</summary>
    public class InvalidFileOperationException : Exception
    {
        public InvalidFileOperationException(string message, List<string> failedFilePaths, List<string> failedDirectoryPaths)
            : base(message)
        {
            FailedFilePaths = failedFilePaths ?? new List<string>();
            FailedDirectoryPaths = failedDirectoryPaths ?? new List<string>();
        }

        public List<string> FailedFilePaths { get; private set; }
        public List<string> FailedDirectoryPaths { get; private set; }
    }
}
