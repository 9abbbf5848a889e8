/*
 * Records which rows and columns of a table layout one child control occupies, and places the
 * control over them. Start and end indexes come from the first and last list entries; an empty
 * list gives -1 and a span of 0. PositionControl sums the stored column widths and row heights, so
 * those must already be computed when it runs.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    internal class TableLayoutChildControlInfo
    {
        private TableLayoutPanel _tableLayoutPanel;
        private Control _control;
        private List<TableLayoutRow> _associatedRows;
        private List<TableLayoutColumn> _associatedColumns;
        /// <summary>
        /// Stored and returned unchanged here.
        /// </summary>
        private int _lastPositioned;

        internal TableLayoutChildControlInfo(TableLayoutPanel tableLayoutPanel, Control control)
        {
            _tableLayoutPanel = tableLayoutPanel;
            _control = control;
            _associatedRows = new List<TableLayoutRow>();
            _associatedColumns = new List<TableLayoutColumn>();
        }

        internal Control Control
        {
            get { return _control; }
        }

        internal List<TableLayoutRow> AssociatedRows
        {
            get { return _associatedRows; }
        }

        internal int StartingRowIndex
        {
            get
            {
                if (_associatedRows.Count == 0)
                {
                    return -1;
                }
                return _associatedRows[0].Index;
            }
        }

        internal int EndingRowIndex
        {
            get
            {
                int count = _associatedRows.Count;
                if (count == 0)
                {
                    return -1;
                }
                return _associatedRows[count - 1].Index;
            }
        }

        internal int RowSpan
        {
            get { return _associatedRows.Count; }
        }

        internal List<TableLayoutColumn> AssociatedColumns
        {
            get { return _associatedColumns; }
        }

        internal int StartingColumnIndex
        {
            get
            {
                if (_associatedColumns.Count == 0)
                {
                    return -1;
                }
                return _associatedColumns[0].Index;
            }
        }

        internal int EndingColumnIndex
        {
            get
            {
                int count = _associatedColumns.Count;
                if (_associatedColumns.Count == 0)
                {
                    return -1;
                }
                return _associatedColumns[count - 1].Index;
            }
        }

        internal int ColumnSpan
        {
            get { return _associatedColumns.Count; }
        }

        internal int LastPositioned
        {
            get { return _lastPositioned; }
            set { _lastPositioned = value; }
        }

        /// <summary>
        /// True only when at least one occupied column is AutoSize and none of the occupied rows
        /// is. No columns gives false, while columns with no rows can give true.
        /// </summary>
        internal bool IsMemberOfOneOrMoreAutoSizeColumnsAndNoAutoSizeRows
        {
            get
            {
                bool isMemberOfOneOrMoreAutoSizeColumns = false;
                foreach (TableLayoutColumn tableLayoutColumn in _associatedColumns)
                {
                    if (tableLayoutColumn.SizeType == TableLayoutSizeType.AutoSize)
                    {
                        isMemberOfOneOrMoreAutoSizeColumns = true;
                        break;
                    }
                }
                if (!isMemberOfOneOrMoreAutoSizeColumns)
                {
                    return false;
                }

                foreach (TableLayoutRow tableLayoutRow in _associatedRows)
                {
                    if (tableLayoutRow.SizeType == TableLayoutSizeType.AutoSize)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Adds the panel's left and top CellPadding to the first column's XCoord and first row's
        /// YCoord, and subtracts padding on both sides from the summed spans. Example: columns 100
        /// and 50 starting at x 10 with padding 3 gives x 13 and width 144. It reads entry 0, so it
        /// needs at least one row and one column.
        /// </summary>
        internal void PositionControl()
        {
            // Get x-coordinate.
            int x = _associatedColumns[0].XCoord + _tableLayoutPanel.CellPadding.Left;

            // Get y-coordinate.
            int y = _associatedRows[0].YCoord + _tableLayoutPanel.CellPadding.Top;

            // Get width.
            int w = 0;
            foreach (TableLayoutColumn tableLayoutColumn in _associatedColumns)
            {
                w += tableLayoutColumn.Width;
            }
            w -= _tableLayoutPanel.CellPadding.Left + _tableLayoutPanel.CellPadding.Right;

            // Get height
            int h = 0;
            foreach (TableLayoutRow tableLayoutRow in _associatedRows)
            {
                h += tableLayoutRow.Height;
            }
            h -= _tableLayoutPanel.CellPadding.Top + _tableLayoutPanel.CellPadding.Bottom;

            _control.Bounds = new Drawing.Rectangle(x, y, w, h);
        }
    }
}
