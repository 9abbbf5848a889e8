using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using SDI = System.Drawing;
using SDID = System.Drawing.Drawing2D;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// RadialGradientBrush type. This class represents a wrapper to the SD PathGradientBrush as a Radial Gradient Brush.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class RadialGradientBrush : Brush, IRadialGradientBrush
    {
        /// <summary>
        /// Internal .NET PathGradientBrush.
        /// </summary>
        private SDID.PathGradientBrush _radialGradBrush;
        /// <summary>
        /// Internal implementation of the Start color.
        /// </summary>
        private Melmedex.Utilities.Color _startColor;
        /// <summary>
        /// Internal implementation of the End color.
        /// </summary>
        private Melmedex.Utilities.Color _endColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialGradientBrush"/> class.
        /// </summary>
        /// <param name="centerPoint">The center point.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="focalPoint">The focal point.</param>
        /// <param name="startColor">The start color.</param>
        /// <param name="endColor">The end color.</param>
        public RadialGradientBrush(Melviren.Point centerPoint, int radius, Melviren.Point focalPoint, Melmedex.Utilities.Color startColor, Melmedex.Utilities.Color endColor)
        {
            // The colours are kept separately because the native brush does not expose them back
            // in this form.
            _startColor = startColor;
            _endColor = endColor;

            // This bounding square is centred on centerPoint with a side of 2 * radius; for a
            // centre at (50,50) and radius 10, it is (40,40,20,20).
            SDI.Rectangle centerRect = new SDI.Rectangle(centerPoint.X - radius,
                                                         centerPoint.Y - radius,
                                                         radius * 2, radius * 2) ;
            SDID.GraphicsPath path = new SDID.GraphicsPath();
            path.AddEllipse(centerRect);

            _radialGradBrush = new SDID.PathGradientBrush(path);
            _brush = _radialGradBrush;

            SDI.Color sdEndColor = DrawingFunctions.ConvertMelvirenColor(endColor);

            // Every surround colour is the same, so the edge stays one colour. SurroundColors may
            // not have more entries than the path has points, or GDI+ throws.
            _radialGradBrush.SurroundColors = new SDI.Color[] {sdEndColor, sdEndColor, sdEndColor, sdEndColor, sdEndColor, 
                                                               sdEndColor, sdEndColor, sdEndColor, sdEndColor, sdEndColor };
            _radialGradBrush.CenterColor = DrawingFunctions.ConvertMelvirenColor(startColor);
            // The centre colour sits at the focal point, so an off-centre focal point skews the
            // gradient within the ellipse.
            _radialGradBrush.CenterPoint = DrawingFunctions.ConvertMelvirenPoint(focalPoint);

            // The brush keeps its own copy of the path's geometry, so the temporary path can be
            // freed here.
            path.Dispose();
        }
        #region IRadialGradientBrush Members
        /// <summary>
        /// Gets the Start color of this RadialGradientBrush.
        /// </summary>
        /// <value>The start color.</value>
        internal Melmedex.Utilities.Color StartColor
        {
            get { return _startColor; }
        }

        /// <summary>
        /// Gets the End color of this RadialGradientBrush.
        /// </summary>
        /// <value>The end color.</value>
        internal Melmedex.Utilities.Color EndColor
        {
            get { return _endColor; }
        }
        #endregion
    }
}
