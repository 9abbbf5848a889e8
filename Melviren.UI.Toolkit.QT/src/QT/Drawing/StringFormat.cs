using System;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Encapsulates text layout information (such as alignment, orientation and tab stops)
	///  display manipulations (such as ellipsis insertion and national digit substitution)
	///  and OpenType features.
	/// </summary>
	public class StringFormat: DisposableObject, Interfaces.Drawing.IStringFormat
	{
		#region Private Fields
		/// <summary>
		/// Native text-layout handle; IntPtr.Zero once MarkDisposed has run.
		/// </summary>
		private IntPtr _pStringFormat;
		#endregion
		
		#region IntPtr Constructors
		/// <summary>
		/// Initializes a new instance of the StringFormat class.
		/// </summary>
		public StringFormat()
		{
			// No alignment or wrap mode is set here, so a new instance has whatever values the
			// native object starts with.
			_pStringFormat = QTProxy.Drawing.StringFormat.new_melviren_qt_StringFormat(_deletedDel);
			InitializeDisposableObject();
		}
		#endregion
		#region Destructor
		~StringFormat()
		{
			Dispose(false);
		}
		#endregion
		
		#region Public Properties
		/// <summary>
		/// Gets and sets the horizontal alignment of a string
		///  relative to the layout rectangle.
		/// </summary>
		public StringAlignment HorizontalAlignment
		{
			get
			{
				CheckDisposed();
				// The native getter returns the StringAlignment value directly, with no conversion
				// on this side.
				return QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_getHorizontalAlignment(_pStringFormat);
			}
			set
			{
				CheckDisposed();
				QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_setHorizontalAlignment(_pStringFormat, value);

			}
		}

		/// <summary>
		/// Gets and sets the vertical alignment of a string
		/// relative to the layout rectangle.
		/// </summary>
		public StringAlignment VerticalAlignment
		{
			get
			{
				CheckDisposed();
				return QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_getVerticalAlignment(_pStringFormat);
			}
			set
			{
				CheckDisposed();
				QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_setVerticalAlignment(_pStringFormat, value);

			}
		}

		/// <summary>
		/// Gets or sets the line wrap of a StringFormat.
		/// </summary>
		public WordWrap WrapMode
		{
			get
			{
				CheckDisposed();
				return QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_getWrapMode(_pStringFormat);
			}
			set
			{
				CheckDisposed();
				// Wrap mode is stored only in the native object; nothing is cached here.
				QTProxy.Drawing.StringFormat.melviren_qt_StringFormat_setWrapMode(_pStringFormat, value);
			}
		}
		#endregion

		#region Public Methods	
		/// <summary>
		/// Gets a StringFormat object.
		/// </summary>
		internal IntPtr InternalObject
		{
			get
			{
				CheckDisposed();
				return _pStringFormat;
			}
		}
		#endregion

		#region DisposableObject implementation
		protected override IntPtr InternalQtDisposableObject
		{
            get { return _pStringFormat; }
		}

        protected override void MarkDisposed()
        {
            _pStringFormat = IntPtr.Zero;
        }

		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			// Freed before base.Dispose while _pStringFormat still holds the handle; the guard
			// above makes repeated calls do nothing.
			QTProxy.Drawing.StringFormat.delete_melviren_qt_StringFormat(_pStringFormat);

            base.Dispose(explicitCall);
		}
		#endregion
	}
}
