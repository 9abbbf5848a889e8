/*
 * Draws a directed connector from a start block to an end block as a polyline with an arrowhead,
 * and tests whether a point lies near it. Each DrawLink call first sorts the angle between the two
 * block centers into a direction. It then picks the anchor on each block for that direction,
 * inserts zero, one or two bend points, and strokes the path and the arrowhead. HitDetect reads
 * the point list built by the last DrawLink, so it follows the block positions as of that draw.
 * Highlighting starts a one-second timer that asks the parent to show a tooltip when tooltip text
 * is set.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using System;
    using System.Collections.Generic;

    public class Link
    {
        private FlowControl _parent;
        private Block _startBlock;
        private Block _endBlock;
        private int _id;
        protected string _toolTipText;
        private Melmedex.Utilities.Color _linkColor;
        /// <summary>
        /// Pen width: 1 normally, 2 while the link is highlighted or selected.
        /// </summary>
        private int _linkWidth;
        private bool _selected;
        /// <summary>
        /// Polyline vertices, rebuilt on every draw: the start anchor comes first, the end anchor
        /// last, and any bend points sit between them.
        /// </summary>
        private List<Melmedex.UI.Toolkit.Drawing.PointF> _points;
        private LinkDrawDirection _drawDirection;
        /// <summary>
        /// One-second hover countdown. Highlighting starts it; selection, unhighlighting or its own
        /// first tick stops it.
        /// </summary>
        private System.Timers.Timer _hoverTimer;

        /// <summary>
        /// Starts black with width 1 and no points, so HitDetect finds nothing until the first
        /// DrawLink.
        /// </summary>
        internal Link(FlowControl parent, Block startBlock, Block endBlock)
        {
            _parent = parent;
            _startBlock = startBlock;
            _endBlock = endBlock;
            _linkColor = Melmedex.Utilities.Palette.Black;
            _linkWidth = 1;
            _points = new List<Melmedex.UI.Toolkit.Drawing.PointF>();
            _hoverTimer = new System.Timers.Timer(1000);
            _hoverTimer.Elapsed += _hoverTimer_Elapsed;
        }
        #region Public Properties

        public Block StartBlock
        {
            get { return _startBlock; }
        }
        public Block EndBlock
        {
            get { return _endBlock; }
        }
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }
        #endregion
        #region Internal Properties

        internal int SetID
        {
            set { _id = value; }
        }
        public int ID
        {
            get { return _id; }
        }
        /// <summary>
        /// Turning the highlight off is ignored while the link is selected, so a selected link
        /// keeps width 2 and the timer state is left alone. Turning it on restarts the hover
        /// countdown.
        /// </summary>
        internal bool SetHighlighted
        {
            set
            {
                if (value)
                {
                    _linkWidth = 2;
                    _hoverTimer.Start();
                }
                else if (!_selected)
                {
                    _linkWidth = 1;
                    _hoverTimer.Stop();
                }
            }
        }
        /// <summary>
        /// Selecting stops the hover timer, so no tooltip fires for a selected link. Deselecting
        /// always sets width 1, even while the cursor is still over the link, and does not restart
        /// the timer.
        /// </summary>
        internal bool SetSelected
        {
            set
            {
                _selected = value;
                if (_selected)
                {
                    _linkWidth = 2;
                    _hoverTimer.Stop();
                }
                else
                {
                    _linkWidth = 1;
                }
            }
        }
        #endregion
        #region Internal Methods

        internal void DrawLink(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            // The direction must be set first, because GetStartAndEndPoints and DeterminePoints
            // both switch on it.
            DetermineDrawDirection();

            DeterminePoints();

            Melmedex.UI.Toolkit.Drawing.Pen pen = new Melmedex.UI.Toolkit.Drawing.Pen(_linkColor);
            pen.Width = _linkWidth;

            ConnectPoints(pen, graphics);
            // The arrow is oriented from the last two entries of _points, so it must come after
            // DeterminePoints.
            DrawArrow(pen, graphics);

            pen.Dispose();
            pen = null;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Sorts the center-to-center vector into one of the directional values, using the slope
        /// angle in degrees (Atan gives -90 to 90). Under 15 degrees counts as nearly horizontal
        /// and gets two bends; 75 degrees or more counts as nearly vertical and also gets two
        /// bends. Between those, the result is a one-bend direction whose first word is the leg
        /// leaving the start block.
        /// </summary>
        private void DetermineDrawDirection()
        {
            Melmedex.UI.Toolkit.Drawing.PointF endCenter = _endBlock.Bounds.CenterPoint;
            Melmedex.UI.Toolkit.Drawing.PointF startCenter = _startBlock.Bounds.CenterPoint;
            float xDiff = endCenter.X - startCenter.X;
            float yDiff = endCenter.Y - startCenter.Y;
            
            // When xDiff is 0 this is infinite, or NaN if the centers coincide. Such cases are
            // caught by the xDiff == 0 branch before the slope is used.
            float slope = (endCenter.Y - startCenter.Y)/(endCenter.X - startCenter.X);
            double angle = System.Math.Atan(slope)*180/System.Math.PI;
            
            // Exact alignment is checked first. Coinciding centers have xDiff 0 and yDiff 0, so
            // they give Up.
            if (xDiff == 0)
            {
                if (yDiff > 0)
                {
                    _drawDirection = LinkDrawDirection.Down;
                }
                else
                {
                    _drawDirection = LinkDrawDirection.Up;
                }
            }
            else if (yDiff == 0)
            {
                if (xDiff > 0)
                {
                    _drawDirection = LinkDrawDirection.Right;
                }
                else
                {
                    _drawDirection = LinkDrawDirection.Left;
                }
            }
            else if (slope > 0)
            {
                if (xDiff > 0)
                {
                    // Example: start center (0,0) and end center (100,50) give slope 0.5 and an
                    // angle of about 26.6 degrees, so the result is RightDown.
                    if (angle < 15)
                    {
                        _drawDirection = LinkDrawDirection.DoubleRight;
                    }
                    else if (angle < 45)
                    {
                        _drawDirection = LinkDrawDirection.RightDown;
                    }
                    else if (angle < 75)
                    {
                        _drawDirection = LinkDrawDirection.DownRight;
                    }
                    else
                    {
                        _drawDirection = LinkDrawDirection.DoubleDown;
                    }
                }
                else
                {
                    if (angle < 15)
                    {
                        _drawDirection = LinkDrawDirection.DoubleLeft;
                    }
                    else if (angle < 45)
                    {
                        _drawDirection = LinkDrawDirection.LeftUp;
                    }
                    else if (angle < 75)
                    {
                        _drawDirection = LinkDrawDirection.UpLeft;
                    }
                    else
                    {
                        _drawDirection = LinkDrawDirection.DoubleUp;
                    }
                }
            }
            else
            {
                // A negative slope means the end is right and above, or left and below. The angle
                // is negative, so the thresholds are mirrored. Example: (0,0) to (-20,100) gives
                // slope -5 and about -78.7 degrees, so the result is DoubleDown.
                if (xDiff > 0)
                {
                    if (angle > -15)
                    {
                        _drawDirection = LinkDrawDirection.DoubleRight;
                    }
                    else if (angle > -45)
                    {
                        _drawDirection = LinkDrawDirection.RightUp;
                    }
                    else if (angle > -75)
                    {
                        _drawDirection = LinkDrawDirection.UpRight;
                    }
                    else
                    {
                        _drawDirection = LinkDrawDirection.DoubleUp;
                    }
                }
                else
                {
                    if (angle > -15)
                    {
                        _drawDirection = LinkDrawDirection.DoubleLeft;
                    }
                    else if (angle > -45)
                    {
                        _drawDirection = LinkDrawDirection.LeftDown;
                    }
                    else if (angle > -75)
                    {
                        _drawDirection = LinkDrawDirection.DownLeft;
                    }
                    else
                    {
                        _drawDirection = LinkDrawDirection.DoubleDown;
                    }
                }
            }
        }
        /// <summary>
        /// GetStartAndEndPoints fills indices 0 and 1, so Insert(1, ...) and Insert(2, ...) place
        /// bend points between the two anchors in path order.
        /// </summary>
        private void DeterminePoints()
        {
            _points.Clear();
            GetStartAndEndPoints();
            switch (_drawDirection)
            {
                // These stay straight two-point lines. Up and Down match no case and also stay
                // straight.
                case LinkDrawDirection.Left:
                case LinkDrawDirection.Right:
                    break;
                case LinkDrawDirection.LeftUp:
                case LinkDrawDirection.LeftDown:
                case LinkDrawDirection.RightUp:
                case LinkDrawDirection.RightDown:
                    // One corner, level with the start center and in line with the end center: a
                    // horizontal leg out, then a vertical leg into the end block.
                    _points.Insert(1, new Melmedex.UI.Toolkit.Drawing.PointF(_endBlock.Bounds.CenterPoint.X, _startBlock.Bounds.CenterPoint.Y));
                    break;
                case LinkDrawDirection.UpLeft:
                case LinkDrawDirection.UpRight:
                case LinkDrawDirection.DownLeft:
                case LinkDrawDirection.DownRight:
                    // One corner, in line with the start center and level with the end center: a
                    // vertical leg out, then a horizontal leg into the end block.
                    _points.Insert(1, new Melmedex.UI.Toolkit.Drawing.PointF(_startBlock.Bounds.CenterPoint.X, _endBlock.Bounds.CenterPoint.Y));
                    break;
                case LinkDrawDirection.DoubleLeft:
                case LinkDrawDirection.DoubleRight:
                {
                    Melmedex.UI.Toolkit.Drawing.PointF startCenter = _startBlock.Bounds.CenterPoint;
                    Melmedex.UI.Toolkit.Drawing.PointF endCenter = _endBlock.Bounds.CenterPoint;
                    // Two corners at the horizontal midpoint form a Z shape. Example: centers
                    // (0,0) and (200,20) give midX 100 and corners (100,0) and (100,20).
                    float midX = startCenter.X + ((_endBlock.Bounds.CenterPoint.X - _startBlock.Bounds.CenterPoint.X)/2.0f);
                    _points.Insert(1, new Melmedex.UI.Toolkit.Drawing.PointF(midX, startCenter.Y));
                    _points.Insert(2, new Melmedex.UI.Toolkit.Drawing.PointF(midX, endCenter.Y));
                }
                    break;
                case LinkDrawDirection.DoubleUp:
                case LinkDrawDirection.DoubleDown:
                {
                    Melmedex.UI.Toolkit.Drawing.PointF startCenter = _startBlock.Bounds.CenterPoint;
                    Melmedex.UI.Toolkit.Drawing.PointF endCenter = _endBlock.Bounds.CenterPoint;
                    // Two corners at the vertical midpoint form the vertical form of the Z.
                    // Example: centers (0,0) and (20,200) give midY 100 and corners (0,100) and
                    // (20,100).
                    float midY = startCenter.Y + ((_endBlock.Bounds.CenterPoint.Y - _startBlock.Bounds.CenterPoint.Y)/2.0f);
                    _points.Insert(1, new Melmedex.UI.Toolkit.Drawing.PointF(startCenter.X, midY));
                    _points.Insert(2, new Melmedex.UI.Toolkit.Drawing.PointF(endCenter.X, midY));
                }
                    break;
            }
        }

        /// <summary>
        /// Picks the side of each block that faces along the chosen direction; for example,
        /// RightDown leaves the start's right anchor and enters the end's top anchor.
        /// DetermineDrawDirection never produces NotSet or UserSpecified, so the default branch is
        /// not reached from DrawLink.
        /// </summary>
        private void GetStartAndEndPoints()
        {
            Melmedex.UI.Toolkit.Drawing.PointF startPoint;
            Melmedex.UI.Toolkit.Drawing.PointF endPoint;
            switch (_drawDirection)
            {
                case LinkDrawDirection.Left:
                case LinkDrawDirection.DoubleLeft:
                    startPoint = _startBlock.LeftAnchor;
                    endPoint = _endBlock.RightAnchor;
                    break;
                case LinkDrawDirection.LeftUp:
                    startPoint = _startBlock.LeftAnchor;
                    endPoint = _endBlock.BottomAnchor;
                    break;
                case LinkDrawDirection.LeftDown:
                    startPoint = _startBlock.LeftAnchor;
                    endPoint =_endBlock.TopAnchor;
                    break;
                case LinkDrawDirection.Up:
                case LinkDrawDirection.DoubleUp:
                    startPoint = _startBlock.TopAnchor;
                    endPoint =_endBlock.BottomAnchor;
                    break;
                case LinkDrawDirection.UpLeft:
                    startPoint = _startBlock.TopAnchor;
                    endPoint =_endBlock.RightAnchor;
                    break;
                case LinkDrawDirection.UpRight:
                    startPoint = _startBlock.TopAnchor;
                    endPoint = _endBlock.LeftAnchor;
                    break;
                case LinkDrawDirection.Right:
                case LinkDrawDirection.DoubleRight:
                    startPoint = _startBlock.RightAnchor;
                    endPoint = _endBlock.LeftAnchor;
                    break;
                case LinkDrawDirection.RightUp:
                    startPoint = _startBlock.RightAnchor;
                    endPoint = _endBlock.BottomAnchor;
                    break;
                case LinkDrawDirection.RightDown:
                    startPoint = _startBlock.RightAnchor;
                    endPoint = _endBlock.TopAnchor;
                    break;
                case LinkDrawDirection.Down:
                case LinkDrawDirection.DoubleDown:
                    startPoint = _startBlock.BottomAnchor;
                    endPoint = _endBlock.TopAnchor;
                    break;
                case LinkDrawDirection.DownLeft:
                    startPoint = _startBlock.BottomAnchor;
                    endPoint = _endBlock.RightAnchor;
                    break;
                case LinkDrawDirection.DownRight:
                    startPoint = _startBlock.BottomAnchor;
                    endPoint = _endBlock.LeftAnchor;
                    break;
                default:
                    startPoint = new Melmedex.UI.Toolkit.Drawing.PointF();
                    endPoint = new Melmedex.UI.Toolkit.Drawing.PointF();
                    break;
            }
            // The start is added before the end, which DeterminePoints relies on when it inserts
            // bends at index 1.
            _points.Add(startPoint);
            _points.Add(endPoint);
        }

        /// <summary>
        /// Adds one segment per consecutive pair of points into a single path, so n points give n-1
        /// segments.
        /// </summary>
        private void ConnectPoints(Melmedex.UI.Toolkit.Drawing.Pen pen, Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.GraphicsPath gPath = new Melmedex.UI.Toolkit.Drawing.GraphicsPath();
            for (int i = 0; i < _points.Count - 1; i++)
            {
                gPath.AddLine(_points[i], _points[i + 1]);
            }
            graphics.DrawPath(pen, gPath);

            gPath.Dispose();
            gPath = null;
        }

        /// <summary>
        /// Builds a triangle whose tip is on the end anchor, with its base 6 units back and 3 units
        /// to each side. Any horizontal change in the last segment takes priority; only a segment
        /// with no X change gives an up or down arrow. Example: a last segment from (100,50) to
        /// (150,50) gives (150,50), (144,47), (144,53).
        /// </summary>
        private void DrawArrow(Melmedex.UI.Toolkit.Drawing.Pen pen, Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            int numPoints = _points.Count;
            Melmedex.UI.Toolkit.Drawing.PointF lastPoint = _points[numPoints - 1];
            // At least two points always exist after DeterminePoints, so index numPoints - 2 is
            // valid when called from DrawLink.
            Melmedex.UI.Toolkit.Drawing.PointF nextToLastPoint = _points[numPoints - 2];
            float xDiff = lastPoint.X - nextToLastPoint.X;
            float yDiff = lastPoint.Y - nextToLastPoint.Y;

            Melmedex.UI.Toolkit.Drawing.PointF[] arrowPoints = new Melmedex.UI.Toolkit.Drawing.PointF[3];
            arrowPoints[0] = lastPoint;
            if (xDiff > 0)
            {
                arrowPoints[1] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, -6, -3);
                arrowPoints[2] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, -6, 3);
            }
            else if (xDiff < 0)
            {
                arrowPoints[1] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, 6, -3);
                arrowPoints[2] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, 6, 3);
            }
            else if (yDiff > 0)
            {
                arrowPoints[1] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, -3, -6);
                arrowPoints[2] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, 3, -6);
            }
            else
            {
                arrowPoints[1] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, -3, 6);
                arrowPoints[2] = Melmedex.UI.Toolkit.Drawing.PointF.Offset(lastPoint, 3, 6);
            }

            // The fill is always black whatever _linkColor is; only the outline uses the link's
            // pen.
            Melmedex.UI.Toolkit.Drawing.Brush brush = new Melmedex.UI.Toolkit.Drawing.SolidBrush(Melmedex.Utilities.Palette.Black);

            graphics.DrawPolygon(pen, arrowPoints);
            graphics.FillPolygon(brush, arrowPoints);

            brush.Dispose();
        }
        #endregion

        /// <summary>
        /// A point hits a sloped segment when it is within 10 units vertically of the segment's
        /// line and within the segment's X span. Vertical segments use a 10-unit horizontal
        /// tolerance and the Y span instead. With no points yet, the loop does not run and the
        /// result is false.
        /// </summary>
        internal bool HitDetect(Melmedex.UI.Toolkit.Drawing.PointF testPoint)
        {
            for (int i = 0; i < _points.Count - 1; i++)
            {
                Melmedex.UI.Toolkit.Drawing.PointF start = _points[i];
                Melmedex.UI.Toolkit.Drawing.PointF end = _points[i + 1];
                float slope = (end.Y - start.Y)/(end.X - start.X);
                float yi = start.Y - slope*start.X;
                float yTest = slope * testPoint.X + yi;
                // A vertical segment gives an infinite slope, so yTest is meaningless here. A
                // zero-length segment gives NaN, and every comparison with NaN is false, so it
                // never hits.
                if (float.IsInfinity(slope))
                {
                    // The two negated tests reject points above both ends or below both ends. This
                    // accepts any Y between the ends, whichever end is higher.
                    if ((System.Math.Abs(start.X - testPoint.X) < 10) && !((start.Y < testPoint.Y) && (end.Y < testPoint.Y)) && !((start.Y > testPoint.Y) && (end.Y > testPoint.Y)))
                    {
                        return true;
                    }
                }
                else if (System.Math.Abs(yTest - testPoint.Y) < 10)
                {
                    // Example: segment (0,0) to (100,0) and point (50,8) give yTest 0 and a
                    // difference of 8, and 50 is within 0..100, so it hits.
                    if (start.X < end.X)
                    {
                        if (start.X <= testPoint.X && end.X >= testPoint.X)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (start.X >= testPoint.X && end.X <= testPoint.X)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #region Event Handlers

        /// <summary>
        /// The timer stops itself after the first tick, so at most one tooltip request is made per
        /// highlight. It stops even when there is no tooltip text.
        /// </summary>
        private void _hoverTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_toolTipText != null)
            {
                _parent.ShowToolTip(this);
            }
            _hoverTimer.Stop();
        }
        #endregion

        /// <summary>
        /// Double values add two bends and compound values add one. DetermineDrawDirection never
        /// assigns NotSet or UserSpecified.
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
    }
}
