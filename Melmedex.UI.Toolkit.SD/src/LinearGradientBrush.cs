using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using SDI = System.Drawing;
using SDID = System.Drawing.Drawing2D;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// LinearGradientBrush type. This class represents a wrapper to the SD LinearGradientBrush.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class LinearGradientBrush : Brush, ILinearGradientBrush
    {
        /// <summary>
        /// Internal SD LinearGradientBrush.
        /// </summary>
        private SDID.LinearGradientBrush _linearGradBrush;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearGradientBrush"/> class.
        /// </summary>
        public LinearGradientBrush(Melviren.Point point1, Melviren.Point point2, Melmedex.Utilities.Color color1, Melmedex.Utilities.Color color2)
        {
            SDI.Point sdPoint1 = new SDI.Point(point1.X, point1.Y);
            SDI.Point sdPoint2 = new SDI.Point(point2.X, point2.Y);

            // Alpha is placed first because FromArgb takes A, R, G, B, while the toolkit Color
            // constructor takes R, G, B, A.
            SDI.Color sdColor1 = SDI.Color.FromArgb(color1.Alpha, color1.Red, color1.Green, color1.Blue);
            SDI.Color sdColor2 = SDI.Color.FromArgb(color2.Alpha, color2.Red, color2.Green, color2.Blue);

            _linearGradBrush = new SDID.LinearGradientBrush(sdPoint1, sdPoint2, sdColor1, sdColor2);
            // The base Brush is handed the same native object, so disposing through the base
            // releases this gradient.
            _brush = _linearGradBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearGradientBrush"/> class.
        /// </summary>
        public LinearGradientBrush(Melviren.PointF point1, Melviren.PointF point2, Melmedex.Utilities.Color color1, Melmedex.Utilities.Color color2)
        {
            SDI.PointF sdPoint1 = new SDI.PointF(point1.X, point1.Y);
            SDI.PointF sdPoint2 = new SDI.PointF(point2.X, point2.Y);

            SDI.Color sdColor1 = SDI.Color.FromArgb(color1.Alpha, color1.Red, color1.Green, color1.Blue);
            SDI.Color sdColor2 = SDI.Color.FromArgb(color2.Alpha, color2.Red, color2.Green, color2.Blue);

            _linearGradBrush = new SDID.LinearGradientBrush(sdPoint1, sdPoint2, sdColor1, sdColor2);
            _brush = _linearGradBrush;
        }

        #region ILinearGradientBrush Members

        /// <summary>
        /// Gets or sets the StartColor.
        /// </summary>
        /// <value>The color of the start.</value>
        public Melmedex.Utilities.Color StartColor
        {
            get 
            {
                // LinearColors always has two entries: index 0 is the start colour and index 1 is
                // the end colour.
                SDI.Color color = _linearGradBrush.LinearColors[0];
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
            set 
            {
                SDI.Color color = SDI.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
                // LinearColors returns a copy, so the array must be written back through the
                // setter to take effect.
                SDI.Color[] colors = _linearGradBrush.LinearColors;
                colors[0] = color;
                _linearGradBrush.LinearColors = colors;
            }
        }

        /// <summary>
        /// Gets or sets the EndColor.
        /// </summary>
        /// <value>The color of the end.</value>
        public Melmedex.Utilities.Color EndColor
        {
            get 
            {
                SDI.Color color = _linearGradBrush.LinearColors[1];
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
            set 
            {
                SDI.Color color = SDI.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
                // As with StartColor, the array is a copy and has to be reassigned.
                SDI.Color[] colors = _linearGradBrush.LinearColors;
                colors[1] = color;
                _linearGradBrush.LinearColors = colors;
            }
        }
        #endregion
    }
}
