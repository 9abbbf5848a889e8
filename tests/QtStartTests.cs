using System;
using System.IO;
using Xunit;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    public class QtStartTests
    {
        // The toolkit keeps one backend a process, so the Qt one is picked as the program picks it
        // (MELMEDEX_USE_QT=1, the install root in AWP_ROOT<version>) in a domain of its own: a window
        // with a menu bar is then made of Melviren.UI.Toolkit.QT's controls over the stand-in for Melviren.QT.dll.
        [Fact]
        public void ToolkitWindowWithMenuBarOnQtBackend()
        {
            string root = Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.AwpRootEnvironmentVariableName;
            string lib = Environment.GetEnvironmentVariable("MELMEDEX_UI_LIB");
            Environment.SetEnvironmentVariable("MELMEDEX_UI_LIB", null);
            Environment.SetEnvironmentVariable("MELMEDEX_USE_QT", "1");
            Environment.SetEnvironmentVariable(root, Path.GetDirectoryName(typeof(TK.Window).Assembly.Location));
            AppDomain domain = AppDomain.CreateDomain("Qt", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(CreateWindowWithMenuBar);
                Assert.Equal(true, domain.GetData("qt"));
                Assert.Equal(false, domain.GetData("disposed"));
                Assert.Equal(1, domain.GetData("menus"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable(root, null);
                Environment.SetEnvironmentVariable("MELMEDEX_USE_QT", null);
                Environment.SetEnvironmentVariable("MELMEDEX_UI_LIB", lib);
            }
        }

        static void CreateWindowWithMenuBar()
        {
            TK.Application.Initialize();
            TK.MenuBar bar = new TK.Window { Text = "QtStartTests" }.CreateMenuBar();
            bar.AddMenu("File");
            AppDomain.CurrentDomain.SetData("qt", TK.Application.IsUsingQt);
            AppDomain.CurrentDomain.SetData("disposed", bar.IsDisposed);
            AppDomain.CurrentDomain.SetData("menus", bar.Items.Count);
        }
    }
}
