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
        Percent = 1
    }
}
