using System;
using System.IO;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.UI;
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
            var grid = new PaintGrid { Size = new TK.Drawing.Size(200, 100) };
            grid.Columns.Add();
            for (int r = 0; r < 3; r++)
            {
                grid.Rows.Add();
                grid.Cells.SetCell(r, 0, new TK.GridViewTextCell(r.ToString()));
            }
            grid.Cells[1, 0].Select();
            grid.Rows.RemoveAt(1);
            Assert.Null(grid.FocusedCell);
            grid.Paint();
        }

        class PaintGrid : TK.GridView
        {
            public void Paint()
            {
                using (var graphics = TK.Drawing.Graphics.FromImage(new TK.Image(Size.Width, Size.Height)))
                    OnPaint(new TK.Drawing.PaintEventArgs(graphics, new TK.Drawing.Rectangle(0, 0, Size.Width, Size.Height)));
            }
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
