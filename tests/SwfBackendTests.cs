using System.Linq;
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
    }
}
