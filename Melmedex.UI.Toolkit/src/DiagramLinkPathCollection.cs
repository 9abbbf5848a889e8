/*
 * Keeps a diagram's link paths and finds the one under a point. GetLinkPathAtPoint first collects
 * every path whose hit band contains the point, and when more than one qualifies it flattens each
 * candidate into line segments and picks the one whose nearest segment is closest. Add, Remove and
 * Clear change only the list; they neither dispose paths nor touch the links those paths
 * represent.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Math;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines a collection of DiagramLinkPaths
    /// </summary>
    public class DiagramLinkPathCollection : IEnumerable<DiagramLinkPath>
    {
        private Diagram _owner;
        private List<DiagramLinkPath> _linkPaths;

        #region Constructor(s)

        /// <summary>
        /// Constructs a DiagramLinkPathCollection
        /// </summary>
        public DiagramLinkPathCollection(Diagram owner)
        {
            _linkPaths = new List<DiagramLinkPath>();
            _owner = owner;
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Adds given DiagramLinkPath to the collection
        /// </summary>
        /// <param name="linkPath">DiagramLinkPath to add</param>
        public void Add(DiagramLinkPath linkPath)
        {
            _linkPaths.Add(linkPath);
        }
        /// <summary>
        /// Removes given DiagramLinkPath from the collection
        /// </summary>
        /// <param name="link">DiagramLinkPath to remove</param>
        public void Remove(DiagramLinkPath link)
        {
            _linkPaths.Remove(link);
        }
        /// <summary>
        /// Remove all DiagramLinkPaths
        /// </summary>
        public void Clear()
        {
            _linkPaths.Clear();
        }

        #endregion

        #region IEnumerable<DiagramLinkPath> Members

        /// <summary>
        /// Creates an enumerator for the collection
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<DiagramLinkPath> GetEnumerator()
        {
            return _linkPaths.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Returns null when no hit band contains pt and skips the distance work when exactly one
        /// does; overlapping bands, as where two routes run within about 16 units of each other, go
        /// to the distance test.
        /// </summary>
        internal DiagramLinkPath GetLinkPathAtPoint(PointF pt)
        {
            List<DiagramLinkPath> candidates = new List<DiagramLinkPath>();
            foreach (DiagramLinkPath linkPath in _linkPaths)
            {
                if (linkPath.HitDetect(pt))
                {
                    candidates.Add(linkPath);
                }
            }
            if (candidates.Count == 0)
            {
                return null;
            }
            if (candidates.Count == 1)
            {
                return candidates[0];
            }
            return DiagramLinkPathCollection.DetermineClosestLinkPathToPoint(candidates, pt);
        }

        /// <summary>
        /// Strict &lt; keeps the earliest candidate when two distances tie, so list order decides
        /// ties.
        /// </summary>
        private static DiagramLinkPath DetermineClosestLinkPathToPoint(List<DiagramLinkPath> linkPaths, PointF pt)
        {
            int len = linkPaths.Count;
            float minDistBtwn = Single.MaxValue;
            int minDistIdx = -1;
            for (int i = 0; i < len; i++)
            {
                float distBtwn = MeasureDistanceBetweenPointAndGraphicsPath(linkPaths[i], pt);
                if (distBtwn < minDistBtwn)
                {
                    minDistIdx = i;
                    minDistBtwn = distBtwn;
                }
            }
            return linkPaths[minDistIdx];
        }

        private static float MeasureDistanceBetweenPointAndGraphicsPath(DiagramLinkPath linkPath, PointF pt)
        {
            // Flatten is applied to a clone so that the route held by the DiagramLinkPath keeps
            // its curves; the clone is disposed once its points have been read.
            GraphicsPath path = (GraphicsPath)linkPath.Path.Clone();
            path.Flatten();
            float minDistBtwn = Single.MaxValue;
            PointF[] pts = path.PathPoints;
            path.Dispose();
            Vector2f ptv = new Vector2f(pt.X, pt.Y);
            int numPts = pts.Length;
            // Each consecutive pair of flattened points is one segment; zero-length pairs are
            // skipped, and a path with fewer than two distinct points leaves the result at
            // Single.MaxValue.
            for (int i = 0; i < (numPts - 1); i++)
            {
                PointF startPt = pts[i];
                PointF endPt = pts[i + 1];
                if (startPt == endPt) continue;
                Vector2f startPt2 = new Vector2f(startPt.X, startPt.Y);
                Vector2f endPt2 = new Vector2f(endPt.X, endPt.Y);
                float distBtwn = System.Math.Abs(DiagramLinkPathCollection.MeasureDistanceBetweenPointAndLineSegment(ptv, startPt2, endPt2));
                if (distBtwn < minDistBtwn)
                {
                    minDistBtwn = distBtwn;
                }
            }
            return minDistBtwn;

        }


        /// <summary>
        /// Projects pt onto segment AB. With A=(0,0) and B=(10,0): pt (4,3) gives c1=40, c2=100,
        /// b=0.4, foot (4,0), distance 3; pt (-2,0) gives c1=-20, so the distance to A, 2; pt
        /// (13,4) gives c1=130, at least c2, so the distance to B, 5.
        /// </summary>
        private static float MeasureDistanceBetweenPointAndLineSegment(Vector2f pt, Vector2f A, Vector2f B)
        {
            Vector2f v = B - A ;
            float c1 = Vector2f.Dot(pt - A, v);
            // A c1 of zero or less means the projection falls at or before A, so A is the nearest
            // point.
            if (c1 <= 0)
            {
                return (float)System.Math.Sqrt(Vector2f.Dot(pt - A, pt - A));
            }
            float c2 = Vector2f.Dot(v, v);
            // A c1 of at least c2 means the projection reaches or passes B, so B is the nearest
            // point.
            if (c2 <= c1)
            {
                return (float)System.Math.Sqrt(Vector2f.Dot(pt - B, pt - B));
            }
            // Here 0 < c1 < c2, so b lies strictly between 0 and 1 and pb is the foot of the
            // perpendicular on the segment.
            float b = c1 / c2;
            Vector2f pb = A + b * v;
            return (float)System.Math.Sqrt(Vector2f.Dot(pt - pb, pt - pb));
        }
    }
}
