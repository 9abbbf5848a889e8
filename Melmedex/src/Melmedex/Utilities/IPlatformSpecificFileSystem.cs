using System;

namespace Melmedex.Utilities
{
    /// <summary>
    /// File system operations that differ between platforms (see <see cref="PlatformSpecificFileSystem"/>).
    /// </summary>
    public interface IPlatformSpecificFileSystem
    {
        string TryReadLink(string potentiallySymbolicPath);
        bool ImplementsSymbolicLinks { get; }
        bool ImplementsRelativeSymbolicLinks { get; }
        bool ImplementsFileSymbolicLinks { get; }
        bool ImplementsUNCPaths { get; }
        void SymLink(string oldPath, string newPath);
        IDisposable DenyWriteToDirectoriesRecursive(string directory);
    }
}
