/*
 * Two tests at user-interface level. The first checks that typing exit into the command window
 * closes it. The second checks that running a script through the core's command makes that script
 * the most recent journal-type file. The shell's private field and Enter handler are reached by
 * reflection, since the test calls them directly instead of going through real key input.
 */
using System;
using System.IO;
using System.Reflection;
using Melmedex.Core;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.FileManagement;
using Melmedex.UI;
using Melmedex.UI.Dialogs;
using Xunit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class ShellExitTests
    {
        // Typing exit at the command window's prompt (Enter hands the line over with its newline) closes the window.
        [Fact]
        public void TypedExitClosesTheCommandWindow()
        {
            UiJobsTests.Run((kernel, ui) =>
            {
                bool closed = false;
                var dialog = new ShellDialog();
                dialog.BeforeClose += (sender, args) => closed = true;
                dialog.Show();
                // ShellDialog keeps its shell in the private _shell field, read here by
                // reflection.
                var shell = (Shell)typeof(ShellDialog).GetField("_shell", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // The newline is part of the text because Enter passes the line on with it.
                shell.SetInputText("exit\n");
                // Calls the private Enter handler directly, standing in for a key press.
                typeof(Shell).GetMethod("OnEnterKeyPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(shell, new object[] { new Melmedex.UI.Toolkit.EventArgs() });
                Assert.True(closed);
            });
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
            // Keeps the recent-files list in the temporary directory, which the finally block
            // removes along with the script.
            RecentlyUsedFilesManager.StoragePath = Path.Combine(dir, "recent.txt");
            try
            {
                RunScriptCommand.InvokeAndWait(new Kernel().RootCommandContext, script);
                // Index 0 of the list kept under the journal file type must be the path of the
                // script just run.
                Assert.Equal(script, RecentlyUsedFilesManager.GetFileAtIndex(0, FileTypesContainer.Journal_FileType_Name));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
