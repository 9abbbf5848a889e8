using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines the border styles of controls; the values are frame shape | shadow, as in TreeViewBorderStyle.
    /// </summary>
    [Published]
    public enum BorderStyle
    {
        [Published]
        None = 0,
        [Published]
        NoBorder = None,
        /// <summary>
        /// Single line border.
        /// </summary>
        [Published]
        FixedSingle = 17,
        [Published]
        SingleLine = FixedSingle,
        [Published]
        FixedThin = FixedSingle,
        [Published]
        BorderLine = FixedSingle,
        [Published]
        Box = FixedSingle,
        /// <summary>
        /// 3D bordering.
        /// </summary>
        [Published]
        Fixed3D = 54,
        [Published]
        Fixed3d = Fixed3D,
        [Published]
        Sunken3D = Fixed3D,
        /// <summary>
        /// A dotted line the control draws itself.
        /// </summary>
        [Published]
        Dotted = 1,
        [Published]
        Flat = 16,
        [Published]
        Filled = 6,
        [Published]
        Raised = 34,
        [Published]
        Inset = 50,
        [Published]
        Etched = 51,
        [Published]
        GrooveIn = 52,
        [Published]
        LowRaisedMore = 35
    }
}
