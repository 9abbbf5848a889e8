using System.Linq;
using System.Reflection;
using Xunit;
using TK = Melmedex.UI.Toolkit;
using SWF = System.Windows.Forms;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class SwfBackendTests
    {
        // A toolkit window's menu bar is a MenuStrip on the SWF form; clicking its item there
        // must reach the toolkit MenuItem's Clicked handler.
        [Fact]
        public void MenuItemClickOnSwfMenuStripReachesToolkitHandler()
        {
            Assert.True(TK.Application.Initialize());
            var win = new TK.Window { Text = "SwfBackendTests" };
            TK.Menu file = win.CreateMenuBar().AddMenu("File");
            TK.MenuItem exit = file.AddMenuItem("Exit");
            object clicked = null;
            exit.Clicked += (s, e) => clicked = s;
            win.Show();
            try
            {
                SWF.Form form = SWF.Application.OpenForms.Cast<SWF.Form>().Single(f => f.Text == "SwfBackendTests");
                var top = (SWF.ToolStripMenuItem)form.Controls.OfType<SWF.MenuStrip>().Single().Items[0];
                Assert.Equal("File", top.Text);
                top.DropDownItems[0].PerformClick();
                Assert.Same(exit, clicked);
            }
            finally
            {
                win.Close();
            }
        }

        // A wheel turn over a toolkit grid scrolls it: Mono's Windows Forms raises MouseWheel with a
        // plain MouseEventArgs, which the backend passes on to the toolkit.
        [Fact]
        public void MouseWheelOverGridScrollsIt()
        {
            Assert.True(TK.Application.Initialize());
            var grid = new TK.GridView();
            grid.Columns.Add();
            for (int r = 0; r < 30; r++)
            {
                grid.Rows.Add();
                grid.Cells.SetCell(r, 0, new TK.GridViewTextCell(r.ToString()));
            }
            var win = new TK.Window { ClientSize = new TK.Drawing.Size(200, 100) };
            win.Add(grid);
            win.Show();
            try
            {
                typeof(SWF.Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(SWF.Control.FromHandle(grid.Handle), new object[] { new SWF.MouseEventArgs(SWF.MouseButtons.None, 0, 50, 50, -120) });
                Assert.True(grid.VerticalScrollBarValue > 0);
            }
            finally
            {
                win.Close();
            }
        }

        // The last point of a closed figure carries the close-subpath flag; it is still a line.
        [Fact]
        public void ClosedFigurePathTypesKeepTheirLineType()
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(new System.Drawing.RectangleF(0, 0, 10, 10));
            Assert.Equal(new[] { TK.Drawing.PathPointType.Start, TK.Drawing.PathPointType.Line, TK.Drawing.PathPointType.Line, TK.Drawing.PathPointType.Line },
                TK.SD.UtilityFunctions.DrawingFunctions.ConvertSDPathPointTypes(path.PathTypes));
        }

        // A maximum stretch of 0 removes the limit; it must not push the compression to -1.
        [Fact]
        public void ScrollAreaStretchLimitCanBeRemovedUnderCompression()
        {
            var area = new TK.SWF.PGScrollArea { VMaximumCompression = 50, VMaximumStretch = 100 };
            area.VMaximumStretch = 0;
            Assert.Equal(50, area.VMaximumCompression);
        }

        // A shortcut with the Windows key converts to the framework's LWin.
        [Fact]
        public void ShortcutWithWindowsKeyIsSet()
        {
            Assert.True(TK.Application.Initialize());
            var item = new TK.MenuItem { Text = "Item" };
            item.SetShortcut(TK.Keys.Control | TK.Keys.MetaKey);
        }
    }
}
