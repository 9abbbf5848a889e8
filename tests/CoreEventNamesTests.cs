using System;
using System.IO;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.UI;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities.Table;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class CoreEventNamesTests
    {
        // Runs the job on the main window (UiJobsTests.Run) in a domain of its own: Mono's Windows Forms sends the quit of
        // File > Exit to the thread that first used it, so StartTests' program must find it unused in its domain.
        static void InDomain(CrossAppDomainDelegate test)
        {
            AppDomain domain = AppDomain.CreateDomain("Workbench", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(test);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        // A task reported through the GUI's progress monitor gets a Progress row and the status bar
        // while it runs; the row's Stop button, answered with Abort, stops it and both go away.
        [Fact]
        public void MonitoredTaskShowsUntilStopAbortsIt()
        {
            InDomain(() => UiJobsTests.Run((kernel, ui) =>
            {
                var status = (TK.StatusBarLabel)ui.MainWindow.Window.StatusBar.Items[0];
                var monitor = new ProgressMonitor();
                monitor.BeginTask("Demo task", 10);
                Assert.Equal("Demo task", status.Text);
                var rows = ProgressModel.Instance.GetRows();
                Assert.Equal(2, rows.Count);

                var timer = new SWF.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    SWF.Form dialog = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    dialog.DialogResult = SWF.DialogResult.OK; // the Abort dialog's OK button is Abort
                };
                timer.Start();
                ProgressModel.Instance.OnEditButtonClick(rows[1], ProgressModel.Instance.GetColumns()[2], "");
                Assert.True(monitor.IsCancelled);
                Assert.NotEqual("Demo task", status.Text);
                Assert.Single(ProgressModel.Instance.GetRows());
            }));
        }

        // The Property view follows a property that the set-property command changes, and the Undo
        // of an edit made in the view itself.
        [Fact]
        public void PropertyViewFollowsSetPropertyCommandAndUndo()
        {
            InDomain(() => UiJobsTests.Run((kernel, ui) =>
            {
                string path = Path.Combine(Path.GetTempPath(), "core-event-names-test.txt");
                File.WriteAllText(path, "x");
                IProtectedContext context = kernel.CommandManager.RootContext;
                DataReference file = kernel.Project.FileManager.RegisterFile(path, "Text", false).Reference;
                Workspace.ActivateView(PropertyView.ViewName);
                DataReferenceTableModel model = DataReferenceTableModel.GetInstance(Workspace.ActiveWorkspace);
                model.AddProperties(file, PropertyEditCommitMode.Immediate);
                Func<Row> row = () => model.GetRows().First(r => model.GetCellData(r, new Column(0))?.DisplayText == "FileName");
                Func<string> value = () => model.GetCellData(row(), new Column(1)).DisplayText;

                SetEntityPropertyCommand.InvokeAndWait(context, file, "FileName", "by-command.txt");
                Assert.Equal("by-command.txt", value());
                model.SetCellValue(row(), new Column(1), "by-user.txt");
                Assert.Equal("by-user.txt", value());
                context.InvokeUndo().Wait();
                Assert.Equal("by-command.txt", value());
            }));
        }

        // With the program's feature definitions loaded as its start loads them, Edit > Undo shows the step of a
        // set-property command, and clicking it restores the value.
        [Fact]
        public void UndoShowsWithTheFeatureDefinitionsAndUndoesSetProperty()
        {
            InDomain(() =>
            {
                ((Melmedex.Utilities.RuntimeFeatureStatus)Melmedex.Utilities.Features.Current).LoadFeaturesFromAssembly(typeof(UIManager).Assembly, "Melmedex.UI.Features.xml");
                UiJobsTests.Run((kernel, ui) =>
                {
                    string path = Path.Combine(Path.GetTempPath(), "undo-feature-test.txt");
                    File.WriteAllText(path, "x");
                    DataReference file = kernel.Project.FileManager.RegisterFile(path, "Text", false).Reference;
                    SetEntityPropertyCommand.InvokeAndWait(kernel.CommandManager.RootContext, file, "FileName", "by-command.txt");
                    ui.Refresh();
                    var menus = SWF.Application.OpenForms.Cast<SWF.Form>().Single(f => f.Text == ui.MainWindow.Window.Text).Controls.OfType<SWF.MenuStrip>().Single();
                    var edit = (SWF.ToolStripMenuItem)menus.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == "&Edit" && i.Available);
                    edit.DropDownItems.Cast<SWF.ToolStripItem>().Single(i => i.Text == "Undo Set FileName" && i.Available && i.Enabled).PerformClick();
                    Assert.Equal("undo-feature-test.txt", kernel.Project.GetProperty(file, "FileName"));
                });
            });
        }
    }
}
