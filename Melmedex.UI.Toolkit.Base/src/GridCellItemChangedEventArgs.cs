/*
 * Identifies a changed grid cell by its column and row indices. The constructor takes the column
 * first, so swapped arguments would report the transposed cell.
 */
using System;


namespace Melmedex.UI.Toolkit
{
    public class GridCellItemChangedEventArgs : EventArgs
    {
        private int _columnIndex;
        private int _rowIndex;

        public GridCellItemChangedEventArgs(int columnIndex, int rowIndex)
        {
            _columnIndex = columnIndex;
            _rowIndex = rowIndex;
        }

        public int ColumnIndex
        {
            get { return _columnIndex; }
        }

        public int RowIndex
        {
            get { return _rowIndex; }
        }
    }
}
