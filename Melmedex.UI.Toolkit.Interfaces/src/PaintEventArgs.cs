/*
 * Paint data for IControlCallback.OnPaint, holding the IGraphics to draw with and a Rectangle. The
 * constructor fixes both.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public class PaintEventArgs : EventArgs
    {
        private IGraphics _graphics;
        /// <summary>
        /// Stored as given; this class does not clip it or check it against the control size.
        /// </summary>
        private Rectangle _bounds;

        public PaintEventArgs(IGraphics graphics, Rectangle bounds)
        {
            _graphics = graphics;
            _bounds = bounds;
        }

        public IGraphics Graphics
        {
            get
            {
                return _graphics;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
        }
    }
}
