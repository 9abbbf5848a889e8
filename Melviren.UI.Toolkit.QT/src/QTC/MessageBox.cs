using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Blocking native message boxes. Use one entry point for a window parent and the other for a
    /// dialog parent.
    /// </summary>
    public class MessageBox
    {

        /// <summary>
        /// Display a message box with parenting a given window 
        /// </summary>
        /// <param name="pWin">parent window qt pointer</param>
        /// <param name="message">message</param>
        /// <param name="caption">caption</param>
        /// <param name="messageType"> message box type </param>
        /// <param name="buttons">button selector</param>
        /// <param name="defaultButton"> default button</param>
        /// <returns>dialog result</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern DialogResult melviren_qt_MessageBox_showWithWindowAsParent(
            IntPtr pWin,
            [MarshalAs(UnmanagedType.LPWStr)]string message,
            [MarshalAs(UnmanagedType.LPWStr)]string caption,
            MessageBoxType messageType,
            MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton);

        /// <summary>
        /// Display a message box with parenting a given dialog 
        /// </summary>
        /// <param name="pDialog">parent dialog qt pointer</param>
        /// <param name="message">message</param>
        /// <param name="caption">caption</param>
        /// <param name="messageType"> message box type </param>
        /// <param name="buttons">button selector</param>
        /// <param name="defaultButton"> default button</param>
        /// <returns>dialog result</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern DialogResult melviren_qt_MessageBox_showWithDialogAsParent(
            IntPtr pDialog,
            [MarshalAs(UnmanagedType.LPWStr)]string message,
            [MarshalAs(UnmanagedType.LPWStr)]string caption,
            MessageBoxType messageType,
            MessageBoxButtons buttons,
            MessageBoxDefaultButton defaultButton);
    }
}
