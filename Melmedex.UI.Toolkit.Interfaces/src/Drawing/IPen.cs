/*
 * Declares the stroke settings taken by the IGraphics line, shape, path and text drawing calls:
 * color, width, dash and cap style, segment joins and the miter limit.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IPen : System.IDisposable
    {
        Melmedex.Utilities.Color Color
        {
            get;
            set;
        }

        float Width
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.DashStyle DashStyle
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.CapStyle CapStyle
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.JoinStyle JoinStyle
        {
            get;
            set;
        }

        /// <summary>
        /// MiterLimit bounds how far a mitered corner may extend, which matters when JoinStyle
        /// selects mitered joins.
        /// </summary>
        float MiterLimit
        {
            get;
            set;
        }
    }
}
