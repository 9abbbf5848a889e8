/*
 * Wraps one Windows Forms grid row as a toolkit row. The constructor stores the wrapper in the
 * row's Tag, which GridRowCollection's indexer reads back, and builds one cell collection wrapper,
 * so Cells hands out the same collection object on each call.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridRow : IGridRow
    {
        private WF.DataGridViewRow _swfRow;
        private object _tag;
        private object _uiObject;
        private GridCellCollection _cellColl;

        public GridRow(WF.DataGridViewRow swfRow)
        {
            _swfRow = swfRow;
            swfRow.Tag = this;
            _cellColl = new GridCellCollection(_swfRow.Cells);
        }

        #region IGridRow Members
                
        public IGridCellCollection Cells
        {
            get    
            {
                return _cellColl;
            }
        }

        public string Text
        {
            get
            {
                // Reads as empty until a header text has been set, because the header value starts as
                // null.
                return System.Convert.ToString(_swfRow.HeaderCell.Value);
            }
            set
            {
                // The header text shows only when the grid's RowHeadersVisible is true, which
                // GridControl turns off in its constructor.
                _swfRow.HeaderCell.Value = value;
            }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public object UIObject
        {
            get
            {
                return _uiObject;
            }
            set
            {
                _uiObject = value;
            }
        }
        #endregion
    }
}
