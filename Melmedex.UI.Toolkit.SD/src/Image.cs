using System;
using System.Linq;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using SDI = System.Drawing;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using System.IO;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// Image type. This class represents a wrapper to the SD Image.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class Image : IImage
    {
        #region Private Members
        /// <summary>
        /// Internal SD Bitmap.
        /// </summary>
        private SDI.Bitmap _image;
        /// <summary>
        /// Internal data holder.
        /// </summary>
        private object _tag;
        /// <summary>
        /// The transparent color.
        /// </summary>
        private Melmedex.Utilities.Color _transparentColor;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        public Image()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        public Image(Melviren.Size size)
        {
            // Creates a blank bitmap in 32bpp ARGB with every pixel transparent.
            _image = new SDI.Bitmap(size.Width, size.Height);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public Image(string filePath)
        {
            // The file is copied into a second bitmap, so the file lock ends when the temporary
            // one is disposed; GDI+ otherwise keeps the file open for the bitmap's lifetime.
            using (SDI.Bitmap map = new SDI.Bitmap(filePath))
            {
                _image = new SDI.Bitmap(map);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public Image(System.Drawing.Image image)
        {
            // This copies the source into a new bitmap, so the caller still owns the source and
            // must dispose it.
            _image = new SDI.Bitmap(image);
        }
        #endregion

        /// <summary>
        /// Gets the wrapped SD image.
        /// </summary>
        /// <value>The internal object.</value>
        public SDI.Bitmap InternalObject
        {
            get { return _image; }
        }

        #region IImage Members
        /// <summary>
        /// Gets or sets the object associated with this Image.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets the size of this Image.
        /// </summary>
        /// <value>The size.</value>
        public Melviren.Size Size
        {
            // Throws NullReferenceException when the parameterless constructor was used, since
            // _image is then null.
            get { return DrawingFunctions.ConvertSDSize(_image.Size); }
        }

        /// <summary>
        /// Gets or sets the transparent color.
        /// </summary>
        /// <value>The color of the transparent.</value>
        public Melmedex.Utilities.Color TransparentColor
        {
            get { return _transparentColor; }
            set { _transparentColor = value; }
        }

        /// <summary>
        /// Returns the color of the specified pixel in this Image.
        /// </summary>
        /// <param name="x">The x-coordinate of the pixel to retrieve.</param>
        /// <param name="y">The y-coordinate of the pixel to retrieve.</param>
        /// <returns>Melmedex.Utilities.Color. The color of the specified pixel.</returns>
        public Melmedex.Utilities.Color GetPixel(int x, int y)
        {
            return DrawingFunctions.ConvertSDColor(_image.GetPixel(x, y));
        }

        /// <summary>
        /// Creates an instance of Image from the specified Stream.
        /// </summary>
        /// <param name="stream">A <see cref="T:System.IO.Stream"/> that contains the data to for this Image.</param>
        /// <returns>IImage. An instance of <see cref="IImage"/> implementation that this method creates.</returns>
        public IImage FromStream(Stream stream)
        {
            // The decoded image is copied by the Image(System.Drawing.Image) constructor and never
            // disposed here; the stream must stay usable until decoding finishes.
            return new Image(SDI.Image.FromStream(stream));
        }

        /// <summary>
        /// Creates an instance of Image from the specified Icon.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <returns>IImage. An instance of <see cref="IImage"/> implementation that this method creates.</returns>
        public IImage FromIcon(IIcon icon)
        {
            Icon sdIcon = icon as Icon;
            if (sdIcon != null)
            {
                // An IIcon of any other type gives null here instead of throwing.
                return new Image(SDI.Bitmap.FromHicon(sdIcon.InternalObject.Handle));
            }
            return null;
        }

        /// <summary>
        /// Sets the color of the transparent to the pixel specified by <see cref="ImagePixelLocations"/>.
        /// </summary>
        /// <param name="pixelLocation">The pixel location.</param>
        public void SetTransparentColorToPixel(ImagePixelLocations pixelLocation)
        {
            SDI.GraphicsUnit unit = SDI.GraphicsUnit.Pixel;
            // The bounds are requested in pixels; for a bitmap X and Y are 0. The last pixel sits
            // at Width - 1, for example x 99 in a 100-pixel-wide image.
            SDI.RectangleF rect = _image.GetBounds(ref unit);
            SDI.Color color;

            switch (pixelLocation)
            {
                case ImagePixelLocations.TopLeft:
                    color = _image.GetPixel((int)rect.X, (int)rect.Y);
                    break;
                case ImagePixelLocations.TopRight:
                    color = _image.GetPixel((int)(rect.X + rect.Width - 1), (int)rect.Y);
                    break;
                case ImagePixelLocations.BottomLeft:
                    color = _image.GetPixel((int)rect.X, (int)(rect.Y + rect.Height - 1));
                    break;
                // Any other value, BottomRight included, falls back to the bottom-right corner.
                default:
                    color = _image.GetPixel((int)(rect.X + rect.Width - 1), (int)(rect.Y + rect.Height - 1));
                    break;
            }
            // This only records the colour; the bitmap pixels are not changed.
            _transparentColor = new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// Saves this Image to the specified file using the specified Format.
        /// </summary>
        /// <param name="filename">A string that contains the name of the file to which to save this Image.</param>
        /// <param name="format">The format.</param>
        public void Save(string filename, Melviren.ImageFormat format)
        {
            _image.Save(filename, DrawingFunctions.ConvertMelvirenImageFormat(format));
        }

        /// <summary>
        /// Saves this Image to the specified stream using the specified Format.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="format">The format.</param>
        public void Save(Stream stream, Melviren.ImageFormat format)
        {
            _image.Save(stream, DrawingFunctions.ConvertMelvirenImageFormat(format));
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            _image.Dispose();
            _tag = null;
            // After Dispose, reading Size or TransparentColor gives an exception or null.
            _transparentColor = null;
        }
        #endregion
    }
}
