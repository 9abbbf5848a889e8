/*
 * Lays out and paints connectors between pairs of diagram objects as right-angled polylines with a
 * marker at the stop end. DetermineLinkPaths fills the per-link fields, and DrawLink then runs
 * four steps on that shared state in a fixed order. The steps classify the start-to-end vector
 * into a direction, pick anchors and bend points for that direction, stroke the polyline in the
 * link colour, and paint an 8 by 8 marker at the last point. Each step reads fields the previous
 * one wrote, so the instance describes one link at a time.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    /// <summary>
    /// Holds the link being drawn in private fields rather than passing it between methods, so
    /// DetermineLinkPaths must have set those fields before DrawLink is called.
    /// </summary>
    public class GenericDiagramLinkLayoutEngine
    {
        /// <summary>
        /// Link whose Color and LinkStyle are used for the line, pen and marker.
        /// </summary>
        private DiagramLink _currentLink;
        /// <summary>
        /// Object the link leaves from; its Location sets the direction and one of its anchors is
        /// the first point.
        /// </summary>
        private IDiagramLinkable _currentStartObject;
        /// <summary>
        /// Object the link arrives at; its Location sets the direction and one of its anchors is
        /// the last point.
        /// </summary>
        private IDiagramLinkable _currentEndObject;
        /// <summary>
        /// Ordered polyline vertices: the start anchor first, then zero, one or two bend points,
        /// then the end anchor last. It is created in DetermineLinkPaths and cleared and refilled
        /// on every DrawLink.
        /// </summary>
        private List<PointF> _currentLinksPoints;
        /// <summary>
        /// Result of DetermineDrawDirection, read afterwards to choose anchors, bend points and the
        /// marker's pointing direction.
        /// </summary>
        private LinkDrawDirection _currentLinksDrawDirection;

        /// <summary>
        /// Walks the collection and overwrites the current-link fields on each pass, so when it
        /// returns they describe the last link enumerated; linkPaths is not read or written here.
        /// </summary>
        public void DetermineLinkPaths(DiagramLinkCollection links, DiagramLinkPathCollection linkPaths)
        {
            foreach (DiagramLink link in links)
            {
                // Update the current variables.
                _currentLink = link;
                _currentStartObject = link.StartObject;
                _currentEndObject = link.EndObject;
                // A fresh list per link gives DeterminePoints a non-null list to clear; without it
                // the first DrawLink would fail on _currentLinksPoints.
                _currentLinksPoints = new List<PointF>();
            }
        }

        /// <summary>
        /// Order matters: points depend on the direction, and the marker needs the final point list
        /// and the direction.
        /// </summary>
        internal void DrawLink(Graphics graphics)
        {
            DetermineDrawDirection();
            DeterminePoints();
            ConnectPoints(graphics);
            DrawStopEndPoint(graphics);
        }

        /// <summary>
        /// Classifies the vector from start Location to end Location into one of the sixteen
        /// routing directions. Y grows downward here, since a positive deltaY maps to Down.
        /// Example: start (0,0), end (100,20) gives slope 0.2, angle about 11.3 degrees, deltaX
        /// &gt; 0, so DoubleRight.
        /// </summary>
        private void DetermineDrawDirection()
        {
            PointF currentEndPoint = _currentEndObject.Location;
            PointF currentStartPoint = _currentStartObject.Location;

            // The deltas are needed besides the slope because the slope alone cannot tell up-left
            // from down-right.
            float deltaX = currentEndPoint.X - currentStartPoint.X;
            float deltaY = currentEndPoint.Y - currentStartPoint.Y;

            // Calculate the slope of the resultant line.
            float slope = (currentEndPoint.Y - currentStartPoint.Y) / (currentEndPoint.X - currentStartPoint.X);

            // Calculate the angle of line incline, degrees.
            double inclineAngle = Math.Atan(slope) * 180 / Math.PI;

            // A vertical line is tested before the slope is used. Float division by zero does not
            // throw, so the slope computed above is simply ignored in this branch. When both
            // locations coincide, deltaY is not above zero and the result is Up.
            if (deltaX == 0)
            {
                if (deltaY > 0)
                {
                    _currentLinksDrawDirection = LinkDrawDirection.Down;
                }
                else
                {
                    _currentLinksDrawDirection = LinkDrawDirection.Up;
                }
            }
            else if (deltaY == 0)
            {
                if (deltaX > 0)
                {
                    _currentLinksDrawDirection = LinkDrawDirection.Right;
                }
                else
                {
                    _currentLinksDrawDirection = LinkDrawDirection.Left;
                }
            }
            else
            {
                // A positive slope means deltaX and deltaY share a sign, so the vector runs
                // down-right or up-left.
                if (slope > 0)
                {
                    if (deltaX > 0)
                    {
                        // Angle bands of 15, 45 and 75 degrees pick a horizontal three-leg route,
                        // horizontal then vertical, vertical then horizontal, or a vertical
                        // three-leg route. A boundary value falls into the next band, so exactly
                        // 45 gives DownRight.
                        if (inclineAngle < 15)
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleRight;
                        else if (inclineAngle < 45)
                            _currentLinksDrawDirection = LinkDrawDirection.RightDown;
                        else if (inclineAngle < 75)
                            _currentLinksDrawDirection = LinkDrawDirection.DownRight;
                        else
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleDown;
                    }
                    else
                    {
                        // Here both deltas are negative but the slope and angle are still
                        // positive, so the same bands map to the mirrored left and up directions.
                        if (inclineAngle < 15)
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleLeft;
                        else if (inclineAngle < 45)
                            _currentLinksDrawDirection = LinkDrawDirection.LeftUp;
                        else if (inclineAngle < 75)
                            _currentLinksDrawDirection = LinkDrawDirection.UpLeft;
                        else
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleUp;
                    }
                }
                else
                {
                    // A negative slope means the deltas differ in sign and the angle is negative,
                    // so the bands are compared as greater than -15, -45 and -75.
                    if (deltaX > 0)
                    {
                        if (inclineAngle > -15)
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleRight;
                        else if (inclineAngle > -45)
                            _currentLinksDrawDirection = LinkDrawDirection.RightUp;
                        else if (inclineAngle > -75)
                            _currentLinksDrawDirection = LinkDrawDirection.UpRight;
                        else
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleUp;
                    }
                    else
                    {
                        // deltaX < 0 with deltaY > 0 here, so the vector runs down-left.
                        if (inclineAngle > -15)
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleLeft;
                        else if (inclineAngle > -45)
                            _currentLinksDrawDirection = LinkDrawDirection.LeftDown;
                        else if (inclineAngle > -75)
                            _currentLinksDrawDirection = LinkDrawDirection.DownLeft;
                        else
                            _currentLinksDrawDirection = LinkDrawDirection.DoubleDown;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the vertex list from the two anchors, then inserts bend points between them so
        /// every segment is horizontal or vertical.
        /// </summary>
        private void DeterminePoints()
        {
            _currentLinksPoints.Clear();

            GetStartAndEndPoints();

            // GetStartAndEndPoints always adds exactly two points, so indexes 0 and 1 are the
            // anchors at this point.
            PointF startPoint = _currentLinksPoints[0];
            PointF endPoint = _currentLinksPoints[1];

            switch (_currentLinksDrawDirection)
            {
                case LinkDrawDirection.LeftUp:
                case LinkDrawDirection.LeftDown:
                case LinkDrawDirection.RightUp:
                case LinkDrawDirection.RightDown:
                    // Horizontal-first routes bend once at (end X, start Y). Example: RightDown
                    // from (10,5) to (60,40) yields (10,5), (60,5), (60,40).
                    _currentLinksPoints.Insert(1, new PointF(endPoint.X, startPoint.Y));
                    break;
                case LinkDrawDirection.UpLeft:
                case LinkDrawDirection.UpRight:
                case LinkDrawDirection.DownLeft:
                case LinkDrawDirection.DownRight:
                    // Vertical-first routes bend once at (start X, end Y), so the last segment is
                    // horizontal.
                    _currentLinksPoints.Insert(1, new PointF(startPoint.X, endPoint.Y));
                    break;
                case LinkDrawDirection.DoubleLeft:
                case LinkDrawDirection.DoubleRight:
                    {
                        // Three-leg horizontal routes go across to the halfway X, along it
                        // vertically, then across. Example: (10,5) to (90,25) gives middleX 50 and
                        // points (10,5), (50,5), (50,25), (90,25).
                        float middleX = startPoint.X + (endPoint.X - startPoint.X) / 2;

                        _currentLinksPoints.Insert(1, new PointF(middleX, startPoint.Y));
                        // Inserting at 2 after inserting at 1 keeps the end anchor last.
                        _currentLinksPoints.Insert(2, new PointF(middleX, endPoint.Y));
                        break;
                    }
                case LinkDrawDirection.DoubleUp:
                case LinkDrawDirection.DoubleDown:
                    {
                        // Same idea along Y: down or up to the halfway Y, across, then on to the
                        // end anchor.
                        float middleY = startPoint.Y + (endPoint.Y - startPoint.Y) / 2;

                        _currentLinksPoints.Insert(1, new PointF(startPoint.X, middleY));
                        _currentLinksPoints.Insert(2, new PointF(endPoint.X, middleY));
                        break;
                    }
            }
        }

        /// <summary>
        /// Chooses which side of each object the link attaches to so the first leg leaves the start
        /// object and the last leg enters the end object in the travel direction. For example
        /// LeftUp leaves from the start's left side and enters the end's bottom side.
        /// </summary>
        private void GetStartAndEndPoints()
        {
            PointF currentStartPoint, currentEndPoint;

            switch (_currentLinksDrawDirection)
            {
                case LinkDrawDirection.Left:
                case LinkDrawDirection.DoubleLeft:
                    currentStartPoint = _currentStartObject.LeftAnchor;
                    currentEndPoint = _currentEndObject.RightAnchor;
                    break;
                case LinkDrawDirection.LeftUp:
                    currentStartPoint = _currentStartObject.LeftAnchor;
                    currentEndPoint = _currentEndObject.BottomAnchor;
                    break;
                case LinkDrawDirection.LeftDown:
                    currentStartPoint = _currentStartObject.LeftAnchor;
                    currentEndPoint = _currentEndObject.TopAnchor;
                    break;
                case LinkDrawDirection.Up:
                case LinkDrawDirection.DoubleUp:
                    currentStartPoint = _currentStartObject.TopAnchor;
                    currentEndPoint = _currentEndObject.BottomAnchor;
                    break;
                case LinkDrawDirection.UpLeft:
                    currentStartPoint = _currentStartObject.TopAnchor;
                    currentEndPoint = _currentEndObject.RightAnchor;
                    break;
                case LinkDrawDirection.UpRight:
                    currentStartPoint = _currentStartObject.TopAnchor;
                    currentEndPoint = _currentEndObject.LeftAnchor;
                    break;
                case LinkDrawDirection.Right:
                case LinkDrawDirection.DoubleRight:
                    currentStartPoint = _currentStartObject.RightAnchor;
                    currentEndPoint = _currentEndObject.LeftAnchor;
                    break;
                case LinkDrawDirection.RightUp:
                    currentStartPoint = _currentStartObject.RightAnchor;
                    currentEndPoint = _currentEndObject.BottomAnchor;
                    break;
                case LinkDrawDirection.RightDown:
                    currentStartPoint = _currentStartObject.RightAnchor;
                    currentEndPoint = _currentEndObject.TopAnchor;
                    break;
                case LinkDrawDirection.Down:
                case LinkDrawDirection.DoubleDown:
                    currentStartPoint = _currentStartObject.BottomAnchor;
                    currentEndPoint = _currentEndObject.TopAnchor;
                    break;
                case LinkDrawDirection.DownLeft:
                    currentStartPoint = _currentStartObject.BottomAnchor;
                    currentEndPoint = _currentEndObject.RightAnchor;
                    break;
                case LinkDrawDirection.DownRight:
                    currentStartPoint = _currentStartObject.BottomAnchor;
                    currentEndPoint = _currentEndObject.LeftAnchor;
                    break;
                default:
                    // NotSet and UserSpecified are never produced by DetermineDrawDirection; if
                    // reached they give two default points, and DrawStopEndPoint then throws when
                    // it asks for a pointing direction.
                    currentStartPoint = new PointF();
                    currentEndPoint = new PointF();
                    break;
            }

            _currentLinksPoints.Add(currentStartPoint);
            _currentLinksPoints.Add(currentEndPoint);
        }

        /// <summary>
        /// Joins consecutive vertices with line segments in one path and strokes it with a pen in
        /// the link colour; with two, three or four vertices this gives one to three segments.
        /// </summary>
        private void ConnectPoints(Graphics graphics)
        {
            GraphicsPath path = new GraphicsPath();

            for (int nIndex = 0; nIndex < _currentLinksPoints.Count - 1; nIndex++)
            {
                path.AddLine(_currentLinksPoints[nIndex], _currentLinksPoints[nIndex + 1]);
            }

            Pen pen = new Pen(_currentLink.Color);
            graphics.DrawPath(pen, path);

            // The path and pen are disposed right after drawing because they are created per call.
            path.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Paints the marker at the last vertex. It asks for the stop-point direction, which
        /// matches the travel direction of the final segment, and places an 8 by 8 box against that
        /// point. A LinkStyle outside the four listed cases draws no marker.
        /// </summary>
        private void DrawStopEndPoint(Graphics graphics)
        {
            PointF endPoint = _currentLinksPoints[_currentLinksPoints.Count - 1];
            EndPointPointingDirection pointingDirection = DetermineEndPointPointingDirection(true);
            RectangleF bounds = DetermineEndPointBounds(endPoint, pointingDirection);

            switch (_currentLink.LinkStyle)
            {
                case DiagramLinkStyle.Arrow:
                    DrawArrowEndPoint(bounds, pointingDirection, false, graphics);
                    break;
                case DiagramLinkStyle.Circle:
                    DrawCircleEndPoint(bounds, graphics);
                    break;
                case DiagramLinkStyle.Square:
                    DrawSquareEndPoint(bounds, graphics);
                    break;
                case DiagramLinkStyle.FilledArrow:
                    DrawArrowEndPoint(bounds, pointingDirection, true, graphics);
                    break;
            }
        }

        /// <summary>
        /// Maps each route to the direction its final leg travels. With isStopPoint false the
        /// opposite is returned, the direction at the start end. Example: UpRight ends with a
        /// horizontal leg into the end's left anchor, so it points Right.
        /// </summary>
        private EndPointPointingDirection DetermineEndPointPointingDirection(bool isStopPoint)
        {
            switch (_currentLinksDrawDirection)
            {
                case LinkDrawDirection.LeftUp:
                case LinkDrawDirection.Up:
                case LinkDrawDirection.DoubleUp:
                case LinkDrawDirection.RightUp:
                    {
                        if (isStopPoint)
                            return EndPointPointingDirection.Up;
                        else
                            return EndPointPointingDirection.Down;
                    }
                case LinkDrawDirection.LeftDown:
                case LinkDrawDirection.RightDown:
                case LinkDrawDirection.Down:
                case LinkDrawDirection.DoubleDown:
                    {
                        if (isStopPoint)
                            return EndPointPointingDirection.Down;
                        else
                            return EndPointPointingDirection.Up;
                    }
                case LinkDrawDirection.UpRight:
                case LinkDrawDirection.Right:
                case LinkDrawDirection.DoubleRight:
                case LinkDrawDirection.DownRight:
                    {
                        if (isStopPoint)
                            return EndPointPointingDirection.Right;
                        else
                            return EndPointPointingDirection.Left;
                    }
                case LinkDrawDirection.Left:
                case LinkDrawDirection.DoubleLeft:
                case LinkDrawDirection.UpLeft:
                case LinkDrawDirection.DownLeft:
                    {
                        if (isStopPoint)
                            return EndPointPointingDirection.Left;
                        else
                            return EndPointPointingDirection.Right;
                    }
                default:
                    // Only NotSet and UserSpecified reach this branch.
                    throw new InvalidOperationException("Invalid LinkDrawDirection");
            }
        }

        /// <summary>
        /// Places an 8 by 8 box so its tip edge sits on the end point and the box spans 4 units
        /// either side of the line. Example: pointing Right at end (90,25) shifts the location by
        /// (-7,-4) to (83,21), so the box covers X 83 to 91 and Y 21 to 29.
        /// </summary>
        private RectangleF DetermineEndPointBounds(PointF endPoint, EndPointPointingDirection pointingDirection)
        {
            // Calulate the bounds of the rectangle that defines the end of
            // the link.
            RectangleF bounds = new RectangleF();
            bounds.Size = new SizeF(8, 8);

            switch (pointingDirection)
            {
                case EndPointPointingDirection.Up:
                    // Pointing Up puts the box's top edge on the end point and extends it 8 below,
                    // back along the incoming line.
                    bounds.Location = PointF.Offset(endPoint, -4, 0);
                    break;
                case EndPointPointingDirection.Down:
                    // Pointing Down uses -7, so the bottom edge lies one unit past the end point,
                    // as with Right.
                    bounds.Location = PointF.Offset(endPoint, -4, -7);
                    break;
                case EndPointPointingDirection.Right:
                    bounds.Location = PointF.Offset(endPoint, -7, -4);
                    break;
                case EndPointPointingDirection.Left:
                    // Pointing Left puts the box's left edge on the end point and extends it 8 to
                    // the right.
                    bounds.Location = PointF.Offset(endPoint, 0, -4);
                    break;
            }

            return bounds;
        }

        /// <summary>
        /// Fills the whole 8 by 8 box as an ellipse in the link colour; orientation does not matter
        /// for this marker.
        /// </summary>
        private void DrawCircleEndPoint(RectangleF bounds, Graphics graphics)
        {
            // Create a solid brush and draw the circle.
            SolidBrush endPointFill = new SolidBrush(_currentLink.Color);
            graphics.FillEllipse(endPointFill, bounds);
            endPointFill.Dispose();
        }

        /// <summary>
        /// Fills the 8 by 8 box in the link colour; like the circle it ignores the pointing
        /// direction.
        /// </summary>
        private void DrawSquareEndPoint(RectangleF bounds, Graphics graphics)
        {
            // Create a solid brush and draw the square.
            SolidBrush endPointFill = new SolidBrush(_currentLink.Color);
            graphics.FillRectangle(endPointFill, bounds);
            endPointFill.Dispose();
        }

        /// <summary>
        /// Builds a triangle inside the box whose middle point is the tip, at the centre of the
        /// edge facing the pointing direction, and whose other two points are the far corners.
        /// Example: Right with box (83,21,8,8) gives (83,21), tip (91,25), (83,29).
        /// </summary>
        private void DrawArrowEndPoint(RectangleF bounds, EndPointPointingDirection pointingDirection, bool filled, Graphics graphics)
        {
            // Create a colection of points to draw the arrow.
            PointF[] points = new PointF[3];

            switch (pointingDirection)
            {
                case EndPointPointingDirection.Up:
                    points[0] = new PointF(bounds.Left, bounds.Bottom);
                    points[1] = new PointF(bounds.CenterPoint.X, bounds.Top);
                    points[2] = new PointF(bounds.Right, bounds.Bottom);
                    break;
                case EndPointPointingDirection.Down:
                    points[0] = new PointF(bounds.Left, bounds.Top);
                    points[1] = new PointF(bounds.CenterPoint.X, bounds.Bottom);
                    points[2] = new PointF(bounds.Right, bounds.Top);
                    break;
                case EndPointPointingDirection.Right:
                    points[0] = new PointF(bounds.Left, bounds.Top);
                    points[1] = new PointF(bounds.Right, bounds.CenterPoint.Y);
                    points[2] = new PointF(bounds.Left, bounds.Bottom);
                    break;
                case EndPointPointingDirection.Left:
                    points[0] = new PointF(bounds.Right, bounds.Bottom);
                    points[1] = new PointF(bounds.Left, bounds.CenterPoint.Y);
                    points[2] = new PointF(bounds.Right, bounds.Top);
                    break;
            }

            // Filled arrows paint the triangle solid. Open arrows draw only its two sides meeting
            // at the tip, leaving the base open, with a slightly thicker 1.7 pen.
            if (filled)
            {
                SolidBrush endPointFill = new SolidBrush(_currentLink.Color);
                graphics.FillPolygon(endPointFill, points);
                endPointFill.Dispose();
            }
            else
            {
                Pen endPointPen = new Pen(_currentLink.Color);
                endPointPen.Width = 1.7f;

                GraphicsPath arrowPath = new GraphicsPath();
                arrowPath.AddLine(points[0], points[1]);
                // The second line runs from the other base corner to the tip, so both strokes
                // converge on points[1].
                arrowPath.AddLine(points[2], points[1]);
                graphics.DrawPath(endPointPen, arrowPath);
                arrowPath.Dispose();
                endPointPen.Dispose();
            }
        }

        /// <summary>
        /// Route shapes: the first word is the direction of the first leg and the second word is
        /// the direction of the last. Double means a three-leg route that doglegs at the midpoint.
        /// NotSet and UserSpecified are never assigned in this class.
        /// </summary>
        private enum LinkDrawDirection
        {
            NotSet,
            UserSpecified,
            Left,
            LeftUp,
            LeftDown,
            DoubleLeft,
            Up,
            UpLeft,
            UpRight,
            DoubleUp,
            Right,
            RightUp,
            RightDown,
            DoubleRight,
            Down,
            DownLeft,
            DownRight,
            DoubleDown
        }

        /// <summary>
        /// Direction the marker's tip faces, derived from the final leg of the route.
        /// </summary>
        private enum EndPointPointingDirection
        {
            Left,
            Right,
            Up,
            Down
        }
    }
}
