/*
 * Disposable message box with two Show overloads that differ only in the parent type, IWindow or
 * IDialog. Both take the message, caption, type, buttons and default button, and return a
 * DialogResult.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMessageBox : System.IDisposable
    {
        DialogResult Show(
            IWindow parent,
            string message,
            string caption,
            MessageBoxType messageType,
            MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton);

        DialogResult Show(
            IDialog parent,
            string message,
            string caption,
            MessageBoxType messageType,
            MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton);
    }
}
