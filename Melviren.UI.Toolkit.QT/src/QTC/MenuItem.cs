/*
 * Declares the native entry points for a single menu item. The item is created without a
 * melvirenCtrl pointer and attached to a menu through melviren_qt_Menu_addMenuItem or
 * insertMenuItem. Text, enabled, visible, checkable and checked state, font, image, shortcut and
 * bounds are read and written through the item handle. Clicks reach managed code through a cdecl
 * callback registered with setClickEventCallback.
 */
using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class MenuItem
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_MenuItem(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_MenuItem(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_MenuItem_get_Text(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_put_Text(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_get_Enabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Enabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern bool melviren_qt_MenuItem_get_Visible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Visible(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool visible);

        /// <summary>
        /// Returns the font as a raw native pointer; setFont takes the same kind of pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_MenuItem_getQFont(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// The shortcut is passed as a plain int whose encoding is defined by the native library.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Shortcut(IntPtr p, int keySequence);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_performClick(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Image(IntPtr p, IntPtr image);
        /// <summary>
        /// The checkable and checked flags both cross as single bytes through UnmanagedType.I1, so
        /// the native side reads and writes one byte for each.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_get_Checkable(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool checkable);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Checkable(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool checkable);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_get_Checked(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool check);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_set_Checked(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool check);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_getBounds(IntPtr p, out Rectangle bounds);

        /// <summary>
        /// Unmanaged Click event
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MenuItem_clickEvent();

        /// <summary>
        /// Native code holds the click delegate only as a function pointer. Managed code must keep
        /// a reference to it for as long as the item can be clicked, or a collected delegate leaves
        /// a dangling pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuItem_setClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MenuItem_clickEvent del);
    }
}
