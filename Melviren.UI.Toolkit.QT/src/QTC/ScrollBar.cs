/*
 * Binds a native scroll bar whose orientation is fixed at creation, along with its value, range,
 * step sizes and two callbacks. The value-changed callback reports only the new value. The scroll
 * callback also passes the old value, a writable new value and an int that gives the kind of
 * scroll. The class keeps no state, so callers must hold both the handle and the callback
 * delegates.
 */
using System;
using System.Runtime.InteropServices;
using Icon = Melmedex.UI.Toolkit.QTC.Drawing.Icon;

namespace Melmedex.UI.Toolkit.QTC
{
    public class ScrollBar
    {
        /// <summary>
        /// horizontal is marshalled as one byte. No orientation setter exists, so this is the only
        /// place the orientation is chosen.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ScrollBar(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,[MarshalAs(UnmanagedType.I1)]bool horizontal);

        #region delegates

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ScrollBar_valueChanged(int value);

        /// <summary>
        /// type is a raw int whose codes come from the native side. newValue is passed by reference
        /// so the handler can replace the target position.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ScrollBar_scroll(int oldValue, ref int newValue, int type);

        #endregion

        #region Functions

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ScrollBar(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_getValue(IntPtr p, out int value);

        /// <summary>
        /// Value, minimum and maximum are set by separate calls, and nothing in managed code checks
        /// that the minimum is below the maximum or that the value lies between them.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setValue(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_getMinimum(IntPtr p, out int min);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setMinimum(IntPtr p, int min);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_getMaximum(IntPtr p, out int max);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setMaximum(IntPtr p, int max);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_getSmallChange(IntPtr p, out int smallChange);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setSmallChange(IntPtr p, int smallChange);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_getLargeChange(IntPtr p, out int largeChange);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setLargeChange(IntPtr p, int largeChange);

        /// <summary>
        /// Both callback registrations require the caller to keep the delegate instance alive for
        /// as long as it is registered.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setValueChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ScrollBar_valueChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollBar_setScrollCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ScrollBar_scroll del);

        #endregion
    }
}
