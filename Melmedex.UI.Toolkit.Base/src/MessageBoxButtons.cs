using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants defining which buttons to display on a System.Windows.Forms.MessageBox
    /// </summary>
    [Published]
    public enum MessageBoxButtons
    {
        /// <summary>
        /// The message box displays System.Windows.Forms.MessageBoxButtons.OK.
        /// </summary>
        [Published]
        OK = 0,
        /// <summary>
        /// The message box displays System.Windows.Forms.MessageBoxButtons.OK andSystem.Windows.Forms.MessageBoxButtons.Cancel push buttons.
        /// </summary>
        [Published]
        OKCancel = 1,
        /// <summary>
        /// The message box displays System.Windows.Forms.MessageBoxButtons.Yes, System.Windows.Forms.MessageBoxButtons.No,
        /// and System.Windows.Forms.MessageBoxButtons.Cancel push buttons.
        /// </summary>
        [Published]
        YesNoCancel = 3,
        /// <summary>
        /// The message box displays System.Windows.Forms.MessageBoxButtons.Yes and System.Windows.Forms.MessageBoxButtons.No push buttons.
        /// </summary>
        [Published]
        YesNo = 4
    }
}
