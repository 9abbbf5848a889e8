/*
 * Declares the native entry points for a path object. A handle is created empty or cloned from
 * another path, both with a deleted callback, then built up with the Add calls and split into
 * figures with StartFigure and CloseFigure. Queries return its current position, points, types,
 * count and bounds, or test whether it contains a point. Reverse, Transform and Flatten hand their
 * result back as another handle through an out parameter, and delete_melviren_qt_GraphicsPath
 * releases a handle.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class GraphicsPath
    {

        /// <summary>
        /// The callback crosses as a native function pointer, and the marshaler keeps the delegate
        /// alive only for the duration of this call. If the native object stores the pointer, the
        /// managed delegate instance must stay referenced for as long as it can be called.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_GraphicsPath(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// The source handle comes after the callback, the reverse of the other calls here, which
        /// put the path handle first.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr clone_melviren_qt_GraphicsPath(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void delete_melviren_qt_GraphicsPath(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern PointF melviren_qt_GraphicsPath_getCurrentPosition(IntPtr p);

        /// <summary>
        /// Points and types come back as bare pointers; getPointCount is the only length reported,
        /// so it bounds how far either can be read.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl, CharSet =CharSet.Unicode)]
        public static extern IntPtr melviren_qt_GraphicsPath_getPathPoints(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_GraphicsPath_getPathTypes(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_getPointCount(IntPtr p, out int count);

        /// <summary>
        /// The result is marshaled as a single byte through the out parameter, as with every bool
        /// in these declarations.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_Contains(IntPtr p,
            PointF pt, [MarshalAs(UnmanagedType.I1)]out bool contains);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_GetBounds(IntPtr p,
            out RectangleF bounds);

        /// <summary>
        /// The result arrives as a second handle in the out parameter, which the caller has to
        /// track alongside p; Transform and Flatten work the same way.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_Reverse(IntPtr p,
            out IntPtr pReversedGraphicsPath);

        /// <summary>
        /// Matrix comes from the Melmedex.UI.Toolkit.QT.Drawing namespace, not QTC, and is passed
        /// by value, so its layout must match what the native side expects.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_Transform(IntPtr p,
            Melmedex.UI.Toolkit.QT.Drawing.Matrix matrix,out IntPtr pTransformedGraphicsPath);

        /// <summary>
        /// The bounding rectangle is an integer Rectangle here and a RectangleF in AddArcF, while
        /// both start and sweep angles are floats in either form.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddArc(IntPtr p,
            Rectangle rect, float startAngle, float sweepAngle);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddArcF(IntPtr p,
            RectangleF rect, float startAngle, float sweepAngle);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddBezierF(IntPtr p,
            PointF pt1, PointF pt2, PointF pt3, PointF pt4);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddEllipse(IntPtr p,
            Rectangle rect);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddEllipseF(IntPtr p,
            RectangleF rect);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddLine(IntPtr p,
            Point pt1, Point pt2);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddLineF(IntPtr p,
            PointF pt1, PointF pt2);

        /// <summary>
        /// connected is marshaled as one byte and decides whether the added path joins the current
        /// figure.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention =CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddPath(IntPtr p,
            IntPtr path, [MarshalAs(UnmanagedType.I1)]bool connected);

        /// <summary>
        /// Only a pointer to the array crosses, so numOfPoints must not exceed points.Length.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddPolygon(IntPtr p,
            Point[] points, int numOfPoints);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddPolygonF(IntPtr p,
            PointF[] points, int numOfPoints);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddRectangle(IntPtr p,
            Rectangle rect);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddRectangleF(IntPtr p,
            RectangleF rect);

        /// <summary>
        /// The corner radius follows the rectangle's type: an int with Rectangle and a float with
        /// RectangleF.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddRoundedRectangle(IntPtr p,
            Rectangle rect, int cornerRadius);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_AddRoundedRectangleF(IntPtr p,
            RectangleF rect, float cornerRadius);

        /// <summary>
        /// The font handle comes before the position, and the text is sent last as UTF-16.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl, CharSet=CharSet.Unicode)]
        public static extern void melviren_qt_GraphicsPath_AddText(IntPtr p,
            IntPtr font, PointF pt, [MarshalAs(UnmanagedType.LPWStr)]string text);

        /// <summary>
        /// StartFigure and CloseFigure take only the handle and add no geometry of their own.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_StartFigure(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_CloseFigure(IntPtr p);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_GraphicsPath_Flatten(IntPtr p, out IntPtr retPath);
    }
}
