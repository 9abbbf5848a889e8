using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies the orientation of a control.
    /// </summary>
    [Published]
    public enum Orientation
    {
        /// <summary>
        /// The control is horizontally oriented.
        /// </summary>
        [Published]
        Horizontal = 0,
        /// <summary>
        /// The control is vertically oriented.
        /// </summary>
        [Published]
        Vertical = 1
    }
}
