/*
 * Shows and hides a tooltip through static native calls that take no instance handle; the point,
 * text and widget pointer are passed on each call.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class ToolTip
    {
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolTip_showText(Point pt, [MarshalAs(UnmanagedType.LPWStr)]string text, IntPtr widget);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolTip_hideText();
    }
}
