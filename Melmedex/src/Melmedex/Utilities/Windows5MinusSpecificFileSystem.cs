/*
 * Platform file-system implementation that supports no links: TryReadLink returns null, the link
 * capability flags are false, UNC paths are reported as supported, and SymLink and
 * DenyWriteToDirectoriesRecursive throw NotImplementedException.
 */
using System;

namespace Melmedex.Utilities
{
   public class Windows5MinusSpecificFileSystem : IPlatformSpecificFileSystem
   {
      public string TryReadLink(string potentiallySymbolicPath)
      {
         return null;
      }

      public bool ImplementsSymbolicLinks { get { return false; } }
      public bool ImplementsRelativeSymbolicLinks { get { return false; } }
      public bool ImplementsFileSymbolicLinks { get { return false; } }
      public bool ImplementsUNCPaths { get { return true; } }

      public void SymLink(string oldPath, string newPath)
      {
         throw new NotImplementedException();
      }

      public IDisposable DenyWriteToDirectoriesRecursive(string directory)
      {
         throw new NotImplementedException();
      }
   }
}
