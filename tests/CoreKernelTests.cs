/*
 * Exercises the Kernel's project lifecycle through its commands: saving, resetting and reopening;
 * undo and redo; archiving and restoring or importing; recent files; reverting the files folder;
 * and stored messages. Every test gets its own instance, and so its own temporary folder and
 * kernel, created by the constructor and torn down by Dispose. The recent-files store is pointed
 * into that folder before the kernel starts. Most steps use InvokeAndWait on the root command
 * context, so each command has finished before the next assertion.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.Messaging;
using Melmedex.Core.Messaging.Commands;
using Melmedex.Core.Persistence.Commands;
using Xunit;

namespace Melmedex.Tests
{
    /// <summary>
    /// xUnit builds a fresh instance for each test and calls Dispose after it, so no kernel or
    /// folder is shared between tests.
    /// </summary>
    public class CoreKernelTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "coretest-" + Guid.NewGuid().ToString("N"));
        private readonly Kernel _kernel;

        public CoreKernelTests()
        {
            Directory.CreateDirectory(_dir);
            // Set before the Kernel is built, so this kernel's recent-files list stays inside the
            // test's folder.
            RecentlyUsedFilesManager.StoragePath = Path.Combine(_dir, "recent.txt");
            _kernel = new Kernel();
        }

        public void Dispose()
        {
            // Stop runs before the recursive delete of the test's folder.
            _kernel.Stop();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes a file holding data into the current project's user files folder, creating the
        /// folder when needed, and returns its full path.
        /// </summary>
        private string UserFile(string name)
        {
            string path = Path.Combine(_kernel.Project.FileManager.GetUserFilesDirectoryPath(), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "data");
            return path;
        }

        [Fact]
        public void NewSaveOpenRoundTripKeepsDataEntitiesAndFiles()
        {
            var context = _kernel.CommandManager.RootContext;
            _kernel.Project.SetValue("Title", "Pump");
            var impellerType = new DataEntitySpec("Impeller");
            impellerType.AddMember("Stages", new IntegerSpec<int> { Min = 1, Max = 10 });
            _kernel.Project.DataModel.RegisterType(impellerType);
            // Adds Impeller1 to a new Design container and gives it 3 stages below.
            DataReference impeller = _kernel.Project.DataModel.AddEntity(_kernel.Project.DataModel.AddContainer("Design", "Design"), "Impeller", "Impeller1");
            _kernel.Project.DataModel.SetProperty(impeller, "Stages", 3);
            RegisterFileCommand.InvokeAndWait(context, UserFile("geometry.txt"), "Text", null);
            string projectFile = Path.Combine(_dir, "pump.wbpj");
            SaveCommand.InvokeAndWait(context, null, projectFile, false);
            // A completed save leaves the project unmodified.
            Assert.False(_kernel.Project.IsModified());

            // Reset clears the title and every registered file, so the values seen after Open can
            // only come from the saved file.
            ResetCommand.InvokeAndWait(context);
            Assert.Null(_kernel.Project.GetValue("Title"));
            Assert.Empty(_kernel.Project.FileManager.GetRegisteredFiles());

            OpenCommand.InvokeAndWait(context, projectFile);
            Assert.Equal("Pump", _kernel.Project.GetValue("Title"));
            RegisteredFile file = _kernel.Project.FileManager.GetRegisteredFiles().Single();
            // The registered file is found under the saved project's user files folder.
            Assert.Equal(Path.Combine(FileManager.GetUserFilesDirectory(projectFile), "geometry.txt"), file.Path);
            Assert.True(File.Exists(file.Path));
            Assert.False(_kernel.Project.IsModified());
            DataReference reopened = _kernel.Project.GetAllDataReferences(_kernel.Project.GetContainersByType("Design").Single()).Single();
            Assert.Equal("Impeller1", reopened.Name);
            Assert.Equal(3, _kernel.Project.GetProperty(reopened, "Stages"));
            // Stages still refuses 11 after the reload, so the type's 1 to 10 range was restored
            // with the entity.
            Assert.Throws<Melmedex.Core.Units.ValidationException>(() => _kernel.Project.DataModel.SetProperty(reopened, "Stages", 11));
        }

        /// <summary>
        /// Collects event names under a lock, as delivery may come from another thread.
        /// </summary>
        private class ProjectEvents : IEventObserver
        {
            public readonly System.Collections.Generic.List<string> Names = new System.Collections.Generic.List<string>();
            public void Receive(IEvent eventInfo) { lock (Names) Names.Add(eventInfo.Name); }
        }

        // A save that fails after it announced itself ends what it announced, so the views it blocked are let go.
        [Fact]
        public void ASaveThatFailsEndsTheSaveItAnnounced()
        {
            var events = new ProjectEvents();
            _kernel.EventManager.Subscribe(events, new StandardTopicFilter("Project"));
            File.WriteAllText(Path.Combine(_dir, "blocked_files"), "");   // a file where the project's files folder goes
            Assert.ThrowsAny<Exception>(() => SaveCommand.InvokeAndWait(_kernel.CommandManager.RootContext, null, Path.Combine(_dir, "blocked.wbpj"), false));
            // Exactly these two Project events appear, in this order, so the failure ends the save
            // that was announced.
            Assert.Equal(new[] { "ProjectAboutToSave", "ProjectOperationFailed" }, events.Names);
        }

        [Fact]
        public void UndoThenRedoOfARegisteredFile()
        {
            var context = _kernel.CommandManager.RootContext;
            string path = UserFile("a.txt");
            // A fresh kernel has nothing to undo.
            Assert.False(context.CanUndo());
            RegisterFileCommand.InvokeAndWait(context, path, "Text", null);
            // The file registration is the newest undo step, named Register File.
            Assert.Equal("Register File", context.NextUndoName());

            context.InvokeUndo().Wait();
            Assert.Null(_kernel.Project.FileManager.GetRegisteredFile(path));
            Assert.True(context.CanRedo());
            // That registration was the only step, so undoing it empties the undo side and fills
            // the redo side.
            Assert.False(context.CanUndo());

            context.InvokeRedo().Wait();
            Assert.NotNull(_kernel.Project.FileManager.GetRegisteredFile(path));
            // Redo consumed the only redo step.
            Assert.False(context.CanRedo());
        }

        [Fact]
        public void ArchiveThenRestoreBringsBackTheSavedProject()
        {
            var context = _kernel.CommandManager.RootContext;
            _kernel.Project.SetValue("Title", "Valve");
            RegisterFileCommand.InvokeAndWait(context, UserFile("mesh.txt"), "Text", null);
            SaveCommand.InvokeAndWait(context, null, Path.Combine(_dir, "valve.wbpj"), false);
            string archive = Path.Combine(_dir, "valve.wbpz");
            // The first two flags are set and the last two cleared, as in the import test below.
            ArchiveCommand.InvokeAndWait(context, null, archive, true, true, false, false);

            string restored = Path.Combine(_dir, "restored", "copy.wbpj");
            UnarchiveCommand.InvokeAndWait(context, null, archive, restored, false);
            // Unarchive makes the restored path, with its new name copy.wbpj, the open project.
            Assert.Equal(restored, _kernel.Project.FileManager.GetProjectFilePath());
            Assert.Equal("Valve", _kernel.Project.GetValue("Title"));
            Assert.True(File.Exists(_kernel.Project.FileManager.GetRegisteredFiles().Single().Path));
        }

        [Fact]
        public void ImportOfAnArchiveMergesItIntoTheOpenProject()
        {
            var context = _kernel.CommandManager.RootContext;
            _kernel.Project.SetValue("Title", "Valve");
            RegisterFileCommand.InvokeAndWait(context, UserFile("mesh.txt"), "Text", null);
            SaveCommand.InvokeAndWait(context, null, Path.Combine(_dir, "valve.wbpj"), false);
            string archive = Path.Combine(_dir, "valve.wbpz");
            ArchiveCommand.InvokeAndWait(context, null, archive, true, true, false, false);
            ResetCommand.InvokeAndWait(context);
            // The current project gets its own file with the same name as the one in the archive.
            string own = UserFile("mesh.txt");
            RegisterFileCommand.InvokeAndWait(context, own, "Text", null);
            SaveCommand.InvokeAndWait(context, null, Path.Combine(_dir, "pump.wbpj"), false);

            ImportFileCommand.InvokeAndWait(context, null, archive, FileTypesContainer.GetFileType(FileTypesContainer.ProjectArchive_FileType_Name));
            // Import keeps the open project, pump.wbpj, while taking the title from the archive.
            Assert.Equal(Path.Combine(_dir, "pump.wbpj"), _kernel.Project.FileManager.GetProjectFilePath());
            Assert.Equal("Valve", _kernel.Project.GetValue("Title"));
            var paths = _kernel.Project.FileManager.GetRegisteredFiles().Select(f => f.Path).ToList();
            // Both mesh.txt registrations survive the import as two paths that exist on disk.
            Assert.Equal(2, paths.Count);
            Assert.All(paths, p => Assert.True(File.Exists(p)));
            // The merge modifies the open project without saving it.
            Assert.True(_kernel.Project.IsModified());
        }

        [Fact]
        public void RecentFilesAreMostRecentFirstAndLimited()
        {
            // Adding a, b, c, a, d with at most 3 entries moves the repeated a to the front and
            // then drops b, the oldest, giving d, a, c.
            RecentlyUsedFilesManager.MaxEntries = 3;
            foreach (string name in new[] { "a", "b", "c", "a", "d" })
                RecentlyUsedFilesManager.AddFile(Path.Combine(_dir, name + ".wbpj"), FileTypesContainer.Project_FileType_Name);
            RecentlyUsedFilesManager.AddFile(Path.Combine(_dir, "s.wbjn"), FileTypesContainer.Journal_FileType_Name);

            RecentlyUsedFilesManager.UpdateFileList();
            // Four indexes are asked for and the null past the three entries is filtered out.
            Assert.Equal(new[] { "d", "a", "c" }, Enumerable.Range(0, 4)
                .Select(i => RecentlyUsedFilesManager.GetFileAtIndex(i, FileTypesContainer.Project_FileType_Name))
                .Where(p => p != null).Select(Path.GetFileNameWithoutExtension));
            // The journal file is kept in its own list, so it is not among the three projects.
            Assert.Equal("s.wbjn", Path.GetFileName(RecentlyUsedFilesManager.GetFileAtIndex(0, FileTypesContainer.Journal_FileType_Name)));
        }
    

        [Fact]
        public void RevertPutsTheFilesFolderBackAsLastSaved()
        {
            var context = _kernel.CommandManager.RootContext;
            // Written before the save, so it is part of the saved state.
            UserFile("kept.txt");
            string projectFile = Path.Combine(_dir, "revert.wbpj");
            SaveCommand.InvokeAndWait(context, null, projectFile, false);
            string kept = Path.Combine(FileManager.GetUserFilesDirectory(projectFile), "kept.txt");
            File.WriteAllText(kept, "changed");
            string added = UserFile("added.txt");
            // Only the file added after the save is listed for deletion; the changed file is not.
            Assert.Equal(new[] { added }, _kernel.Project.FileManager.GetFilesToDeleteForRevert());

            RevertFilesCommand.InvokeAndWait(context, null);
            Assert.False(File.Exists(added));
            // Revert restores the content kept.txt had when the project was saved.
            Assert.Equal("data", File.ReadAllText(kept));
        }

        [Fact]
        public void MessagesAreEntitiesThatLeaveTheProjectUnmodified()
        {
            var context = _kernel.CommandManager.RootContext;
            // Publishing a message event stores it as a message entity that the query below
            // returns.
            _kernel.EventManager.PublishAndWait(new StandardMessageEvent(MessageType.Warning, "W", "Solver", "careful", null));
            DataReference message = GetMessagesQuery.InvokeAndWait(context).Single();
            Assert.Equal("careful", _kernel.Project.Bind<StoredMessage>(message).Summary);
            // Storing a message does not mark the project modified.
            Assert.False(_kernel.Project.IsModified());

            ClearMessagesCommand.InvokeAndWait(context);
            Assert.Empty(GetMessagesQuery.InvokeAndWait(context));
            // Clearing removes the message entity, so its old reference is dead.
            Assert.False(message.IsAlive);
        }

        /// <summary>
        /// Storage double backed by a dictionary: GetMessages and GetStoredMessage read it,
        /// StoreMessage returns null and DeleteMessages does nothing.
        /// </summary>
        private class MessageStore : Melmedex.UI.IMessageStorage
        {
            public readonly System.Collections.Generic.Dictionary<DataReference, StoredMessage> Stored = new System.Collections.Generic.Dictionary<DataReference, StoredMessage>();
            public DataReferenceSet GetMessages() => new DataReferenceSet(Stored.Keys);
            public StoredMessage GetStoredMessage(DataReference message, bool lockContainer) => Stored[message];
            public DataReference StoreMessage(IFullContext context, IMessage iMessage) => null;
            public void DeleteMessages(object associatedObject, Func<StoredMessage, bool> shouldMessageBeDeleted) { }
        }

        // Two sourceless warnings swap their texts: after the update they still differ, so the
        // Messages view must not mark either as a duplicate.
        [Fact]
        public void UpdatedSourcelessMessagesAreNotDuplicatesOfTheirOldTexts()
        {
            var context = _kernel.CommandManager.RootContext;
            // Builds a warning with a null source and the given text.
            StoredMessage Stored(string text) => new StoredMessage(new StandardMessageEvent(MessageType.Warning, "W", null, text, null), null, null, MessageCategory.General);
            _kernel.EventManager.PublishAndWait(new StandardMessageEvent(MessageType.Warning, "W", "Solver", "a", null));
            _kernel.EventManager.PublishAndWait(new StandardMessageEvent(MessageType.Warning, "W", "Solver", "b", null));
            DataReference[] messages = GetMessagesQuery.InvokeAndWait(context).ToArray();
            var store = new MessageStore();
            store.Stored[messages[0]] = Stored("a");
            store.Stored[messages[1]] = Stored("b");
            var handler = new Melmedex.UI.MessageHandler(store, m => false);
            // The handler first loads a and b under their references.
            handler.LoadModel();
            store.Stored[messages[0]] = Stored("b");
            store.Stored[messages[1]] = Stored("a");
            // After the swap each reference holds the text the other one had at load time.
            handler.UpdateMessages(messages);
            Assert.False(handler.GetMessageInfo(messages[0]).IsDuplicated);
            Assert.False(handler.GetMessageInfo(messages[1]).IsDuplicated);
        }
    }
}
