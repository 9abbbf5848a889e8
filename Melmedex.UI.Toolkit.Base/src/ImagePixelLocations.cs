using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A corner pixel of an image, whose colour Image.SetTransparentColorToPixel makes transparent.
    /// </summary>
    [Published]
    public enum ImagePixelLocations
    {
        [Published]
        TopLeft,
        [Published]
        TopRight,
        [Published]
        BottomLeft
    }
}
