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
    /// Region type. This class represents a wrapper to the SD Region type.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class Region : IRegion, IDisposable
    {
        /// <summary>
        /// Internal .NET Region.
        /// </summary>
        private SDI.Region _region;

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        public Region()
        {
            // A parameterless Region is infinite, so unions have no visible effect until an
            // Intersect or Xor limits it.
            _region = new SDI.Region();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Region"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public Region(IGraphicsPath path)
        {
            // Only this adapter's GraphicsPath is accepted, as its native path is reached through
            // the internal SDPath.
            GraphicsPath sdPath = path as GraphicsPath;
            if (sdPath == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }
            // The region copies the path's geometry, so later changes to the path do not affect
            // it.
            _region = new SDI.Region(sdPath.SDPath);
        }

        #region IRegion Members
        /// <summary>
        /// Gets the internal SD Region.
        /// </summary>
        /// <value>The internal object.</value>
        public SDI.Region InternalObject
        {
            get { return _region; }
        }

        /// <summary>
        /// Determines whether the specified point in inside this Region.
        /// </summary>
        /// <param name="point">The point to test location.</param>
        /// <returns>true if the specified point is contained within this Region; otherwise, false.</returns>
        public bool Contains(Melviren.Point point)
        {
            return _region.IsVisible(DrawingFunctions.ConvertMelvirenPoint(point));
        }

        /// <summary>
        /// Determines whether the specified point in inside this Region.
        /// </summary>
        /// <param name="point">The point to test location.</param>
        /// <returns>true if the specified point is contained within this Region; otherwise, false.</returns>
        public bool Contains(Melviren.PointF point)
        {
            return _region.IsVisible(DrawingFunctions.ConvertMelvirenPointF(point));
        }

        /// <summary>
        /// Gets the bounds of this Region.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <returns>The bound of this region.</returns>
        public Melviren.RectangleF GetBounds(IGraphics graphics)
        {
            Graphics sdGraphics = graphics as Graphics;
            if (sdGraphics == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Graphics type.");
            }
            // The graphics supplies the page transform used to measure the bounds; an infinite
            // region reports very large bounds.
            return DrawingFunctions.ConvertSDRectangleF(_region.GetBounds(sdGraphics.InternalObject));
        }

        /// <summary>
        /// Performs the Union operation with the specified Rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Union(Melviren.Rectangle rect)
        {
            _region.Union(DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Performs the Union operation with the specified RectangleF.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Union(Melviren.RectangleF rect)
        {
            _region.Union(DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Performs the Union operation with the specified region.
        /// </summary>
        /// <param name="region">The region to perform this operation.</param>
        public void Union(IRegion region)
        {
            // Region arguments have to be this adapter's Region, so null or any other
            // implementation throws ArgumentException. The same rule applies to every combining
            // method below.
            Region sdRegion = region as Region;
            if (sdRegion == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Region type.");
            }
            // The argument is only read and stays owned by the caller.
            _region.Union(sdRegion.InternalObject);
        }

        /// <summary>
        /// Performs the Union operation with the specified path.
        /// </summary>
        /// <param name="path">The path to perform this operation.</param>
        public void Union(IGraphicsPath path)
        {
            GraphicsPath sdPath = path as GraphicsPath;
            if (sdPath == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }
            _region.Union(sdPath.SDPath);
        }

        /// <summary>
        /// Performs the Intersection operation with the specified Rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Intersect(Melviren.Rectangle rect)
        {
            _region.Intersect(DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Performs the Intersection operation with the specified RectangleF.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Intersect(Melviren.RectangleF rect)
        {
            _region.Intersect(DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Performs the Intersection operation with the specified Region.
        /// </summary>
        /// <param name="region">The region to perform this operation.</param>
        public void Intersect(IRegion region)
        {
            Region sdRegion = region as Region;
            if (sdRegion == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Region type.");
            }
            _region.Intersect(sdRegion.InternalObject);
        }

        /// <summary>
        /// Performs the Intersection operation with the specified path.
        /// </summary>
        /// <param name="path">The path to perform this operation.</param>
        public void Intersect(IGraphicsPath path)
        {
            GraphicsPath sdPath = path as GraphicsPath;
            if (sdPath == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }
            _region.Intersect(sdPath.SDPath);
        }

        /// <summary>
        /// Performs the Exclusive Or operation with the specified Rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Xor(Melviren.Rectangle rect)
        {
            _region.Xor(DrawingFunctions.ConvertMelvirenRectangle(rect));
        }

        /// <summary>
        /// Performs the Exclusive Or operation with the specified RectangleF.
        /// </summary>
        /// <param name="rect">The rectangle to perform this operation.</param>
        public void Xor(Melviren.RectangleF rect)
        {
            _region.Xor(DrawingFunctions.ConvertMelvirenRectangleF(rect));
        }

        /// <summary>
        /// Performs the Exclusive Or operation with the specified Region.
        /// </summary>
        /// <param name="region">The region to perform this operation.</param>
        public void Xor(IRegion region)
        {
            Region sdRegion = region as Region;
            if (sdRegion == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Region type.");
            }
            _region.Xor(sdRegion.InternalObject);
        }

        /// <summary>
        /// Performs the Exclusive Or operation with the specified path.
        /// </summary>
        /// <param name="path">The path to perform this operation.</param>
        public void Xor(IGraphicsPath path)
        {
            GraphicsPath sdPath = path as GraphicsPath;
            if (sdPath == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }
            _region.Xor(sdPath.SDPath);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Any later combine or hit test on this instance throws.
            _region.Dispose();
        }
        #endregion
    }
}
