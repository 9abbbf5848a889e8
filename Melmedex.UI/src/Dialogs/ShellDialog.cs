/*
 * Hosts an interactive command shell in a top-level window sized to 60 percent of the primary
 * screen. The window closes itself when the shell raises ShellExit. A close is refused with a
 * warning while a command is running, unless the pending input is an exit or quit command. A
 * successful close detaches the shell from the scripting engine and disposes the window.
 */
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;

    internal class ShellDialog : Window
    {
        private Shell _shell = null;

        internal ShellDialog()
        {
            Text = Message.Format("Command Window");
            Size = GetInitialSize();

            _shell = new Shell();
            _shell.ShellExit += new ShellExitDelegate(OnShellExit);
            Add(_shell);
        }

        private Toolkit.Drawing.Size GetInitialSize()
        {
            Screen display = Screen.PrimaryScreen;
            // Each side is 60 percent of the primary screen bounds, truncated to an integer. For
            // example, 1920 by 1080 gives 1152 by 648.
            int width = (int)(display.Bounds.Width * 0.6);
            int height = (int)(display.Bounds.Height * 0.6);
            return new Toolkit.Drawing.Size(width, height);
        }

        private void OnShellExit(object sender, ShellExitEventArgs args)
        {
            Close();
        }

        protected override void OnBeforeClose(WindowCloseEventArgs args)
        {
            if (_shell.CommandRunning)
            {
                string input = _shell.ShellInput;
                // The input is compared exactly, trailing newline included, so only a bare "exit"
                // or "quit" lets the window close while a command runs.
                if (input != "exit\n" && input != "quit\n")
                {
                    MessageDialog messageDialog = new MessageDialog(Core.Messaging.MessageType.Warning,
                        Message.Format("Command window cannot be closed while commands are being executed."));
                    messageDialog.ShowDialog(this);

                    // Setting InterruptClose cancels the close. The early return skips the detach
                    // and dispose steps, so the shell stays usable.
                    args.InterruptClose = true;
                    return;
                }
            }
            base.OnBeforeClose(args);

            _shell.DetachFromScriptingEngine();
            Dispose();
        }

    }
}
