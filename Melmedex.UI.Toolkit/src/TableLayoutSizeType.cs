namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Reordering members changes their stored integer values. Absolute is member 0, so a size type
    /// left unset means a fixed size.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public enum TableLayoutSizeType
    {
        /// <summary>
        /// This enum member indicates a fixed size for the corresponding cell.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute]
        Absolute,

        /// <summary>
        /// This enum member indicates that the corresponding cell covers a percentage of parent
        /// table's size. Table tries to layout its cells so default value will be 0 for such
        /// cells.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute]
        Percent,
        /// <summary>
        /// This enum member indicates that the corresponding cell must be sized automatically.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute]
        AutoSize,
        // Other names callers use for the same modes: stretching, fixed, content-sized.
        Ratio = Percent, Relative = Percent, Percentage = Percent, PERCENTAGE = Percent,
        Length = Absolute, ABSOLUTE = Absolute, Auto = AutoSize
    }
}
