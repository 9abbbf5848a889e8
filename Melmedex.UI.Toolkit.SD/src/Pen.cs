using System;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using SDI = System.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// Pen type. This class represents a wrapper to the SD Pen.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class Pen : IPen, IDisposable
    {
        /// <summary>
        /// Internal .NET Pen.
        /// </summary>
        private SDI.Pen _pen;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pen"/> class.
        /// </summary>
        /// <param name="color">The color of the pen.</param>
        public Pen(Melmedex.Utilities.Color color)
        {
            SDI.Color sdColor = SDI.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
            // The pen starts with a width of 1; the other styles come from GDI+ defaults until
            // set.
            _pen = new SDI.Pen(sdColor);
        }

        /// <summary>
        /// Gets the value of the internal SD implementation.
        /// </summary>
        /// <value>The internal SD pen.</value>
        internal SDI.Pen SDPen
        {
            get { return _pen; }
        }

        #region IPen Members

        /// <summary>
        /// Gets or sets the pen color.
        /// </summary>
        /// <value>The color.</value>
        public Melmedex.Utilities.Color Color
        {
            get { return DrawingFunctions.ConvertSDColor(_pen.Color); }
            set { _pen.Color = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        /// <summary>
        /// Gets or sets the pen width.
        /// </summary>
        /// <value>The width.</value>
        public float Width
        {
            get { return _pen.Width; }
            set { _pen.Width = value; }
        }

        /// <summary>
        /// Gets or sets the pen dash style.
        /// </summary>
        /// <value>The dash style.</value>
        public Melviren.DashStyle DashStyle
        {
            get { return DrawingFunctions.ConvertSDDashStyle(_pen.DashStyle); }
            set { _pen.DashStyle = DrawingFunctions.ConvertMelvirenDashStyle(value); }
        }

        /// <summary>
        /// Gets or sets the pen cap style.
        /// </summary>
        /// <value>The cap style.</value>
        public Melviren.CapStyle CapStyle
        {
            // This maps to DashCap, which covers the ends of each dash only; the line's StartCap
            // and EndCap are left unchanged.
            get { return DrawingFunctions.ConvertSDCapStyle(_pen.DashCap); }
            set { _pen.DashCap = DrawingFunctions.ConvertMelvirenCapStyle(value); }
        }

        /// <summary>
        /// Gets or sets the pen join style.
        /// </summary>
        /// <value>The join style.</value>
        public Melviren.JoinStyle JoinStyle
        {
            get { return DrawingFunctions.ConvertSDJoinStyle( _pen.LineJoin); }
            set { _pen.LineJoin = DrawingFunctions.ConvertMelvirenJoinStyle(value); }
        }

        /// <summary>
        /// Gets or sets the miter limit of the Pen.
        /// </summary>
        /// <value>The miter limit.</value>
        public float MiterLimit
        {
            get { return _pen.MiterLimit; }
            set { _pen.MiterLimit = value; }
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            _pen.Dispose();
        }
        #endregion
    }
}
