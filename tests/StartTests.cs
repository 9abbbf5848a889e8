using System.Linq;
using System.Threading;
using Xunit;
using SWF = System.Windows.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class StartTests
    {
        // The program's own start opens the main window with its menus, toolbar and the View menu's
        // view toggles, which work after View > Reset Workspace; File > Exit ends the message loop and Main returns 0.
        [Fact]
        public void StartShowsMainWindowAndFileExitEndsIt()
        {
            // The start runs in a domain of its own, as in a process of its own: Mono's Windows Forms sends the quit of
            // File > Exit to the thread that first used it, which in a test run may be another test's.
            System.AppDomain domain = System.AppDomain.CreateDomain("Start", null, System.AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(Start);
            Assert.True((bool)domain.GetData("ended"), "the program did not end after File > Exit");
            try
            {
                Assert.Equal(0, domain.GetData("code"));
                // Edit holds Undo and Redo, which the start's feature definitions let show; New/Open/Save live on the ASim quick-access bar.
                Assert.Equal(new[] { "File", "Edit", "View", "Tools" }, (string[])domain.GetData("menus"));
                Assert.True((int)domain.GetData("toolbarButtons") >= 1);
                Assert.True((bool)domain.GetData("filesShownAfterReset"));
                Assert.Subset(((string[])domain.GetData("views")).ToHashSet(), new[] { "Toolbox", "Files", "Properties", "Messages", "Progress" }.ToHashSet());
            }
            finally
            {
                System.AppDomain.Unload(domain);
            }
        }

        static void Start()
        {
            string[] menus = null, views = null;
            int toolbarButtons = 0;
            bool filesShownAfterReset = false;
            int code = -1;
            Melmedex.UI.Toolkit.Interfaces.IdleHandler onIdle = null;
            onIdle = () =>
            {
                var ui = Melmedex.UI.UIManager.Instance;
                if (ui == null || ui.MainWindow == null || ui.MainWindow.Window == null || !ui.MainWindow.Window.Visible)
                    return;
                Melmedex.UI.Toolkit.Application.OnIdle -= onIdle;
                SWF.Form form = SWF.Application.OpenForms.Cast<SWF.Form>().Single(f => f.Text == ui.MainWindow.Window.Text);
                var menuStrip = form.Controls.OfType<SWF.MenuStrip>().Single();
                menus = menuStrip.Items.Cast<SWF.ToolStripItem>().Where(i => i.Available).Select(i => i.Text.Replace("&", "")).ToArray();
                toolbarButtons = AllControls(form).OfType<SWF.ToolStrip>().Where(t => !(t is SWF.MenuStrip || t is SWF.StatusStrip)).Sum(t => t.Items.Count);
                var view = (SWF.ToolStripMenuItem)menuStrip.Items.Cast<SWF.ToolStripItem>().First(i => i.Text == "&View");
                views = view.DropDownItems.Cast<SWF.ToolStripItem>().Where(i => i.Available).Select(i => i.Text).ToArray();
                // View > Reset Workspace reads the install's customer layout; the View toggles still work after it.
                view.DropDownItems.Cast<SWF.ToolStripItem>().First(i => i.Text == "Reset Workspace").PerformClick();
                view.DropDownItems.Cast<SWF.ToolStripItem>().First(i => i.Text == "Files").PerformClick();
                filesShownAfterReset = ui.GetActiveWorkspace().GetView("Files").Visible;
                var file = (SWF.ToolStripMenuItem)menuStrip.Items.Cast<SWF.ToolStripItem>().First(i => i.Text == "&File");
                file.DropDownItems.Cast<SWF.ToolStripItem>().Last(i => i.Text == "Exit").PerformClick();
            };
            var thread = new Thread(() =>
            {
                Melmedex.UI.Toolkit.Application.OnIdle += onIdle;
                code = Melmedex.UI.Program.Main(new string[0]);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;   // a program that does not end does not keep the test run alive
            thread.Start();
            var domain = System.AppDomain.CurrentDomain;
            domain.SetData("ended", thread.Join(120000));
            domain.SetData("code", code);
            domain.SetData("menus", menus);
            domain.SetData("views", views);
            domain.SetData("toolbarButtons", toolbarButtons);
            domain.SetData("filesShownAfterReset", filesShownAfterReset);
        }

        static System.Collections.Generic.IEnumerable<SWF.Control> AllControls(SWF.Control parent)
        {
            foreach (SWF.Control c in parent.Controls)
            {
                yield return c;
                foreach (SWF.Control d in AllControls(c))
                    yield return d;
            }
        }
    }
}
