/*
 * Adapts the toolkit's drawing interface onto a GDI+ Graphics. Drawing calls unwrap toolkit pens,
 * brushes, fonts, images, paths and regions to their GDI+ objects, convert toolkit geometry
 * through DrawingFunctions, and forward to the wrapped _graphics. Arguments must be this
 * assembly's concrete types: some calls check this and throw ArgumentException, while others rely
 * on an as-cast. Instances come from wrapping an existing Graphics, from FromImage, or from
 * FromDesktop. FromDesktop also keeps a screen DC, which Dispose releases after the Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DrawingFunctions = Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions;
using Melmedex.Utilities;


namespace Melmedex.UI.Toolkit.SD
{
    public class Graphics : Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics, IDisposable
    {
        /// <summary>
        /// Win32 calls for the screen device context that FromDesktop takes and Dispose releases.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// The wrapped GDI+ surface. It is null when the parameterless constructor is used; the
        /// drawing members then throw NullReferenceException, and only FromImage and FromDesktop
        /// work.
        /// </summary>
        System.Drawing.Graphics _graphics;
        /// <summary>
        /// Screen DC owned by an instance made by FromDesktop; IntPtr.Zero otherwise, which tells
        /// Dispose there is nothing to release.
        /// </summary>
        IntPtr desktop;
       
        /// <summary>
        /// Wraps g without copying it, so disposing this wrapper disposes g as well.
        /// </summary>
        public Graphics(System.Drawing.Graphics g)
        {
            _graphics = g;
        }

        /// <summary>
        /// Leaves _graphics null, so the instance is usable only through FromImage and FromDesktop.
        /// </summary>
        public Graphics()
        {
            
        }

        

        public Melmedex.UI.Toolkit.Drawing.Matrix Transform
        {
            get { return DrawingFunctions.ConvertSDMatrix(_graphics.Transform); }
            set { _graphics.Transform = Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenMatrix(value); }
        }

        /// <summary>
        /// Reads true only when SmoothingMode is exactly AntiAlias, so a mode such as HighQuality
        /// set directly on InternalObject reads as false.
        /// </summary>
        public bool Antialiasing
        {
            get {

                return (_graphics.SmoothingMode == SmoothingMode.AntiAlias);

            }

            set {
                // Turning antialiasing on also sets PixelOffsetMode to HighQuality, which shifts
                // pixel centres by half a pixel; turning it off sets SmoothingMode.None and
                // PixelOffsetMode.Default.
                if (value)
                {
                    _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    _graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                }

                else
                {
                    _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    _graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
                }
            }
        
        }

        public bool TransformHasScaleOrSkew()
        {
            return TransformHasScaleOrSkew(_graphics.Transform);
        }

        /// <summary>
        /// Compares the linear part of the matrix with identity. Elements are ordered m11, m12,
        /// m21, m22, dx, dy, and only the first four are tested, so translation is ignored.
        /// float.Epsilon is the smallest positive float, so any nonzero deviation counts. Example:
        /// (1, 0, 0, 1, 10, 5) returns false, and (2, 0, 0, 1, 0, 0) returns true at the first
        /// test. A 90° rotation (0, 1, -1, 0, 0, 0) also returns true, because rotation changes
        /// these entries too.
        /// </summary>
        public static bool TransformHasScaleOrSkew(System.Drawing.Drawing2D.Matrix transform)
        {
            float[] elements = transform.Elements;
            if (Math.Abs(elements[0] - 1.0f) > float.Epsilon) return true;
            if (Math.Abs(elements[1]) > float.Epsilon) return true;
            if (Math.Abs(elements[2]) > float.Epsilon) return true;
            if (Math.Abs(elements[3] - 1.0f) > float.Epsilon) return true;

            return false;
        }

        /// <summary>
        /// Each SetClip overload converts the toolkit shape and combine mode, then merges the shape
        /// with the current clip as that mode directs.
        /// </summary>
        public void SetClip(Melmedex.UI.Toolkit.Drawing.Rectangle rect, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode)
        {
            _graphics.SetClip(DrawingFunctions.ConvertMelvirenRectangle(rect), DrawingFunctions.ConvertMelvirenCombineMode(combineMode));
        }

        public void SetClip(Melmedex.UI.Toolkit.Drawing.RectangleF rect, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode)
        {
            _graphics.SetClip(DrawingFunctions.ConvertMelvirenRectangleF(rect), DrawingFunctions.ConvertMelvirenCombineMode(combineMode));
        }

        public void SetClip(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath path, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode)
        {
            // Only this assembly's GraphicsPath carries a GDI+ path, so any other IGraphicsPath,
            // or null, fails the as-cast and is rejected.
            var sdPath = path as GraphicsPath;

            if (sdPath == null)
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");

            _graphics.SetClip(sdPath.SDPath, DrawingFunctions.ConvertMelvirenCombineMode(combineMode));

        }

        public void SetClip(Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion region, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode)
        {
            // The same check for regions: a null or foreign IRegion throws ArgumentException.
            var theRegion = region as Region;

            if (theRegion == null)
                throw new ArgumentException("Type mismatch. Incorrect Region type.");

            _graphics.SetClip(theRegion.InternalObject, DrawingFunctions.ConvertMelvirenCombineMode(combineMode));
        }


        public void ResetClip()
        {
            _graphics.ResetClip();
        }

        /// <summary>
        /// Does not touch _graphics, so it also works on an instance from the parameterless
        /// constructor. The returned wrapper owns a new GDI+ Graphics that draws into the image,
        /// and the caller must dispose it.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics FromImage(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image) 
        {
            var sdImage = image as Image;
            // Null also fails this test, so a null image throws ArgumentException before sdImage
            // is used.
            if (!(image is Melmedex.UI.Toolkit.SD.Image))
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
  
           System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(sdImage.InternalObject);
           // Text on image surfaces uses grid-fitted antialiasing instead of the system default
           // hint that a new GDI+ Graphics starts with.
           graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
           return new Melmedex.UI.Toolkit.SD.Graphics(graphics);
        }

        /// <summary>
        /// GetDC with a zero window handle returns the DC for the whole screen, so drawing through
        /// the result lands directly on the screen.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics FromDesktop() 
        {
            // The desktop DC is kept in a field of the returned Graphics, which owns the handle
            // and releases it when disposed.
            IntPtr hdc = GetDC(IntPtr.Zero);
            var result = new Melmedex.UI.Toolkit.SD.Graphics(System.Drawing.Graphics.FromHdc(hdc));
            result.desktop = hdc;
            return result;
        }

        /// <summary>
        /// Fills the rectangle with a vertical linear gradient from the first color at the top to
        /// white at the bottom, and disposes the brush after the fill.
        /// </summary>
        public void TestDraw(int x, int y, int width, int height)
        {
            var rect = new System.Drawing.Rectangle(x, y ,width ,height );

            var centerColor = System.Drawing.Color.FromArgb(107, 140, 222);
            var backColor = System.Drawing.Color.FromArgb(255, 255, 255);

            var brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, centerColor, backColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            _graphics.FillRectangle(brush, rect);
            brush.Dispose();       
        }
        

        #region IDisposable Members

        /// <summary>
        /// The GDI+ Graphics is disposed before ReleaseDC because it was created over the desktop
        /// DC and must stop using it first. Zeroing desktop makes a second Dispose skip the
        /// release, so the DC is returned once.
        /// </summary>
        public void Dispose()
        {
           if (_graphics != null)
               _graphics.Dispose();
           if (desktop != IntPtr.Zero)
           {
               ReleaseDC(IntPtr.Zero, desktop);
               desktop = IntPtr.Zero;
           }
        }

        #endregion

        #region IGraphics Members

        
        /// <summary>
        /// The font must be this assembly's Font: any other IFont makes the as-cast null, and the
        /// InternalObject access then throws NullReferenceException. The GDI+ size is converted
        /// back to the toolkit SizeF.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, Melmedex.UI.Toolkit.Interfaces.Drawing.IFont font)
        {
            return DrawingFunctions.ConvertSDSizeF(_graphics.MeasureString(text, (font as Font).InternalObject));
        }

        /// <summary>
        /// width is the maximum layout width. Text wider than that wraps, and the returned height
        /// covers all the wrapped lines.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, Melmedex.UI.Toolkit.Interfaces.Drawing.IFont font, int width)
        {
            return DrawingFunctions.ConvertSDSizeF(_graphics.MeasureString(text, (font as Font).InternalObject, width));
        }

        /// <summary>
        /// layoutArea limits both width and height for wrapping, and is converted to a GDI+ SizeF
        /// before measuring.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, Melmedex.UI.Toolkit.Interfaces.Drawing.IFont font, Melmedex.UI.Toolkit.Drawing.SizeF layoutArea)
        {
            return DrawingFunctions.ConvertSDSizeF(_graphics.MeasureString(text, (font as Font).InternalObject, Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSizeF(layoutArea)));

        }


        /// <summary>
        /// Draws a cubic Bézier curve from pt1 to pt4, with pt2 and pt3 as control points. A null
        /// pen throws ArgumentNullException. A pen from another IPen implementation makes the cast
        /// null, and reading SDPen then throws NullReferenceException.
        /// </summary>
        public void DrawBezier(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Drawing.Point pt1, Melmedex.UI.Toolkit.Drawing.Point pt2, Melmedex.UI.Toolkit.Drawing.Point pt3, Melmedex.UI.Toolkit.Drawing.Point pt4)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawBezier((pen as Pen).SDPen,
                DrawingFunctions.ConvertMelvirenPoint(pt1),
                DrawingFunctions.ConvertMelvirenPoint(pt2),
                DrawingFunctions.ConvertMelvirenPoint(pt3),
                DrawingFunctions.ConvertMelvirenPoint(pt4));

        }

        /// <summary>
        /// Float-coordinate twin of the overload above, with the same pen rules.
        /// </summary>
        public void DrawBezier(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Drawing.PointF pt1, Melmedex.UI.Toolkit.Drawing.PointF pt2, Melmedex.UI.Toolkit.Drawing.PointF pt3, Melmedex.UI.Toolkit.Drawing.PointF pt4)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawBezier((pen as Pen).SDPen,
                DrawingFunctions.ConvertMelvirenPointF(pt1),
                DrawingFunctions.ConvertMelvirenPointF(pt2),
                DrawingFunctions.ConvertMelvirenPointF(pt3),
                DrawingFunctions.ConvertMelvirenPointF(pt4));

        }


        /// <summary>
        /// With no TransparentColor, GDI+ draws the image at pt directly. With one set, pixels of
        /// that color are keyed out; the low and high keys are the same color, so only an exact
        /// match becomes transparent.
        /// </summary>
        public void DrawImage(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image, Melmedex.UI.Toolkit.Drawing.Point pt)
        {

            var sdImage = image as Image;
            if (sdImage == null)
                throw new ArgumentException("Type mismatch. Incorrect Image type.");

            if (sdImage.TransparentColor != null)
            {
                var imageAttr = new System.Drawing.Imaging.ImageAttributes();
                var transparetColor = DrawingFunctions.ConvertMelvirenColor(sdImage.TransparentColor);
                imageAttr.SetColorKey(transparetColor, transparetColor);

                var theImage = sdImage.InternalObject as System.Drawing.Image;
                // The destination is pt with the image's pixel width and height, and the source is
                // the whole image in pixels, so the image is drawn 1:1 in pixels. Example: a 32×16
                // image at (5, 7) fills the 32×16 rectangle whose corner is (5, 7).
                _graphics.DrawImage(theImage, new System.Drawing.Rectangle(pt.X, pt.Y, theImage.Width, theImage.Height), 0, 0, theImage.Width, theImage.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
                imageAttr.Dispose();
                return;
            }

            // Without a key, GDI+ sizes the image from its resolution, which can differ from its
            // pixel size when the image DPI differs from the surface DPI.
            _graphics.DrawImage(sdImage.InternalObject, DrawingFunctions.ConvertMelvirenPoint(pt));
        }


        /// <summary>
        /// Same keying as the point overload, but the whole image is scaled into rect.
        /// </summary>
        public void DrawImage(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image, Melmedex.UI.Toolkit.Drawing.Rectangle rect)
        {

            var sdImage = image as Image;
            if (sdImage == null)
                throw new ArgumentException("Type mismatch. Incorrect Image type.");

            if (sdImage.TransparentColor != null)
            {
                var imageAttr = new System.Drawing.Imaging.ImageAttributes();
                var transparetColor = DrawingFunctions.ConvertMelvirenColor(sdImage.TransparentColor);
                imageAttr.SetColorKey(transparetColor, transparetColor);

                var theImage = sdImage.InternalObject as System.Drawing.Image;
                _graphics.DrawImage(theImage, DrawingFunctions.ConvertMelvirenRectangle(rect), 0, 0, theImage.Width, theImage.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
                imageAttr.Dispose();
                return;
            }

            _graphics.DrawImage(sdImage.InternalObject, DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Float version. The keyed path uses the three-point DrawImage overload because it accepts
        /// float coordinates together with ImageAttributes.
        /// </summary>
        public void DrawImageF(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image, Melmedex.UI.Toolkit.Drawing.RectangleF rect)
        {

            var sdImage = image as Image;
            if (sdImage == null)
                throw new ArgumentException("Type mismatch. Incorrect Image type.");

            if (sdImage.TransparentColor != null)
            {
                var imageAttr = new System.Drawing.Imaging.ImageAttributes();
                var transparetColor = DrawingFunctions.ConvertMelvirenColor(sdImage.TransparentColor);
                imageAttr.SetColorKey(transparetColor, transparetColor);

                var theImage = sdImage.InternalObject as System.Drawing.Image;
                // The three points are the destination's upper-left, upper-right and lower-left
                // corners; GDI+ infers the fourth, so the image maps onto rect. Example: rect (10,
                // 20, 30, 40) gives (10, 20), (40, 20) and (10, 60).
                var points = new System.Drawing.PointF[] { new System.Drawing.PointF(rect.X, rect.Y), new System.Drawing.PointF(rect.Right, rect.Y), new System.Drawing.PointF(rect.X, rect.Bottom) };
                _graphics.DrawImage(theImage, points, new System.Drawing.RectangleF(0, 0, theImage.Width, theImage.Height), System.Drawing.GraphicsUnit.Pixel, imageAttr);
                imageAttr.Dispose();
                return;
            }

            _graphics.DrawImage(sdImage.InternalObject, DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Draws the image into rect in gray. This method does not apply the image's
        /// TransparentColor.
        /// </summary>
        public void DrawImageFInGrayScale(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image, Melmedex.UI.Toolkit.Drawing.RectangleF rect)
        {
            var sdImage = image as Image;
            if (sdImage == null)
                throw new ArgumentException("Type mismatch. Incorrect Image type.");

            // The first three rows hold the weights for input red, green and blue. Each output
            // channel becomes 0.3·R + 0.59·G + 0.11·B, so all three channels get the same
            // luminance value. Example: pure red (1, 0, 0) becomes (0.3, 0.3, 0.3), and white
            // stays white because the weights sum to 1. The alpha row passes alpha through
            // unchanged.
            var colorMatrix = new System.Drawing.Imaging.ColorMatrix(
                new Single[][]
                {
                    new Single[]{0.3f, 0.3f, 0.3f, 0, 0},
                    new Single[]{0.59f, 0.59f, 0.59f, 0, 0},
                    new Single[]{0.11f, 0.11f, 0.11f, 0, 0},
                    new Single[]{0, 0, 0, 1, 0, 0},
                    new Single[]{0, 0, 0, 0, 1, 0},
                    new Single[]{0, 0, 0, 0, 0, 1}
                });



            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);

            var theImage = sdImage.InternalObject as System.Drawing.Image;
            var points = new System.Drawing.PointF[] { new System.Drawing.PointF(rect.X, rect.Y), new System.Drawing.PointF(rect.Right, rect.Y), new System.Drawing.PointF(rect.X, rect.Bottom) };
            // Uses the same three-point mapping as DrawImageF, so the gray image is scaled into
            // rect.
            _graphics.DrawImage(theImage, points, new System.Drawing.RectangleF(0, 0, theImage.Width, theImage.Height), System.Drawing.GraphicsUnit.Pixel, attributes);
            attributes.Dispose();
        }

        /// <summary>
        /// The integer and float line, rectangle and ellipse methods below share one rule: a null
        /// pen throws ArgumentNullException, and the pen must be this assembly's Pen.
        /// </summary>
        public void DrawLine(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, int pt1X, int pt1Y, int pt2X, int pt2Y)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawLine((pen as Pen).SDPen, pt1X, pt1Y, pt2X, pt2Y);
        }

        public void DrawLineF(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, float pt1X, float pt1Y, float pt2X, float pt2Y)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawLine((pen as Pen).SDPen, pt1X, pt1Y, pt2X, pt2Y);
        }

        public void DrawRectangle(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, int x, int y, int width, int height)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawRectangle((pen as Pen).SDPen, x, y, width, height);
        }

        public void DrawRectangleF(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, float x, float y, float width, float height)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawRectangle((pen as Pen).SDPen, x, y, width, height);
        }

        /// <summary>
        /// Builds a closed path of four quarter arcs, one per corner, clockwise from the top-left.
        /// GDI+ joins consecutive arcs in a figure with straight lines, which form the top, right
        /// and bottom edges, and CloseFigure adds the left edge. Each arc's box is cornerRadius
        /// wide and high, so each corner curve spans cornerRadius pixels.
        /// </summary>
        public void DrawRoundedRectangle(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, int x, int y, int width, int height, int cornerRadius)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");
            
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // The same rect is moved in place, one coordinate per step, so the order matters.
            // Example: x=0, y=0, width=100, height=50, cornerRadius=10 places the boxes at (0, 0),
            // (90, 0), (90, 40) and (0, 40), with start angles 180, 270, 0 and 90.
            RectangleF rect = new RectangleF(new Point(x, y), new Size(cornerRadius, cornerRadius));
            path.AddArc(rect, 180, 90);

            rect.X = x + width - cornerRadius;
            path.AddArc(rect, 270, 90);

            rect.Y = y + height - cornerRadius;
            path.AddArc(rect, 0, 90);

            rect.X = x;
            path.AddArc(rect, 90, 90);

            path.CloseFigure();

            _graphics.DrawPath((pen as Pen).SDPen, path);
            // The path is a GDI+ resource created for this call, so it is disposed after drawing.
            path.Dispose();
        }

        /// <summary>
        /// Float twin of DrawRoundedRectangle, building the same four-arc path from float inputs.
        /// </summary>
        public void DrawRoundedRectangleF(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, float x, float y, float width, float height, float cornerRadius)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");
            
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            RectangleF rect = new RectangleF(new PointF(x, y), new SizeF(cornerRadius, cornerRadius));
            path.AddArc(rect, 180, 90);

            rect.X = x + width - cornerRadius;
            path.AddArc(rect, 270, 90);

            rect.Y = y + height - cornerRadius;
            path.AddArc(rect, 0, 90);

            rect.X = x;
            path.AddArc(rect, 90, 90);

            path.CloseFigure();

            _graphics.DrawPath((pen as Pen).SDPen, path);
            path.Dispose();
        }

        public void DrawEllipse(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, int x, int y, int width, int height)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawEllipse((pen as Pen).SDPen, x, y, width, height);
        }

        public void DrawEllipseF(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, float x, float y, float width, float height)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            _graphics.DrawEllipse((pen as Pen).SDPen, x, y, width, height);
        }

        /// <summary>
        /// Copies each toolkit point into a GDI+ point; a null pts throws NullReferenceException at
        /// Length. DrawPolygon closes the outline from the last point back to the first.
        /// </summary>
        public void DrawPolygon(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Drawing.Point[] pts)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            var length = pts.Length;
            var points = new System.Drawing.Point[length];

            for (int i = 0; i < length; i++)
            {
                points[i] = new System.Drawing.Point(pts[i].X, pts[i].Y);
            }

            _graphics.DrawPolygon((pen as Pen).SDPen, points);
        }

        public void DrawPolygonF(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Drawing.PointF[] pts)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            var length = pts.Length;
            var points = new System.Drawing.PointF[length];

            for (int i = 0; i < length; i++)
            {
                points[i] = new System.Drawing.PointF(pts[i].X, pts[i].Y);
            }

            _graphics.DrawPolygon((pen as Pen).SDPen, points);
        }

        /// <summary>
        /// Both arguments must be this assembly's Pen and GraphicsPath; a null or foreign argument
        /// ends in NullReferenceException.
        /// </summary>
        public void DrawPath(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath path)
        {
            _graphics.DrawPath((pen as Pen).SDPen, (path as Melmedex.UI.Toolkit.SD.GraphicsPath).SDPath);
        }

        /// <summary>
        /// The text takes its color from the pen: each call builds a SolidBrush of pen.Color, and
        /// point is the text's upper-left corner.
        /// </summary>
        public void DrawText(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Interfaces.Drawing.IFont font, Melmedex.UI.Toolkit.Drawing.PointF point, string text)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            var brush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor(pen.Color));
            _graphics.DrawString(text, (font as Font).InternalObject, brush, DrawingFunctions.ConvertMelvirenPointF(point));
        }

        /// <summary>
        /// The text is laid out and wrapped inside rect as format directs; format must be this
        /// assembly's StringFormat.
        /// </summary>
        public void DrawText(Melmedex.UI.Toolkit.Interfaces.Drawing.IPen pen, Melmedex.UI.Toolkit.Interfaces.Drawing.IFont font, Melmedex.UI.Toolkit.Drawing.RectangleF rect, Melmedex.UI.Toolkit.Interfaces.Drawing.IStringFormat format, string text)
        {
            if (pen == null)
                throw new ArgumentNullException("pen");

            var brush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor(pen.Color));
            _graphics.DrawString(text, (font as Font).InternalObject, brush, DrawingFunctions.ConvertMelvirenRectangleF(rect), (format as StringFormat).InternalObject);
        }

        /// <summary>
        /// A RadialGradientBrush is first painted as a solid fill of its EndColor across the whole
        /// rectangle, and the gradient brush is then drawn over it, so the gradient sits on an
        /// EndColor background. Any other brush is drawn once.
        /// </summary>
        public void FillRectangle(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, int x, int y, int width, int height)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");

            if (brush is RadialGradientBrush)
            {
                var halloBrush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor((brush as RadialGradientBrush).EndColor));
                _graphics.FillRectangle(halloBrush, x, y, width, height);
                halloBrush.Dispose();
            }

            // The brush must derive from this assembly's Brush, so that SDBrush holds the GDI+
            // brush.
            _graphics.FillRectangle((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, x, y, width, height);
        }

        /// <summary>
        /// Float version, with the same EndColor underlay for RadialGradientBrush.
        /// </summary>
        public void FillRectangleF(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, float x, float y, float width, float height)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");

            if (brush is RadialGradientBrush)
            {
                var halloBrush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor((brush as RadialGradientBrush).EndColor));
                _graphics.FillRectangle(halloBrush, x, y, width, height);
                halloBrush.Dispose();
                
            }

            _graphics.FillRectangle((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, x, y, width, height);
        }

        /// <summary>
        /// Builds the same four-arc path as DrawRoundedRectangle and fills it. For a
        /// RadialGradientBrush, the EndColor underlay fills the path instead of a rectangle.
        /// </summary>
        public void FillRoundedRectangle(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, int x, int y, int width, int height, int cornerRadius)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");
            
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            RectangleF rect = new RectangleF(new Point(x, y), new Size(cornerRadius, cornerRadius));
            path.AddArc(rect, 180, 90);

            rect.X = x + width - cornerRadius;
            path.AddArc(rect, 270, 90);

            rect.Y = y + height - cornerRadius;
            path.AddArc(rect, 0, 90);

            rect.X = x;
            path.AddArc(rect, 90, 90);

            path.CloseFigure();

            if (brush is RadialGradientBrush)
            {
                var halloBrush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor((brush as RadialGradientBrush).EndColor));
                _graphics.FillPath(halloBrush, path);
                halloBrush.Dispose();
            }

            _graphics.FillPath((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, path);
        }

        public void FillRoundedRectangleF(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, float x, float y, float width, float height, float cornerRadius)
        {
            if (brush == null)
                throw new ArgumentNullException("brush");
            
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            RectangleF rect = new RectangleF(new PointF(x, y), new SizeF(cornerRadius, cornerRadius));
            path.AddArc(rect, 180, 90);

            rect.X = x + width - cornerRadius;
            path.AddArc(rect, 270, 90);

            rect.Y = y + height - cornerRadius;
            path.AddArc(rect, 0, 90);

            rect.X = x;
            path.AddArc(rect, 90, 90);

            path.CloseFigure();

            if (brush is RadialGradientBrush)
            {
                var halloBrush = new System.Drawing.SolidBrush(DrawingFunctions.ConvertMelvirenColor((brush as RadialGradientBrush).EndColor));
                _graphics.FillPath(halloBrush, path);
                halloBrush.Dispose();
            }

            _graphics.FillPath((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, path);
        }

		/// <summary>
		/// Unlike the rectangle fills, there is no RadialGradientBrush underlay here; the brush is
		/// used as is.
		/// </summary>
		public void FillEllipse(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, int x, int y, int width, int height) 
		{
			if (brush == null)
				throw new ArgumentNullException("brush");
			
			_graphics.FillEllipse((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, x, y, width, height);
		}

		public void FillEllipseF(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, float x, float y, float width, float height) 
		{
			if (brush == null)
				throw new ArgumentNullException("brush");
			
			_graphics.FillEllipse((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, x, y, width, height);
		}

		/// <summary>
		/// Copies the points the same way as DrawPolygon. GDI+ fills with its default alternate
		/// fill mode, so overlapping regions of a self-crossing outline can stay unfilled.
		/// </summary>
		public void FillPolygon(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, Melmedex.UI.Toolkit.Drawing.Point[] pts) 
		{
			if (brush == null)
				throw new ArgumentNullException("brush");

			var length = pts.Length;
			var points = new System.Drawing.Point[length];

			for (int i = 0; i < length; i++)
			{
				points[i] = new System.Drawing.Point(pts[i].X, pts[i].Y);
			}

			_graphics.FillPolygon((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, points);
		}

		public void FillPolygonF(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, Melmedex.UI.Toolkit.Drawing.PointF[] pts)
		{
			if (brush == null)
				throw new ArgumentNullException("brush");

			var length = pts.Length;
			var points = new System.Drawing.PointF[length];

			for (int i = 0; i < length; i++)
			{
				points[i] = new System.Drawing.PointF(pts[i].X, pts[i].Y);
			}

			_graphics.FillPolygon((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, points);
		}

		/// <summary>
		/// Both arguments must be this assembly's Brush and GraphicsPath, with no null check before
		/// the casts.
		/// </summary>
		public void FillPath(Melmedex.UI.Toolkit.Interfaces.Drawing.IBrush brush, Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath path) 
		{
			_graphics.FillPath((brush as Melmedex.UI.Toolkit.SD.Brush).SDBrush, (path as Melmedex.UI.Toolkit.SD.GraphicsPath).SDPath);
		}
		#endregion


        /// <summary>
        /// Exposes the wrapped GDI+ Graphics for code that needs GDI+ directly. Settings changed on
        /// it, such as SmoothingMode, are seen by this wrapper.
        /// </summary>
        public System.Drawing.Graphics InternalObject
        {
            get { return _graphics; }
        }
    }
}
