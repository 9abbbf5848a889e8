/*
 * Wraps a native grid column, storing itself in the column's Tag and UIObject so
 * GridColumnCollection's indexer can map the native column back to this object.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridColumn
    {
        private IGridColumn _column;
        public GridColumn( IGridColumn column)
        {
            _column = column;
            _column.Tag = this;
            _column.UIObject = this;
        }
        public string Text
        {
            get
            {
                return _column.Text;
            }
            set
            {
                _column.Text = value;
            }
        }
    } // class GridColumn
} // namespace Melmedex.UI.Toolkit
