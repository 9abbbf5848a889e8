/// <summary>
/// Graphics class to draw on the buffer.
/// It defines properties and methods to manage colors, fonts, lines, figures,
/// strings and other graphical aspects.
/// </summary>
namespace Melmedex.UI.Toolkit.QT.Drawing
{
    using System;
    using Drawing = Melmedex.UI.Toolkit.Drawing;
    using Interfaces = Melmedex.UI.Toolkit.Interfaces;
    using QTC = Melmedex.UI.Toolkit.QTC;

    /// <summary>
    /// Defines the <see cref="Graphics" />.
    /// </summary>
    public class Graphics : Interfaces.Drawing.IGraphics
    {
        #region Private members
        /// <summary>
        /// internal pointer to graphics object.
        /// </summary>
        private IntPtr _pGraphics;
        #endregion

        #region Constructor
        /// <summary>
        /// Use default constructor to create graphics object.
        /// </summary>
        public Graphics()
        {
        }

        /// <summary>
        /// constructor called from FromImage and FromDesktop methods.
        /// </summary>
        /// <param name="pGraphics">object of graphics.</param>
        internal Graphics(IntPtr pGraphics)
        {
            // The wrapper takes ownership of the native handle and Dispose deletes it. The same
            // handle must never be wrapped by two Graphics objects, or it would be deleted twice.
            _pGraphics = pGraphics;
        }
        #endregion

        #region IGraphics implementation
        /// <summary>
        /// Creates a graphics object from the image object.
        /// </summary>
        /// <param name="image">provide instance of <see cref="Interfaces.Drawing.IImage"/>.</param>
        /// <returns>Retruns an instance of <see cref="Interfaces.Drawing.IGraphics"/>.</returns>
        public Interfaces.Drawing.IGraphics FromImage(Interfaces.Drawing.IImage image)
        {
            // FromImage does not call CheckDisposed, so it also works on a default-constructed
            // instance used only as a factory.
            Image img = image as Image;
            if (null == img)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            // The returned Graphics is separate from this one and owns its own native handle,
            // which the caller releases with Dispose.
            return new Graphics(QTC.Drawing.Graphics.melviren_qt_Graphics_FromImage(img.InternalObject));
        }

        /// <summary>
        /// Creates a graphics object using the desktop handle.
        /// </summary>
        /// <returns>Retruns an instance of <see cref="Interfaces.Drawing.IGraphics"/>.</returns>
        public Interfaces.Drawing.IGraphics FromDesktop()
        {
            // Same ownership rule as FromImage: the caller disposes the returned wrapper, which
            // deletes the new native handle.
            return new Graphics(QTC.Drawing.Graphics.melviren_qt_Graphics_FromDesktop());
        }

        /// <summary>
        /// Gets or sets the transform.
        /// </summary>
        /// <value>The transform.</value>
        public Drawing.Matrix Transform
        {
            get
            {
                CheckDisposed();
                IntPtr ptr = QTC.Drawing.Graphics.melviren_qt_Graphics_getMatrix(_pGraphics);
                // The native buffer is copied into a managed array before it is freed, so
                // floatArray stays valid after CleanUpNativeData.
                var floatArray = QT.CustomMarshalers.FloatArray.MarshalNativeToManaged(ptr) as float[];
                // Freeing the buffer here keeps it from leaking; ptr must not be read after this
                // call.
                QT.CustomMarshalers.FloatArray.CleanUpNativeData(ptr);
                // Six elements are read in the order the native side wrote them, so the buffer
                // must hold at least six floats.
                return new Drawing.Matrix(floatArray[0], floatArray[1], floatArray[2], floatArray[3], floatArray[4], floatArray[5]);
            }

            set
            {
                CheckDisposed();
                float[] matrix = value.Elements;
                QTC.Drawing.Graphics.melviren_qt_Graphics_setMatrix(_pGraphics, matrix);
            }
        }

        /// <summary>
        /// Gets or sets the antialiasing.
        /// </summary>
        /// <value>The antialiasing.</value>
        public bool Antialiasing
        {
            get
            {
                CheckDisposed();
                bool useAntialising;
                QTC.Drawing.Graphics.melviren_qt_Graphics_getAntialiasing(_pGraphics, out useAntialising);
                return useAntialising;
            }

            set
            {
                CheckDisposed();
                QTC.Drawing.Graphics.melviren_qt_Graphics_setAntialiasing(_pGraphics, value);
            }
        }

        /// <summary>
        /// clip graphics to the given rectangle region.
        /// </summary>
        /// <param name="rect">region rectangle.</param>
        /// <param name="combineMode">what to do</param>
        public void SetClip(Drawing.Rectangle rect, Drawing.CombineMode combineMode)
        {
            CheckDisposed();
            // Integer and float rectangles go to separate native entries, so no rounding happens
            // on this side.
            QTC.Drawing.Graphics.melviren_qt_Graphics_setClip_Rect(_pGraphics, rect, combineMode);
        }

        /// <summary>
        /// clip graphics to the given rectangle region.
        /// </summary>
        /// <param name="rect">region rectangle.</param>
        /// <param name="combineMode">what to do</param>
        public void SetClip(Drawing.RectangleF rect, Drawing.CombineMode combineMode)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_setClip_RectF(_pGraphics, rect, combineMode);
        }

        /// <summary>
        /// clip graphics to the given path region.
        /// </summary>
        /// <param name="path">region poth.</param>
        /// <param name="combineMode">what to do</param>
        public void SetClip(Interfaces.Drawing.IGraphicsPath path, Drawing.CombineMode combineMode)
        {
            // The type check runs before CheckDisposed, so a foreign IGraphicsPath gets
            // ArgumentException even on a disposed object. Only this toolkit's GraphicsPath
            // carries a native path.
            GraphicsPath graphicsPath = path as GraphicsPath;
            if (null == graphicsPath)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }

            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_setClip_Path(_pGraphics, graphicsPath.InternalObject, combineMode);
        }

        /// <summary>
        /// clip graphics to the given region.
        /// </summary>
        /// <param name="region">region to be added.</param>
        /// <param name="combineMode">what to do</param>
        public void SetClip(Interfaces.Drawing.IRegion region, Drawing.CombineMode combineMode)
        {
            // As with the path overload, the type check comes before the disposal check and only
            // this toolkit's Region is accepted.
            Region reg = region as Region;
            if (null == reg)
            {
                throw new ArgumentException("Type mismatch. Incorrect Region type.");
            }

            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_setClip_Region(_pGraphics, reg.InternalObject, combineMode);
        }

        /// <summary>
        /// Resets the clip.
        /// </summary>
        public void ResetClip()
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_resetClip(_pGraphics);
        }

        /// <summary>
        /// gets the rectangle that the given string will cover with the provided font. 
        /// </summary>
        /// <param name="text">text to be measured</param>
        /// <param name="font">font to be sued.</param>
        /// <returns>returns size of the rectangle.</returns>
        public Drawing.SizeF MeasureString(string text, Interfaces.Drawing.IFont font)
        {
            CheckDisposed();
            // The direct cast throws InvalidCastException for any IFont other than this toolkit's
            // Font, and NullReferenceException for a null font.
            return QTC.Drawing.Graphics.melviren_qt_Graphics_MeasureString(_pGraphics, text, ((Font)font).InternalObject);
        }

        /// <summary>
        /// gets description of strings ( text starts from this line and occupies this many lines)
        /// </summary>
        /// <param name="text">text to be measured</param>
        /// <param name="font">font to be sued.</param>
        /// <param name="layoutArea">area for rendering</param>
        /// <returns>returns size of the rectangle.</returns>
        public Drawing.SizeF MeasureString(string text, Interfaces.Drawing.IFont font, Drawing.SizeF layoutArea)
        {
            CheckDisposed();

            // Only the size of layoutArea limits the layout, because the rectangle is always
            // anchored at the origin. For example, a 120 by 40 area becomes the rectangle (0, 0,
            // 120, 40).
            return QTC.Drawing.Graphics.melviren_qt_Graphics_MeasureStringWithLayoutArea(
                _pGraphics, text, ((Font)font).InternalObject, new Drawing.RectangleF(Drawing.PointF.Empty, layoutArea));
        }

        /// <summary>
        /// If the graphics object is disposed, throw an exception.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">
        /// Thrown when attempting to access a disposed object.
        /// </exception>
        private void CheckDisposed()
        {
            // A zero handle is the only disposal marker. It is zero after Dispose and also for an
            // instance made with the default constructor, so such an instance throws
            // ObjectDisposedException from every member that calls this.
            if (_pGraphics == IntPtr.Zero)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        #region IDisposable interface

        /// <summary>
        /// Deallocates memory.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return here without touching the native side, so calling Dispose
            // twice deletes the handle only once.
            if (IntPtr.Zero == _pGraphics)
            {
                return;
            }

            // Delete first, then clear the handle. Clearing it is what makes CheckDisposed throw
            // on later use.
            QTC.Drawing.Graphics.delete_melviren_qt_Graphics(_pGraphics);
            _pGraphics = IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// Drws a cubic bezier curve using passed points.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="pt1">starting point.</param>
        /// <param name="pt2">Control point 1.</param>
        /// <param name="pt3">Control point 2.</param>
        /// <param name="pt4">ending point.</param>
        public void DrawBezier(Interfaces.Drawing.IPen pen, Drawing.Point pt1, Drawing.Point pt2, Drawing.Point pt3, Drawing.Point pt4)
        {
            CheckDisposed();
            // Only a float native entry exists, so integer points are widened to PointF. Values
            // above 2^24 lose precision; for example, 16777217 becomes 16777216.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawBezierF(
                _pGraphics, ((Pen)pen).InternalObject, (Drawing.PointF)pt1, (Drawing.PointF)pt2, (Drawing.PointF)pt3, (Drawing.PointF)pt4);
        }

        /// <summary>
        /// Drws a cubic bezier curve using passed points.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="pt1">starting point.</param>
        /// <param name="pt2">Control point 1.</param>
        /// <param name="pt3">Control point 2.</param>
        /// <param name="pt4">ending point.</param>
        public void DrawBezier(Interfaces.Drawing.IPen pen, Drawing.PointF pt1, Drawing.PointF pt2, Drawing.PointF pt3, Drawing.PointF pt4)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawBezierF(_pGraphics, ((Pen)pen).InternalObject, pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Draws an image at the given point
        /// </summary>
        /// <param name="image">image to be drawn.</param>
        /// <param name="pt">location of the image.</param>
        public void DrawImage(Interfaces.Drawing.IImage image, Drawing.Point pt)
        {
            CheckDisposed();
            // Here CheckDisposed runs before the type check, the reverse of SetClip, so a disposed
            // Graphics throws ObjectDisposedException whatever image is passed.
            Image img = image as Image;
            if (null == img)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawImage(_pGraphics, img.InternalObject, pt);
        }

        /// <summary>
        /// Draws an image at given rect.
        /// </summary>
        /// <param name="image">image to drawn.</param>
        /// <param name="rect">rect where image to be shown.</param>
        public void DrawImage(Interfaces.Drawing.IImage image, Drawing.Rectangle rect)
        {
            CheckDisposed();
            Image img = image as Image;
            if (null == img)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawImageInRect(_pGraphics, img.InternalObject, rect);
        }

        /// <summary>
        /// Draws an image with sub pixel accuracy.
        /// </summary>
        /// <param name="image">image to drawn.</param>
        /// <param name="rect">rect where image to be shown.</param>
        public void DrawImageF(Interfaces.Drawing.IImage image, Drawing.RectangleF rect)
        {
            CheckDisposed();
            Image img = image as Image;
            if (null == img)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawImageInRectF(_pGraphics, img.InternalObject, rect);
        }

        /// <summary>
        /// Draws an image with sub pixel accuracy.
        /// </summary>
        /// <param name="image">image to drawn.</param>
        /// <param name="rect">rect where image to be shown.</param>
        public void DrawImageFInGrayScale(Interfaces.Drawing.IImage image, Drawing.RectangleF rect)
        {
            CheckDisposed();
            Image img = image as Image;
            if (null == img)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawImageInRectFInGrayScale(_pGraphics, img.InternalObject, rect);
        }

        /// <summary>
        /// Draws a line from point (pt1X, pt1Y) to (pt2X, pt2Y) with the given pen color and width
        /// </summary>
        /// <param name="pen">pen object with color and widht properties set.</param>
        /// <param name="pt1X">Point1 X coordinate.</param>
        /// <param name="pt1Y">Point1 Y coordinate.</param>
        /// <param name="pt2X">Point2 X coordinate.</param>
        /// <param name="pt2Y">Point2 Y coordinate.</param>
        public void DrawLine(Interfaces.Drawing.IPen pen, int pt1X, int pt1Y, int pt2X, int pt2Y)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawLine(_pGraphics, ((Pen)pen).InternalObject, pt1X, pt1Y, pt2X, pt2Y);
        }

        /// <summary>
        /// Draws a line from point (pt1X, pt1Y) to (pt2X, pt2Y) with the given pen color and width
        /// </summary>
        /// <param name="pen">pen object with color and widht properties set.</param>
        /// <param name="pt1X">Point1 X coordinate.</param>
        /// <param name="pt1Y">Point1 Y coordinate.</param>
        /// <param name="pt2X">Point2 X coordinate.</param>
        /// <param name="pt2Y">Point2 Y coordinate.</param>
        public void DrawLineF(Interfaces.Drawing.IPen pen, float pt1X, float pt1Y, float pt2X, float pt2Y)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawLineF(_pGraphics, ((Pen)pen).InternalObject, pt1X, pt1Y, pt2X, pt2Y);
        }

        /// <summary>
        /// Draws a rectangle using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void DrawRectangle(Interfaces.Drawing.IPen pen, int x, int y, int width, int height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawRectangle(_pGraphics, ((Pen)pen).InternalObject, x, y, width, height);
        }

        /// <summary>
        /// Draws a rectangle using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void DrawRectangleF(Interfaces.Drawing.IPen pen, float x, float y, float width, float height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawRectangleF(_pGraphics, ((Pen)pen).InternalObject, x, y, width, height);
        }

        /// <summary>
        /// Draws a rectangle with rounded edges using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        /// <param name="cornerRadius">Radius of the corners.</param>
        public void DrawRoundedRectangle(Interfaces.Drawing.IPen pen, int x, int y, int width, int height, int cornerRadius)
        {
            CheckDisposed();
            // cornerRadius is passed unchanged and is not checked against width or height here.
            // Zero or oversized radii are left to the native side.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawRoundedRectangle(_pGraphics, ((Pen)pen).InternalObject, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Draws a rectangle with rounded edges using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        /// <param name="cornerRadius">Radius of the corners.</param>
        public void DrawRoundedRectangleF(Interfaces.Drawing.IPen pen, float x, float y, float width, float height, float cornerRadius)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawRoundedRectangleF(
                _pGraphics, ((Pen)pen).InternalObject, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Draws an ellipse using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void DrawEllipse(Interfaces.Drawing.IPen pen, int x, int y, int width, int height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawEllipse(_pGraphics, ((Pen)pen).InternalObject, x, y, width, height);
        }

        /// <summary>
        /// Draws an ellipse using passed parameters.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void DrawEllipseF(Interfaces.Drawing.IPen pen, float x, float y, float width, float height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawEllipseF(_pGraphics, ((Pen)pen).InternalObject, x, y, width, height);
        }

        /// <summary>
        /// Draws a polygon using passed points.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="pts">array of points to be sued.</param>
        public void DrawPolygon(Interfaces.Drawing.IPen pen, Drawing.Point[] pts)
        {
            CheckDisposed();
            // The points are split into parallel X and Y arrays of equal length for the native
            // call. For example, (1, 2), (5, 6) gives xPts {1, 5}, yPts {2, 6} and count 2. An
            // empty array passes count 0, and a null array throws NullReferenceException here,
            // after the disposal check.
            int count = pts.Length;
            int[] xPts = new int[count];
            int[] yPts = new int[count];

            for (int i = 0; i < count; i++)
            {
                xPts[i] = pts[i].X;
                yPts[i] = pts[i].Y;
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawPolygon(_pGraphics, ((Pen)pen).InternalObject, count, xPts, yPts);
        }

        /// <summary>
        /// Draws a polygon using passed points.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="pts">array of points to be sued.</param>
        public void DrawPolygonF(Interfaces.Drawing.IPen pen, Drawing.PointF[] pts)
        {
            CheckDisposed();
            // Same split as DrawPolygon, keeping float coordinates.
            int count = pts.Length;
            float[] xPts = new float[count];
            float[] yPts = new float[count];

            for (int i = 0; i < count; i++)
            {
                xPts[i] = pts[i].X;
                yPts[i] = pts[i].Y;
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawPolygonF(_pGraphics, ((Pen)pen).InternalObject, count, xPts, yPts);
        }

        /// <summary>
        /// Draws a graphics path with passed pen.
        /// </summary>
        /// <param name="pen">pen to be used with color and width property set.</param>
        /// <param name="graphicsPath">graphics path with path info.</param>
        public void DrawPath(Interfaces.Drawing.IPen pen, Interfaces.Drawing.IGraphicsPath graphicsPath)
        {
            CheckDisposed();
            // Both casts are direct: pen must be this toolkit's Pen and graphicsPath its
            // GraphicsPath. Unlike SetClip, a wrong path type surfaces as InvalidCastException,
            // not ArgumentException.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawPath(_pGraphics, ((Pen)pen).InternalObject, ((GraphicsPath)graphicsPath).InternalObject);
        }

        /// <summary>
        /// Draws the text in passed point.
        /// </summary>
        /// <param name="pen">pen to be used for drawing.</param>
        /// <param name="font">font to be sued.</param>
        /// <param name="point">starting point.</param>
        /// <param name="text">text to be shown.</param>
        public void DrawText(Interfaces.Drawing.IPen pen, Interfaces.Drawing.IFont font, Drawing.PointF point, string text)
        {
            CheckDisposed();
            // The pen cast follows the same rule as the shape calls: any other IPen implementation
            // throws InvalidCastException.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawTextF(_pGraphics, ((Pen)pen).InternalObject, ((Font)font).InternalObject, point, text);
        }

        /// <summary>
        /// Draw text in rectangle
        /// </summary>
        /// <param name="pen">pen to be used for drawing.</param>
        /// <param name="font">font to be sued.</param>
        /// <param name="rect">rect to draw the text.</param>
        /// <param name="format">rect to draw the text.</param>
        public void DrawText(Interfaces.Drawing.IPen pen, Interfaces.Drawing.IFont font, Drawing.RectangleF rect, Interfaces.Drawing.IStringFormat format, string text)
        {
            CheckDisposed();
            // The format must be this toolkit's StringFormat, because the direct cast reads its
            // InternalObject.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawTextInRectF(
                _pGraphics, ((Pen)pen).InternalObject, ((Font)font).InternalObject, rect, ((StringFormat)format).InternalObject, text);
        }

        /// <summary>
        /// Draw text in rectangle
        /// </summary>
        /// <param name="pen">pen to be used for drawing.</param>
        /// <param name="font">font to be sued.</param>
        /// <param name="rect">rect to draw the text.</param>
        /// <param name="format">rect to draw the text.</param>
        /// <param name="text">text to be drawn.</param>
        internal void DrawTextWithMnemonic(Interfaces.Drawing.IPen pen, Interfaces.Drawing.IFont font, Drawing.RectangleF rect, Interfaces.Drawing.IStringFormat format, string text)
        {
            CheckDisposed();
            // Takes the same arguments as DrawText with a rectangle; only the native entry
            // differs.
            QTC.Drawing.Graphics.melviren_qt_Graphics_DrawTextInRectF_WithMnemonic(
                _pGraphics, ((Pen)pen).InternalObject, ((Font)font).InternalObject, rect, ((StringFormat)format).InternalObject, text);
        }

        /// <summary>
        /// Draws a filled rectangle using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void FillRectangle(Interfaces.Drawing.IBrush brush, int x, int y, int width, int height)
        {
            CheckDisposed();
            // Brushes expose InternalBrush rather than InternalObject, and the cast requires this
            // toolkit's Brush.
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillRectangle(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Draws a filled rectangle using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void FillRectangleF(Interfaces.Drawing.IBrush brush, float x, float y, float width, float height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillRectangleF(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Draws a filled rectangle with rounded edges using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        /// <param name="cornerRadius">Radius of the corners.</param>
        public void FillRoundedRectangle(Interfaces.Drawing.IBrush brush, int x, int y, int width, int height, int cornerRadius)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillRoundedRectangle(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Draws a filled rectangle with rounded edges using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        /// <param name="cornerRadius">Radius of the corners.</param>
        public void FillRoundedRectangleF(Interfaces.Drawing.IBrush brush, float x, float y, float width, float height, float cornerRadius)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillRoundedRectangleF(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height, cornerRadius);
        }

        /// <summary>
        ///  Draws a filled ellipse using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void FillEllipse(Interfaces.Drawing.IBrush brush, int x, int y, int width, int height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillEllipse(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height);
        }

        /// <summary>
        ///  Draws a filled ellipse using passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="x">location of top left corned x corrdinate.</param>
        /// <param name="y">location of top left corned y corrdinate.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        public void FillEllipseF(Interfaces.Drawing.IBrush brush, float x, float y, float width, float height)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillEllipseF(_pGraphics, ((Brush)brush).InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Draws a filled polygon using passed points.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="pts">array of points.</param>
        public void FillPolygon(Interfaces.Drawing.IBrush brush, Drawing.Point[] pts)
        {
            CheckDisposed();
            // Same split as DrawPolygon; the native fill receives the count and the two coordinate
            // arrays.
            int count = pts.Length;
            int[] xPts = new int[count];
            int[] yPts = new int[count];

            for (int i = 0; i < count; i++)
            {
                xPts[i] = pts[i].X;
                yPts[i] = pts[i].Y;
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_FillPolygon(_pGraphics, ((Brush)brush).InternalBrush, count, xPts, yPts);
        }

        /// <summary>
        /// Draws a filled polygon using passed points.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="pts">array of points.</param>
        public void FillPolygonF(Interfaces.Drawing.IBrush brush, Drawing.PointF[] pts)
        {
            CheckDisposed();
            // Same split with float coordinates. A null array throws before any native call.
            int count = pts.Length;
            float[] xPts = new float[count];
            float[] yPts = new float[count];

            for (int i = 0; i < count; i++)
            {
                xPts[i] = pts[i].X;
                yPts[i] = pts[i].Y;
            }

            QTC.Drawing.Graphics.melviren_qt_Graphics_FillPolygonF(_pGraphics, ((Brush)brush).InternalBrush, count, xPts, yPts);
        }

        /// <summary>
        /// Fills a graphics path using the passed parameters.
        /// </summary>
        /// <param name="brush">brush to be used with color.</param>
        /// <param name="graphicsPath">graphics path with path info.</param>
        public void FillPath(Interfaces.Drawing.IBrush brush, Interfaces.Drawing.IGraphicsPath graphicsPath)
        {
            CheckDisposed();
            QTC.Drawing.Graphics.melviren_qt_Graphics_FillPath(_pGraphics, ((Brush)brush).InternalBrush, ((GraphicsPath)graphicsPath).InternalObject);
        }
        #endregion

        #region internal properties/methods
        /// <summary>
        /// Gets the internal graphics object
        /// </summary>
        internal IntPtr InternalObject
        {
            get
            {
                // Checked so that callers never receive the zero handle of a disposed or
                // default-constructed instance.
                CheckDisposed();
                return _pGraphics;
            }
        }
        #endregion
    }
}
