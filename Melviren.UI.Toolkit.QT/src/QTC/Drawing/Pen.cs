/*
 * Declares the native entry points for a pen. A pen is created from an alpha, red, green, blue
 * color and a deleted callback. Get and set pairs then read and change its width, color, dash, cap
 * and join styles and miter limit on the same handle, and delete_melviren_qt_Pen releases the pen.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class Pen
    {
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_Pen(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            int alpha, int red, int green, int blue);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void delete_melviren_qt_Pen(IntPtr p);

        /// <summary>
        /// Width is the only value returned directly; every other getter here writes through out
        /// parameters.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern float melviren_qt_Pen_getWidth(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setWidth(IntPtr p, float width);

        /// <summary>
        /// The channel order is alpha, red, green, blue, the same in the factory, getter and
        /// setter.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_getColor(IntPtr p, out int alpha, out int red, out int green, out int blue);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setColor(IntPtr p, int alpha, int red, int green, int blue);

        /// <summary>
        /// The style enums cross as their underlying integer values, so their numbering must match
        /// the native side's.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_getDashStyle(IntPtr p, out DashStyle style);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setDashStyle(IntPtr p, DashStyle style);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_getCapStyle(IntPtr p, out CapStyle style);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setCapStyle(IntPtr p, CapStyle style);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_getJoinStyle(IntPtr p, out JoinStyle style);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setJoinStyle(IntPtr p, JoinStyle style);

        /// <summary>
        /// The limit comes back as a float through the out parameter and is set with the same type
        /// below.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_getMiterLimit(IntPtr p, out float limit);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Pen_setMiterLimit(IntPtr p, float limit);
    }
}
