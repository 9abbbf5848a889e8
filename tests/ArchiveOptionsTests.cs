/*
 * Drives the archive commands end to end against a real Kernel in a fresh temporary folder. Each
 * archive test registers or creates files, saves a project, archives it, unarchives it to a new
 * path and then inspects what the restored project points at. The third test gives the
 * project-file reader a plain text file that has the project extension and checks the start of the
 * error message. Both archive tests point the recent-files store into their own folder and, in
 * finally, stop the kernel and delete that folder.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.Persistence.Commands;
using Melmedex.Utilities.Collections;
using Xunit;

namespace Melmedex.Tests
{
    public class ArchiveOptionsTests
    {
        // File > Archive as .tar.gz with "Imported files external to project directory", then File > Open of it.
        [Fact]
        public void TarGzArchiveWithExternalFilesRestoresThatFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "archivetest-" + Guid.NewGuid().ToString("N"));
            // The file sits in a sibling of the later project folder pump, so it lies outside the
            // project directory when the project is archived.
            string outside = Path.Combine(dir, "outside", "loads.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(outside));
            File.WriteAllText(outside, "loads");
            // Keeps the recent-files list inside the temporary folder that the finally block
            // removes.
            RecentlyUsedFilesManager.StoragePath = Path.Combine(dir, "recent.txt");
            var kernel = new Kernel();
            try
            {
                var context = kernel.CommandManager.RootContext;
                RegisterFileCommand.InvokeAndWait(context, outside, "Text", null);
                SaveCommand.InvokeAndWait(context, null, Path.Combine(dir, "pump", "pump.wbpj"), false);
                string archive = Path.Combine(dir, "pump.tar.gz");
                // Only the third flag differs from the archive calls in CoreKernelTests; the
                // comment above the test names the option this run selects.
                ArchiveCommand.InvokeAndWait(context, null, archive, true, true, true, false);
                // With the source gone, the content read at the end can only have come out of the
                // archive.
                File.Delete(outside);

                // The first two bytes must be the gzip magic number, so the .tar.gz name gave a
                // gzip stream.
                Assert.Equal(new byte[] { 0x1f, 0x8b }, File.ReadAllBytes(archive).Take(2).ToArray());
                string restored = Path.Combine(dir, "restored", "pump.wbpj");
                UnarchiveCommand.InvokeAndWait(context, null, archive, restored, false);
                RegisteredFile file = kernel.Project.FileManager.GetRegisteredFiles().Single();
                // The single registration now points into the restored project's user files
                // folder, not back at the outside path.
                Assert.Equal(Path.Combine(FileManager.GetUserFilesDirectory(restored), "loads.txt"), file.Path);
                Assert.Equal("loads", File.ReadAllText(file.Path));
            }
            finally
            {
                // Stop runs before the recursive delete, and both run even when an assertion
                // fails.
                kernel.Stop();
                Directory.Delete(dir, true);
            }
        }

        // File > Archive without "Items in the User_files folder": a folder beside user_files whose name begins with it stays.
        [Fact]
        public void ArchiveWithoutUserFilesKeepsFolderNamedLikeUserFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "archivetest-" + Guid.NewGuid().ToString("N"));
            RecentlyUsedFilesManager.StoragePath = Path.Combine(dir, "recent.txt");
            var kernel = new Kernel();
            try
            {
                var context = kernel.CommandManager.RootContext;
                string project = Path.Combine(dir, "pump", "pump.wbpj");
                SaveCommand.InvokeAndWait(context, null, project, false);
                string userFiles = FileManager.GetUserFilesDirectory(project);
                Directory.CreateDirectory(userFiles);
                File.WriteAllText(Path.Combine(userFiles, "mine.txt"), "mine");
                // This sibling's name has the whole user files path as a prefix, so it separates a
                // real folder match from a plain string-prefix match.
                Directory.CreateDirectory(userFiles + "_old");
                File.WriteAllText(Path.Combine(userFiles + "_old", "old.txt"), "old");
                string archive = Path.Combine(dir, "pump.tar.gz");
                ArchiveCommand.InvokeAndWait(context, null, archive, false, true, false, false);

                string restored = Path.Combine(dir, "restored", "pump.wbpj");
                UnarchiveCommand.InvokeAndWait(context, null, archive, restored, false);
                string restoredUserFiles = FileManager.GetUserFilesDirectory(restored);
                // The user files folder itself was left out of the archive.
                Assert.False(File.Exists(Path.Combine(restoredUserFiles, "mine.txt")));
                // The look-alike folder was archived and restored with its content.
                Assert.Equal("old", File.ReadAllText(Path.Combine(restoredUserFiles + "_old", "old.txt")));
            }
            finally
            {
                kernel.Stop();
                Directory.Delete(dir, true);
            }
        }

        // File > Open of a text file named .wbpj: what the open reads first gives the core's readable answer.
        [Fact]
        public void TextFileNamedAsProjectIsReportedAsUnreadable()
        {
            string text = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wbpj");
            File.WriteAllText(text, "just some text");
            Set<string> missingFiles, missingDirectories;
            var e = Assert.Throws<PersistenceException>(() => FileManager.GetMissingProjectFilesAndDirectories(text, out missingFiles, out missingDirectories));
            File.Delete(text);
            // Only the start of the message is checked: the quoted path of the unreadable file.
            Assert.StartsWith(string.Format("The project file \"{0}\" could not be read.", text), e.Message);
        }
    }
}
