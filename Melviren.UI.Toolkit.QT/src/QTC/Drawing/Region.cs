/*
 * Declares the P/Invoke entry points into Melviren.QT.dll for native region objects. A region is
 * created either empty or from a native graphics path. In both cases the caller supplies a
 * deleted-callback delegate. Other entry points delete a region, test whether it contains an
 * integer or floating-point point, and read its bounds. Union, intersection and xor each come in
 * four forms: with an integer rectangle, a floating-point rectangle, another region handle, or a
 * graphics path handle. Every combining call reports its result as a separate handle through the
 * out parameter newRegion, rather than as a return value.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class Region
    {
        /// <summary>
        /// The deleted-callback delegate is passed as a function pointer, so the caller must keep
        /// it reachable for as long as the native region can call it.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_Region")]
        public static extern System.IntPtr new_melviren_qt_Region(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>
        /// The graphics path is given as its native handle, not as a managed object.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_Region_fromGraphicsPath")]
        public static extern System.IntPtr new_melviren_qt_Region_fromGraphicsPath(System.IntPtr graphicsPath, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_Region")]
        public static extern System.IntPtr delete_melviren_qt_Region(System.IntPtr p);
        /// <summary>
        /// MarshalAs I1 marshals the result as a one-byte bool instead of the default four-byte
        /// Win32 BOOL.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_containsPoint")]
        public static extern void melviren_qt_Region_containsPoint(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.Point point, [MarshalAs(UnmanagedType.I1)] out bool contains);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_containsPointF")]
        public static extern void melviren_qt_Region_containsPointF(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.PointF point, [MarshalAs(UnmanagedType.I1)] out bool contains);
        /// <summary>
        /// Bounds always come back as a floating-point rectangle.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_getBounds")]
        public static extern void melviren_qt_Region_getBounds(System.IntPtr p, out Melmedex.UI.Toolkit.Drawing.RectangleF bounds);
        /// <summary>
        /// The combined region comes back as a handle in newRegion.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_unionRectangle")]
        public static extern void melviren_qt_Region_unionRectangle(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle rect, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_unionRectangleF")]
        public static extern void melviren_qt_Region_unionRectangleF(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.RectangleF rect, out System.IntPtr newRegion);
        /// <summary>
        /// Here the second operand is another native region handle.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_unionRegion")]
        public static extern void melviren_qt_Region_unionRegion(System.IntPtr p, System.IntPtr region, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_unionGraphicsPath")]
        public static extern void melviren_qt_Region_unionGraphicsPath(System.IntPtr p, System.IntPtr path, out System.IntPtr newRegion);
        /// <summary>
        /// Intersection follows the same pattern as union, with the result in newRegion.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_intersectRectangle")]
        public static extern void melviren_qt_Region_intersectRectangle(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle rect, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_intersectRectangleF")]
        public static extern void melviren_qt_Region_intersectRectangleF(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.RectangleF rect, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_intersectRegion")]
        public static extern void melviren_qt_Region_intersectRegion(System.IntPtr p, System.IntPtr region, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_intersectGraphicsPath")]
        public static extern void melviren_qt_Region_intersectGraphicsPath(System.IntPtr p, System.IntPtr path, out System.IntPtr newRegion);
        /// <summary>
        /// Xor follows the same pattern, with the result in newRegion.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_xorRectangle")]
        public static extern void melviren_qt_Region_xorRectangle(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle rect, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_xorRectangleF")]
        public static extern void melviren_qt_Region_xorRectangleF(System.IntPtr p, Melmedex.UI.Toolkit.Drawing.RectangleF rect, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_xorRegion")]
        public static extern void melviren_qt_Region_xorRegion(System.IntPtr p, System.IntPtr region, out System.IntPtr newRegion);
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_Region_xorGraphicsPath")]
        public static extern void melviren_qt_Region_xorGraphicsPath(System.IntPtr p, System.IntPtr path, out System.IntPtr newRegion);
    }
}
