using System;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Represents a Windows icon, which is a small bitmap image used to represent an object.
	/// </summary>
	public class Icon: DisposableObject, Interfaces.Drawing.IIcon
	{		
		#region Private Fields
		/// <summary>
		/// Native icon handle; IntPtr.Zero once MarkDisposed has run.
		/// </summary>
		private IntPtr _pIcon;
		private object _tag;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the Icon class using a file path. 
		/// </summary>
		/// <param name="filePath"></param>
		public Icon(string filePath)
		{
			_pIcon = QTProxy.Drawing.Icon.new_melviren_qt_Icon(_deletedDel, filePath);
			// Called only after the handle is assigned, so InternalQtDisposableObject already
			// returns the native icon here.
			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Icon class using an Image object. 
		/// </summary>
		/// <param name="image"></param>
		public Icon(Interfaces.Drawing.IImage image)
		{
			Image img = image as Image;

			// A null argument or an IImage from another implementation has no native handle to
			// copy and is rejected.
			if(img == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Image type.");
			}

			_pIcon = QTProxy.Drawing.Icon.new_melviren_qt_Icon_fromImage(_deletedDel, img.InternalObject);

			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Icon class from a native icon, such as the ones created by the SystemIcons class.
		/// </summary>
		/// <param name="icon"></param>
		public Icon(IntPtr icon)
		{
			// The handle is adopted, not copied: Dispose frees it with delete_melviren_qt_Icon, so it
			// must not be freed elsewhere.
			_pIcon = icon;
			InitializeDisposableObject();
		}
		#endregion

		#region Destructor
		~Icon()
		{
			Dispose(false);
		}
		#endregion

		#region IDrawingObject Members
		/// <summary>
		/// Gets or sets an object that contains data about the drawing object.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		#endregion

		#region Internal properties
		/// <summary>
		/// Gets icon object that represents the Graphics object.
		/// </summary>
		internal IntPtr InternalObject
		{
			get
			{
				CheckDisposed();
				return _pIcon;
			}
		}
		#endregion

		#region DisposableObject Implementation
		protected override IntPtr InternalQtDisposableObject
		{
            get { return _pIcon; }
		}

        protected override void MarkDisposed()
        {
            _pIcon = IntPtr.Zero;
        }

		protected override void Dispose(bool explicitCall)
		{
			// Makes a second Dispose, or the finalizer after an explicit Dispose, skip the native
			// delete.
			if (IsDisposed)
				return;

			QTProxy.Drawing.Icon.delete_melviren_qt_Icon(_pIcon);

            base.Dispose(explicitCall);
		}
		#endregion

	}
}
