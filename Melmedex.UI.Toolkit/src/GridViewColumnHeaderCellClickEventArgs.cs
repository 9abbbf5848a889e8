using Melmedex.Utilities;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Contains data related to a click event on a column header cell.
    /// </summary>
    public class GridViewColumnHeaderCellClickEventArgs : GridViewHeaderCellClickEventArgs
    { 
        /// <summary>
        /// Event data for a column header click when the grid is not set to its default click
        /// behaviour.
        /// </summary>
        internal GridViewColumnHeaderCellClickEventArgs(IList<GridViewColumn> associatedColumns, MouseEventArgs args)
            : base(args)
        {
            // The header cell passes a read-only view of its column list.
            AssociatedColumns = associatedColumns;
        }
        
        /// <summary>
        /// Returns a reference to the collection of columns associated with this column header cell.
        /// </summary>
        public IList<GridViewColumn> AssociatedColumns { get; private set; }
    }
}
