using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies which scroll bars, if any, should appear on the RichTextBox.
    /// This is an exact replica of System.Windows.Forms.RichTextBoxScrollBars.
    /// </summary>
    [Published]
    public enum RichTextBoxScrollBars
    {
        /// <summary>
        /// No scroll bar is displayed.
        /// </summary>
        [Published]
        None = 0x00,
        /// <summary>
        /// Show only a horizontal scroll bar when needed.
        /// </summary>
        [Published]
        Horizontal = 0x01,
        /// <summary>
        /// Show only a vertical scroll bar when needed.
        /// </summary>
        [Published]
        Vertical = 0x02,
        /// <summary>
        /// Show both vertical and horizontal scroll bars.
        /// </summary>
        [Published]
        Both = 0x03,
        /// <summary>
        /// Deprecated. Same as Horizontal.
        /// </summary>
        [Published]
        ForcedHorizontal = 0x11,
        /// <summary>
        /// Deprecated. Same as Vertical.
        /// </summary>
        [Published]
        ForcedVertical = 0x12,
        /// <summary>
        /// Deprecated. Same as Both.
        /// </summary>
        [Published]
        ForcedBoth = 0x13,
        /// <summary>
        /// Same as None: no scroll bar at all.
        /// </summary>
        [Published]
        Disabled = None
    }
}
