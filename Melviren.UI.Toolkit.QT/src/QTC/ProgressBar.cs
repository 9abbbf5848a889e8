/*
 * Declares the native progress bar, created with a handle plus a melvirenCtrl pointer. It exposes
 * an integer minimum, maximum and value, each read through an out parameter and written by value.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class ProgressBar
    {
        /// <summary>
        /// Also writes a second native pointer to melvirenCtrl.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ProgressBar(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Pairs with new_melviren_qt_ProgressBar and takes the handle that constructor returned.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ProgressBar(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_getMinimum(IntPtr p, out int minimum);

        /// <summary>
        /// These setters only forward the int; any clamping of the value between minimum and
        /// maximum is done natively, if at all.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_setMinimum(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_getMaximum(IntPtr p, out int maximum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_setMaximum(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_getValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ProgressBar_setValue(IntPtr p, int value);
    }
}
