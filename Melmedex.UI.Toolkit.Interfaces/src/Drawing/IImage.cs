/*
 * Declares a bitmap that is created from a stream or an IIcon, read pixel by pixel, saved to a
 * file or stream in an ImageFormat, and given a transparent color, either directly or from a
 * chosen pixel location.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IImage
    {
        Melmedex.Utilities.Color GetPixel(int x, int y);
        IImage FromStream(System.IO.Stream stream);
        IImage FromIcon(IIcon icon);
        void SetTransparentColorToPixel(ImagePixelLocations pixelLocation);
        void Save(System.String filename, Melmedex.UI.Toolkit.Drawing.ImageFormat format);
        void Save(System.IO.Stream stream, Melmedex.UI.Toolkit.Drawing.ImageFormat format);
        void Dispose();

        object Tag { get; set; }

        Melmedex.UI.Toolkit.Drawing.Size Size { get; }

        Melmedex.Utilities.Color TransparentColor { get; set; }
    }

}
