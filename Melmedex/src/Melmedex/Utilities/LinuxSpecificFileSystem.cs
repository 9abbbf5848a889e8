using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;

namespace Melmedex.Utilities
{
   /// <summary>
   /// The file system of Linux (under Mono): symbolic links through the C library, no UNC paths.
   /// </summary>
   internal class LinuxSpecificFileSystem : IPlatformSpecificFileSystem
   {
      [DllImport("libc", SetLastError = true)]
      private static extern int symlink(string oldpath, string newpath);

      [DllImport("libc", SetLastError = true)]
      private static extern long readlink(string path, byte[] buf, long bufsiz);

      /// <summary>
      /// Returns the link target, or null for a path that is not a symbolic link.
      /// </summary>
      public string TryReadLink(string potentiallySymbolicPath)
      {
         byte[] buf = new byte[4096];
         long n = readlink(potentiallySymbolicPath, buf, buf.Length);
         return n < 0 ? null : Encoding.UTF8.GetString(buf, 0, (int)n);
      }

      public bool ImplementsSymbolicLinks { get { return true; } }
      public bool ImplementsRelativeSymbolicLinks { get { return true; } }
      public bool ImplementsFileSymbolicLinks { get { return true; } }
      public bool ImplementsUNCPaths { get { return false; } }

      public void SymLink(string oldPath, string newPath)
      {
         if (symlink(oldPath, newPath) != 0)
            throw new IOException(string.Format("Could not link '{0}' to '{1}' (error {2})", newPath, oldPath, Marshal.GetLastWin32Error()));
      }

      /// <summary>
      /// Makes every directory of the tree read-only until the returned object is disposed.
      /// </summary>
      public IDisposable DenyWriteToDirectoriesRecursive(string directory)
      {
         var changed = new List<DirectoryInfo>();
         var root = new DirectoryInfo(directory);
         foreach (var dir in new[] { root }.Concat(root.GetDirectories("*", SearchOption.AllDirectories)))
         {
            dir.Attributes |= FileAttributes.ReadOnly;
            changed.Add(dir);
         }
         return new ScopedOperation(() => changed.ForEach(dir => dir.Attributes &= ~FileAttributes.ReadOnly));
      }
   }
}
