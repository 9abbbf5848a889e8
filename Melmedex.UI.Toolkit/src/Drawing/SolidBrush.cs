/*
 * A brush that paints a single color. The constructor gets a platform solid brush from UIFactory
 * and stores it both in its own typed field and in the base class's _brush, so Color reads and
 * writes go straight to the brush the base class uses.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Drawing
{
    public class SolidBrush : Brush
    {
        public SolidBrush(Melmedex.Utilities.Color color)
        {
            _solidBrush = UIFactory.newSolidBrush(color);
            _brush = _solidBrush;
        }

        public Melmedex.Utilities.Color Color
        {
            get
            {
                return _solidBrush.Color;
            }

            set
            {
                _solidBrush.Color = value;
            }
        }

        /// <summary>
        /// Refers to the same object as _brush, typed so Color can be reached without a cast.
        /// </summary>
        private Melmedex.UI.Toolkit.Interfaces.Drawing.ISolidBrush _solidBrush;
    }
}
