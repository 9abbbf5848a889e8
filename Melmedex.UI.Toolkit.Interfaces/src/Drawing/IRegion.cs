/*
 * Declares an area built up by set operations. Union, Intersect and Xor each combine the region
 * with a rectangle, another region or a path, and Contains tests points against the result.
 * GetBounds needs an IGraphics to measure against, and a finished region can be passed to
 * IGraphics.SetClip.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IRegion : System.IDisposable
    {
        // Hit-testing methods
        bool Contains(Melmedex.UI.Toolkit.Drawing.Point point);
        bool Contains(Melmedex.UI.Toolkit.Drawing.PointF point);

        // Querying methods
        Melmedex.UI.Toolkit.Drawing.RectangleF GetBounds(IGraphics graphics);

        // Manipulation methods
        void Union(Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void Union(Melmedex.UI.Toolkit.Drawing.RectangleF rect);
        /// <summary>
        /// These operations return void, so the region itself is changed; keep a separate region if
        /// the earlier area is still needed.
        /// </summary>
        void Union(IRegion region);
        void Union(IGraphicsPath path);

        void Intersect(Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void Intersect(Melmedex.UI.Toolkit.Drawing.RectangleF rect);
        void Intersect(IRegion region);
        void Intersect(IGraphicsPath path);

        void Xor(Melmedex.UI.Toolkit.Drawing.Rectangle rect);
        void Xor(Melmedex.UI.Toolkit.Drawing.RectangleF rect);
        void Xor(IRegion region);
        void Xor(IGraphicsPath path);
    }
}
