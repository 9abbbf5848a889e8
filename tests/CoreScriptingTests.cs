/*
 * Tests the scripting engine through its public calls. A typed expression's result shows up in the
 * output. A multi-line definition is accepted only once a blank line ends it. Tab completion finds
 * a name defined earlier. A journal recorded around one property change replays that change. Run
 * points the engine's standard output at a fresh memory stream before feeding it lines, so what
 * those lines print can be read back as text.
 */
using System.IO;
using System.Text;
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Scripting;
using Melmedex.Core.Shell;
using Xunit;

namespace Melmedex.Tests
{
    public class CoreScriptingTests
    {
        /// <summary>
        /// Feeds each line to the engine in order and returns everything written to the stream,
        /// decoded with Encoding.Default.
        /// </summary>
        static string Run(IScriptingEngine engine, params string[] lines)
        {
            var output = new MemoryStream();
            engine.SetStandardOutput(output);
            foreach (string line in lines)
                engine.InterpretInput(line);
            return Encoding.Default.GetString(output.ToArray());
        }

        [Fact]
        public void TypedStatementPrintsItsResult()
        {
            Assert.Contains("42", Run(ScriptingEngineFactory.GetScriptingEngine(), "6 * 7"));
        }

        [Fact]
        public void UnfinishedStatementAsksForContinuation()
        {
            var engine = new PythonScriptingEngine();
            // InterpretInput returns false while the definition is still open, and false again for
            // the indented body line.
            Assert.False(engine.InterpretInput("def twice(x):"));
            Assert.False(engine.InterpretInput("    return 2 * x"));
            // The empty line ends the definition, so this call returns true.
            Assert.True(engine.InterpretInput(""));
            // Run reuses the same engine, so twice is still defined: twice(5) gives 2 * 5 = 10.
            Assert.Contains("10", Run(engine, "twice(5)"));
        }

        [Fact]
        public void TabCompletesAKnownName()
        {
            var engine = new PythonScriptingEngine();
            engine.InterpretInput("journal_value = 1");
            // FindMatches gets the whole line, so Root plus the completion from GetNext must
            // rebuild the full line.
            TabCompletionMatches matches = TabCompletionMatches.FindMatches(engine, "x = journal_v");
            Assert.Equal(1, matches.Count);
            Assert.Equal("x = journal_value", matches.Root + matches.GetNext());
        }

        [Fact]
        public void RecordedJournalRunsBackToTheSameEffect()
        {
            var kernel = new Kernel();
            var type = new DataEntitySpec("Bolt");
            type.AddMember("Count", new IntegerSpec<int> { Default = 1 });
            kernel.Project.DataModel.RegisterType(type);
            // The container is created first and its reference becomes the parent of the new
            // entity.
            DataReference bolt = kernel.Project.DataModel.AddEntity(kernel.Project.DataModel.AddContainer("Design", "Design 1"), "Bolt", "Bolt 1");
            IProtectedContext context = kernel.RootCommandContext;
            string journal = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wbjn");
            try
            {
                // Recording covers only the one property command between start and stop, so the
                // journal holds Count being set to 4.
                RecordCommandsToFileCommand.InvokeAndWait(context, journal);
                SetEntityPropertyCommand.InvokeAndWait(context, bolt, "Count", 4);
                StopRecordingCommandsToFileCommand.InvokeAndWait(context, journal);

                // Count is reset straight through the data model, outside the recording, so a 4
                // after the replay can only come from the journal.
                kernel.Project.DataModel.SetProperty(bolt, "Count", 1);
                RunScriptCommand.InvokeAndWait(context, journal);
                Assert.Equal(4, kernel.Project.DataModel.GetProperty(bolt, "Count"));
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary journal does not stay
                // behind.
                File.Delete(journal);
            }
        }
    }
}
