/*
 * Wraps a native image, which comes from one of three places: a new blank image of a given size,
 * an existing native image, or a file path whose native image is created only when first needed.
 * Every member that touches the native image goes through CheckLoaded, which loads a path-based
 * image on first use. Each native image gets its Tag set to its wrapper, so code holding only the
 * native object, such as Label.Image, can recover the wrapper. The static helpers build new images
 * by drawing other images onto a fresh one through Graphics.
 */
using System;
using System.IO;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class Image
    {
        /// <summary>
        /// Null only for an image built from a file path that has not been used yet; CheckLoaded
        /// fills it in.
        /// </summary>
        private IImage _image;
        private string _filePath;
        /// <summary>
        /// A single native image shared by all wrappers. FromStream and FromIcon use it only as a
        /// factory, and CheckForStaticInstance creates it lazily.
        /// </summary>
        private static IImage _staticInstance;

        [Published]
        public Image(Size size)
        {
            _image = UIFactory.newImage(size);
            _image.Tag = this;
        }

        [Published]
        public Image(int width, int height)
        {
            _image = UIFactory.newImage(new Size(width, height));
            _image.Tag = this;
        }

        /// <summary>
        /// Stores the path only and reads no file here, so a missing or bad file only shows up at
        /// the first Size, GetPixel, Save or similar access.
        /// </summary>
        internal Image(string filePath)
        {
            _filePath = filePath;
        }

        internal Image(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            _filePath = string.Empty;
            _image = image;
            _image.Tag = this;
        }

        [Published]
        public static Image FromStream(Stream stream)
        {
            CheckForStaticInstance();
            return new Image(_staticInstance.FromStream(stream));
        }

        [Published]
        public static Image FromIcon(Icon icon)
        {
            CheckForStaticInstance();
            return new Image(_staticInstance.FromIcon(icon.InternalObject));
        }

        [Published]
        public static Image CreateMergedImage(Image bottomImage, Image topImage)
        {
            return CreateMergedImage(bottomImage, topImage, null);
        }

        [Published]
        public static Image CreateMergedImage(Image bottomImage, Image topImage, Color backgroundColor)
        {
            bottomImage.CheckLoaded();
            topImage.CheckLoaded();
            Size bottomSize = bottomImage.Size;

            // The sizes must match exactly, so a 16x16 image over a 16x32 one throws. The result
            // takes the bottom image's size.
            if (bottomSize != topImage.Size)
            {
                throw new ArgumentException("Both images must be equal in dimensions.");
            }

            Image img = new Image(bottomSize);
            Graphics g = Graphics.FromImage(img);

            // A null color leaves the new image's starting pixels as they are. Otherwise the whole
            // area is filled first, so this color shows through wherever neither image covers it.
            if (backgroundColor != null)
            {
                SolidBrush brush = new SolidBrush(backgroundColor);
                g.FillRectangle(brush, new Rectangle(0, 0, bottomSize.Width, bottomSize.Height));
                brush.Dispose();
            }

            // The bottom image is drawn before the top one, so the top image's opaque pixels cover
            // the bottom image.
            g.DrawImage(bottomImage, new RectangleF(new PointF(0, 0), bottomImage.Size));
            g.DrawImage(topImage, new RectangleF(new PointF(0, 0), topImage.Size));

            g.Dispose();

            return img;
        }

        public static Image CreateGrayscaleImage(Image origImage)
        {
            Size origSize = origImage.Size;
            Image img = new Image(origSize);
            Graphics g = Graphics.FromImage(img);

            // The canvas is filled with the palette's transparent colour before the grayscale copy
            // is drawn over it.
            SolidBrush brush = new SolidBrush(Utilities.Palette.Transparent);
            g.FillRectangle(brush, new Rectangle(0, 0, origSize.Width, origSize.Height));
            brush.Dispose();

            g.DrawImageInGrayScale(origImage, new RectangleF(new PointF(0, 0), origSize));
            g.Dispose();

            return img;
        }

        [Published]
        public Size Size
        {
            get
            {
                CheckLoaded();
                return _image.Size;
            }
        }

        [Published]
        public Color TransparentColor
        {
            get
            {
                CheckLoaded();
                return _image.TransparentColor;
            }
            set
            {
                CheckLoaded();
                _image.TransparentColor = value;
            }
        }

        public Color GetPixel(int x, int y)
        {
            CheckLoaded();
            return _image.GetPixel(x, y);
        }

        public void SetTransparentColorToPixel(ImagePixelLocations pixelLocation)
        {
            CheckLoaded();
            _image.SetTransparentColorToPixel(pixelLocation);
        }

        [Published]
        public void Save(string filePath, ImageFormat format)
        {
            CheckLoaded();
            _image.Save(filePath, format);
        }

        public void Save(Stream stream, ImageFormat format)
        {
            CheckLoaded();
            _image.Save(stream, format);
        }

        [Published]
        public void Dispose()
        {
            // Only a loaded native image is released; a path-based image that was never used has
            // nothing to dispose.
            if (_image != null)
            {
                _image.Dispose();
            }
        }

        internal IImage InternalImage
        {
            get
            {
                CheckLoaded();
                return _image;
            }
        }

        /// <summary>
        /// Loads on demand. After the first call _image stays set, so later calls cost only the
        /// null check.
        /// </summary>
        private void CheckLoaded()
        {
            if (_image == null)
            {
                LoadImage();
            }
        }

        private void LoadImage()
        {
            _image = UIFactory.newImage(_filePath);
            _image.Tag = this;
        }

        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newImage();
            }
        }
    }
}
