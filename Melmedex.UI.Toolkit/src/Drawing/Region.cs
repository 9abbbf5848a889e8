/*
 * Wraps a platform region that UIFactory creates, either empty or from a GraphicsPath, and
 * forwards hit tests, bounds queries and the union, intersect and xor operations to it. Each
 * operation changes this region in place and returns nothing. The overloads that take a Region,
 * GraphicsPath or Graphics pass that wrapper's InternalObject, so the platform region is only ever
 * given platform objects. Dispose releases the wrapped platform region.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
namespace Melmedex.UI.Toolkit.Drawing
{
    public class Region : IDisposable
    {
        public Region()
        {
            _region = UIFactory.newRegion();
        }

        /// <summary>
        /// The path's platform object is handed to the factory, so the region starts from that
        /// path's current shape.
        /// </summary>
        public Region(GraphicsPath path)
        {
            _region = UIFactory.newRegion(path.InternalObject);
        }

        public bool Contains(Point point)
        {
            return _region.Contains(point);
        }

        public bool Contains(PointF point)
        {
            return _region.Contains(point);
        }

        /// <summary>
        /// The bounds come from the platform region measured against the given graphics' platform
        /// object, so the result can depend on that graphics' state.
        /// </summary>
        public RectangleF GetBounds(Graphics graphics)
        {
            return _region.GetBounds(graphics.InternalObject);
        }

        public void Union(Rectangle rect)
        {
            _region.Union(rect);
        }

        public void Union(RectangleF rect)
        {
            _region.Union(rect);
        }

        /// <summary>
        /// Combines with the other wrapper's platform region; only this region is assigned to.
        /// </summary>
        public void Union(Region region)
        {
            _region.Union(region.InternalObject);
        }

        public void Union(GraphicsPath path)
        {
            _region.Union(path.InternalObject);
        }

        public void Intersect(Rectangle rect)
        {
            _region.Intersect(rect);
        }

        public void Intersect(RectangleF rect)
        {
            _region.Intersect(rect);
        }

        public void Intersect(Region region)
        {
            _region.Intersect(region.InternalObject);
        }

        public void Intersect(GraphicsPath path)
        {
            _region.Intersect(path.InternalObject);
        }

        public void Xor(Rectangle rect)
        {
            _region.Xor(rect);
        }

        public void Xor(RectangleF rect)
        {
            _region.Xor(rect);
        }

        public void Xor(Region region)
        {
            _region.Xor(region.InternalObject);
        }

        public void Xor(GraphicsPath path)
        {
            _region.Xor(path.InternalObject);
        }

        public void Dispose()
        {
            _region.Dispose();
        }

        /// <summary>
        /// Lets other toolkit wrappers in this assembly pass the platform region on without
        /// exposing it publicly.
        /// </summary>
        internal Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion InternalObject
        {
            get
            {
                return _region;
            }
        }

        private Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion _region;
    }
}
