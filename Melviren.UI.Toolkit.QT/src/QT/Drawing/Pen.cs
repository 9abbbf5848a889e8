using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	///  Defines an object used to draw lines and curves.
	/// </summary>
	public class Pen: DisposableObject, Interfaces.Drawing.IPen
	{
		#region Private Fields
		/// <summary>
		/// Native pen handle; IntPtr.Zero after MarkDisposed.
		/// </summary>
		private IntPtr _pPen;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the Pen class with the specified Color.
		/// </summary>
		/// <param name="color"></param>
		public Pen(Color color)
		{
			// The native pen is created with the colour's channels in alpha, red, green, blue
			// order.
			_pPen = QTProxy.Drawing.Pen.new_melviren_qt_Pen(_deletedDel, color.Alpha, color.Red, color.Green, color.Blue);
			InitializeDisposableObject();
		}
		#endregion

		#region Destructor
		~Pen()
		{
			// On the finalizer path, Dispose(false) still frees the native pen.
			Dispose(false);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the Color of the Pen.
		/// </summary>
		public Color Color
		{
			get
			{
				// Every accessor here runs CheckDisposed before _pPen is used.
				CheckDisposed();
				int alpha, red, green, blue;
				QTProxy.Drawing.Pen.melviren_qt_Pen_getColor(_pPen, out alpha, out red, out green, out blue);
				// Native channels come back as ints and are narrowed to bytes for Color's red,
				// green, blue, alpha constructor.
				return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
			}
			set
			{                
				CheckDisposed();
				QTProxy.Drawing.Pen.melviren_qt_Pen_setColor(_pPen, value.Alpha, value.Red, value.Green, value.Blue);
			}
		}

		/// <summary>
		/// Gets or sets the width of this Pen in Pixels.
		/// </summary>
		public float Width 
		{
			get 
			{
				CheckDisposed();

				// Width is in pixels, per the property contract, and goes to the native pen
				// unchanged.
				return QTProxy.Drawing.Pen.melviren_qt_Pen_getWidth(_pPen);
			}
			set 
			{
				CheckDisposed();

				QTProxy.Drawing.Pen.melviren_qt_Pen_setWidth(_pPen, value);
			}
		}

		/// <summary>
		/// Gets or sets the style used for dashed lines drawn with this Pen object.
		/// </summary>
		public DashStyle DashStyle 
		{
			get 
			{
				CheckDisposed();

				DashStyle dashStyle;
				// DashStyle, CapStyle, JoinStyle and MiterLimit are read back through out
				// parameters filled by the native pen.
				QTProxy.Drawing.Pen.melviren_qt_Pen_getDashStyle(_pPen, out dashStyle);
				return dashStyle;
			}
			set 
			{
				CheckDisposed();

				QTProxy.Drawing.Pen.melviren_qt_Pen_setDashStyle(_pPen, value);
			}
		}

		/// <summary>
		/// Gets or sets the style used at the end of lines drawn with this Pen object.
		/// </summary>
		public CapStyle CapStyle 
		{
			get 
			{
				CheckDisposed();

				CapStyle capStyle;
				QTProxy.Drawing.Pen.melviren_qt_Pen_getCapStyle(_pPen, out capStyle);
				return capStyle;
			}
			set 
			{
				CheckDisposed();

				QTProxy.Drawing.Pen.melviren_qt_Pen_setCapStyle(_pPen, value);
			}
		}

		/// <summary>
		/// Gets or sets the join style for how consecutive line or curve segments are joined.
		/// </summary>
		public JoinStyle JoinStyle 
		{
			get 
			{
				CheckDisposed();

				JoinStyle joinStyle;
				QTProxy.Drawing.Pen.melviren_qt_Pen_getJoinStyle(_pPen, out joinStyle);
				return joinStyle;
			}
			set 
			{
				CheckDisposed();

				QTProxy.Drawing.Pen.melviren_qt_Pen_setJoinStyle(_pPen, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the limit of a miter join.
		/// </summary>
		public float MiterLimit 
		{
			get 
			{
				CheckDisposed();

				float miterLimit;
				QTProxy.Drawing.Pen.melviren_qt_Pen_getMiterLimit(_pPen, out miterLimit);
				return miterLimit;
			}

			set 
			{
				CheckDisposed();

				QTProxy.Drawing.Pen.melviren_qt_Pen_setMiterLimit(_pPen, value);
			}
		}
		#endregion

		#region Internal properties
		/// <summary>
		/// Gets a Pen object .
		/// </summary>
		internal IntPtr InternalObject
		{
			get
			{
				CheckDisposed();
				return _pPen;
			}
		}
		#endregion

		#region DisposableObject implementation
		protected override IntPtr InternalQtDisposableObject
		{
            get { return _pPen; }
		}

        protected override void MarkDisposed()
        {
            _pPen = IntPtr.Zero;
        }

		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			// Deleted before base.Dispose so the handle is still in _pPen when passed.
			QTProxy.Drawing.Pen.delete_melviren_qt_Pen(_pPen);

            base.Dispose(explicitCall);
		}
		#endregion
	}
}
