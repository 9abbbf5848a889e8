/*
 * Declares the native entry points behind a drawing surface. The state calls read or change the
 * matrix, antialiasing and clip, and text measurement returns a SizeF by value. The Draw calls
 * take a pen handle and the Fill calls a brush handle, while fonts, formats, images, paths and
 * regions also cross as IntPtr handles. Geometry crosses either as Point and Rectangle structs (or
 * their float forms) passed by value, or as separate coordinate arguments. Every string is
 * marshaled as null-terminated UTF-16.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    /// <summary>
    /// P/Invoke entry points for a native drawing surface. Every function except the factories
    /// takes the native handle as its first argument, and that handle must come from
    /// new_melviren_qt_Graphics, FromImage or FromDesktop and still be alive.
    /// </summary>
    public class Graphics
    {

        /// <summary>
        /// Unlike the path, icon, pen and brush factories, this one takes no deleted callback, so
        /// the only release call declared for it here is delete_melviren_qt_Graphics.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr new_melviren_qt_Graphics();

        /// <summary>
        /// Once this returns, the handle must not be passed to any other function in this class.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr delete_melviren_qt_Graphics(IntPtr p);

        /// <summary>
        /// Returns a bare pointer with no length, so reading the matrix depends on an element count
        /// agreed with the native side; setMatrix writes through a float array instead.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_Graphics_getMatrix(IntPtr p);

        /// <summary>
        /// The array crosses as a pointer to its first element with no length, so it must hold at
        /// least as many elements as the native side reads; a null array arrives as a null pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setMatrix(IntPtr p, float[] elements);

        /// <summary>
        /// The flag is marshaled as a single byte, matching the setter, whereas default bool
        /// marshaling would use four bytes; the value comes back through the out parameter rather
        /// than as a return value.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_getAntialiasing(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool antialiasing);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setAntialiasing(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool antialiasing);

        /// <summary>
        /// The four setClip calls all apply combineMode. Rect and RectF pass the rectangle by
        /// value, so its field layout must match the native side, while Path and Region pass
        /// handles that must be live for the call.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setClip_Rect(IntPtr p, Rectangle rect, CombineMode combineMode);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setClip_RectF(IntPtr p, RectangleF rect, CombineMode combineMode);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setClip_Path(IntPtr p, IntPtr path, CombineMode combineMode);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_setClip_Region(IntPtr p, IntPtr region, CombineMode combineMode);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_resetClip(IntPtr p);

        /// <summary>
        /// pImage is passed straight through, so it must be a live image handle when this is
        /// called.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_Graphics_FromImage(IntPtr pImage);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr melviren_qt_Graphics_FromDesktop();

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_TestDraw(IntPtr p, int x, int y, int width, int height);

        /// <summary>
        /// The text is sent as a null-terminated UTF-16 copy made for the call. The measured size
        /// is returned by value as a SizeF, so no out parameter or later free is involved.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern SizeF melviren_qt_Graphics_MeasureString(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string text, IntPtr font);

        /// <summary>
        /// Takes the same text and font as MeasureString plus a RectangleF passed by value as the
        /// layout area.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern SizeF melviren_qt_Graphics_MeasureStringWithLayoutArea(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string text, IntPtr font,
            RectangleF layoutArea);

        /// <summary>
        /// The pen handle comes second and the four control points follow it in order, each passed
        /// by value.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawBezierF(IntPtr p, IntPtr pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4);

        /// <summary>
        /// The image variants place the image at a Point, into an integer Rectangle, into a
        /// RectangleF, or into a RectangleF in grayscale; the image handle always comes second.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawImage(IntPtr p, IntPtr image, Point pt);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawImageInRect(IntPtr p, IntPtr image, Rectangle rect);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawImageInRectF(IntPtr p, IntPtr image, RectangleF rect);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawImageInRectFInGrayScale(IntPtr p, IntPtr image, RectangleF rect);

        /// <summary>
        /// Each shape has an int form and a float form with the same argument order. Fractional
        /// coordinates such as 0.5 need the F form, because converting them to int first would drop
        /// the fraction.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawLine(IntPtr p, IntPtr pen, int pt1X, int pt1Y, int pt2X, int pt2Y);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawLineF(IntPtr p, IntPtr pen, float pt1X, float pt1Y, float pt2X, float pt2Y);

        /// <summary>
        /// The shape is given as x, y, width and height, not as two corners; the ellipse calls use
        /// the same four values as its bounding box.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawRectangle(IntPtr p, IntPtr pen, int x, int y, int width, int height);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawRectangleF(IntPtr p, IntPtr pen, float x, float y, float width, float height);

        /// <summary>
        /// Same as DrawRectangle with a trailing corner radius, which is an int here and a float in
        /// the F form.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawRoundedRectangle(IntPtr p, IntPtr pen, int x, int y, int width, int height, int cornerRadius);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawRoundedRectangleF(IntPtr p, IntPtr pen, float x, float y, float width, float height, float cornerRadius);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawEllipse(IntPtr p, IntPtr pen, int x, int y, int width, int height);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawEllipseF(IntPtr p, IntPtr pen, float x, float y, float width, float height);

        /// <summary>
        /// Points cross as two parallel arrays of coordinates plus a count, and only pointers reach
        /// native code, so numPts must not exceed either array's length. For example, the triangle
        /// (0,0), (10,0), (5,8) is numPts 3, xPts {0,10,5}, yPts {0,0,8}.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawPolygon(IntPtr p, IntPtr pen, int numPts, int[] xPts, int[] yPts);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawPolygonF(IntPtr p, IntPtr pen, int numPts, float[] xPts, float[] yPts);

        /// <summary>
        /// graphicsPath is a native path handle passed through as is, after the pen.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawPath(IntPtr p, IntPtr pen, IntPtr graphicsPath);

        /// <summary>
        /// Text is drawn with a pen handle rather than a brush, at a PointF, and the string comes
        /// last after the font.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawTextF(IntPtr p, IntPtr pen, IntPtr font, PointF point, [MarshalAs(UnmanagedType.LPWStr)]string text);

        /// <summary>
        /// Adds a layout rectangle and a format handle ahead of the text; the WithMnemonic call
        /// below takes the identical argument list.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawTextInRectF(IntPtr p, IntPtr pen, IntPtr font, RectangleF rect, IntPtr format, [MarshalAs(UnmanagedType.LPWStr)]string text);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_DrawTextInRectF_WithMnemonic(IntPtr p, IntPtr pen, IntPtr font, RectangleF rect, IntPtr format, [MarshalAs(UnmanagedType.LPWStr)]string text);

        /// <summary>
        /// The Fill calls mirror the Draw calls argument for argument, except that a brush handle
        /// replaces the pen.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillRectangle(IntPtr p, IntPtr brush, int x, int y, int width, int height);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillRectangleF(IntPtr p, IntPtr brush, float x, float y, float width, float height);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillRoundedRectangle(IntPtr p, IntPtr brush, int x, int y, int width, int height, int cornerRadius);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillRoundedRectangleF(IntPtr p, IntPtr brush, float x, float y, float width, float height, float cornerRadius);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillEllipse(IntPtr p, IntPtr brush, int x, int y, int width, int height);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillEllipseF(IntPtr p, IntPtr brush, float x, float y, float width, float height);

        /// <summary>
        /// Follows the same parallel-array rule as DrawPolygon: numPts must not exceed the length
        /// of xPts or of yPts.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillPolygon(IntPtr p, IntPtr brush, int numPts, int[] xPts, int[] yPts);

        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillPolygonF(IntPtr p, IntPtr brush, int numPts, float[] xPts, float[] yPts);

        /// <summary>
        /// The path handle is passed through after the brush, as in DrawPath.
        /// </summary>
        [DllImport("Melviren.QT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void melviren_qt_Graphics_FillPath(IntPtr p, IntPtr brush, IntPtr graphicsPath);
    }
}
