/*
 * Carries the table cells an event refers to, together with the view they belong to. The key
 * variant also carries the keyboard event. Cells are added internally as row and column pairs,
 * which become coordinates bound to the stored view.
 */
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Toolkit;


namespace Melmedex.UI.Views
{
    public class TableCellsEventArgs
    {
        private TableView _view;
        private List<TableModel.Coordinate> _cells = new List<TableModel.Coordinate>();
        internal TableCellsEventArgs(TableView view)
        {
            _view = view;
        }

        internal void AddCell(int row, int column)
        {
            // The three-argument Coordinate constructor copies row and column into the view
            // indices as well, so model and view positions match.
            _cells.Add(new TableModel.Coordinate(row, column, _view) );
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public TableModel.Coordinate[] SelectedCells
        {
            // Builds a new array on every call, so callers cannot change the stored list through
            // it.
            get { return _cells.ToArray(); }
        }

        public TableView View
        {
            get { return _view; }
        }
    }

    public class TableCellsKeyEventArgs : TableCellsEventArgs
    {
        private KeyEventArgs _args;
        internal TableCellsKeyEventArgs(TableView view, KeyEventArgs args)
            : base(view)
        {
            _args = args;
        }

        public KeyEventArgs KeyArgs
        {
            get { return _args; }
        }
    }
}
