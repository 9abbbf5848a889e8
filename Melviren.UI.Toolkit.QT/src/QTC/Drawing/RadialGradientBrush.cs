/*
 * Declares the native entry points for a radial gradient brush. It is created from a center point,
 * an integer radius, a focal point, start and final colors as alpha, red, green, blue ints, and a
 * deleted callback, then released with delete_melviren_qt_RadialGradientBrush.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class RadialGradientBrush
    {
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_RadialGradientBrush(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
            Point centerPoint, int radius, Point focalPoint, int startAlpha,
            int startRed, int startGreen, int startBlue, int finalStopAlpha,
            int finalStopRed, int finalStopGreen, int finalStopBlue);
        
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void delete_melviren_qt_RadialGradientBrush(IntPtr p);
    }
}
