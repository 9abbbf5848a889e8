/*
 * Declares the toolkit's drawing surface. A caller gets an IGraphics from FromImage or
 * FromDesktop, can narrow output with SetClip and adjust Transform and Antialiasing, then strokes
 * outlines with an IPen, fills areas with an IBrush and writes text with an IFont. Most shapes
 * have an int overload and a float overload, marked by an F suffix or PointF/RectangleF
 * parameters. The surface inherits IDisposable, so the caller disposes it when drawing is done.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IGraphics : System.IDisposable
    {
        // Methods
        IGraphics FromImage(IImage image);
        /// <summary>
        /// Like FromImage, this is an instance member, so obtaining a surface goes through an
        /// existing IGraphics value and not a static factory.
        /// </summary>
        IGraphics FromDesktop();
        /// <summary>
        /// The combineMode argument decides how the rectangle, path or region is merged with the
        /// clip already in place; ResetClip clears it again.
        /// </summary>
        void SetClip(Melmedex.UI.Toolkit.Drawing.Rectangle rect, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode);
        void SetClip(Melmedex.UI.Toolkit.Drawing.RectangleF rect, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode);
        void SetClip(IGraphicsPath path, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode);
        void SetClip(IRegion region, Melmedex.UI.Toolkit.Drawing.CombineMode combineMode);
        void ResetClip();

        // Measurements
        Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(System.String text, IFont font);
        /// <summary>
        /// This overload adds a layoutArea size to measure against. The result is a SizeF in the
        /// same float units the F drawing methods take.
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(System.String text, IFont font, Melmedex.UI.Toolkit.Drawing.SizeF layoutArea);

        // Drawing methods
        void DrawBezier(IPen pen, Melmedex.UI.Toolkit.Drawing.Point pt1, Melmedex.UI.Toolkit.Drawing.Point pt2, Melmedex.UI.Toolkit.Drawing.Point pt3, Melmedex.UI.Toolkit.Drawing.Point pt4);
        void DrawBezier(IPen pen, Melmedex.UI.Toolkit.Drawing.PointF pt1, Melmedex.UI.Toolkit.Drawing.PointF pt2, Melmedex.UI.Toolkit.Drawing.PointF pt3, Melmedex.UI.Toolkit.Drawing.PointF pt4);
        void DrawImage(IImage image, Melmedex.UI.Toolkit.Drawing.Point pt);
        void DrawImage(IImage image, Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void DrawImageF(IImage image, Melmedex.UI.Toolkit.Drawing.RectangleF rect);
        void DrawImageFInGrayScale(IImage image, Melmedex.UI.Toolkit.Drawing.RectangleF rect);
        void DrawLine(IPen pen, int pt1X, int pt1Y, int pt2X, int pt2Y);
        void DrawLineF(IPen pen, float pt1X, float pt1Y, float pt2X, float pt2Y);
        void DrawRectangle(IPen pen, int x, int y, int width, int height);
        void DrawRectangleF(IPen pen, float x, float y, float width, float height);
        /// <summary>
        /// cornerRadius is in the same units as x, y, width and height.
        /// </summary>
        void DrawRoundedRectangle(IPen pen, int x, int y, int width, int height, int cornerRadius);
        void DrawRoundedRectangleF(IPen pen, float x, float y, float width, float height, float cornerRadius);
        void DrawEllipse(IPen pen, int x, int y, int width, int height);
        void DrawEllipseF(IPen pen, float x, float y, float width, float height);
        void DrawPolygon(IPen pen, Melmedex.UI.Toolkit.Drawing.Point[] points);
        void DrawPolygonF(IPen pen, Melmedex.UI.Toolkit.Drawing.PointF[] points);
        /// <summary>
        /// DrawPath and FillPath take an IGraphicsPath built beforehand, so arcs, Beziers and text
        /// outlines gathered there are stroked or filled in one call.
        /// </summary>
        void DrawPath(IPen pen, IGraphicsPath graphicsPath);

        // Text drawing methods
        void DrawText(IPen pen, IFont font, Melmedex.UI.Toolkit.Drawing.PointF point, System.String text);
        /// <summary>
        /// The RectangleF overload lays the text out inside the rectangle using the IStringFormat's
        /// alignment and wrap settings, while the PointF overload anchors it at one point. Text is
        /// drawn with an IPen, whereas the Fill methods below take an IBrush.
        /// </summary>
        void DrawText(IPen pen, IFont font, Melmedex.UI.Toolkit.Drawing.RectangleF rect, IStringFormat format, System.String text);

        // Filling methods
        void FillRectangle(IBrush brush, int x, int y, int width, int height);
        void FillRectangleF(IBrush brush, float x, float y, float width, float height);
        void FillRoundedRectangle(IBrush brush, int x, int y, int width, int height, int cornerRadius);
        void FillRoundedRectangleF(IBrush brush, float x, float y, float width, float height, float cornerRadius);
        void FillEllipse(IBrush brush, int x, int y, int width, int height);
        void FillEllipseF(IBrush brush, float x, float y, float width, float height);
        void FillPolygon(IBrush brush, Melmedex.UI.Toolkit.Drawing.Point[] points);
        void FillPolygonF(IBrush brush, Melmedex.UI.Toolkit.Drawing.PointF[] points);
        void FillPath(IBrush brush, IGraphicsPath graphicsPath);

        // Properties
        Melmedex.UI.Toolkit.Drawing.Matrix Transform
        {
            // Transform holds the surface's Matrix. Reading it before a group of draws and
            // assigning it back afterwards restores the earlier transformation.
            get;
            set;
        }

        /// <summary>
        /// Antialiasing is a single on/off flag for the surface and not a per-call setting.
        /// </summary>
        bool Antialiasing
        {
            get;
            set;
        }
    }
}
