using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// Thin wrapper over a radial gradient brush built by UIFactory.
    /// </summary>
    public class RadialGradientBrush : Brush
    {
        /// <summary>
        /// Passes the center as the focal point, so the gradient starts at the center.
        /// </summary>
        public RadialGradientBrush(Point centerPoint, int radius, Melmedex.Utilities.Color startColor, Melmedex.Utilities.Color endColor)
            : this(centerPoint, radius, centerPoint, startColor, endColor)
        {
        }

        /// <summary>
        /// Create a new instance of the RadialGradientBrush class that fills 
        /// the entire region with a gradient. 
        /// <para>
        /// The gradient originates from the center
        /// and flows to the outer edge, defined by radius.
        /// </para>
        /// <para>
        /// The end color of the gradient fills the entire region outside the 
        /// gradient.
        /// </para>
        /// </summary>
        /// <param name="centerPoint">
        /// Point at which the center of the gradient is located. 
        /// </param>
        /// <param name="radius">
        /// Radius of the outer edge of the gradient. Outside this area, only
        /// the end color of the gradient is displayed. 
        /// </param>
        /// <param name="focalPoint">
        /// Coordinates relative to the offset that specify the focal point 
        /// of the gradient where the gradient originates.
        /// </param>
        /// <param name="startColor">
        /// Color at the center of the gradient.
        /// </param>
        /// <param name="endColor">
        /// Color at the outer edge of the specified gradient shape.
        /// </param>
        public RadialGradientBrush(Point centerPoint, int radius, Point focalPoint, Melmedex.Utilities.Color startColor, Melmedex.Utilities.Color endColor)
        {
            // The same object also goes into the inherited _brush, so members of Brush act on this
            // gradient.
            _radialGradBrush = UIFactory.newRadialGradientBrush(centerPoint, radius, focalPoint, startColor, endColor);
            _brush = _radialGradBrush;
        }

        /// <summary>
        /// Kept as the specific interface type; _brush holds the same reference.
        /// </summary>
        private Melmedex.UI.Toolkit.Interfaces.Drawing.IRadialGradientBrush _radialGradBrush;
    }
}
