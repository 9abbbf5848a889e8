/*
 * Wraps one Windows Forms grid column as a toolkit column, storing itself in the column's Tag so
 * GridColumnCollection's indexer can find it; header text goes to the column's header cell.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridColumn : IGridColumn
    {
        WF.DataGridViewColumn _swfColumn;
        object _tag;
        object _uiObject;

        public GridColumn(WF.DataGridViewColumn swfColumn)
        {
            _swfColumn = swfColumn;
            _swfColumn.Tag = this;
            // Fill mode makes the grid share its width among the columns instead of giving each a
            // fixed width, so two added columns split the grid about evenly.
            _swfColumn.AutoSizeMode = WF.DataGridViewAutoSizeColumnMode.Fill;
        }
        #region IGridColumn Members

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

        public string Text
        {
            get
            {
                // The header value starts as null, which is read as an empty text.
                return System.Convert.ToString(_swfColumn.HeaderCell.Value);
            }
            set
            {
                _swfColumn.HeaderCell.Value = value;
                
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
