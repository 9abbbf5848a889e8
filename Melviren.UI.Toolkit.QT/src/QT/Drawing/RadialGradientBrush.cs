using System;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Encapsulates a Brush with a radial gradient.
	/// </summary>
	public class RadialGradientBrush: Brush, Interfaces.Drawing.IRadialGradientBrush
	{
		#region Constructors & Destructors

		/// <summary>
		/// Initializes a new instance of the RadialGradientBrush class using radial gradient
		///  from the center point to focalpoint with start color and end color.
		/// </summary>
		/// <param name="centerPoint"></param>
		/// <param name="radius"></param>
		/// <param name="focalPoint"></param>
		/// <param name="startColor"></param>
		/// <param name="endColor"></param>
		public RadialGradientBrush(Point centerPoint, int radius, Point focalPoint, Color startColor, Color endColor)
		{
			// Arguments go in native order: centre, integer radius, focal point, then start and
			// end colours, each alpha first.
			_pBrush = QTProxy.Drawing.RadialGradientBrush.new_melviren_qt_RadialGradientBrush(_deletedDel, 
																				centerPoint,
																				radius,
																				focalPoint,

																				startColor.Alpha, 
																				startColor.Red, 
																				startColor.Green, 
																				startColor.Blue,

																				endColor.Alpha, 
																				endColor.Red, 
																				endColor.Green, 
																				endColor.Blue);

			InitializeDisposableObject();
		}
		#endregion

        #region IDisposable implementation
        protected override void MarkDisposed()
        {
            _pBrush = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
			if (IsDisposed)
				return;

            // Deleted with the radial-specific call while _pBrush still holds the handle. The
            // IsDisposed guard above keeps a repeated Dispose from deleting it twice.
            QTProxy.Drawing.RadialGradientBrush.delete_melviren_qt_RadialGradientBrush(_pBrush);

            base.Dispose(explicitCall);
        }
        #endregion
    }
}
