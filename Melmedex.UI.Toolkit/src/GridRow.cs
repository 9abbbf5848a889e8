/*
 * Wraps a native grid row, registering itself in the row's Tag and UIObject so GridRowCollection's
 * indexer can find it. It builds one GridCellCollection over the row's cells at construction, and
 * Cells returns that same collection on every call.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridRow
    {
        private IGridRow _row;
        private GridCellCollection _cells;
        public GridRow( IGridRow row )
        {
            _row = row;
            _row.Tag = this;
            _row.UIObject = this;
            _cells = new GridCellCollection(_row.Cells);
        }

        public string Text
        {
            get
            {
                return _row.Text;
            }
            set
            {
                _row.Text = value;
            }
        }

        public GridCellCollection Cells
        {
            get
            {
                return _cells;
            }
        }   
    } // class GridRow
} // namespace Melmedex.UI.Toolkit
