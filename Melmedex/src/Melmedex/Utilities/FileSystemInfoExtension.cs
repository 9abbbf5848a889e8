using System.IO;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provides a method to recursively visit a file tree invoking a callback for each visit event.
    /// </summary>
    /// <seealso cref="System.IO.FileSystemInfo" />
    public static class FileSystemInfoExtension
    {
        /// <summary>
        /// Apply a visitor to a directory tree or a single file. Returns a boolean indicating whether
        /// the traversal was stopped before all items could be visited. 
        /// </summary>
        /// <param name="fsInfo">The file system object that should be visited.</param>
        /// <param name="visitor">The visitor object that should be applied to the file system object.</param>
        /// <returns><c>True</c> if visiting all objects was completed; <c>false</c> if it was stopped early.</returns>
        public static bool Accept(this FileSystemInfo fsInfo, IFileSystemVisitor visitor)
        {
            var dirInfo = fsInfo as DirectoryInfo;
            if (dirInfo != null)
            {
                bool acceptOk = true;
                // When VisitEnter returns false the children are skipped, but VisitLeave is still
                // called for this folder.
                if (visitor.VisitEnter(dirInfo))
                {
                    // The listing is tried up to three times through FuncRetries.
                    FileSystemInfo[] fileSysInfo = FuncRetries.Invoke(dirInfo.GetFileSystemInfos, 3);
                    foreach (FileSystemInfo fsi in fileSysInfo) 
                    {
                        acceptOk = Accept(fsi, visitor);
                        if (!acceptOk)
                            break;
                    }
                }
                // The leave result replaces the result of the children, so a stop inside the
                // folder is reported only if VisitLeave also returns false.
                return visitor.VisitLeave(dirInfo);
            }

            var fileInfo = fsInfo as FileInfo;
            if (fileInfo != null)
            {
                return visitor.Visit(fileInfo);
            }

            // Anything that is neither a directory nor a file counts as a stopped traversal.
            return false;
        }
    }
}
