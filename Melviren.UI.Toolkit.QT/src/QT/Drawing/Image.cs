using System;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Represents images and presents the methods required for saving, embedding and loading images.
	/// </summary>
	public class Image: DisposableObject, Interfaces.Drawing.IImage
	{
		#region Private Fields
		/// <summary>
		/// Stays IntPtr.Zero for an instance made with the parameterless constructor, which creates
		/// no native image. Such an instance can still call FromStream and FromIcon, which use no
		/// instance state.
		/// </summary>
		private IntPtr _pImage;
		private object _tag;
		/// <summary>
		/// Cached on the managed side; the getter returns this value without asking the native
		/// image.
		/// </summary>
		private Color _transparentColor;
		#endregion

		#region Constructors
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Image()
		{
        }

        /// <summary>
        /// Constructs an image for the given size.
        /// </summary>
		public Image(Melmedex.UI.Toolkit.Drawing.Size size)
		{
			_pImage = QTProxy.Image.new_melviren_qt_ImageFromSize(_deletedDel, size);

			// The alpha channel is prepared for the full size only off Unix, and this happens
			// before InitializeDisposableObject.
			if(!ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
				SetAlpha(size);
			}

			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Image class from the specified file. 
		/// </summary>
		/// <param name="filePath">The path for the file from which to initialize Image.</param>
		public Image(string filePath)
		{
			_pImage = QTProxy.Image.new_melviren_qt_ImageFromPath(_deletedDel, filePath);
			InitializeDisposableObject();
		}

		/// <summary>
		/// Needed for Clipboard Get Data.
		/// </summary>
		internal Image(IntPtr pQImage)
		{
			bool allocDotNetImage = true;
			
			_pImage = QTProxy.Image.new_melviren_qt_ImageFromQImage(_deletedDel, pQImage, allocDotNetImage);
			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Image class from the specified Icon object. 
		/// </summary>
		/// <param name="icon">The Icon object from which to initialize Image.</param>
		private Image(Icon icon)
		{
			// Read through InternalObject so the icon's CheckDisposed runs before its handle is
			// used.
			IntPtr pIcon = icon.InternalObject;
			_pImage = QTProxy.Image.new_melviren_qt_ImageFromIcon(_deletedDel, pIcon);
			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Image class from the specified data stream. 
		/// </summary>
		/// <param name="stream">The data stream with which to initialize Image.</param>
		private Image(System.IO.Stream stream)
		{
			if(stream == null)
				throw new ArgumentNullException("stream");

			// The stream must be at position zero, its Length must fit in an int, and one Read
			// must return every byte; otherwise the check below throws InvalidOperationException.
			int length = (int)stream.Length;

			byte[] bytes = new byte [length ];

			if (stream.Read(bytes, 0, length) != length)
				throw new System.InvalidOperationException("Error reading image from stream.");

			_pImage = QTProxy.Image.new_melviren_qt_ImageFromStream(_deletedDel, bytes, length);
			InitializeDisposableObject();
		}

		#endregion

		#region Destructor
		~Image()
		{
			Dispose(false);
		}
		#endregion

		#region IImage Members
		/// <summary>
		/// Gets or sets an object that contains data about the image.
		/// </summary>
		public object Tag
		{
			get
			{
				CheckDisposed();
				return _tag;
			}
			set
			{
				CheckDisposed();
				_tag = value;
			}
		}

		/// <summary>
		/// Gets the size of the image.
		/// </summary>
		public Melmedex.UI.Toolkit.Drawing.Size Size
		{
			get
			{
				CheckDisposed();

				int width, height;
				QTProxy.Image.melviren_qt_Image_getSize(_pImage, out width, out height);

				return new Melmedex.UI.Toolkit.Drawing.Size(width, height);
			}
		}

		/// <summary>
		/// Gets or sets the transparent color.
		/// </summary>
		public Color TransparentColor
		{
			get
			{
				CheckDisposed();
				return _transparentColor;
			}

			set
			{
				CheckDisposed();
				_transparentColor = value;

				// Assigning null only clears the cached value; the native image keeps whatever
				// transparent colour it had.
				if(_transparentColor != null)
				{
					Color transparentColor = _transparentColor;
					QTProxy.Image.melviren_qt_Image_setTransparentColor(_pImage, transparentColor.Alpha, transparentColor.Red, transparentColor.Green, transparentColor.Blue);
				}

			}
		}

		/// <summary>
		/// Indexes the color of a pixel contained in the Image.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public Color GetPixel(int x, int y)
		{
			CheckDisposed();

			int alpha, red, green, blue;
			QTProxy.Image.melviren_qt_Image_getPixelColor(_pImage, x, y, out alpha, out red, out green, out blue);

			// The native call yields alpha first, while Color takes red, green, blue, then alpha.
			return new Color(red, green, blue, alpha);
		}

		/// <summary>
		/// Creates an Image from the specified data stream. 
		/// </summary>
		/// <param name="stream">The data stream with which to create Image.</param>
		/// <returns></returns>
		public Interfaces.Drawing.IImage FromStream(System.IO.Stream stream)
		{
			return new Image(stream);
		}

		/// <summary>
		/// Creates an Image from the specified Icon object. 
		/// </summary>
		/// <param name="icon">The Icon object with which to create Image.</param>
		/// <returns></returns>
		public Interfaces.Drawing.IImage FromIcon(Interfaces.Drawing.IIcon icon)
		{
			Icon qtIcon = icon as Icon;

			if(!(icon is Icon))
			{
				throw new ArgumentException("Type mismatch. Incorrect Icon type.");
			}

			return new Image(qtIcon);
		}

		/// <summary>
		/// Sets the specified pixel as transparent.
		/// </summary>
		/// <param name="pixelLocation">One of the ImagePixelLocations.</param>
		public void SetTransparentColorToPixel(ImagePixelLocations pixelLocation)
		{
			CheckDisposed();

			int alpha, red, green, blue;

			int width, height;
			QTProxy.Image.melviren_qt_Image_getSize(_pImage, out width, out height);

			// Size becomes the last valid index: for a 100 x 50 image, BottomRight reads pixel
			// (99, 49).
			width--;
			height--;

			int x, y;
			switch(pixelLocation)
			{
				case ImagePixelLocations.TopLeft:
					x = y = 0;
					break;
				case ImagePixelLocations.TopRight:
					x = width;
					y = 0;
					break;
				case ImagePixelLocations.BottomLeft:
					x = 0;
					y = height;
					break;
				// BottomRight and any value not listed above both use the bottom-right pixel.
				default:
					x = width;
					y = height;
					break;
			}

			QTProxy.Image.melviren_qt_Image_getPixelColor(_pImage, x, y, out alpha, out red, out green, out blue);

			// Set through the property, so the native transparent colour is updated as well as the
			// cache.
			TransparentColor = new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
		}

		/// <summary>
		/// Saves this Image to the specified file.
		/// </summary>
		/// <param name="filename">A string that contains the name of the file to which to save this Image</param>
		/// <param name="format">An ImageFormat object that specifies the format of this Image.</param>
		public void Save(string filename, Melmedex.UI.Toolkit.Drawing.ImageFormat format)
		{
			CheckDisposed();
			// The format's ToString text, upper-cased, is sent as the native format name.
			QTProxy.Image.melviren_qt_Image_save(_pImage, filename, format.ToString().ToUpperInvariant());
		}

		/// <summary>
		/// Saves this Image to the specified stream.
		/// </summary>
		/// <param name="stream">The Stream where Image will be saved.</param>
		/// <param name="format">An ImageFormat object that specifies the format of this Image.</param>
		public void Save(System.IO.Stream stream, Melmedex.UI.Toolkit.Drawing.ImageFormat format)
		{
			CheckDisposed();

			IntPtr pArray = QTProxy.Image.melviren_qt_Image_saveToByteArray(_pImage, format.ToString().ToUpperInvariant());

			byte[] arrayImage = ByteArray.MarshalNativeToManaged(pArray) as byte[];

			// The native buffer is freed once its bytes are copied into the managed array.
			ByteArray.CleanUpNativeData(pArray);

			stream.Write(arrayImage, 0, arrayImage.Length);
			stream.Flush();
			// Position is reset to 0, not to where writing began, so the stream must be seekable
			// and a reader starts from its beginning.
			stream.Position = 0;
		}
		#endregion

		#region Public Methods
		public void SetAlpha(Melmedex.UI.Toolkit.Drawing.Size size)
        {
			CheckDisposed();
			QTProxy.Image.melviren_qt_Image_setAlpha(_pImage, size);
		}
		/// <summary>
		/// Gets image object that represents the Image object.
		/// </summary>
		internal IntPtr InternalObject
		{
			get
			{
				CheckDisposed();
				return _pImage;
			}
		}

		/// <summary>
		/// Returns a new image of the same size that the caller owns; the temporary brush and
		/// Graphics are disposed here.
		/// </summary>
		internal static Image CreateGrayscaleImage(Image origImage)
        {
			Melmedex.UI.Toolkit.Drawing.Size size = origImage.Size;
			var img = new Image(size);

			Graphics g = (Graphics)new Graphics().FromImage(img);
			SolidBrush transBrush = new SolidBrush(Palette.Transparent);
			// Cleared to transparent first so pixels the grayscale draw leaves untouched stay
			// transparent.
			g.FillRectangle(transBrush, 0, 0, size.Width, size.Height);
			transBrush.Dispose();
			g.DrawImageFInGrayScale(origImage, new Melmedex.UI.Toolkit.Drawing.RectangleF(new Melmedex.UI.Toolkit.Drawing.PointF(0.0f, 0.0f), size));
			g.Dispose();
			return img;
		}
		#endregion

		#region DisposableObject Implementation
		protected override IntPtr InternalQtDisposableObject
		{
            get { return _pImage; }
		}

        protected override void MarkDisposed()
        {
            _pImage = IntPtr.Zero;
        }

		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			// Managed references are dropped only on an explicit call; the finalizer path leaves
			// _tag alone.
			if(explicitCall)
			{
				_tag = null;
			}

			QTProxy.Image.delete_melviren_qt_Image(_pImage);

            base.Dispose(explicitCall);
		}
		#endregion

	}
}
