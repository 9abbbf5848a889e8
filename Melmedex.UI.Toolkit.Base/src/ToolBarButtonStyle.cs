using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies the style of a ToolBarButton.
    /// </summary>
    [Published]
    public enum ToolBarButtonStyle
    {
        /// <summary>
        /// Icon Only.
        /// </summary>
        [Published]
        IconOnly = 0,
        /// <summary>
        /// Text Only.
        /// </summary>
        [Published]
        TextOnly = 1,
        /// <summary>
        /// Text Beside Icon.
        /// </summary>
        [Published]
        TextBesideIcon = 2,
        /// <summary>
        /// Text Below Icon.
        /// </summary>
        [Published]
        TextBelowIcon = 3,
        // Other names callers use for the same styles.
        [Published]
        Image = IconOnly,
        [Published]
        IMAGE = IconOnly,
        [Published]
        Text = TextOnly,
        [Published]
        TEXT = TextOnly,
        [Published]
        ImageAndTextHorizontal = TextBesideIcon,
        [Published]
        TEXTRIGHT = TextBesideIcon,
        [Published]
        ImageAndTextVertical = TextBelowIcon,
        [Published]
        TEXTBOTTOM = TextBelowIcon,
        [Published]
        TextUnderIcon = TextBelowIcon,
        [Published]
        Standard = IconOnly,
        [Published]
        ImageAndText = TextBesideIcon
    }
}
