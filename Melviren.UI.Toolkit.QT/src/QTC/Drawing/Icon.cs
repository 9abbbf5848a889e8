/*
 * Declares the native entry points for an icon. One factory loads it from a file path sent as
 * UTF-16, the other builds it from an image handle; both take a deleted callback, and
 * delete_melviren_qt_Icon releases the icon.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class Icon
    {
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_Icon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, [MarshalAs(UnmanagedType.LPWStr)]string filePath);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_Icon_fromImage(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, IntPtr pImage);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void delete_melviren_qt_Icon(IntPtr p);
    }
}
