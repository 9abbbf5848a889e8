namespace Melmedex.UI
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using Melmedex.Utilities.Sdk;
    using Melmedex.UI.Toolkit;

    /// <summary>
    /// Helps with creation of images; from and to.
    /// </summary>
    [Published(SupportLevel.Wrapable)]
    public class ImageHelper
    {
        /// <summary>
        /// Minimum image width.
        /// </summary>
        private const int MinimumIconWidth = 8;

        /// <summary>
        /// Prevents a default instance of the ImageHelper class from being created.
        /// </summary>
        private ImageHelper()
        {
        }

        /// <summary>
        /// Converts the specified image file to an icon.
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        /// <param name="iconWidth">Desired icon width.</param>
        /// <returns>The icon or null.</returns>
        public static Image ConvertImageToIcon(string imagePath, int iconWidth = MinimumIconWidth)
        {
            if (!File.Exists(imagePath))
            {
                return null;
            }

            using (var sourceImage = System.Drawing.Image.FromFile(imagePath))
            {
                return ConvertImageToIcon(sourceImage, iconWidth);
            }
        }

        /// <summary>
        /// Converts the specified image to an icon.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="iconWidth">Desired icon width.</param>
        /// <returns>The icon or null.</returns>
        public static Image ConvertImageToIcon(System.Drawing.Image image, int iconWidth = MinimumIconWidth)
        {
            if (image == null)
            {
                return null;
            }

            // Width is at least 8 and never more than the source width, so small images are not
            // enlarged past their own width.
            iconWidth = (iconWidth < MinimumIconWidth) ? MinimumIconWidth : iconWidth;
            iconWidth = (image.Width < iconWidth) ? image.Width : iconWidth;
            // Height keeps the aspect ratio, plus 1 before truncation. Example: a 100x50 image at
            // width 16 gives 16*50/100+1 = 9.
            int iconHeight = (int)(((float)(iconWidth * image.Height) / (float)image.Width) + 1);

            return ConvertSystemDrawingImageToToolkitImage(image.GetThumbnailImage(iconWidth, iconHeight, null, IntPtr.Zero));
        }

        /// <summary>
        /// Compresses the specified image for display on the screen where
        /// the UI is displayed.
        /// To be used when displaying images (currently in Information tab)
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        /// <returns>The compressed image or null.</returns>
        public static Image CompressedImageForScreen(string imagePath)
        {
            if (!File.Exists(imagePath))
            {
                throw new ArgumentNullException("Image path does not exist.");
            }

            var fullSizeImage = System.Drawing.Image.FromFile(imagePath);
            var screen = Screen.FindScreenFromPoint(Cursor.Position);
            if (screen == null)
            {
                fullSizeImage.Dispose();
                return null;
            }

            var width = fullSizeImage.Width;
            var height = fullSizeImage.Height;
            var maxWidth = (screen.WorkingArea.Width * 9) / 10;
            var maxHeight = (screen.WorkingArea.Height * 9) / 10;

            // The result is null when the image already fits inside 90% of the working area of the
            // screen under the cursor, so callers must treat null as "use the original".
            if ((width <= maxWidth) && (height <= maxHeight))
            {
                fullSizeImage.Dispose();
                return null;
            }

            var ratio = ((float)height) / ((float)width);
            var newWidth = width;
            var newHeight = height;
            if (width > maxWidth && height < maxHeight)
            {
                newWidth = maxWidth;
                newHeight = (int)(newWidth * ratio);
            }
            else if (height > maxHeight && width < maxWidth)
            {
                newHeight = maxHeight;
                newWidth = (int)(newHeight / ratio);
            }
            else if (width > maxWidth && height > maxHeight)
            {
                // When both sides are too big, the side that overflows proportionally more is
                // fitted. Example: a 2000x1000 image with a 1000x800 limit has ratio 0.5, below
                // 0.8, so it becomes 1000x500.
                var screenRatio = ((float)maxHeight) / ((float)maxWidth);
                if (ratio < screenRatio)
                {
                    newWidth = maxWidth;
                    newHeight = (int)(newWidth * ratio);
                }
                else
                {
                    newHeight = maxHeight;
                    newWidth = (int)(newHeight / ratio);
                }
            }

            var compressedImage = ConvertSystemDrawingImageToToolkitImage(fullSizeImage.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero));
            fullSizeImage.Dispose();
            return compressedImage;
        }

        /// <summary>
        /// Converts the system drawing image to toolkit image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>The toolkit image or null.</returns>
        private static Image ConvertSystemDrawingImageToToolkitImage(System.Drawing.Image image)
        {
            if (image == null)
            {
                return null;
            }

            // The image is round-tripped through an in-memory BMP to convert a System.Drawing
            // image to the toolkit image type.
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Bmp);
                stream.Position = 0;
                return Image.FromStream(stream);
            }
        }
    }
}
