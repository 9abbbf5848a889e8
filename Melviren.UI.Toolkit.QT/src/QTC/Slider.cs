/*
 * Binds a native slider with an orientation, a range, tick settings, a position and a single moved
 * callback that reports the new position. Orientation is a raw int, while tick style uses
 * TickStyle. Every getter returns through an out parameter, and the class holds no state.
 */
using System;
using System.Runtime.InteropServices;
using Icon = Melmedex.UI.Toolkit.QTC.Drawing.Icon;

namespace Melmedex.UI.Toolkit.QTC
{
    public class Slider
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Slider(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// position is the only argument, and unlike the scroll bar's scroll callback there is no
        /// by-reference value, so the handler cannot change where the slider moves.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Slider_sliderMovedEvent(int position);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Slider(IntPtr p);

        /// <summary>
        /// Orientation crosses as a raw int whose codes are set by the native side, so callers must
        /// use the same values.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getOrientation(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setOrientation(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getMinimum(IntPtr p, out int minimum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setMinimum(IntPtr p, int minimum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getMaximum(IntPtr p,out int maximum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setMaximum(IntPtr p, int maximum);

        /// <summary>
        /// The interval is a plain int passed unchecked, so zero or negative values reach the
        /// native side as they are.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getTickInterval(IntPtr p, out int interval);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setTickInterval(IntPtr p, int interval);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getTickStyle(IntPtr p, out TickStyle style);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setTickStyle(IntPtr p, TickStyle style);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_getPosition(IntPtr p, out int position);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setPosition(IntPtr p, int position);

        /// <summary>
        /// The delegate passed here must stay referenced by the caller while it is registered, or
        /// the native pointer can outlive it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Slider_setSliderMovedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Slider_sliderMovedEvent del);
    }
}
