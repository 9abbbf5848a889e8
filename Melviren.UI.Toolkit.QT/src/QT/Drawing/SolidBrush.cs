/*
 * Wraps a native single-color brush. The constructor creates it from the color's alpha, red, green
 * and blue components and keeps the handle in _pBrush; Color reads and writes through that handle,
 * and Dispose deletes it.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Encapsulates a solid brush.
	/// </summary>
	public class SolidBrush: Brush, Interfaces.Drawing.ISolidBrush
	{
		#region Constructors & Destructors
		/// <summary>
		/// Creates a SolidBrush.
		/// </summary>
		/// <param name="color"></param>
		public SolidBrush(Color color)
		{
			_pBrush = QTProxy.Drawing.SolidBrush.new_melviren_qt_SolidBrush(_deletedDel, color.Alpha, color.Red, color.Green,
																				color.Blue);
			InitializeDisposableObject();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the Color of this Brush.
		/// </summary>
		public Color Color
		{
			get
			{
				int alpha, red, green, blue;
				QTProxy.Drawing.SolidBrush.melviren_qt_SolidBrush_get_Color(_pBrush, out alpha, out red, out green, out blue);
				// Components arrive as alpha, red, green, blue and are reordered because Color
				// takes red, green, blue, alpha.
				return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
			}
			set
			{
				// Unlike the gradient brush setters, this keeps the same _pBrush handle.
				QTProxy.Drawing.SolidBrush.melviren_qt_SolidBrush_set_Color(_pBrush, value.Alpha, value.Red, value.Green, value.Blue);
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

            // Deleted before base.Dispose, while _pBrush still holds the handle.
            QTProxy.Drawing.SolidBrush.delete_melviren_qt_SolidBrush(_pBrush);

            base.Dispose(explicitCall);
        }
        #endregion
    }
}
