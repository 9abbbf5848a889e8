/*
 * Declares a native menu separator whose handle is created here and then passed to the menu's
 * addMenuSeparator, insertMenuSeparator or removeMenuSeparator. Apart from deletion, it exposes
 * only its visibility, read and written as a one-byte bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class MenuSeparator
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_MenuSeparator(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_MenuSeparator(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern bool melviren_qt_MenuSeparator_get_Visible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuSeparator_set_Visible(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool visible);
    }
}
