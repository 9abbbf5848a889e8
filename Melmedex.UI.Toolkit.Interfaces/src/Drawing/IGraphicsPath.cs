/*
 * Declares a vector path. Shapes, lines, curves and text are appended with the Add methods,
 * StartFigure and CloseFigure split them into figures, and the result is read back through
 * PathPoints, PathTypes, PointCount, GetBounds and Contains. A finished path is handed to
 * IGraphics.DrawPath or FillPath, to IGraphics.SetClip, or to the IRegion set operations. It is
 * cloneable and disposable.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IGraphicsPath : System.ICloneable, System.IDisposable
    {
        // Methods
        bool Contains(Melmedex.UI.Toolkit.Drawing.PointF pt);
        Melmedex.UI.Toolkit.Drawing.RectangleF GetBounds();
        void Reverse();
        void Transform(Melmedex.UI.Toolkit.Drawing.Matrix matrix);

        void AddArc(Melmedex.UI.Toolkit.Drawing.Rectangle rect, float startAngle, float sweepAngle);
        void AddArc(Melmedex.UI.Toolkit.Drawing.RectangleF rect, float startAngle, float sweepAngle);

        void AddBezier(Melmedex.UI.Toolkit.Drawing.Point pt1, Melmedex.UI.Toolkit.Drawing.Point pt2, Melmedex.UI.Toolkit.Drawing.Point pt3, Melmedex.UI.Toolkit.Drawing.Point pt4);
        void AddBezier(Melmedex.UI.Toolkit.Drawing.PointF pt1, Melmedex.UI.Toolkit.Drawing.PointF pt2, Melmedex.UI.Toolkit.Drawing.PointF pt3, Melmedex.UI.Toolkit.Drawing.PointF pt4);

        void AddEllipse(Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void AddEllipse(Melmedex.UI.Toolkit.Drawing.RectangleF rect);

        void AddLine(Melmedex.UI.Toolkit.Drawing.Point pt1, Melmedex.UI.Toolkit.Drawing.Point pt2);
        void AddLine(Melmedex.UI.Toolkit.Drawing.PointF pt1, Melmedex.UI.Toolkit.Drawing.PointF pt2);

        /// <summary>
        /// connected selects whether the added path joins onto the current figure or is kept apart
        /// from it.
        /// </summary>
        void AddPath(IGraphicsPath path, bool connected);

        void AddPolygon(Melmedex.UI.Toolkit.Drawing.Point[] points);
        void AddPolygon(Melmedex.UI.Toolkit.Drawing.PointF[] points);

        void AddRectangle(Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void AddRectangle(Melmedex.UI.Toolkit.Drawing.RectangleF rect);

        void AddRoundedRectangle(Melmedex.UI.Toolkit.Drawing.Rectangle rect, int cornerRadius);
        void AddRoundedRectangle(Melmedex.UI.Toolkit.Drawing.RectangleF rect, float cornerRadius);

        void AddText(System.String text, IFont font, Melmedex.UI.Toolkit.Drawing.PointF pt);

        /// <summary>
        /// StartFigure and CloseFigure mark figure boundaries, so the next Add call begins a
        /// separate figure.
        /// </summary>
        void StartFigure();

        void CloseFigure();

        void Flatten();

        // Properties
        object Tag
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.PointF[] PathPoints
        {
            get;
        }

        /// <summary>
        /// PathTypes pairs with PathPoints index by index, giving the PathPointType of the point at
        /// the same position; PointCount is their shared length.
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.PathPointType[] PathTypes
        {
            get;
        }

        int PointCount
        {
            get;
        }
    }
}
