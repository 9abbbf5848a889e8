/*
 * Wraps one Windows Forms grid cell behind the toolkit's cell interface. Text and read-only state
 * pass straight through to the wrapped cell, while Tag and UIObject are slots held only in the
 * wrapper. The wrapper puts itself into the cell's own Tag so that GridCellCollection can hand
 * back the same object on later lookups.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridCell : IGridCell
    {
        private WF.DataGridViewCell _swfCell;
        private object _tag;
        private object _uiObject;

        public GridCell(WF.DataGridViewCell swfCell)
        {
            _swfCell = swfCell;
            // The cell's Tag now holds this wrapper, so the toolkit Tag property below is kept in
            // a separate field.
            swfCell.Tag = this;
        }
        
        #region IGridCell Members

        public string Text
        {
            get
            {
                // Returns an empty string when the cell has no value yet, because Value is null until set.
                return _swfCell.Value == null ? string.Empty : _swfCell.Value.ToString();
            }
            set
            {
                _swfCell.Value = value;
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

        public bool ReadOnly
        {
            get
            {
                return _swfCell.ReadOnly;
            }
            set
            {
                _swfCell.ReadOnly = value;
            }
        }

        #endregion
    }
}
