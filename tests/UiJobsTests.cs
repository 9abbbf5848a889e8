using System;
using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.FileManagement;
using Melmedex.UI;
using Melmedex.UI.Standard;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class UiJobsTests
    {
        // Types the path into the file dialog the operation opens (Mono's managed one) and presses its Open/Save button.
        internal static void AnswerFileDialog(string path)
        {
            var timer = new SWF.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                SWF.Form dialog = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(f => f.Modal && f.Visible);
                var name = dialog == null ? null : All(dialog).OfType<SWF.ComboBox>().LastOrDefault(c => c.GetType() == typeof(SWF.ComboBox) && c.DropDownStyle == SWF.ComboBoxStyle.DropDown);
                var button = dialog == null ? null : All(dialog).OfType<SWF.Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                if (name == null || button == null)
                    return;
                timer.Stop();
                name.Text = path;
                button.PerformClick();
            };
            timer.Start();
        }

        internal static System.Collections.Generic.IEnumerable<SWF.Control> All(SWF.Control parent)
        {
            foreach (SWF.Control c in parent.Controls) { yield return c; foreach (var d in All(c)) yield return d; }
        }

        // File > Save As writes the project to the file picked in the dialog and retitles the window;
        // File > New empties it; File > Open reads the file back with its data.
        [Fact]
        public void SaveAsNewThenOpenThroughTheFileMenuOperations()
        {
            string dir = Path.Combine(Path.GetTempPath(), "UiJobsTests" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "jobs.wbpj");
            Directory.CreateDirectory(dir);
            RecentlyUsedFilesManager.StoragePath = Path.Combine(dir, "recent.txt");
            Run((kernel, ui) =>
            {
                kernel.Project.SetValue("answer", "42");

                AnswerFileDialog(file);
                ui.InvokeOperation(typeof(SaveProjectAsOperation));
                Assert.True(File.Exists(file));
                Assert.StartsWith("jobs", ui.MainWindow.Window.Text);

                ui.InvokeOperation(typeof(NewProjectOperation));
                Assert.Null(kernel.Project.FileManager.GetProjectFile());
                Assert.NotEqual("42", kernel.Project.GetValue("answer"));

                AnswerFileDialog(file);
                ui.InvokeOperation(typeof(OpenProjectOperation));
                Assert.Equal(file, kernel.Project.FileManager.GetProjectFile());
                Assert.Equal("42", kernel.Project.GetValue("answer"));
                Assert.StartsWith("jobs", ui.MainWindow.Window.Text);
            });
            Directory.Delete(dir, true);
        }

        // Closing the main window (what the window manager's close does) with a modified project asks
        // File > Exit's question; Cancel keeps the program running.
        [Fact]
        public void ClosingTheMainWindowOfAModifiedProjectAsksAndCancelKeepsItRunning()
        {
            string asked = null;
            var timer = new SWF.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                SWF.Form dialog = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                asked = string.Join(" ", All(dialog).Select(c => c.Text));
                All(dialog).OfType<SWF.Button>().First(b => b.Text.Replace("&", "") == "Cancel").PerformClick();
            };
            Run((kernel, ui) =>
            {
                kernel.Project.SetValue("answer", "42");
                timer.Start();
                SWF.Application.OpenForms.Cast<SWF.Form>().Single(f => f.Text == ui.MainWindow.Window.Text).Close();
                Assert.Contains("The current project has been modified.", asked);
                Assert.False(ui.IsShuttingDown);
                Assert.True(ui.MainWindow.Window.Visible);
            });
            timer.Dispose();
        }

        // The kernel, the UI manager and the main window as the program's start makes them, for a job on them.
        internal static void Run(Action<Kernel, UIManager> job)
        {
            Assert.True(TK.Application.Initialize());
            var kernel = new Kernel();
            kernel.Start();
            var ui = new UIManager(kernel);
            // Kernels made by tests running beside this one reset the default context: keep this kernel's on this thread.
            IDisposable use = Melmedex.Core.Commands.CurrentContext.Use(kernel.CommandManager.RootContext);
            try
            {
                ui.ImageLibrary.AddImagesFromDirectory(Path.Combine(Path.GetDirectoryName(typeof(UIManager).Assembly.Location), "Images"));
                ui.IconLibrary["Workbench"] = new TK.Drawing.Icon(ui.ImageLibrary["Workbench"]);
                ui.Initialize();
                ui.CreateWindow("Workbench");
                job(kernel, ui);
            }
            finally
            {
                // Disposed here, while the display is up: Mono's finalizers fail on controls left to the domain's unload.
                foreach (SWF.Form form in SWF.Application.OpenForms.Cast<SWF.Form>().ToList())
                    form.Dispose();
                ui.ShutDown();
                use.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
