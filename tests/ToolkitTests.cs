using Xunit;
using Melmedex.UI.Graphics;
using TK = Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.WindowManager;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class ToolkitTests
    {
        // Docking a pane Left of another at 25% gives it 25% of the width less half a splitter
        // (6 px); the split pane keeps the rest, right of the splitter.
        [Fact]
        public void WindowManagerDocksPaneLeftAtSplitPercent()
        {
            Assert.True(TK.Application.Initialize());
            var wm = new WindowManager { Size = new TK.Drawing.Size(400, 300) };
            var a = new Pane("A", wm) { ShowHeader = false };
            var b = new Pane("B", wm) { ShowHeader = false };
            var ca = new TK.Label();
            var cb = new TK.Label();
            a.AddControl(ca, null, "A");
            b.AddControl(cb, null, "B");
            Layout page = wm.CreateNewLayout("Page");
            page.Add(a, null, WindowDockLocation.Left, 1f);
            page.Add(b, a, WindowDockLocation.Left, 0.25f);
            wm.ActivateLayout("Page");
            Assert.Equal(new TK.Drawing.Rectangle(0, 0, 97, 300), cb.Bounds);
            Assert.Equal(new TK.Drawing.Rectangle(103, 0, 297, 300), ca.Bounds);
        }

        // Removing a view that a pane holds but does not show (Workspace.RemoveView) leaves the
        // pane showing the view it shows.
        [Fact]
        public void PaneRemovingUnshownControlKeepsShownOne()
        {
            Assert.True(TK.Application.Initialize());
            var win = new TK.Window { Text = "ToolkitTests", Size = new TK.Drawing.Size(400, 300) };
            var wm = new WindowManager { Parent = win };
            var a = new Pane("A", wm);
            var ca = new TK.Label();
            var cb = new TK.Label();
            a.AddControl(ca, null, "A");
            a.AddControl(cb, null, "B");
            wm.CreateNewLayout("Page").Add(a, null, WindowDockLocation.Left, 1f);
            wm.ActivateLayout("Page");
            win.Show();
            try
            {
                a.RemoveControl(cb);
                Assert.True(ca.Visible);
            }
            finally
            {
                win.Close();
            }
        }

        // Shift+Down from the focused cell extends the selection from the cell focused when Shift
        // went down, so two presses select the three cells of the column.
        [Fact]
        public void GridViewShiftDownExtendsSelectionFromAnchor()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new KeyGrid();
            grid.Columns.Add();
            grid.Columns.Add();
            for (int r = 0; r < 4; r++)
            {
                grid.Rows.Add();
                for (int c = 0; c < 2; c++)
                    grid.Cells.SetCell(r, c, new TK.GridViewTextCell(r + "," + c));
            }
            grid.Cells[0, 0].Selected = true;
            grid.FocusedCell = grid.Cells[0, 0];
            grid.Key(TK.Keys.ShiftKey | TK.Keys.Shift);
            grid.Key(TK.Keys.Down | TK.Keys.Shift);
            grid.Key(TK.Keys.Down | TK.Keys.Shift);
            Assert.Same(grid.Cells[2, 0], grid.FocusedCell);
            Assert.Equal(new[] { "0,0", "1,0", "2,0" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(grid.SelectedCells, x => x.Text), t => t)));
        }

        // Right from the last row's text cell, with only a progress bar cell (not selectable)
        // before the grid's edge, finds no cell and leaves the focus where it was.
        [Fact]
        public void GridViewRightBeforeProgressCellAtEdgeKeepsFocus()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new KeyGrid();
            grid.Columns.Add();
            grid.Columns.Add();
            grid.Rows.Add();
            grid.Cells.SetCell(0, 0, new TK.GridViewTextCell("job"));
            grid.Cells.SetCell(0, 1, new TK.GridViewProgressBarCell());
            grid.Cells[0, 0].Selected = true;
            grid.FocusedCell = grid.Cells[0, 0];
            grid.Key(TK.Keys.Right);
            Assert.Same(grid.Cells[0, 0], grid.FocusedCell);
        }

        // A grid block names its rows 1, 2, ... and its columns like a spreadsheet: A..Z, then AA, AB.
        [Fact]
        public void DiagramGridBlockNamesRowsAndColumnsByPosition()
        {
            var block = new TK.DiagramGridBlock(2, 28);
            Assert.Equal(new[] { "1", "2" }, new[] { block.Rows[0].Text, block.Rows[1].Text });
            Assert.Equal(new[] { "A", "Z", "AA", "AB" }, new[] { block.Columns[0].Text, block.Columns[25].Text, block.Columns[26].Text, block.Columns[27].Text });
        }

        // Ending an edit cancelled through a plain GridViewCell reference (as a table view's
        // Cancel button does) drops the typed text and ends the edit.
        [Fact]
        public void GridViewCellEndEditCancelledKeepsOldText()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new KeyGrid();
            grid.Columns.Add();
            grid.Rows.Add();
            var text = new TK.GridViewTextCell("old");
            grid.Cells.SetCell(0, 0, text);
            text.BeginEdit("new", false);
            Assert.True(text.IsEditing);
            TK.GridViewCell cell = text;
            cell.EndEdit(true);
            Assert.False(text.IsEditing);
            Assert.Equal("old", text.Text);
        }

        // F2 or BeginEdit on a password-masked cell starts the edit from the real text, so ending
        // the edit without retyping keeps the value instead of storing the mask characters.
        [Fact]
        public void GridViewMaskedCellF2EditKeepsText()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new KeyGrid();
            grid.Columns.Add();
            grid.Rows.Add();
            var text = new TK.GridViewTextCell("secret") { PasswordMask = true };
            grid.Cells.SetCell(0, 0, text);
            grid.FocusedCell = text;
            grid.Key(TK.Keys.F2);
            Assert.True(text.IsEditing);
            text.EndEdit();
            Assert.Equal("secret", text.Text);
            text.BeginEdit();
            text.EndEdit();
            Assert.Equal("secret", text.Text);
        }

        class KeyGrid : TK.GridView
        {
            public void Key(TK.Keys keys) { OnKeyDown(new TK.KeyEventArgs(keys)); }
        }

        // Removing a selected link from a diagram also drops it from the diagram's selected links.
        [Fact]
        public void DiagramRemovingSelectedLinkDropsItFromSelection()
        {
            Assert.True(TK.Application.Initialize());
            var diagram = new TK.Diagram();
            var link = new TK.DiagramLink(null, null);
            diagram.Links.Add(link);
            link.Selected = true;
            diagram.Links.Remove(link);
            Assert.False(diagram.SelectedLinks.Contains(link));
        }

        // Setting a tab through the collection's indexer detaches the old tab and attaches the new.
        [Fact]
        public void TabCollectionIndexerReplacesTab()
        {
            Assert.True(TK.Application.Initialize());
            var tabs = new TK.TabControl2();
            tabs.Tabs.Add("a");
            TK.Tab2 old = tabs.Tabs.Add("b");
            var tab = new TK.Tab2("c");
            tabs.Tabs[1] = tab;
            Assert.Equal(new[] { 1, -1 }, new[] { tab.Index, old.Index });
        }

        // Construct.Color(uint) unpacks RRGGBBAA, most significant byte first, into the r,g,b,a fields.
        [Fact]
        public void ConstructColorUnpacksRgbaFromHighByte()
        {
            Color c = Construct.Color(0x11223344u);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, new[] { c.r, c.g, c.b, c.a });
        }
    }
}
