using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a collection of <see cref="GridViewRow"/>s.
    /// </summary>
    /// <seealso cref="GridView"/>
    /// <seealso cref="GridViewRow"/>
    /// <seealso cref="GridView.Rows"/>
    public class GridViewRowCollection : IEnumerable<GridViewRow>
    {
        // Private fields

        //GridView object that will have a reference to this Row Collection
        private GridView _gridView;

        //list collection of class GridViewRow which being GridViewRowCollection is
        private List<GridViewRow> _rows;

        //an headerColumn to show the serial numbers (index) of rows at front
        private GridViewHeaderColumn _headerColumn;

        //list collection of rows that will be used to fill 
        private List<GridViewRow> _fillRows;

        //index of the row upto which the rows should be frozen
        private int _freezeTillIndex;

        // Constructors

        internal GridViewRowCollection(GridView gridView)
        {
            // The header column is shared by every row and handed to each through SetHeaderColumn
            // as rows are added.
            _gridView = gridView;
            _rows = new List<GridViewRow>();
            _headerColumn = new GridViewHeaderColumn(gridView);
            _fillRows = new List<GridViewRow>();
            // -1 means no rows are frozen; otherwise rows 0 through this index are frozen.
            _freezeTillIndex = -1;
        }

        // Public members

        /// <summary>
        /// Gets the number of rows in the collection.
        /// </summary>
        public int Count
        {
            get { return _rows.Count; }
        }

        /// <summary>
        /// Returns the index of the specified row in the collection.
        /// </summary>
        /// <param name="row">The <see cref="GridViewRow"/> to locate in the collection.</param>
        /// <returns>An <see langword="int"/> that specifies the 0-based indes of the specified row.</returns>
        public int IndexOf(GridViewRow row)
        {
            return _rows.IndexOf(row);
        }

        /// <summary>
        /// Adds a new row at the end of the collection.
        /// </summary>
        /// <remarks>A default value, <see cref="GridViewAutoSizeMode.None"/>, will be assigned to <see cref="GridViewRow.AutoSizeMode"/>.</remarks>
        /// <returns>A <see cref="GridViewRow"/> that specifies the row that has been added.</returns>
        public GridViewRow Add()
        {
            // The cell grid gets its row before the row object exists, so both stay the same
            // length.
            _gridView.Cells.AddRow();
            GridViewRow row = new GridViewRow(_gridView);
            _rows.Add(row);
            // Indices are set before locations, because layout reads row.Index through
            // GetPreviousVisibleRow.
            SetRowIndices(_rows.Count - 1);
            row.SetHeaderColumn(_headerColumn);
            SetRowLocations(_rows.Count - 1);
            _gridView.Invalidate();
            return row;
        }

        /// <summary>
        /// Adds a new row at the end of the collection.
        /// </summary>
        /// <param name="autoSizeMode">A <see cref="GridViewAutoSizeMode"/> that determines how the added <see cref="GridViewRow"/> should be auto-sized.</param>
        /// <returns>A <see cref="GridViewRow"/> that specifies the row that has been added.</returns>
        public GridViewRow Add(GridViewAutoSizeMode autoSizeMode)
        {
            GridViewRow row = Add();
            row.AutoSizeMode = autoSizeMode;
            return row;
        }

        /// <summary>
        /// Inserts a row into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index at the inserted row.</param>
        /// <remarks>
        /// <para>Items after the specified index are moved down.</para>
        /// <para>A default value, <see cref="GridViewAutoSizeMode.None"/>, will be assigned to <see cref="GridViewRow.AutoSizeMode"/>.</para>
        /// </remarks>
        /// <returns>A <see cref="GridViewRow"/> that specifies the row that has been added.</returns>
        public GridViewRow InsertAt(int index)
        {
            int columnCount = _gridView.ColumnCount;
            // Remove the cells that span the specified row index.
            for (int i = 0; i < columnCount; i++)
            {
                GridViewCell cell = _gridView.Cells[index, i];
                if (cell != null &&
                    cell.RowSpan != 1 &&
                    cell.StartRowIndex != index)
                {
                    _gridView.Cells.RemoveCell(cell);
                }
            }

            _gridView.Cells.InsertRowAt(index);
            GridViewRow row = new GridViewRow(_gridView);
            _rows.Insert(index, row);
            // Every row from the index onward shifts by one, so all their indices and locations
            // are recomputed, not just the new row's.
            SetRowIndices(index);
            row.SetHeaderColumn(_headerColumn);
            SetRowLocations(index);
            _gridView.Invalidate();
            return row;
        }

        /// <summary>
        /// Removes the row at the specified index.
        /// </summary>
        /// <param name="index">The index if the row that is to be removed.</param>
        /// <remarks>Items after the specified index are moved up.</remarks>
        public void RemoveAt(int index)
        {
            // remove the row & all its cells/spanned cells.
            if (index <= FreezeTillIndex)
                FreezeTillIndex--;
            // The frozen range shrinks first when the removed row lies in it, so it keeps covering
            // the same surviving rows; removing row 0 with FreezeTillIndex 0 leaves -1.
            _gridView.Cells.RemoveRowAt(index);
            // The row is looked up before it leaves _rows, so it also leaves the fill list; a row
            // not in that list is simply not found there.
            _fillRows.Remove(_rows[index]);
            _rows.RemoveAt(index);
            SetRowIndices(index);
            SetRowLocations(index);
            _gridView.Invalidate();
        }

        /// <summary>
        /// Removes all rows from the collection.
        /// </summary>
        public void Clear()
        {
            // Each RemoveAt invalidates; bracketing the loop in BeginUpdate/EndUpdate lets them
            // collapse into one repaint.
            _gridView.BeginUpdate();
            while (_rows.Count != 0)
            {
                //remove the row & all its cells/spanned cells.
                RemoveAt(0);
            }
            _gridView.Invalidate();
            _gridView.EndUpdate();
        }

        /// <summary>
        /// Gets the row at the specified index.
        /// </summary>
        /// <param name="index">The index of the row to be returned.</param>
        /// <returns>A <see cref="GridViewRow"/> that specified the row at the specified index.</returns>
        public GridViewRow this[int index]
        {
            get { return _rows[index]; }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<GridViewRow> GetEnumerator()
        {
            //return list object _rows that defines the GridViewRowCollection using Iterator
            return _rows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        // Internal members

        internal bool RowHeadersVisible
        {
            get { return _headerColumn.Visible; }
            set
            {
                if (value != RowHeadersVisible)
                    _headerColumn.Visible = value;
            }
        }

        internal GridViewHeaderColumn HeaderColumn
        {
            get { return _headerColumn; }
        }

        internal List<GridViewRow> FillRows
        {
            get { return _fillRows; }
        }

        internal int FreezeTillIndex
        {
            get
            {
                return _freezeTillIndex;
            }
            set
            {
                // Only a real change refreshes the scrolling padding.
                if (value != FreezeTillIndex)
                {
                    _freezeTillIndex = value;
                    _gridView.UpdateAutoScrollingPadding();
                }
            }
        }

        /// <summary>
        /// Unlike the public Add, this adds no cells to the cell grid and sets no locations;
        /// callers must do both.
        /// </summary>
        internal void Add(GridViewRow row)
        {
            _rows.Add(row);
            SetRowIndices(_rows.Count - 1);
            row.SetHeaderColumn(_headerColumn);
        }

        internal void SetRowLocations(int startRow)
        {
            if (RowCount == 0)
                return;

            // While layout is suspended nothing is placed; the layout is assumed to be redone
            // later.
            if (_gridView.IsLayoutSuspended_MarkDirty)
                return;

            if (_fillRows.Count != 0)
            {
                // Set the heights to the ones calculated on the basis of fill weights & minimum heights & maximum heights.
                int firstFillRowIndex = SetFillRowHeights();

                if (firstFillRowIndex != -1 &&       // some fill rows
                    firstFillRowIndex < startRow)
                {                                    // any row above fill rows starting from fill row being updated will not need updating
                    // Once fill rows change height, every row from the first fill row down may
                    // move, so layout restarts there.
                    startRow = firstFillRowIndex;
                }
            }

            float currYCoord = 0f;

            // Check for frozen rows & indexes
            if (startRow <= _freezeTillIndex)
            {
                SetFrozenRowLocations();
                startRow = _freezeTillIndex + 1;
            }
            
            if (_gridView.Columns.HeaderRow.Visible)
                currYCoord = _gridView.Columns.HeaderRow.Height;

            if (startRow > 0)
            {
                GridViewRow previousVisibleRow = GetPreviousVisibleRow(startRow);
                if (previousVisibleRow != null)
                {
                    if (!previousVisibleRow.Frozen)
                    {
                        currYCoord = previousVisibleRow.YCoordinate + previousVisibleRow.Height;
                    }
                    else
                    {
                        // A frozen row's YCoordinate follows the header, not the scroll, so the
                        // offset is rebuilt by summing visible row heights from row 0.
                        int limit = previousVisibleRow.Index;
                        for (int i = 0; i <= limit; i++)
                        {
                            if (_gridView.Rows[i].Visible)
                                currYCoord += _gridView.Rows[i].Height;
                        }
                    }
                }
            }

            for (int i = startRow; i < _rows.Count; i++)
            {
                GridViewRow row = _rows[i];

                // Hidden or collapsed rows keep their old YCoordinate and take no space.
                if (row.IsVisibleAndExpanded)
                {
                    row.YCoordinate = currYCoord;
                    currYCoord += row.Height;
                }
            }

            // The 2 added units match the 2 subtracted for the border in SetFillRowHeights.
            currYCoord += 2;

            // GridSize is only reassigned when the height changes, so an unchanged layout raises
            // no size update.
            if (currYCoord != _gridView.GridSize.Height)
                _gridView.GridSize = new SizeF(_gridView.GridSize.Width, currYCoord);
        }

        internal void SetFrozenRowLocations()
        {
            // Frozen rows start below the header row's YCoordinate, not at 0, so they follow
            // wherever the header is drawn.
            float currYCoord = _gridView.Columns.HeaderRow.YCoordinate;
            if (_gridView.ColumnHeadersVisible)
                currYCoord += _gridView.Columns.HeaderRow.Height;

            // Every frozen row gets a position here, hidden ones too, but only visible ones add their height.
            for (int i = 0; i <= _freezeTillIndex; i++)
            {
                GridViewRow row = _rows[i];
                row.YCoordinate = currYCoord;
                if (row.IsVisibleAndExpanded)
                    currYCoord += row.Height;
            }
        }

        // This method will return null if there is no row at the specified point.
        internal GridViewRow GetRowAtPoint(PointF point, bool includeHeaderRow)
        {
            // Body rows are checked first; the header row is returned only when no body row is
            // hit.
            GridViewRow row = GetRowAtPoint(point);
            // Check if the point passed is not on the column header
            if (row == null && includeHeaderRow && _gridView.ColumnHeadersVisible)
            {
                GridViewRow colHeader = _gridView.Columns.HeaderRow;
                if (point.Y >= colHeader.YCoordinate &&
                    point.Y <= colHeader.YCoordinate + colHeader.Height)
                {
                    row = colHeader;
                }
            }

            return row;
        }

        // This method will return null if there is no row at the specified point.
        internal GridViewRow GetRowAtPoint(PointF point)
        {
            int index = GetIndexOfRowAtPoint(point);
            return index < 0 ? null : _rows[index];
        }

        // Returns -1 if there is no row at the specified point.
        internal int GetIndexOfRowAtPoint(PointF point)
        {
            // The binary search works on visible rows, which must be in ascending YCoordinate
            // order.
            IList<GridViewRow> visibleRows = VisibleRows;
            int rowCount = visibleRows.Count;
            if (rowCount == 0)
                return -1;

            int minIndex = 0;
            int maxIndex = rowCount - 1;

            // Check if the point passed is not on the column header
            if (_gridView.ColumnHeadersVisible &&
                point.Y < _gridView.Columns.HeaderRow.YCoordinate + _gridView.Columns.HeaderRow.Height)
            {
                return -1;
            }
            else if ( FreezeTillIndex != -1 )
            {
                // Frozen rows overlap scrolled rows on screen, so the search is limited to the
                // frozen range or the range after it, depending on the point.
                GridViewRow lastFrozenRow = GetLastVisibleFrozenRow();
                if ( lastFrozenRow != null )
                {
                    int lastFrozenPosition = -1;
                    while (lastFrozenPosition + 1 < rowCount && visibleRows[lastFrozenPosition + 1].Index <= lastFrozenRow.Index)
                        lastFrozenPosition++;
                    if ((lastFrozenRow != null) && (point.Y <= lastFrozenRow.YCoordinate + lastFrozenRow.Height))
                        maxIndex = lastFrozenPosition;
                    else
                        minIndex = lastFrozenPosition + 1;
                }
            }

            while (minIndex <= maxIndex)
            {
                int midIndex = (minIndex + maxIndex) / 2;
                GridViewRow midRow = visibleRows[midIndex];
                float rowYCoordTopLeft = midRow.YCoordinate;
                float rowYCoordBottomRight = rowYCoordTopLeft + midRow.Height;
                // Both edges count as inside, so a point on a shared border matches whichever row
                // the search reaches first.
                if (point.Y > rowYCoordBottomRight)
                    minIndex = midIndex + 1;
                else if (point.Y < rowYCoordTopLeft)
                    maxIndex = midIndex - 1;
                else
                    return midRow.Index;
            }

            return -1;
        }

        internal GridViewRow GetPreviousVisibleRow(GridViewRow row)
        {
            return GetPreviousVisibleRow(row.Index);
        }

        internal GridViewRow GetPreviousVisibleRow(int rowIndex)
        {
            for (int i = rowIndex - 1; i >= 0; i--)
            {
                GridViewRow row = _gridView.Rows[i];
                if (row.IsVisibleAndExpanded)
                    return row;
            }

            return null;
        }

        internal GridViewRow GetNextVisibleRow(GridViewRow row)
        {
            return GetNextVisibleRow(row.Index);
        }

        internal GridViewRow GetNextVisibleRow(int rowIndex)
        {
            int rowCount = RowCount;
            for (int i = rowIndex + 1; i < rowCount; i++)
            {
                GridViewRow row = _gridView.Rows[i];
                if (row.IsVisibleAndExpanded)
                    return row;
            }

            return null;
        }

        internal GridViewRow GetClosestVisibleRow(GridViewRow row)
        {
            return GetClosestVisibleRow(row.Index);
        }

        internal GridViewRow GetClosestVisibleRow(int rowIndex)
        {
            GridViewRow previousRow = GetPreviousVisibleRow(rowIndex);
            GridViewRow nextRow = GetNextVisibleRow(rowIndex);

            if (previousRow != null && nextRow == null)
                return previousRow;

            if (nextRow != null && previousRow == null)
                return nextRow;

            if (nextRow == null && previousRow == null)
                return null;

            // Both neighbours exist here; on a tie the previous row wins.
            int previousRowDistance = rowIndex - previousRow.Index;
            int nextRowDistance = nextRow.Index - rowIndex;

            return nextRowDistance < previousRowDistance ? nextRow : previousRow;
        }

        internal GridViewRow GetFirstVisibleFrozenRow()
        {
            if (FreezeTillIndex == -1)
                return null;

            // Only row 0 and the next visible row are checked, and that row is not required to be
            // at or before FreezeTillIndex.
            GridViewRow currRow = _rows[0];
            if (currRow.Visible)
                return currRow;
            
            currRow = GetNextVisibleRow(currRow);
            if (currRow != null && currRow.Visible)
                return currRow;

            return null;
        }

        internal GridViewRow GetLastVisibleFrozenRow()
        {
            if (FreezeTillIndex == -1)
                return null;

            GridViewRow currRow = _rows[FreezeTillIndex];
            if (currRow.Visible)
                return currRow;

            // This may return a row before the frozen range only if none of the frozen rows is
            // visible; it returns null if none is visible.
            return GetPreviousVisibleRow(currRow);
        }

        /// <summary>
        /// Returns the first row whose top is in the visible region of the grid view.
        /// </summary>
        /// <remarks>
        /// <para>The visible region of the grid view begins either bottom of last frozen row (if any), or bottom of column header (if any) or top of grid view.</para>
        /// <para>The visible region of the grid view ends at the bottom of the grid view.</para>
        /// <para>In extra-ordinary circumstances (when last frozen row is out of view, column header is out of view and grid is scrolled right till end, etc.), this method
        /// may not return any row. In that case, this method will return null.</para>
        /// </remarks>
        /// <param name="excludeFrozenRows">Setting this to <see langword="true"/> will make this method treat the frozen rows (if any) to be outside of the visible
        /// region of the grid view and return the next available row out of the frozen rows.</param>
        /// <param name="mustBeFullRow">Setting this to <see langword="true"/> will make this method treat any row whose height is not wholly displayed inside visible region of the grid view as
        /// not belonging to the visible region of the grid view and will return the next closest row.</param>
        /// <returns>The first <see cref="GridViewRow"/> whose top is in the visible region of the grid view.</returns>
        public GridViewRow GetFirstRowInVisibleRegion(bool excludeFrozenRows, bool mustBeFullRow)
        {
            if (RowCount == 0)
                return null;

            PointF firstRowPoint;
            GridViewRow lastFrozenRow = GetLastVisibleFrozenRow();
            if (excludeFrozenRows &&                                    //consider frozen rows to be not a part of visible region
                lastFrozenRow != null)                                  //some row is frozen
            {
                // Point just below last frozen row
                firstRowPoint = new PointF(0, lastFrozenRow.YCoordinate + lastFrozenRow.Height + 1);
            }
            else if (_gridView.ColumnHeadersVisible)
            {
                // the point just below the column headers row
                firstRowPoint = new PointF(0, _gridView.Columns.HeaderRow.YCoordinate + _gridView.Columns.HeaderRow.Height);
            }
            else
            {
                // the point just as top of the visible client area of grid
                firstRowPoint = _gridView.WorldConverter.TransformToWorldPoint(new Point(0, 0));
                // The world X is zeroed because only the Y decides the row, and X may be scrolled.
                firstRowPoint.X = 0;
            }

            GridViewRow firstRow = GetRowAtPoint(firstRowPoint);
            if (firstRow == null)
                return _rows[0];                  // no _rows have height > 1

            if (mustBeFullRow &&                                        // consider only full rows and
                firstRow.YCoordinate < firstRowPoint.Y)                 // first row is only partly visible
            {                                                           // take the next row
                GridViewRow nextRow = GetNextVisibleRow(firstRow);
                if (nextRow != null)
                {
                    // if nextRow is visible too
                    if (nextRow.YCoordinate < _gridView.WorldConverter.TransformToWorldPoint(0, _gridView.VisibleSize.Height).Y)
                        firstRow = nextRow;
                }
            }

            return firstRow;
        }

        /// <summary>
        /// Returns the last row whose bottom is in the visible region of the grid view.
        /// </summary>
        /// <remarks>
        /// <para>The visible region of the grid view ends at bottom of grid view.</para>
        /// <para>In extra-ordinary circumstances (grid is scrolled downwards till end, and last row has no height), this method may not return any row.
        /// In that case, this method will return null.</para>
        /// </remarks>
        /// <param name="mustBeFullRow">Setting this to <see langword="true"/> will make this method treat any row whose height is not wholly displayed inside visible region of the grid view as
        /// not belonging to the visible region of the grid view and will return the previous closest row.</param>
        /// <returns>The last <see cref="GridViewRow"/> whose bottom is in the visible region of the grid view.</returns>
        public GridViewRow GetLastRowInVisibleRegion(bool mustBeFullRow)
        {
            if (RowCount == 0)
                return null;

            PointF point = _gridView.WorldConverter.TransformToWorldPoint(new PointF(0, _gridView.VisibleSize.Height));
            GridViewRow row = GetRowAtPoint(point);

            if (row == null)    // extra ordinary circumstances (grid is scrolled downwards till end, and last row has no height)
            {
                // When nothing is hit at the bottom edge, the last visible row is used instead.
                for (int i = RowCount - 1; i >= 0; i--)
                {
                    GridViewRow currRow = _rows[i];
                    if (currRow.IsVisibleAndExpanded)
                        return currRow;
                }

                return null;
            }

            if (mustBeFullRow &&                                // consider only full rows and
                row.YCoordinate + row.Height > point.Y)         // last row skips the last visible point
            {                                                   // get the previous row
                // May return null when the partly shown row is the first visible one.
                return GetPreviousVisibleRow(row);
            }

            return row;
        }

        internal int SetFillRowHeights()
        {
            int fillRowCount = _fillRows.Count;
            if (fillRowCount == 0)
                return -1;

            // Example: visible height 400, header 25, non-fill rows 100, fill weights 1 and 3 give
            // 273 left; the first row gets 68.25 and the last takes the remaining 204.75.
            float curHeight = _gridView.VisibleSize.Height - 2;    // - 2 to take care of border
            if (_gridView.Columns.ColumnHeadersVisible)
                curHeight -= _gridView.Columns.HeaderRow.Height;

            List<GridViewRow> orderedFillRows = new List<GridViewRow>(fillRowCount);
            float nonFillRowHeightSum = 0;
            float totalFillWeight = 0;

            // Calculate Total Height, Non fill row heights sum, and ordered fill rows
            foreach (GridViewRow row in _rows)
            {
                if (row.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    orderedFillRows.Add(row);
                    // A total weight of 0 makes the division below NaN or infinite.
                    totalFillWeight += row.FillWeight;
                }
                else
                    nonFillRowHeightSum += row.Height;
            }

            // This may be negative when non-fill rows overflow the view; minimum heights then
            // apply.
            float remainingHeight = curHeight - nonFillRowHeightSum;

            //Calculate wrt weights of each fill row
            float heightLeftOver = remainingHeight;

            // Set all but last row
            for (int i = 0; i < fillRowCount - 1; i++)
            {
                GridViewRow currRow = orderedFillRows[i];

                float desiredHeight = remainingHeight * (currRow.FillWeight / totalFillWeight);

                if (desiredHeight < currRow.MinimumHeight)
                    desiredHeight = currRow.MinimumHeight;

                if (desiredHeight > currRow.MaximumHeight)
                    desiredHeight = currRow.MaximumHeight;

                // The leftover subtracts clamped heights, so clamping an earlier row changes the
                // share of the last one.
                heightLeftOver -= desiredHeight;

                currRow.SetHeight(desiredHeight, false);
            }

            // Set last row with the height left over
            GridViewRow lastRow = orderedFillRows[fillRowCount - 1];
            float lastRowHeight = heightLeftOver;
         
            if (lastRowHeight < lastRow.MinimumHeight)
                lastRowHeight = lastRow.MinimumHeight;

            if (lastRowHeight > lastRow.MaximumHeight)
                lastRowHeight = lastRow.MaximumHeight;

            // Only the last row is cut to a whole number; earlier rows keep fractional heights.
            lastRow.SetHeight((int)lastRowHeight, false);

            // Fill rows are collected in row order, so this is the topmost fill row.
            return orderedFillRows[0].Index;
        }

        // Private members

        private IList<GridViewRow> VisibleRows
        {
            get
            {
                // A new list is built on each call, so hit testing costs one pass over all rows.
                List<GridViewRow> visibleRows = new List<GridViewRow>(_rows.Count);
                foreach (GridViewRow row in _rows)
                {
                    if (row.IsVisibleAndExpanded)
                        visibleRows.Add(row);
                }

                return visibleRows;
            }
        }

        private int RowCount
        {
            get { return _rows.Count; }
        }

        private void SetRowIndices(int startRow)
        {
            // Every row from startRow to the end is renumbered, so callers pass the first row
            // whose position changed.
            for (int i = startRow; i < _rows.Count; i++)
                _rows[i].InternalSetIndex(i);
        }
    }
}
