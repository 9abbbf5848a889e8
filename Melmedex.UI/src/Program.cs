using System;
using System.IO;
using Melmedex.Core;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;

namespace Melmedex.UI
{
    /// <summary>
    /// The program's start: the toolkit, the kernel, the UI manager, then the main window with
    /// the Workbench workspace, until File > Exit or closing the window ends the message loop.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        internal static int Main(string[] args)
        {
            ((RuntimeFeatureStatus)Features.Current).LoadFeaturesFromAssembly(typeof(Program).Assembly, "Melmedex.UI.Features.xml");
            Melmedex.UI.Toolkit.Application.Initialize();
            string userDir = ApplicationConfiguration.DefaultConfiguration.UserDataDirectoryPath;
            Directory.CreateDirectory(userDir);
            Registry.Load(Path.Combine(ApplicationConfiguration.DefaultConfiguration.RegistryDir, "admin.reg"), RegistryObjectType.Administrator);
            Registry.Load(Path.Combine(userDir, "user.reg"), RegistryObjectType.User);

            Kernel kernel = new Kernel();
            kernel.Start();
            UIManager ui = new UIManager(kernel);
            ui.ImageLibrary.AddImagesFromDirectory(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "Images"));
            ui.IconLibrary["Workbench"] = new Melmedex.UI.Toolkit.Drawing.Icon(ui.ImageLibrary["Workbench"]);
            ui.Initialize();
            kernel.LoadAddins();

            ui.CreateWindow("Workbench");
            Melmedex.UI.Toolkit.Application.OnIdle += ui.OnIdle;
            Melmedex.UI.Toolkit.Application.Run();
            ui.ShutDown();
            return 0;
        }
    }
}
