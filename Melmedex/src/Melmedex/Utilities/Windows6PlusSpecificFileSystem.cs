/*
 * Platform file-system implementation that uses JunctionPoint for links: TryReadLink returns a
 * junction's target or null, and SymLink creates a junction. DenyWriteToDirectoriesRecursive adds
 * a deny-write rule for Authenticated Users to a directory tree. It returns a ScopedOperation
 * whose disposal walks the tree again and removes that rule.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Melmedex.Utilities
{
   internal class Windows6PlusSpecificFileSystem : IPlatformSpecificFileSystem
   {
      public string TryReadLink(string potentiallySymbolicPath)
      {
         try
         {
            // Any exception while checking or reading the junction is swallowed, so a missing or
            // unreadable path gives null, just like a non-junction.
            if (JunctionPoint.Exists(potentiallySymbolicPath))
            {
               return JunctionPoint.GetTarget(potentiallySymbolicPath);
            }
         }
         catch { }
         return null;
      }

      public bool ImplementsSymbolicLinks { get { return false; } }
      public bool ImplementsRelativeSymbolicLinks { get { return false; } }
      public bool ImplementsFileSymbolicLinks { get { return false; } }
      public bool ImplementsUNCPaths { get { return true; } }

      public void SymLink(string oldPath, string newPath)
      {
         // The new junction is created at newPath and points to oldPath.
         JunctionPoint.Create(newPath, oldPath, false);
      }

      public IDisposable DenyWriteToDirectoriesRecursive(string directory)
      {
         var directoryInfo = new DirectoryInfo(directory);

         // SecurityIdentifier constructor can throw if the type is unknown on that platform.
#pragma warning disable 612
         var noWriteRule = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), FileSystemRights.Write,
            AccessControlType.Deny);
#pragma warning restore 612

         // The rule is applied to the whole tree before the undo object exists; if a call throws
         // partway, directories already changed keep the rule and nothing is returned to undo it.
         walkDirectoryChangingSecurity(directoryInfo, security => security.AddAccessRule(noWriteRule));

         // Disposal lists subdirectories again at that time and calls RemoveAccessRuleAll with the
         // same rule on each.
         return new ScopedOperation(
            () =>
            walkDirectoryChangingSecurity(directoryInfo,
                                          security => security.RemoveAccessRuleAll(noWriteRule)));
      }

      /// <summary>
      /// Post-order: subdirectories are changed before their parent.
      /// </summary>
      private static void walkDirectoryChangingSecurity(DirectoryInfo directory, Action<DirectorySecurity> directorySecurityOp)
      {
         foreach (var subDirectory in directory.GetDirectories())
         {
            walkDirectoryChangingSecurity(subDirectory, directorySecurityOp);
         }

         // Each directory's ACL is read, changed by the callback, and written back in turn.
         var directorySecurity = Directory.GetAccessControl(directory.FullName);
         directorySecurityOp(directorySecurity);
         Directory.SetAccessControl(directory.FullName, directorySecurity);
      }
   }

}
