/*
 * Declares the native entry points behind a text label. A constructor returns a handle and fills
 * melvirenCtrl, and a matching delete pairs with it. The getters and setters each take that handle
 * as their first argument.
 */
using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class Label
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Label(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Label(IntPtr p);

        /// <summary>
        /// The text comes back as a raw IntPtr rather than a marshalled string, so the caller
        /// converts it itself and the marshaller frees nothing.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Label_get_Text(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Label_put_Text(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string text);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Label_set_Image(IntPtr p, IntPtr image);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Label_setAlignment(IntPtr p, int alignment);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Label_getAlignment(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern BorderStyle melviren_qt_Label_getBorderStyle(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Label_setBorderStyle(IntPtr p, BorderStyle style);


        /// <summary>
        /// Returns the height the label asks for when laid out at the given width.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Label_get_PreferredHeight(IntPtr p, int proposedWidth);
    }
}
