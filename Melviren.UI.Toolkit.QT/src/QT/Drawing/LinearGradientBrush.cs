/*
 * Wraps a native linear gradient brush that blends from one color at a first point to another at a
 * second point. Each constructor passes the points and both colors' components to the native side,
 * keeps the returned handle in the inherited _pBrush and registers the object for disposal. The
 * color properties then read and write through that handle, and Dispose deletes it.
 */
using System;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Encapsulates a Brush with a linear gradient.
	/// </summary>
	public class LinearGradientBrush: Brush, Interfaces.Drawing.ILinearGradientBrush
	{
		#region Constructors & Destructors
		/// <summary>
		/// Initializes a new instance of the LinearGradientBrush class using the specified points and colors.
		/// </summary>
		public LinearGradientBrush(Point point1, Point point2, Color color1, Color color2)
		{
			// Each color goes across in alpha, red, green, blue order, right after its own point,
			// along with the _deletedDel callback.
			_pBrush = QTProxy.Drawing.LinearGradientBrush.new_melviren_qt_LinearGradientBrush(_deletedDel, 
																				point1,

																				color1.Alpha, 
																				color1.Red, 
																				color1.Green, 
																				color1.Blue,

																				point2,

																				color2.Alpha, 
																				color2.Red, 
																				color2.Green, 
																				color2.Blue);

			InitializeDisposableObject();
		}

		/// <summary>
		/// Same as the integer overload but takes float points and uses a separate native
		/// constructor.
		/// </summary>
		public LinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2)
		{
			_pBrush = QTProxy.Drawing.LinearGradientBrush.new_melviren_qt_LinearGradientBrushF(_deletedDel, 
																				point1, 

																				color1.Alpha, 
																				color1.Red, 
																				color1.Green, 
																				color1.Blue, 

																				point2, 

																				color2.Alpha, 
																				color2.Red, 
																				color2.Green, 
																				color2.Blue);

			InitializeDisposableObject();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets or sets the first Color of the gradient.
		/// </summary>
		public Color StartColor
		{
			get
			{
				int alpha, red, green, blue;
				// The native side reports each component as an int through out parameters.
				QTProxy.Drawing.LinearGradientBrush.melviren_qt_LinearGradientBrush_get_StartColor(_pBrush, out alpha, out red, out green, out blue);
				// Color takes red, green, blue, alpha, so the components are reordered: a reported
				// alpha 128, red 255, green 0, blue 0 becomes Color(255, 0, 0, 128).
				return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
			}
			set
			{
				// The native setter returns a handle that replaces _pBrush, so later reads and
				// Dispose act on whatever handle comes back.
				_pBrush = QTProxy.Drawing.LinearGradientBrush.melviren_qt_LinearGradientBrush_set_StartColor(_pBrush, _deletedDel, value.Alpha, value.Red, value.Green, value.Blue);
			}
		}

		/// <summary>
		/// Gets or sets the second Color of the gradient.
		/// </summary>
		public Color EndColor
		{
			get
			{
				int alpha, red, green, blue;
				QTProxy.Drawing.LinearGradientBrush.melviren_qt_LinearGradientBrush_get_EndColor(_pBrush, out alpha, out red, out green, out blue);
				return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
			}
			set
			{
				// As with StartColor, the returned handle replaces the stored one.
				_pBrush = QTProxy.Drawing.LinearGradientBrush.melviren_qt_LinearGradientBrush_set_EndColor(_pBrush, _deletedDel, value.Alpha, value.Red, value.Green, value.Blue);
			}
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

            // The native brush is deleted before base.Dispose, while _pBrush still holds the
            // handle.
            QTProxy.Drawing.LinearGradientBrush.delete_melviren_qt_LinearGradientBrush(_pBrush);

            base.Dispose(explicitCall);
        }
        #endregion
    }
}
