/*
 * Declares the native entry point that passes a plugin directory path, as a wide string, to a
 * native object pointer.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC {
    public class Application
    {
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setPluginDirectory(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string path);
    }
}
