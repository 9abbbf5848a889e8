using System.IO;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Visits a file tree through <see cref="FileSystemInfoExtension.Accept"/>. VisitEnter returning false skips the
    /// folder's content; VisitLeave and Visit returning false stop the traversal.
    /// </summary>
    public interface IFileSystemVisitor
    {
        bool VisitEnter(DirectoryInfo directory);

        bool VisitLeave(DirectoryInfo directory);

        bool Visit(FileInfo file);
    }
}
