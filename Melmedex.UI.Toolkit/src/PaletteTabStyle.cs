namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The PaletteTabStyle enumeration defines the three different tab styles supported
    /// by the Palette widget.
    /// </summary>
    public enum PaletteTabStyle
    {
        /// <summary>
        /// List is member 0 and so the default tab style.
        /// </summary>
        List,
        SmallIcon,
        LargeIcon,
        Full,
        Split,
        VerticalIcons
    }
}
