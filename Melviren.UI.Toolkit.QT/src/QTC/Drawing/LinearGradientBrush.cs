/*
 * Declares the native entry points for a two-color linear gradient brush. Both factories take a
 * deleted callback, a start and a final stop point, and each end's color as four separate ints in
 * alpha, red, green, blue order. The color getters return those channels through out parameters,
 * while each color setter takes a callback again and returns a handle.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class LinearGradientBrush
    {
        [DllImport("Melviren.QT.dll", CallingConvention =CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_LinearGradientBrush(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            Point startPoint, int startAlpha, int startRed, int startGreen, int startBlue,
            Point finalStopPoint, int finalStopAlpha, int finalStopRed, int finalStopGreen,
            int finalStopBlue);

        /// <summary>
        /// Identical to the factory above except that the two points are PointF, so fractional
        /// positions survive.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention =CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_LinearGradientBrushF(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            PointF startPoint, int startAlpha, int startRed, int startGreen, int startBlue,
            PointF finalStopPoint, int finalStopAlpha, int finalStopRed, int finalStopGreen,
            int finalStopBlue);
        
        [DllImport("Melviren.QT.dll", CallingConvention =CallingConvention.Cdecl)]
        public static extern void delete_melviren_qt_LinearGradientBrush(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_LinearGradientBrush_get_StartColor(IntPtr p,
            out int alpha, out int red, out int green, out int blue);

        /// <summary>
        /// Unlike Pen's setColor, which returns nothing, this setter takes a deleted callback and
        /// returns a handle. That callback is subject to the same lifetime rule as one passed to a
        /// factory.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_LinearGradientBrush_set_StartColor(IntPtr p,
            DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            int alpha, int red, int green, int blue);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_LinearGradientBrush_get_EndColor(IntPtr p,
            out int alpha, out int red, out int green, out int blue);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_LinearGradientBrush_set_EndColor(IntPtr p,
            DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            int alpha, int red, int green, int blue);
    }
}
