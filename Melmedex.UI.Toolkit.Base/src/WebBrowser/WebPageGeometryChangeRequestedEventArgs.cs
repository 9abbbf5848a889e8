using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// The bounds a web page asks its window to take.
    /// </summary>
    public class WebPageGeometryChangeRequestedEventArgs : EventArgs
    {
        private Rectangle _bounds;

        public WebPageGeometryChangeRequestedEventArgs(Rectangle bounds)
        {
            _bounds = bounds;
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
        }
    }
}
