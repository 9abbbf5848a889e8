/*
 * Declares the P/Invoke entry points for a native string format object. The object is created with
 * a deleted-callback delegate and can be deleted. Getter and setter pairs cover horizontal
 * alignment, vertical alignment and word wrapping.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class StringFormat
    {
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_StringFormat")]
        public static extern System.IntPtr new_melviren_qt_StringFormat(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StringFormat")]
        public static extern void delete_melviren_qt_StringFormat(System.IntPtr p);
        /// <summary>
        /// The enum is marshaled as its underlying integer, so StringAlignment values must match
        /// the numbers the native side uses.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_getHorizontalAlignment")]
        public static extern Melmedex.UI.Toolkit.Drawing.StringAlignment melviren_qt_StringFormat_getHorizontalAlignment(System.IntPtr p);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_setHorizontalAlignment")]
        public static extern void melviren_qt_StringFormat_setHorizontalAlignment(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.StringAlignment alignment);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_getVerticalAlignment")]
        public static extern Melmedex.UI.Toolkit.Drawing.StringAlignment melviren_qt_StringFormat_getVerticalAlignment(System.IntPtr p);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_setVerticalAlignment")]
        public static extern void melviren_qt_StringFormat_setVerticalAlignment(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.StringAlignment alignment);
        /// <summary>
        /// WordWrap is also marshaled as its integer value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_getWrapMode")]
        public static extern Melmedex.UI.Toolkit.Drawing.WordWrap melviren_qt_StringFormat_getWrapMode(System.IntPtr p);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StringFormat_setWrapMode")]
        public static extern void melviren_qt_StringFormat_setWrapMode(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.WordWrap wrapMode);
    }
}
