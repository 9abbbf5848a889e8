using System;
using Melmedex.UI.Views;
using Melmedex.Core.DataModel;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Represents an event that requests the deletion of a row when a
    /// TableModel is modified.
    /// </summary>
    public class DeleteTableRowEvent : ViewModelEvent
    {
        /// <summary>
        /// source must not be null. Its Name identifies the event target.
        /// </summary>
        public DeleteTableRowEvent(TableModel source, Row row)
            : base(TableModelEvent.DELETEROW, source.Name)
        {
            _row = row;
        }

        public Row Row { get { return _row; } }
        /// <summary>
        /// Read from the row at the time of access, so the index reflects the row's current
        /// position, not its position when the event was created.
        /// </summary>
        public int RowIndex { get { return _row.Index; } }
       
        private Row _row;
    }

    /// <summary>
    /// Represents an event that requests the addition of a row when a
    /// TableModel is modified.
    /// </summary>
    public class AddTableRowEvent : ViewModelEvent
    {
        /// <summary>
        /// source must not be null. Row is kept as given.
        /// </summary>
        public AddTableRowEvent(TableModel source, Row row)
            : base(TableModelEvent.ADDROW, source.Name)
        {
            _row = row;
        }

        public Row Row { get { return _row; } }
        public int RowIndex { get { return _row.Index; } }
        private Row _row;
    }
}
