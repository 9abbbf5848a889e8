using System;
using System.IO;
using Melmedex.Core;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Scripting;
using Xunit;

namespace Melmedex.Tests
{
    public class ShellExitTests
    {
        // The command window closes when its engine ends with ScriptingExitException: exit, typed
        // at the prompt (the shell hands the line over with its newline), ends it.
        [Fact]
        public void TypedExitEndsTheCommandWindowsEngine()
        {
            Assert.Throws<ScriptingExitException>(() => ScriptingEngineFactory.GetScriptingEngine().InterpretInput("exit\n"));
        }

        // Run Script File... runs the script through the core's command; File > Scripting's first
        // recent script is then that script.
        [Fact]
        public void RunScriptPutsTheScriptFirstInTheRecentScripts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ShellExitTests" + Guid.NewGuid().ToString("N"));
            string script = Path.Combine(dir, "ran.py");
            Directory.CreateDirectory(dir);
            File.WriteAllText(script, "ran = 1\n");
            RecentlyUsedFilesManager.StoragePath = Path.Combine(dir, "recent.txt");
            try
            {
                RunScriptCommand.InvokeAndWait(new Kernel().RootCommandContext, script);
                Assert.Equal(script, RecentlyUsedFilesManager.GetFileAtIndex(0, FileTypesContainer.Journal_FileType_Name));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
