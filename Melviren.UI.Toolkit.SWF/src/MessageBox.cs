/*
 * Shows a modal Windows Forms message box for a toolkit window, a toolkit dialog or no owner. Both
 * public Show overloads unwrap their parent into a native IWin32Window and pass it to the private
 * static Show. That method maps the toolkit's message type, buttons and default button to their
 * Windows Forms values, shows the box, and maps the clicked button back. Unhandled enum values
 * fall back to the Information icon, a single OK button, the first button as default, and a None
 * result.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Modal message box: a message, a caption, an icon for the message type and the buttons
    /// asked for; it returns the button clicked.
    /// </summary>
    public class MessageBox : Interfaces.IMessageBox
    {
        public DialogResult Show(Interfaces.IWindow parent, string message, string caption,
            MessageBoxType messageType, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            // A null parent shows the box without an owner; any other IWindow than this
            // toolkit's Window throws InvalidCastException.
            SWF.IWin32Window owner = (parent == null) ? null : ((Window)parent).InternalWindow;
            return Show(owner, message, caption, messageType, buttons, defaultButton);
        }

        /// <summary>
        /// A null dialog gives a box with no owner; the parent is cast to this toolkit's Dialog, so
        /// any other IDialog implementation throws InvalidCastException.
        /// </summary>
        public DialogResult Show(Interfaces.IDialog parent, string message, string caption,
            MessageBoxType messageType, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            SWF.IWin32Window owner = (parent == null) ? null : ((Dialog)parent).InternalDialog;
            return Show(owner, message, caption, messageType, buttons, defaultButton);
        }

        private static DialogResult Show(SWF.IWin32Window owner, string message, string caption,
            MessageBoxType messageType, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            // Warning, Question and Error get their own icons; any other message type shows the
            // Information icon.
            SWF.MessageBoxIcon icon;
            switch (messageType)
            {
                case MessageBoxType.Warning:
                    icon = SWF.MessageBoxIcon.Warning;
                    break;
                case MessageBoxType.Question:
                    icon = SWF.MessageBoxIcon.Question;
                    break;
                case MessageBoxType.Error:
                    icon = SWF.MessageBoxIcon.Error;
                    break;
                default:
                    icon = SWF.MessageBoxIcon.Information;
                    break;
            }

            // Any value other than OKCancel, YesNoCancel or YesNo gives a box with a single OK
            // button.
            SWF.MessageBoxButtons swfButtons;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    swfButtons = SWF.MessageBoxButtons.OKCancel;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    swfButtons = SWF.MessageBoxButtons.YesNoCancel;
                    break;
                case MessageBoxButtons.YesNo:
                    swfButtons = SWF.MessageBoxButtons.YesNo;
                    break;
                default:
                    swfButtons = SWF.MessageBoxButtons.OK;
                    break;
            }

            SWF.MessageBoxDefaultButton swfDefault;
            // Button2 and Button3 map directly; any other value makes the first button the
            // default.
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button2:
                    swfDefault = SWF.MessageBoxDefaultButton.Button2;
                    break;
                case MessageBoxDefaultButton.Button3:
                    swfDefault = SWF.MessageBoxDefaultButton.Button3;
                    break;
                default:
                    swfDefault = SWF.MessageBoxDefaultButton.Button1;
                    break;
            }

            // The call blocks until the user closes the box, then its native result is translated
            // case by case.
            switch (SWF.MessageBox.Show(owner, message, caption, swfButtons, icon, swfDefault))
            {
                case SWF.DialogResult.OK:
                    return DialogResult.OK;
                case SWF.DialogResult.Cancel:
                    return DialogResult.Cancel;
                case SWF.DialogResult.Yes:
                    return DialogResult.Yes;
                case SWF.DialogResult.No:
                    return DialogResult.No;
            }
            // Any native result other than OK, Cancel, Yes or No reaches the caller as None.
            return DialogResult.None;
        }

        /// <summary>
        /// The class keeps no state between calls, so Dispose has nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
