/*
 * Declares the layout options passed to IGraphics.DrawText together with a rectangle: horizontal
 * and vertical alignment within that rectangle, and the word-wrap mode.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IStringFormat : System.IDisposable
    {
        Melmedex.UI.Toolkit.Drawing.StringAlignment HorizontalAlignment
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.StringAlignment VerticalAlignment
        {
            get;
            set;
        }

        Melmedex.UI.Toolkit.Drawing.WordWrap WrapMode
        {
            get;
            set;
        }
    }
}
