using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the different size modes used when specifying a size or width for a control.
    /// </summary>
    [Published]
    public enum SizeType
    {
        /// <summary>
        /// The size is given in absolute dimensions.
        /// </summary>
        [Published]
        Absolute = 0,
        /// <summary>
        /// The size is given as a percentage of the parent size.
        /// </summary>
        [Published]
        Percent = 1,
        /// <summary>
        /// The size follows the content; a backend without that mode fills the space left.
        /// </summary>
        [Published]
        AutoSize = 2,
        // Other names callers use for the same modes: fixed, stretching, content-sized.
        [Published] AbsoluteSize = Absolute,
        [Published] Exact = Absolute,
        [Published] Relative = Percent,
        [Published] Percentage = Percent,
        [Published] PercentSize = Percent,
        [Published] AbsolutePercent = Percent,
        [Published] Maximum = Percent,
        [Published] Automatic = AutoSize
    }
}
