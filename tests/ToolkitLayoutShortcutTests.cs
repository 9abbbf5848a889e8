using System;
using System.Linq;
using System.Reflection;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class ToolkitLayoutShortcutTests
    {
        // A table of auto-size rows in a scroll area, built before its dialog is shown (as an
        // Options page is), is laid out again once shown: its height is that of its rows
        // (PreferredSize adds one pixel for the row lines).
        [Fact]
        public void DialogTableBuiltBeforeShownHasItsContentHeightOnceShown()
        {
            Assert.True(TK.Application.Initialize());
            var dialog = new TK.Dialog { Text = "ToolkitLayoutShortcutTests", Size = new TK.Drawing.Size(400, 300) };
            var table = new TK.TableLayoutPanel();
            table.Columns.Add(TK.TableLayoutSizeType.Percent, 100);
            table.Rows.Add(TK.TableLayoutSizeType.AutoSize, 20);
            table.Controls.Add(new TK.Label("Appearance"), 0, 0);
            table.Rows.Add(TK.TableLayoutSizeType.AutoSize, 20);
            table.Controls.Add(new TK.CheckBox(), 1, 0);
            var area = new TK.ScrollArea();
            area.SetControl(table);
            dialog.SetControl(area);
            dialog.Show();
            try
            {
                Assert.Equal(table.PreferredSize.Height, table.Size.Height + 1);
            }
            finally
            {
                dialog.Dispose();
            }
        }

        // A key pressed on a window runs the menu item it is the shortcut of, where the item is
        // inserted into its menu and then given its keys, as the program's menus (GuiEntity_Menu,
        // GuiEntity_MenuItem) do.
        [Fact]
        public void ShortcutKeyOnWindowRunsItsMenuEntry()
        {
            Assert.True(TK.Application.Initialize());
            var win = new TK.Window { Text = "ToolkitLayoutShortcutTests" };
            TK.Menu file = win.CreateMenuBar().AddMenu("File");
            var open = new TK.MenuItem { Text = "Open..." };
            file.Items.Insert(0, open);
            open.SetShortcut(TK.Keys.Control | TK.Keys.O);
            object clicked = null;
            open.Clicked += (s, e) => clicked = s;
            win.Show();
            try
            {
                SWF.Form form = SWF.Application.OpenForms.Cast<SWF.Form>().Single(f => f.Text == "ToolkitLayoutShortcutTests");
                // The key goes where Windows Forms sends a key pressed on the window.
                object[] key = { SWF.Message.Create(form.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)SWF.Keys.O, IntPtr.Zero), SWF.Keys.Control | SWF.Keys.O };
                typeof(SWF.Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, key);
                Assert.Same(open, clicked);
            }
            finally
            {
                win.Close();
            }
        }
    }
}
