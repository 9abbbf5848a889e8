/*
 * Launches an external licensing utility from the Tools menu, passing a user-preferences argument.
 * Invoke derives the executable path from the install root, the configured platform and whether
 * the host is Unix, then starts it as a separate process. A missing file or a failed start is
 * reported in a dialog parented to the workspace frame window.
 */
using System;
using System.Diagnostics;
using System.IO;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// License preferences operation invokes MELMEDEX licensing preferences.
    /// </summary>
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [MenuEntry("Tools", Priority = 5.09f)]
    [GuiOperation("License Preferences...")]
    public class LicensingPreferencesOperation : GuiOperation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingPreferencesOperation"/> class.
        /// </summary>
        public LicensingPreferencesOperation()
        {
        }

        /// <summary>
        /// <see cref="GuiOperation"/>.
        /// </summary>
        /// <param name="context">
        /// <see cref="GuiOperation"/>.
        /// </param>
        public override void Invoke(GuiOperationContext context)
        {
            ApplicationConfiguration configuration = ApplicationConfiguration.DefaultConfiguration;
            string rootDir = configuration.WorkbenchInstallRootDirectoryPath;
            string platform = GetLicensingPlatform(configuration.Platform);
            bool isUnix = configuration.IsUnix; 
            string melvirenLicDir = rootDir;
            // The tools directory sits two levels under the install root, at
            // <root>/commonfiles/tools.
            melvirenLicDir = Path.Combine(Path.Combine(melvirenLicDir, "commonfiles"), "tools");

            string prog = BuildExecutable(melvirenLicDir, platform, isUnix);

            // Checked before starting, so a missing file gets its own message naming the expected
            // path instead of the generic launch failure.
            if (!File.Exists(prog))
            {
                string message = Message.Format("Cannot execute {0} because the file does not exist.\n", prog);

                MessageDialog dialog = new MessageDialog(MessageType.Bug, null, message, MessageDialogButtons.OK );
                dialog.ShowDialog(context.Workspace.FrameWindow.Window);
                return;
            }

            string arguments = "-userprefs";
            try
            {
                // Process.Start returns without waiting for the utility to exit; any exception it
                // throws is caught below and shown with the full command line.
                System.Diagnostics.Process.Start(prog, arguments);
            }
            catch (Exception)
            {
                new MessageDialog(MessageType.Bug, null,
                                    Message.Format("Failed to launch:\n   {0} {1}", prog, arguments),
                                    MessageDialogButtons.OK ).ShowDialog(context.Workspace.FrameWindow.Window);
            }
        }

        /// <summary>
        /// Maps the configuration platform name to a subfolder name; any unlisted value, or null,
        /// falls through the switch and keeps the win32 default.
        /// </summary>
        private string GetLicensingPlatform(string albPlatform)
        {
            string ret = "win32";
            switch (albPlatform)
            {
                case "Win32":
                    ret = "win32";
                    break;
                case "Win64":
                    ret = "winx64";
                    break;
                case "Linux32":
                    ret = "lin32";
                    break;
                case "Linux64":
                    ret = "linx64";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Appends the platform folder and the executable name, adding .exe only when not Unix. For
        /// example, Win64 on Windows gives &lt;root&gt;/commonfiles/tools/winx64/ followed by the
        /// .exe file name.
        /// </summary>
        private string BuildExecutable(string melvirenLicDir, string platform, bool isUnix)
        {
            string prog = Path.Combine(melvirenLicDir, platform);
            if (!isUnix)
            {
                prog = Path.Combine(prog, "ansyslm_relutil.exe");
            }
            else
            {
                prog = Path.Combine(prog, "ansyslm_relutil");
            }
            return prog;
        }

    }
}
