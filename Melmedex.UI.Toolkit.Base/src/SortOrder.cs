using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants defining the sort order of a System.Windows.Forms.ListView.
    /// </summary>
    [Published]
    public enum SortOrder
    {
        /// <summary>
        /// Items are arranged in an arbitrary order.
        /// </summary>
        [Published]
        None = 0,
        /// <summary>
        /// Items are arranged from lowest value to highest value, for example, from A to Z.
        /// </summary>
        [Published]
        Ascending = 1,
        /// <summary>
        /// Items are arranged from highest value to lowest value, for example, from Z to A.
        /// </summary>
        [Published]
        Descending = 2,
    }
}
