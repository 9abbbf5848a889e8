/*
 * Wraps a native grid cell and registers itself as the cell's UIObject and Tag, so
 * GridCellCollection returns this same wrapper on later lookups instead of creating another. Text
 * and ReadOnly pass straight through.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridCell
    {
        #region members

        private IGridCell _cell;
        #endregion
        public GridCell(IGridCell cell)
        {
            _cell = cell;
            _cell.UIObject = this;
            _cell.Tag = this;
        }

        public string Text
        {
            get
            {
                return _cell.Text;
            }
            set
            {
                _cell.Text = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _cell.ReadOnly;
            }
            set
            {
                _cell.ReadOnly = value;
            }
        }
    }
}
