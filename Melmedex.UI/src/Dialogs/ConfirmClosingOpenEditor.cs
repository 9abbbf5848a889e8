using Melmedex.UI.Abstract;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// Checks to see if any editors are open for a particular screen/window and alerts the users that they input may not be saved
    /// if any (other than the one specified in the original message) are still open.
    /// </summary>
    public class ConfirmClosingOpenEditor
    {
        /// <summary>
        /// Gets called when a particular ui screen/window is trying to close with the users input unsaved. Only gives the
        /// user the option to continue if there are no other editors open or the user decides to close them first.
        /// </summary>
        /// <param name="context">Must be the user interactor of the window trying to close.</param>
        /// <param name="message">Message to be displayed to the user alerting him to the unsaved input.</param>
        /// <returns>Returns true if no other editors were open or the user decides to continue with the operation of saving the
        /// fields for the context provided in the specified message.</returns>
        public static bool NoEditorsAreOpenOrIfThereAreTheUserIsOkToContinue(IUserInteractor context, string message)
        {
            // More than one responding process with a visible window is taken to mean another
            // editor is open. Only then is the user asked.
            if (context.ProcessMonitor.NumRespondingProcessesWithVisibleWindows > 1)
            {
                MessageDialogButtons buttons = MessageDialogButtons.YesNo;
                // A Yes/No question showing the caller's message. The null argument is passed
                // through to the dialog factory unchanged.
                Toolkit.DialogResult result = context.DialogFactory.CreateMessageDialog(Core.Messaging.MessageType.Question, null, message, buttons).ShowDialog();
                // Any answer other than Yes aborts, including dismissing the dialog.
                if (Toolkit.DialogResult.Yes != result)
                {
                    return false;
                }
            }
            // With at most one such process, the caller continues without a prompt.
            return true;
        }

    }
}
