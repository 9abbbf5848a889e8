/*
 * Tests for the utility library: zip and tar.gz archives, the typed registry file, boolean
 * expression parsing, a file logger that cannot open its file, archiving and replaying directory
 * changes, usage counters sent by the APIP service, a dynamic matrix, graph ancestor search and
 * word wrapping. Each file-based test makes its own temporary folder with NewTempDir and deletes
 * it at its end. None of these tests builds the UI toolkit or the kernel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Apip.Client;
using Melmedex.Utilities;
using Melmedex.Utilities.Apip;
using Melmedex.Utilities.Archives;
using Melmedex.Utilities.EnvInterface;
using Melmedex.Utilities.Expression;
using Melmedex.Utilities.Files;
using Melmedex.Utilities.Graphs;
using Melmedex.Utilities.Registry;
using Xunit;

namespace Melmedex.Tests
{
    public class UtilitiesTests
    {
        static string NewTempDir()
        {
            // The "N" format gives the GUID as 32 hex digits with no hyphens, so each call makes a
            // fresh folder and parallel runs do not share files.
            string dir = Path.Combine(Path.GetTempPath(), "melmedex-utilities-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Packs a small project folder with the archiver, unpacks it elsewhere, and compares.
        static void RoundTrip(IArchiver archiver, IUnarchiver unarchiver, string archiveName)
        {
            string dir = NewTempDir();
            string project = Path.Combine(dir, "project");
            Directory.CreateDirectory(Path.Combine(project, "files", "dp0"));
            File.WriteAllText(Path.Combine(project, "design.wbpj"), "project file");
            // The file name holds a space and a non-ASCII "ü", and it sits two folders deep, so
            // the round trip also checks that names and nested folders survive the format.
            File.WriteAllText(Path.Combine(project, "files", "dp0", "result ü.txt"), "result");

            archiver.ArchiveFile = new FileInfo(Path.Combine(dir, archiveName));
            // Entries are stored relative to BaseDirectory, so after extraction the files sit
            // directly under "restored" and not under the temp folder's full path.
            archiver.BaseDirectory = project;
            archiver.Files = new FileSet();
            archiver.Files.AddDirectory(project);
            archiver.Compress(6);

            // The unarchiver reads the very FileInfo the archiver wrote to.
            unarchiver.ArchiveFile = archiver.ArchiveFile;
            unarchiver.DestinationDirectory = new DirectoryInfo(Path.Combine(dir, "restored"));
            unarchiver.Extract();

            string restored = unarchiver.DestinationDirectory.FullName;
            Assert.Equal("project file", File.ReadAllText(Path.Combine(restored, "design.wbpj")));
            Assert.Equal("result", File.ReadAllText(Path.Combine(restored, "files", "dp0", "result ü.txt")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ZipArchiveRestoresWhatWasArchived()
        {
            RoundTrip(new ZipArchiver2(), new ZipUnarchiver(), "project.zip");
        }

        [Fact]
        public void TarGzArchiveRestoresWhatWasArchived()
        {
            // The archiver and the unarchiver must be given the same compression type.
            RoundTrip(new TarArchiver(TarCompressionType.GZip), new TarUnarchiver(TarCompressionType.GZip), "project.tar.gz");
        }

        [Fact]
        public void RegistryKeepsTypedValuesAcrossSaveAndLoad()
        {
            string dir = NewTempDir(), file = Path.Combine(dir, "user.reg");
            // Load binds the static Registry to this file; keys made afterwards belong to it until
            // Unload.
            Registry.Load(file, RegistryObjectType.User);
            RegistryKey key = Registry.CreateKey("UserInterface/ArchiveOptions");
            key.SetValue("Comment", "tab\there ü");
            key.SetValue("Level", 7);
            // 1L << 40 is 1099511627776, above Int32.MaxValue, so the value can only come back
            // equal if it is kept as a long.
            key.SetValue("Size", 1L << 40);
            // 0.1 has no exact binary form, so equality checks that the double comes back bit for
            // bit.
            key.SetValue("Scale", 0.1);
            key.SetValue("IncludeResults", true);
            key.Close();
            Registry.Save();
            // After Unload the key is gone from memory (TryOpenKey gives null), so the reads below
            // can only come from the saved file.
            Registry.Unload();
            Assert.Null(Registry.TryOpenKey("UserInterface"));

            Registry.Load(file, RegistryObjectType.User);
            // A key created with the path "UserInterface/ArchiveOptions" comes back as a subkey
            // nested under "UserInterface".
            key = Registry.OpenKey("UserInterface").OpenSubKey("ArchiveOptions");
            Assert.Equal("tab\there ü", key.GetValue("Comment"));
            // The expected value is a boxed int, so this fails if the value comes back as a long
            // or a string.
            Assert.Equal(7, key.GetValue("Level"));
            Assert.Equal(1L << 40, key.GetValue("Size"));
            Assert.Equal(0.1, key.GetValue("Scale"));
            Assert.Equal(true, key.GetValue("IncludeResults"));
            Assert.Equal(5, key.NumberOfValues);
            // A string value is not converted on a typed read; GetInt32Value throws
            // RegistryException.
            Assert.Throws<RegistryException>(() => key.GetInt32Value("Comment"));
            Registry.Unload();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void BooleanExpressionsFollowAndOrAndParentheses()
        {
            var evaluator = new BooleanExpressionEvaluator();
            // This is true only if "and" binds tighter than "or": true or (false and false) is
            // true, while left-to-right order would give (true or false) and false, which is
            // false.
            Assert.True(evaluator.EvaluateConstant("true or false and false"));
            // The parentheses make "or" go first; "F" is read as false.
            Assert.False(evaluator.EvaluateConstant("(true or false) and F"));
            Assert.True(evaluator.EvaluateConstant("t && (f || True)"));
            // A parenthesis left open makes EvaluateConstant throw FormatException.
            Assert.Throws<FormatException>(() => evaluator.EvaluateConstant("true and (false"));
        }

        // A log file that cannot be opened (here a folder's path) leaves logging silent instead of failing the start.
        [Fact]
        public void LogFileThatCannotBeOpenedLogsNothing()
        {
            string dir = NewTempDir();
            // The log file's path is a directory, so it cannot be opened as a file; the test
            // passes when neither the constructor, Log nor Close throws.
            var logger = new FileLogger(dir, false);
            logger.Log(LogLevel.INFO, "not written");
            logger.Close();
            // A non-recursive delete succeeds only if the logger left nothing inside the folder.
            Directory.Delete(dir);
        }

        /// <summary>
        /// Rethrows every file error and failure, so any problem during archiving or replay fails
        /// the test at once.
        /// </summary>
        class FailingBehavior : IArchiveBehavior, IUnarchiveDiffBehavior
        {
            public ArchiveErrorBehavior ErrorBehavior => ArchiveErrorBehavior.Stop;
            public void OnFileError(string path, Exception error) => throw error;
            public void OnFail(Exception e, string directory, string changeLog) => throw e;
            public void OnFileDelete(string fullPathToFile) { }
        }

        // A folder's changes since it was recorded travel in an archive and are replayed onto a copy of its old state.
        [Fact]
        public void DirectoryChangesArchivedAndReplayedOntoOldCopy()
        {
            string dir = NewTempDir(), work = Path.Combine(dir, "work"), copy = Path.Combine(dir, "copy");
            Directory.CreateDirectory(Path.Combine(work, "sub"));
            File.WriteAllText(Path.Combine(work, "changed.txt"), "old");
            File.WriteAllText(Path.Combine(work, "sub", "gone.txt"), "gone");
            // The copy is made before the state is recorded, so it holds the old state that the
            // changes are replayed onto.
            FileSystem.CopyDirectory(work, copy, true, DuplicateFileResolvePolicy.Overwrite);
            var checker = new DirectoryDiffChecker(work);
            checker.RecordStateOfTrackedDirectory();
            Assert.False(checker.HasChange());
            File.WriteAllText(Path.Combine(work, "changed.txt"), "new text");
            File.Delete(Path.Combine(work, "sub", "gone.txt"));
            Directory.CreateDirectory(Path.Combine(work, "added"));
            File.WriteAllText(Path.Combine(work, "added", "new.txt"), "new");
            // Three kinds of change are made: a file's text is edited, a file is deleted, and a
            // new folder with a file is added.
            Assert.True(checker.HasChange());

            string archive = Path.Combine(dir, "changes.zip");
            checker.SerializeAndArchiveChanges(new FailingBehavior(), archive);
            // A second checker on the copy reads the archive and applies the recorded edits,
            // deletions and additions to it.
            new DirectoryDiffChecker(copy).DeserializeChanges(new FailingBehavior(), archive);
            Assert.Equal("new text", File.ReadAllText(Path.Combine(copy, "changed.txt")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(copy, "added", "new.txt")));
            Assert.False(File.Exists(Path.Combine(copy, "sub", "gone.txt")));
            // The diff file used to carry the changes must not remain in the folder it was
            // replayed onto.
            Assert.False(File.Exists(Path.Combine(copy, DirectoryDiffChecker.DiffFileName)));
            Directory.Delete(dir, true);
        }

        class NoServerClientInfo : IApipClientInfo
        {
            /// <summary>
            /// With no server address the client has nowhere to post.
            /// </summary>
            public string AnalyticsServerUrl => null;
            public string ApplicationGuid => "";
            public string ApplicationName => "";
            public string ApplicationVersion => "";
            public bool UseSsl => false;
        }

        // Each send of a usage counter reports the increments since its last send. With every gate off the client
        // is never started (nothing is posted); in debug mode each sent record is dumped to a folder instead.
        [Fact]
        public void ApipCounterStartsAgainFromZeroAfterItsKeyIsSent()
        {
            string dir = NewTempDir();
            IFeatureStatus features = Features.Current;
            Features.Current = new DefaultFeatureStatus(true);
            // Points the service's dump folder at the temp folder, so each sent record is written
            // there as a file.
            Environment.SetEnvironmentVariable(MelvirenEnvConstants.MELMEDEX_FRAMEWORK_APIP_DUMP_FOLDER, dir);
            try
            {
                Type type = typeof(IApipService).Assembly.GetType("Melmedex.Utilities.Apip.StandardApipService");
                // The service is made by reflection from its type name, with a factory that always
                // returns the no-server client info and a configuration that keeps every gate off.
                var service = (IDisposableApipService)Activator.CreateInstance(type,
                    new Func<IApipConfiguration, IApipClientInfo>(c => new NoServerClientInfo()), new AlwaysOffApipConfiguration());
                // Two rounds of increment and send: if a send did not reset the counter, the
                // second dump would hold 2 and not 1.
                for (int i = 0; i < 2; i++)
                {
                    type.GetMethod("IncrementCounter").Invoke(service, new object[] { "Opened" });
                    service.Send("Opened", false);
                }
                service.Dispose();
                Assert.Equal(2, Directory.GetFiles(dir).Length);
                // Two files, one per send, each with the value 1.
                Assert.All(Directory.GetFiles(dir), f => Assert.Contains("\"Value\":1}", File.ReadAllText(f)));
            }
            finally
            {
                Features.Current = features;
                Environment.SetEnvironmentVariable(MelvirenEnvConstants.MELMEDEX_FRAMEWORK_APIP_DUMP_FOLDER, null);
                Directory.Delete(dir, true);
            }
        }

        // Zero cells of a value-type matrix are neither counted nor copied, so an array sized from ItemCount fits.
        [Fact]
        public void ValueMatrixCopiesItsNonZeroCellsIntoArrayOfItemCount()
        {
            var matrix = new DynamicMatrix<int>(2, 2);
            matrix.AddRow();
            matrix.AddColumn();
            matrix.AddColumn();
            matrix.AddColumn();
            matrix[0, 0] = 4;
            matrix[0, 2] = 7;
            // Only cells (0,0) and (0,2) are non-zero, so ItemCount is 2 and the copy gives { 4, 7
            // }.
            var array = new int[matrix.ItemCount];
            matrix.CopyTo(array);
            Assert.Equal(new[] { 4, 7 }, array);
        }

        class MapNavigator : IGraphNavigator<string>
        {
            public Dictionary<string, string[]> Children = new Dictionary<string, string[]>();
            public IGraphItemColorizer<string, TColor> CreateItemColorizer<TColor>() => new StandardCallbackColorizer<string, string, TColor>(n => n);
            /// <summary>
            /// A node missing from the map has no children.
            /// </summary>
            public IEnumerable<string> GetChildren(string node) => Children.TryGetValue(node, out var c) ? c : new string[0];
            public bool CyclicDependenciesAllowed => false;
        }

        // A target reached along two paths, and also given as a starting node, comes out once, before its ancestors.
        [Fact]
        public void AncestorsOfTargetReachedOnSeveralPathsComeOutOnce()
        {
            var navigator = new MapNavigator();
            navigator.Children["a"] = new[] { "b", "c" };
            navigator.Children["b"] = new[] { "t" };
            navigator.Children["c"] = new[] { "t" };
            // Edges a→b, a→c, b→t and c→t: t is a start node and is also reached through both b
            // and c, yet it appears once, first, followed by b, c, and a last.
            Assert.Equal(new[] { "t", "b", "c", "a" }, GraphAlgorithms.FindAncestors("t", new[] { "t", "a" }, navigator));
        }

        // With lines to spare, the line-limited wrap of a dotted word breaks where the plain wrap does.
        [Fact]
        public void LineLimitedWrapCountsDotsLikePlainWrap()
        {
            string text = "aa.bb.cc.dd.ee.ff.gg";
            // The limit of 20 lines is not reached here, so both wraps at width 7 must break the
            // dotted word at the same places.
            Assert.Equal(WordWrapper.Wrap(text, 7, false), WordWrapper.WrapWithLineLimit(text, 7, 20, false));
        }
    }
}
