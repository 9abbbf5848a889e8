/*
 * Binds a native splash screen that shows an image and a status message and can be shown and
 * hidden. The image is passed as a raw native pointer and the status background color as four
 * ints.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;
using Icon = Melmedex.UI.Toolkit.QTC.Drawing.Icon;

namespace Melmedex.UI.Toolkit.QTC
{
    public class SplashScreen
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_SplashScreen(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_SplashScreen(IntPtr p);

        /// <summary>
        /// The message only needs to live for the duration of the call, so the native side must
        /// copy it to keep it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SplashScreen_showMessage(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string message);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SplashScreen_setImage(IntPtr p, IntPtr image);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SplashScreen_show(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SplashScreen_hide(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SplashScreen_setStatusBackgroundColor(IntPtr p, int a, int r, int g, int b);
    }
}
