/*
 * Defines table model events, each created with the "Table" category passed to the base event. The
 * static strings name the event kinds that observers compare against. For example, TableModel
 * sends SORTINVALID when its sorted columns change and VIEWFILTERCHANGE when a filter changes.
 */
using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Represents an event that occurred in a TableModel.
    /// </summary>
    public class TableModelEvent : ViewModelEvent
    {
        public TableModelEvent(String name, string source) : base(name, "Table", source)
        {
        }


        /// <summary>
        /// Reuses the base event's update name, so a table update and a generic view-model update
        /// carry the same name.
        /// </summary>
        public static readonly String UPDATE = ViewModelEvent.UPDATE;
        public static readonly String CELLCHANGE = "TableCellChanged";
        public static readonly String ADDROW = "TableRowAdded";
        public static readonly String DELETEROW = "TableRowDelete";
        public static readonly String DELETECOLUMN = "TableColumnDelete";
        public static readonly String ADDCOLUMN = "TableColumnAdd";
        public static readonly String LABELCHANGE = "TableModelLabelChange";
        public static readonly String SORTINVALID = "TableSortInvalid";
        public static readonly String VIEWFILTERCHANGE = "TableFilterChange";
        public static readonly String ACTIVEFILTERCHANGE = "FilterChange";

        /// <summary>
        /// These two names are internal, so only code in this assembly can raise or test for them.
        /// </summary>
        internal static readonly String CELLUPDATE = "CellUpdate";
        internal static readonly String ALLCELLSUPDATE = "AllCells";
    }
}
