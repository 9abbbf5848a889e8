using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines a list of border styles.
    /// </summary>
    [Published]
    public enum TreeViewBorderStyle
    {
        /// <summary>
        /// No border.
        /// </summary>
        [Published]
        None = 0,
        /// <summary>
        /// Single line border.
        /// </summary>
        [Published]
        FixedSingle = 17,
        /// <summary>
        /// 3D bordering. 
        /// </summary>
        [Published]
        Fixed3D = 54,
        /// <summary>
        /// Same as None.
        /// </summary>
        [Published]
        NoBorder = None
    }
}
