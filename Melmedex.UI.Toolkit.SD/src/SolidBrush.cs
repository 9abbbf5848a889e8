using System;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using SDID = System.Drawing.Drawing2D;
using SDI = System.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// SolidBrush type. This class represents a wrapper to the SD SolidBrush.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class SolidBrush : Brush, ISolidBrush
    {
        /// <summary>
        /// Internal .NET SolidBrush.
        /// </summary>
        private SDI.SolidBrush _solidBrush;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolidBrush"/> class.
        /// </summary>
        /// <param name="color">The color of the brush.</param>
        public SolidBrush(Melmedex.Utilities.Color color)
        {
            // The toolkit Color is a reference type, so a null check is needed before its channels
            // are read.
            if (color == null)
            {
                throw new ArgumentNullException("SolidBrush Color cannot be null");
            }

            SDI.Color sdColor = SDI.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
            _solidBrush = new SDI.SolidBrush(sdColor);
            // The base Brush shares this native brush, so a single dispose releases it.
            _brush = _solidBrush;
        }

        #region ISolidBrush Members

        /// <summary>
        /// Gets or sets the color of this SolidBrush.
        /// </summary>
        /// <value>The color.</value>
        public Melmedex.Utilities.Color Color
        {
            get 
            {
                SDI.Color color = _solidBrush.Color;
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
            set 
            {
                // Unlike the constructor, this path has no null check, so a null value throws
                // NullReferenceException.
                _solidBrush.Color = SDI.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }
        #endregion
    }
}
