using System;
using System.Linq;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using SDI = System.Drawing;
using SDID = System.Drawing.Drawing2D;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// GraphicsPath class.  This class represents a wrapper to the SD graphics paths implementation.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class GraphicsPath : IGraphicsPath, ICloneable, IDisposable
    {
        /// <summary>
        /// SD GraphicsPath implementation.
        /// </summary>
        private SDID.GraphicsPath _sdPath;
        /// <summary>
        /// Tag implementation.
        /// </summary>
        private object _tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsPath"/> class.
        /// </summary>
        public GraphicsPath()
        {
            // The wrapper owns this path for its whole life; Dispose releases it and nothing
            // recreates it afterwards.
            _sdPath = new SDID.GraphicsPath();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsPath"/> class.
        /// </summary>
        /// <param name="sdPath">The SD path.</param>
        private GraphicsPath(SDID.GraphicsPath sdPath)
        {
            // Takes ownership of the given path without copying it, so only Clone calls this with
            // a freshly cloned path.
            _sdPath = sdPath;
        }

        #region IGraphicsPath Implementation
        /// <summary>
        /// Gets or sets the object associated with this GraphicsPath.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets an array of points that define this path.
        /// </summary>
        /// <value>The path points.</value>
        public Melviren.PointF[] PathPoints
        {
            // The conversion runs on every read, and GDI+ returns a new array each time, so
            // callers should cache the result rather than index the property in a loop.
            get { return DrawingFunctions.ConvertSDPointsF(_sdPath.PathPoints); }
        }

        /// <summary>
        /// Gets the types of points in this GraphicsPath.
        /// </summary>
        /// <value>The types of the path.</value>
        public Melviren.PathPointType[] PathTypes
        {
            get { return DrawingFunctions.ConvertSDPathPointTypes(_sdPath.PathTypes); }
        }

        /// <summary>
        /// Gets the number of points in this GraphicsPath.
        /// </summary>
        /// <value>The point count.</value>
        public int PointCount
        {
            get { return _sdPath.PointCount; }
        }

        /// <summary>
        /// Determines if the given point is contained in this GraphicsPath.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <returns>True if the given point is contained in this GraphicsPath, false otherwise.</returns>
        public bool Contains(Melviren.PointF pt)
        {
            // IsVisible tests the interior under the path's fill mode, so a point exactly on an
            // outline or inside a hole may report false.
            return _sdPath.IsVisible(DrawingFunctions.ConvertMelvirenPointF(pt));
        }

        /// <summary>
        /// Gets the bounds of this GraphicsPath.
        /// </summary>
        /// <returns>Rectangle geometry that is the bounds of this GraphicsPath.</returns>
        public Melviren.RectangleF GetBounds()
        {
            return DrawingFunctions.ConvertSDRectangleF(_sdPath.GetBounds());
        }

        /// <summary>
        /// Reverses the order of points in this GraphicsPath.
        /// </summary>
        public void Reverse()
        {
            _sdPath.Reverse();
        }

        /// <summary>
        /// Multiplies each point in this GraphicsPath by the matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public void Transform(Melviren.Matrix matrix)
        {
            _sdPath.Transform(DrawingFunctions.ConvertMelvirenMatrix(matrix));
        }

        /// <summary>
        /// Adds an arc to the current figure.
        /// </summary>
        /// <param name="rect">The bounding rectangle for the arc.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        public void AddArc(Melviren.Rectangle rect, float startAngle, float sweepAngle)
        {
            // Both angles are negated before reaching GDI+, so a positive sweep from the toolkit
            // runs the opposite way to a positive GDI+ sweep; for example 0 and 90 become 0 and
            // -90.
            _sdPath.AddArc(DrawingFunctions.ConvertMelvirenRectangle(rect), -startAngle, -sweepAngle);
        }

        /// <summary>
        /// Adds an arc to the current figure.
        /// </summary>
        /// <param name="rect">The bounding rectangle for the arc.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        public void AddArc(Melviren.RectangleF rect, float startAngle, float sweepAngle)
        {
            // Same sign flip as the integer overload; keep the two in step if either changes.
            _sdPath.AddArc(DrawingFunctions.ConvertMelvirenRectangleF(rect), -startAngle, -sweepAngle);
        }

        /// <summary>
        /// Adds a Bezier spline to the current figure.
        /// </summary>
        /// <param name="pt1">The first endpoint for the Bezier curve.</param>
        /// <param name="pt2">The second endpoint for the Bezier curve.</param>
        /// <param name="pt3">The third endpoint for the Bezier curve.</param>
        /// <param name="pt4">The fourth endpoint for the Bezier curve.</param>
        public void AddBezier(Melviren.Point pt1, Melviren.Point pt2, Melviren.Point pt3, Melviren.Point pt4)
        {
            _sdPath.AddBezier(DrawingFunctions.ConvertMelvirenPoint(pt1),
                              DrawingFunctions.ConvertMelvirenPoint(pt2),
                              DrawingFunctions.ConvertMelvirenPoint(pt3),
                              DrawingFunctions.ConvertMelvirenPoint(pt4));
        }

        /// <summary>
        /// Adds a Bezier spline to the current figure.
        /// </summary>
        /// <param name="pt1">The first endpoint for the Bezier curve.</param>
        /// <param name="pt2">The second endpoint for the Bezier curve.</param>
        /// <param name="pt3">The third endpoint for the Bezier curve.</param>
        /// <param name="pt4">The fourth endpoint for the Bezier curve.</param>
        public void AddBezier(Melviren.PointF pt1, Melviren.PointF pt2, Melviren.PointF pt3, Melviren.PointF pt4)
        {
            _sdPath.AddBezier(DrawingFunctions.ConvertMelvirenPointF(pt1),
                              DrawingFunctions.ConvertMelvirenPointF(pt2),
                              DrawingFunctions.ConvertMelvirenPointF(pt3),
                              DrawingFunctions.ConvertMelvirenPointF(pt4));
        }

        /// <summary>
        /// Adds an ellipse geometric figure to the current graphics path.
        /// </summary>
        /// <param name="rect">The rectangle form which the ellipse is formed.</param>
        public void AddEllipse(Melviren.Rectangle rect)
        {
            _sdPath.AddEllipse(DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Adds an ellipse geometric figure to the current graphics path.
        /// </summary>
        /// <param name="rect">The rectangle form which the ellipse is formed.</param>
        public void AddEllipse(Melviren.RectangleF rect)
        {
            _sdPath.AddEllipse(DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Adds a line segment to the current graphics path.
        /// </summary>
        /// <param name="pt1">Starting point of the added line segment.</param>
        /// <param name="pt2">Ending point of the added line segment.</param>
        public void AddLine(Melviren.Point pt1, Melviren.Point pt2)
        {
            _sdPath.AddLine(DrawingFunctions.ConvertMelvirenPoint(pt1), DrawingFunctions.ConvertMelvirenPoint(pt2));
        }

        /// <summary>
        /// Adds a line segment to the current graphics path.
        /// </summary>
        /// <param name="pt1">Starting point of the added line segment.</param>
        /// <param name="pt2">Ending point of the added line segment.</param>
        public void AddLine(Melviren.PointF pt1, Melviren.PointF pt2)
        {
            _sdPath.AddLine(DrawingFunctions.ConvertMelvirenPointF(pt1), DrawingFunctions.ConvertMelvirenPointF(pt2));
        }

        /// <summary>
        /// Adds another instance of <see cref="IGraphicsPath"/> to this path.
        /// </summary>
        /// <param name="path">The path to add.</param>
        /// <param name="connected">Specifies whether the figure in the current path should be connected to a figure in the added path.</param>
        public void AddPath(IGraphicsPath path, bool connected)
        {
            // Only paths created by this adapter can be merged, because the native path is reached
            // through the private field; any other implementation, or null, throws
            // ArgumentException.
            GraphicsPath sdPath = path as GraphicsPath;
            if (sdPath == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }
            // The source path is left unchanged, and connected=true joins its first figure onto
            // the current open figure.
            _sdPath.AddPath(sdPath._sdPath, connected);
        }

        /// <summary>
        /// Adds a poligon to this path.
        /// </summary>
        /// <param name="points">The array of points that define the poligon.</param>
        public void AddPolygon(Melviren.Point[] points)
        {
            _sdPath.AddPolygon(DrawingFunctions.ConvertMelvirenPoints(points));
        }

        /// <summary>
        /// Adds a poligon to this path.
        /// </summary>
        /// <param name="points">The array of points that define the poligon.</param>
        public void AddPolygon(Melviren.PointF[] points)
        {
            _sdPath.AddPolygon(DrawingFunctions.ConvertMelvirenPointsF(points));
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">The rectangle to add to the path.</param>
        public void AddRectangle(Melviren.Rectangle rect)
        {
            _sdPath.AddRectangle(DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">The rectangle to add to the path.</param>
        public void AddRectangle(Melviren.RectangleF rect)
        {
            _sdPath.AddRectangle(DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Adds a rectangle with rounded corners to this path.
        /// </summary>
        /// <param name="rect">The rectangle to add to the path.</param>
        /// <param name="cornerRadius">The corner radius in pixel.</param>
        public void AddRoundedRectangle(Melviren.Rectangle rect, int cornerRadius)
        {
            // The corner square's side equals cornerRadius, so the arcs have a radius of
            // cornerRadius / 2. For a 100 by 50 rectangle with cornerRadius 20, the squares sit at
            // x 0 or 80 and y 0 or 30.
            int rectLeft = rect.Left;
            int rectTop = rect.Top;
            int rectWidth = rect.Width;
            int rectHeight = rect.Height;

            // The corners are built in a separate path so they form one closed figure before being
            // appended.
            SDID.GraphicsPath temPath = new SDID.GraphicsPath();
            SDI.RectangleF cornerRect = new SDI.RectangleF(new SDI.Point(rectLeft, rectTop), new SDI.Size(cornerRadius, cornerRadius));
            // The arcs must run top-left, top-right, bottom-right, bottom-left, each sweeping 90
            // degrees, so that the line segments GDI+ inserts between them trace the straight
            // edges. Unlike AddArc, these angles are used unnegated.
            temPath.AddArc(cornerRect, 180, 90);
            cornerRect.X = rectLeft + rectWidth - cornerRadius;
            temPath.AddArc(cornerRect, 270, 90);
            cornerRect.Y = rectTop + rectHeight - cornerRadius;
            temPath.AddArc(cornerRect, 0, 90);
            cornerRect.X = rectLeft;
            temPath.AddArc(cornerRect, 90, 90);
            // Closing adds the left edge from the bottom-left arc back to the start.
            temPath.CloseFigure();

            // AddPath copies the points, so the temporary path can be disposed straight
            // afterwards.
            _sdPath.AddPath(temPath, true);
            temPath.Dispose();
        }

        /// <summary>
        /// Adds a rectangle with rounded corners to this path.
        /// </summary>
        /// <param name="rect">The rectangle to add to the path.</param>
        /// <param name="cornerRadius">The corner radius in pixel.</param>
        public void AddRoundedRectangle(Melviren.RectangleF rect, float cornerRadius)
        {
            // This mirrors the integer overload; the side of each corner square is cornerRadius,
            // not twice it.
            float rectLeft = rect.Left;
            float rectTop = rect.Top;
            float rectWidth = rect.Width;
            float rectHeight = rect.Height;

            SDID.GraphicsPath temPath = new SDID.GraphicsPath();
            SDI.RectangleF cornerRect = new SDI.RectangleF(new SDI.PointF(rectLeft, rectTop), new SDI.SizeF(cornerRadius, cornerRadius));
            temPath.AddArc(cornerRect, 180, 90);
            cornerRect.X = rectLeft + rectWidth - cornerRadius;
            temPath.AddArc(cornerRect, 270, 90);
            cornerRect.Y = rectTop + rectHeight - cornerRadius;
            temPath.AddArc(cornerRect, 0, 90);
            cornerRect.X = rectLeft;
            temPath.AddArc(cornerRect, 90, 90);
            temPath.CloseFigure();

            _sdPath.AddPath(temPath, true);
            temPath.Dispose();
        }

        /// <summary>
        /// Adds a string to the Path.
        /// </summary>
        /// <param name="text">The text string.</param>
        /// <param name="font">The font string.</param>
        /// <param name="pt">The location of the text in the path.</param>
        public void AddText(string text, IFont font, Melviren.PointF pt)
        {
            // This cast throws InvalidCastException for any IFont that is not this adapter's Font,
            // unlike the other methods, which throw ArgumentException.
            SDI.Font sdFont = ((Font)font).InternalObject;
            // The emSize passed here is the font size in points, and AddString treats it as world
            // units, so glyph height matches the point size only when one world unit equals one
            // point.
            _sdPath.AddString(text, sdFont.FontFamily, (int)sdFont.Style, sdFont.SizeInPoints,
                             DrawingFunctions.ConvertMelvirenPointF(pt), SDI.StringFormat.GenericDefault);
        }

        /// <summary>
        /// Starts a new figure without closing the current figure.
        /// </summary>
        public void StartFigure()
        {
            _sdPath.StartFigure();
        }

        /// <summary>
        /// Closes the current figure.
        /// </summary>
        public void CloseFigure()
        {
            _sdPath.CloseFigure();
        }

        /// <summary>
        /// Converts each curve in this path into a sequence of connected line segments.
        /// </summary>
        public void Flatten()
        {
            _sdPath.Flatten();
        }
        #endregion

        /// <summary>
        /// Gets the value of the internal SD implementation.
        /// </summary>
        /// <value>The path value.</value>
        internal SDID.GraphicsPath SDPath
        {
            get { return _sdPath; }
        }

        #region IClonable implementation
        /// <summary>
        /// Creates a wrapper of the SD GraphicsPath.
        /// </summary>
        /// <returns>A new instance of the <see cref="GraphicsPath"/> clas.</returns>
        public object Clone()
        {
            // The native path is deep-copied, so the clone and the original can be disposed
            // independently; the Tag is not carried over.
            return new GraphicsPath((SDID.GraphicsPath)_sdPath.Clone());
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Any member used after this call hits the disposed native path.
            _sdPath.Dispose();
        }
        #endregion
    }
}
