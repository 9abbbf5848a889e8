using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Horizontal text alignment; backends convert it by member name.
    /// </summary>
    [Published]
    public enum HorizontalAlignment
    {
        [Published]
        Left = 1,
        [Published]
        Center = 4,
        [Published]
        Right = 2
    }
}
