using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Melmedex.Core.DataModel;
using Melmedex.UI;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Standard;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class GridFocusTests
    {
        // A row removed while one of its cells has the focus (Remove from List in the Files view)
        // takes the focus with it, and the grid still paints.
        [Fact]
        public void RemovingFocusedRowClearsFocusAndGridStillDraws()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new TK.GridView { Size = new TK.Drawing.Size(200, 100) };
            grid.Columns.Add();
            for (int r = 0; r < 3; r++)
            {
                grid.Rows.Add();
                grid.Cells.SetCell(r, 0, new TK.GridViewTextCell(r.ToString()));
            }
            grid.Cells[1, 0].Select();
            grid.Rows.RemoveAt(1);
            Assert.Null(grid.FocusedCell);
            Paint(grid);
        }

        // Ticking Ascending in Sort Settings rebuilds its grid while the click is still handled: the
        // click then focuses no cell of the old grid, and the grid still paints.
        [Fact]
        public void CheckBoxClickThatRebuildsGridKeepsGridDrawn()
        {
            UiJobsTests.Run((kernel, ui) =>
            {
                var files = (TableView)ui.GetActiveWorkspace().GetView(FilesView.ViewName);
                files.Refresh();
                var view = new SortSettingView();
                var model = new SortSettingTableModel { SettingView = view, SortedView = files };
                view.TableModel = model;
                model.ColumnsToSort = "0";
                TK.GridView grid = view.GridView;
                grid.Size = new TK.Drawing.Size(300, 100);
                TK.Drawing.PointF box = grid.PointFromWorld(grid.Cells[0, 2].Bounds.CenterPoint);
                typeof(TK.GridView).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new TK.MouseEventArgs(TK.MouseButton.Left, (int)box.X, (int)box.Y, 0, 0, TK.Keys.None) });
                Assert.Equal("0-", model.ColumnsToSort);
                Paint(grid);
            });
        }

        // A cell update queued for a row that is then deleted (Remove from List) goes with the row,
        // so the refresh does not draw a row that is gone (for the last row, one past the end).
        [Fact]
        public void UpdateQueuedForDeletedRowIsDropped()
        {
            UiJobsTests.Run((kernel, ui) =>
            {
                var files = (TableView)ui.GetActiveWorkspace().GetView(FilesView.ViewName);
                files.Refresh();
                var events = new ViewModelEvent[] { new UpdateTableCellEvent(files.TableModel, 1, 0), new DeleteTableRowEvent(files.TableModel, new Melmedex.Utilities.Table.Row(1)) };
                Assert.DoesNotContain(files.BuildCellUpdateEventStack(events), e => e is UpdateTableCellEvent);
            });
        }

        // Tab in the grid's last cell passes the focus on to the next control of its window.
        [Fact]
        public void TabInLastCellMovesFocusToNextControl()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new KeyGrid { Size = new TK.Drawing.Size(200, 100) };
            grid.Columns.Add();
            grid.Rows.Add();
            grid.Cells.SetCell(0, 0, new TK.GridViewTextCell("x"));
            var next = new TK.TextBox();
            var win = new TK.Window();
            win.Add(grid);
            win.Add(next);
            win.Show();
            try
            {
                grid.Focus();
                grid.FocusedCell = grid.Cells[0, 0];
                grid.Key(TK.Keys.Tab);
                Assert.True(SWF.Control.FromHandle(next.Handle).Focused);
            }
            finally
            {
                win.Close();
            }
        }

        class KeyGrid : TK.GridView
        {
            public void Key(TK.Keys keys) { OnKeyDown(new TK.KeyEventArgs(keys)); }
        }

        static void Paint(TK.GridView grid)
        {
            using (var graphics = TK.Drawing.Graphics.FromImage(new TK.Image(grid.Size.Width, grid.Size.Height)))
                typeof(TK.GridView).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new TK.Drawing.PaintEventArgs(graphics, new TK.Drawing.Rectangle(0, 0, grid.Size.Width, grid.Size.Height)) });
        }

        // Edit > Repair with a file of another type than a file without a file type: the operation
        // asks whether to use it anyway.
        [Fact]
        public void RepairWithFileOfAnotherTypeAsksToUseIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "GridFocusTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string other = Path.Combine(dir, "other.csv");
            File.WriteAllText(other, "x");
            string asked = null;
            var timer = new SWF.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                SWF.Form dialog = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null || UiJobsTests.All(dialog).OfType<SWF.ComboBox>().Any())
                    return;
                asked = string.Join(" ", UiJobsTests.All(dialog).Select(c => c.Text));
                UiJobsTests.All(dialog).OfType<SWF.Button>().First(b => b.Text.Replace("&", "") is "Cancel" or "OK").PerformClick();
            };
            UiJobsTests.Run((kernel, ui) =>
            {
                DataReference file = kernel.Project.FileManager.RegisterFile(Path.Combine(dir, "a.txt"), null, false).Reference;
                View files = ui.GetActiveWorkspace().GetView(FilesView.ViewName);
                files.SetSelection(new[] { file });
                UiJobsTests.AnswerFileDialog(other);
                timer.Start();
                ui.InvokeOperation(typeof(ReLinkFileOperation), files, null);
            });
            timer.Dispose();
            Directory.Delete(dir, true);
            Assert.Contains("other.csv is not the same type of file as a.txt", asked);
        }

        // An empty clipboard (Mono's Clipboard gives null then) reads as data without text, as a
        // table view's Paste asks on the first click in a grid.
        [Fact]
        public void EmptyClipboardHoldsNoText()
        {
            Assert.True(TK.Application.Initialize());
            Assert.False(TK.Clipboard.GetDataObject().ContainsText());
        }

        // A Files pane shown at the last exit is restored at the next start with its table model
        // active, so the project's files are listed.
        [Fact]
        public void FilesPaneShownAtLastExitIsActiveAtStart()
        {
            UiJobsTests.Run((kernel, ui) =>
            {
                Workspace.ActivateView(ui.GetActiveWorkspace(), FilesView.ViewName, false, false);
                ui.GetActiveWorkspace().SaveWindowStateBeforeShutdown();
            });
            FilesTableModel.Instance = null;
            bool active = false;
            UiJobsTests.Run((kernel, ui) =>
            {
                active = FilesTableModel.Instance.Active;
                Workspace.DeactivateView(ui.GetActiveWorkspace(), FilesView.ViewName, false);
                ui.GetActiveWorkspace().SaveWindowStateBeforeShutdown();
            });
            Assert.True(active);
        }
    }
}
