/*
 * Drives a help-text mode through static native calls. Text can be shown at a point and hidden,
 * the mode can be entered and left, and link clicks are reported by a delegate.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class WhatsThis
    {
        /// <summary>
        /// The url arrives as a raw pointer, not as a marshaled string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WhatsThis_linkClickedEvent(IntPtr url);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WhatsThis_showText(Point pt, [MarshalAs(UnmanagedType.LPWStr)]string text, IntPtr widget);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WhatsThis_hideText();
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WhatsThis_enterWhatsThisMode();
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WhatsThis_leaveWhatsThisMode();
    }
}
