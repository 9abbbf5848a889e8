/*
 * Declares the P/Invoke entry points for a native solid brush. The brush is created with a
 * deleted-callback delegate and an initial colour, and it can be deleted. Its colour is read and
 * written as four ints in alpha, red, green, blue order.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class SolidBrush 
    {
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_SolidBrush")]
        public static extern System.IntPtr new_melviren_qt_SolidBrush(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, int alpha, int red, int green, int blue);
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_SolidBrush")]
        public static extern void delete_melviren_qt_SolidBrush(System.IntPtr p);
        /// <summary>
        /// The colour is returned through four out ints rather than as a struct.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_SolidBrush_get_Color")]
        public static extern void melviren_qt_SolidBrush_get_Color(System.IntPtr p, out int alpha, out int red, out int green, out int blue);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_SolidBrush_set_Color")]
        public static extern void melviren_qt_SolidBrush_set_Color(System.IntPtr p, int alpha, int red, int green, int blue);
    }
}
