using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants defining which button is the default button
    /// on a System.Windows.Forms.MessageBox
    /// </summary>
    [Published]
    public enum MessageBoxDefaultButton
    {
        /// <summary>
        /// The first button on the message box is the default button.
        /// </summary>
        [Published]
        Button1 = 100,
        /// <summary>
        /// The second button on the message box is the default button.
        /// </summary>
        [Published]
        Button2 = 101,
        /// <summary>
        /// The third button on the message box is the default button.
        /// </summary>
        [Published]
        Button3 = 102,
        // Other names callers use for the same buttons.
        [Published] BUTTON1 = Button1,
        [Published] BUTTON2 = Button2,
        [Published] BUTTON3 = Button3,
    }
}
