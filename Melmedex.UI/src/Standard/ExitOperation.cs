/*
 * Handles the File menu's Exit command. It first lets the modified-project handler cancel, then
 * lets the UI manager's busy check block the exit with a message, and only after both pass does it
 * ask the UI manager to quit. It then starts a background watchdog thread that waits one minute
 * and writes a console notice if the process is still running.
 */
using System;
using System.Threading;
using Melmedex.Utilities;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Toolkit;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Attributes;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Exits the UI.
    /// </summary>
    [Published(SupportLevel.Internal)]
    [GuiOperation("Exit", ShortcutKeys = Keys.Control | Keys.Q)]
    [MenuEntry("File", Priority = 10000.0f)]
    [State(OpClass.Close)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [EnabledInLicenseTimeoutReadOnlyMode]
    public class ExitOperation : GuiOperation
    {
        #region Construction and Destruction
        [Published(SupportLevel.Internal)]
        public ExitOperation()
        {
        }
        #endregion Construction and Destruction

        [Published(SupportLevel.Internal)]
        public override void Invoke(GuiOperationContext context)
        {
            // Return if the user does not want to proceed with exiting because of an open, modified project. 
            if (!ProjectOperationUtility.ModifiedProjectHandler(context, "exit"))
            {
                return;
            }

            string message;
            // True means the exit is blocked; the message supplied by the check is shown and the
            // exit is abandoned.
            if (UIManager.Instance.AdditionalBusyCheck(out message))
            {
                MessageDialog md = new MessageDialog(MessageType.warning, null,
                                                 message,
                                                 MessageDialogButtons.OK);
                md.ShowDialog();
                return;
            }

            // Request exit and proceed
            UIManager.Instance.Quit();

            // As a background thread it does not keep the process alive, so the notice is written
            // only if the process has not exited after 60 seconds.
            Thread thread = new Thread(checkForHangOnExit) { IsBackground = true };
            thread.Start();
        }

        private void checkForHangOnExit()
        {
            // 60 seconds, "we couldn't have possibly exited by now"
            Thread.Sleep(60 * 1000);

            Console.WriteLine("*** The framework has not exited in the alloted timeframe. ***");
        }
    }
}
