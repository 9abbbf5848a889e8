/*
 * Stores one drawn route shared by one or more DiagramLinks, together with a closed band around it
 * that is used for hit testing, and passes pointer and drag events from that route on to each link
 * it represents. Assigning Path disposes the previous path and band, then rebuilds the band by
 * tracing the route once offset by 8 units and once by -8 units and joining the second trace,
 * reversed, onto the first. Selection state is read from the first represented link, while
 * selectability requires every link to be selectable. The mouse down, up and double-click handlers
 * OR together each link's request for a full redraw.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Math;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Encapsulates a path drawn for one or more DiagramLinks
    /// </summary>
    public class DiagramLinkPath
    {
        /// <summary>
        /// The route as drawn; it is disposed when replaced through Path or when Dispose is called,
        /// so this object owns whatever path is assigned to it.
        /// </summary>
        private GraphicsPath _path;
        /// <summary>
        /// Closed region derived from _path; it stays null until Path is first assigned, so
        /// HitDetect needs Path set beforehand.
        /// </summary>
        private GraphicsPath _hitBounds;

        /// <summary>
        /// Links drawn along this same route; events are forwarded to them in list order.
        /// </summary>
        private List<DiagramLink> _links;

        /// <summary>
        /// Never null, because the Label setter turns null into an empty string.
        /// </summary>
        private string _label;

        public DiagramLinkPath()
        {
            _links = new List<DiagramLink>();
            _label = string.Empty;
        }

        /// <summary>
        /// Gets a list of all the DiagramLinks that use the given path
        /// </summary>
        public List<DiagramLink> RepresentedLinks
        {
            get { return _links; }
        }
        /// <summary>
        /// Gets and sets string to be displayed at the midpoint of the link path
        /// </summary>
        public string Label
        {
            get { return _label; }
            set
            {
                if (value != this.Label)
                {
                    _label = value;
                    // A null value differs from any stored string, so it reaches this point and is
                    // stored as empty; reading Label afterwards returns an empty string, not null.
                    if (_label == null)
                    {
                        _label = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets graphics path for link
        /// </summary>
        public GraphicsPath Path
        {
            get { return _path; }
            set
            {
                // Reassigning the same instance does nothing, so that path is not disposed while
                // still in use.
                if (this.Path != value)
                {
                    if (_path != null)
                    {
                        _path.Dispose();
                    }
                    if (_hitBounds != null)
                    {
                        _hitBounds.Dispose();
                    }
                    _path = value;
                    // The band is rebuilt every time the path changes, so hit testing follows what
                    // is drawn.
                    _hitBounds = DiagramLinkPath.DetermineHitBounds(_path);
                }
            }
        }
        internal bool Selected
        {
            get
            {
                // With no represented links the path counts as unselected; otherwise only the
                // first link's Selected value is read.
                if (this.RepresentedLinks.Count == 0)
                {
                    return false;
                }
                return this.RepresentedLinks[0].Selected;
            }
        }
        internal PointF StartPoint
        {
            get
            {
                // A missing path or one with no points yields the default PointF instead of
                // throwing; EndPoint below follows the same rule but returns the last point.
                if (_path == null)
                {
                    return new PointF();
                }
                PointF[] pts = _path.PathPoints;
                int numPts = pts.Length;
                if (numPts == 0)
                {
                    return new PointF();
                }
                return pts[0];
            }
        }
        internal PointF EndPoint
        {
            get
            {
                if (_path == null)
                {
                    return new PointF();
                }
                PointF[] pts = _path.PathPoints;
                int numPts = pts.Length;
                if (numPts == 0)
                {
                    return new PointF();
                }
                return pts[numPts - 1];
            }
        }
        /// <summary>
        /// Gets graphics path "sandwich" for link hit detection
        /// </summary>
        internal GraphicsPath HitBounds
        {
            get { return _hitBounds; }
        }
        /// <summary>
        /// Perform hit detection
        /// </summary>
        /// <param name="pt">Point to test</param>
        /// <returns>True if the point lies within the hit bounds of the path</returns>
        internal bool HitDetect(PointF pt)
        {
            // True when pt falls inside the closed band built by DetermineHitBounds, which lies
            // about 8 units to either side of the route.
            return _hitBounds.Contains(pt);
        }
        internal bool IsSelectable
        {
            get
            {
                // One unselectable link makes the whole path unselectable; an empty link list
                // yields true.
                foreach (DiagramLink link in this.RepresentedLinks)
                {
                    if (!link.IsSelectable)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        internal void Dispose()
        {
            if (_path != null)
            {
                _path.Dispose();
            }
            if (_hitBounds != null)
            {
                _hitBounds.Dispose();
            }
        }
        internal void ProcessMouseEnter(EventArgs args)
        {
            // Each forwarding method passes the same args object to every represented link in
            // turn.
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessMouseEnter(args);
            }
        }
        internal void ProcessMouseLeave(EventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessMouseLeave(args);
            }
        }
        internal void ProcessMouseMove(WorldMouseEventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessMouseMove(args);
            }
        }
        internal bool ProcessMouseDown(WorldMouseEventArgs args)
        {
            bool requestFullRedraw = false;
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                // On bools |= always evaluates its right side, so every link still receives the
                // event after an earlier link has asked for a full redraw.
                requestFullRedraw |= link.ProcessMouseDown(args);
            }
            return requestFullRedraw;
        }
        internal bool ProcessMouseUp(WorldMouseEventArgs args)
        {
            bool requestFullRedraw = false;
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                requestFullRedraw |= link.ProcessMouseUp(args);
            }
            return requestFullRedraw;
        }
        internal bool ProcessMouseDoubleClick(WorldMouseEventArgs args)
        {
            bool requestFullRedraw = false;
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                requestFullRedraw |= link.ProcessMouseDoubleClick(args);
            }
            return requestFullRedraw;
        }
        internal void ProcessDragEnter(WorldDragEventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessDragEnter(args);
            }
        }
        internal void ProcessDragLeave(WorldDragEventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessDragLeave(args);
            }
        }
        internal void ProcessDragMove(WorldDragEventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessDragMove(args);
            }
        }
        internal void ProcessDragDrop(WorldDragEventArgs args)
        {
            foreach (DiagramLink link in this.RepresentedLinks)
            {
                link.ProcessDragDrop(args);
            }
        }

        /// <summary>
        /// Builds the hit band. For a horizontal segment (0,0)-(10,0), the +8 trace runs
        /// (0,-8)-(10,-8) and the -8 trace runs (0,8)-(10,8), reversed to (10,8)-(0,8); the joined,
        /// closed figure is the 10 by 16 rectangle around the segment.
        /// </summary>
        private static GraphicsPath DetermineHitBounds(GraphicsPath path)
        {
            GraphicsPath hitBounds1 = DetermineOutlinePath(path, true);
            GraphicsPath hitBounds2 = DetermineOutlinePath(path, false);
            // Reversing makes the second trace run back toward the start, so appending it draws
            // the far side of the band.
            hitBounds2.Reverse();
            GraphicsPath hitBounds = new GraphicsPath();
            hitBounds.AddPath(hitBounds1, false);
            // The true flag connects this figure to the end of the first trace, so both sides form
            // one outline that CloseFigure then seals.
            hitBounds.AddPath(hitBounds2, true);
            hitBounds.CloseFigure();
            hitBounds1.Dispose();
            hitBounds2.Dispose();
            return hitBounds;
        }

        /// <summary>
        /// Produces a copy of the route shifted to one side: aboveOriginalPath selects a buffer of
        /// 8, otherwise -8, and each line or Bezier segment is offset by the helpers below.
        /// </summary>
        private static GraphicsPath DetermineOutlinePath(GraphicsPath path, bool aboveOriginalPath)
        {
            GraphicsPath outlinePath = new GraphicsPath();
            int buffer;
            if (aboveOriginalPath)
            {
                buffer = 8;
            }
            else
            {
                buffer = -8;
            }
            int numPathPoints = path.PointCount;
            PointF[] pathPoints = path.PathPoints;
            PathPointType[] pathPointTypes = path.PathTypes;
            for (int whichPathPoint = 0; whichPathPoint < numPathPoints; whichPathPoint++)
            {
                switch (pathPointTypes[whichPathPoint])
                {
                    // A Start point only marks where a figure begins; the segment after it reads
                    // it as its previous point.
                    case PathPointType.Start:
                        break;
                    case PathPointType.Line:
                        DetermineOutlinePath_ProcessLine(ref outlinePath, pathPoints[whichPathPoint - 1], pathPoints[whichPathPoint], buffer);
                        break;
                    case PathPointType.Bezier:
                        // A Bezier uses this point and the next two as control, control and end
                        // points, with the previous point as its start; the index then skips the
                        // two extra points.
                        DetermineOutlinePath_ProcessBezier(ref outlinePath, pathPoints[whichPathPoint - 1], pathPoints[whichPathPoint], pathPoints[whichPathPoint + 1], pathPoints[whichPathPoint + 2], buffer);
                        whichPathPoint += 2;
                        break;
                    // Any other point type value stops the trace with an
                    // InvalidOperationException.
                    default:
                        throw new InvalidOperationException("Invalid PathPointType encountered!");
                }
            }
            return outlinePath;
        }

        private static void DetermineOutlinePath_ProcessLine(ref GraphicsPath outlinePath, PointF startPoint, PointF endPoint, int buffer)
        {
            // A zero-length segment is copied unchanged, since it has no direction to offset from.
            if (startPoint == endPoint)
            {
                outlinePath.AddLine(startPoint, endPoint);
                return;
            }
            PointF pt1, pt2;
            // Any segment that is not exactly vertical, including a steep slanted one, is shifted
            // only along Y, by -buffer.
            if (startPoint.X != endPoint.X)
            {
                pt1 = PointF.Offset(startPoint, 0, (float)-buffer);
                pt2 = PointF.Offset(endPoint, 0, (float)-buffer);
            }
            else
            {
                // For a vertical segment the X shift flips sign with direction: (5,0)-(5,10) with
                // buffer 8 moves to X 13, while (5,10)-(5,0) with buffer 8 moves to X -3.
                if (!(startPoint.Y < endPoint.Y))
                {
                    buffer = -buffer;
                }
                pt1 = PointF.Offset(startPoint, (float)buffer, 0);
                pt2 = PointF.Offset(endPoint, (float)buffer, 0);
            }
            outlinePath.AddLine(pt1, pt2);
        }

        /// <summary>
        /// Offsets one cubic Bezier by buffer: the start and end points move along Y only, and the
        /// two control points move diagonally, with signs chosen by the shape tests below.
        /// </summary>
        private static void DetermineOutlinePath_ProcessBezier(ref GraphicsPath outlinePath, PointF pt1, PointF pt2, PointF pt3, PointF pt4, int buffer)
        {
            PointF bezPt1, bezPt2, bezPt3, bezPt4;
            // This branch takes curves whose start is at or left of the first control point and
            // whose second control and end points lie at or right of it; for a positive buffer the
            // control points shift left when pt1.Y exceeds pt3.Y and right otherwise.
            if ((pt1.X <= pt2.X) && (pt3.X >= pt2.X) && (pt4.X > pt2.X))
            {
                // S-shaped beziers
                if (pt1.Y > pt3.Y)
                {
                    bezPt1 = PointF.Offset(pt1, 0, (float)-buffer);
                    bezPt2 = PointF.Offset(pt2, (float)-buffer, (float)-buffer);
                    bezPt3 = PointF.Offset(pt3, (float)-buffer, (float)-buffer);
                    bezPt4 = PointF.Offset(pt4, 0, (float)-buffer);
                }
                else
                {
                    bezPt1 = PointF.Offset(pt1, 0, (float)-buffer);
                    bezPt2 = PointF.Offset(pt2, (float)buffer, (float)-buffer);
                    bezPt3 = PointF.Offset(pt3, (float)buffer, (float)-buffer);
                    bezPt4 = PointF.Offset(pt4, 0, (float)-buffer);
                }
            }
            else
            {
                // For the remaining curves, when the start is left of the first control point the
                // start shifts by +buffer in Y and the end by -buffer; otherwise the start shifts
                // by -buffer and the end by +buffer.
                if (pt1.X < pt2.X)
                {
                    bezPt1 = PointF.Offset(pt1, 0, (float)buffer);
                    bezPt2 = PointF.Offset(pt2, (float)-buffer, (float)buffer);
                    bezPt3 = PointF.Offset(pt3, (float)-buffer, (float)-buffer);
                    bezPt4 = PointF.Offset(pt4, 0, (float)-buffer);
                }
                else
                {
                    bezPt1 = PointF.Offset(pt1, 0, (float)-buffer);
                    bezPt2 = PointF.Offset(pt2, (float)-buffer, (float)-buffer);
                    bezPt3 = PointF.Offset(pt3, (float)-buffer, (float)buffer);
                    bezPt4 = PointF.Offset(pt4, 0, (float)buffer);
                }
            }
            outlinePath.AddBezier(bezPt1, bezPt2, bezPt3, bezPt4);
        }
    }
}
