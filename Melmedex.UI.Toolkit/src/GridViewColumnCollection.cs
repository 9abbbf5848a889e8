/*
 * Maintains a grid's ordered column list, keeps each column's Index equal to its list position,
 * and lays columns out along the X axis. Every add, insert and remove changes the grid's cell
 * storage first, then the column list, then renumbers indices, then recomputes X coordinates from
 * the affected column onward, and finally invalidates the grid. Layout in SetColumnLocations first
 * redistributes fill-mode widths, then places frozen columns in their own pass, then places the
 * remaining visible columns one after another and updates the grid width. Hit testing
 * binary-searches the visible columns by X.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the collection of columns in a <see cref="GridView"/>.
    /// </summary>
    public class GridViewColumnCollection : IEnumerable<GridViewColumn>
    {
        /// <summary>
        /// Owning grid; cell storage, rows, visible size, grid size and invalidation are all
        /// reached through it.
        /// </summary>
        private GridView _gridView;
        /// <summary>
        /// List position and column Index are kept equal by calling SetColumnIndices after every
        /// structural change.
        /// </summary>
        private List<GridViewColumn> _columns;
        /// <summary>
        /// The single header row for the grid, created here and handed to each column through
        /// SetHeaderRow.
        /// </summary>
        private GridViewHeaderRow _headerRow;
        /// <summary>
        /// Entries are removed here when their column is removed; while the list is non-empty,
        /// SetColumnLocations recomputes fill widths before placing any column.
        /// </summary>
        private List<GridViewColumn> _fillColumns;
        /// <summary>
        /// Index of the last frozen column; -1 means no columns are frozen, which is the starting
        /// state.
        /// </summary>
        private int _freezeTillIndex;
        
        internal GridViewColumnCollection(GridView gridView)
        {
            _gridView = gridView;
            _columns = new List<GridViewColumn>();
            _headerRow = new GridViewHeaderRow(gridView);
            _fillColumns = new List<GridViewColumn>();
            _freezeTillIndex = -1;
        }
        
        /// <summary>
        /// Gets the number of columns in the collection.
        /// </summary>
        public int Count
        {
            get { return _columns.Count; }
        }
        
        /// <summary>
        /// Return the index of a specified column.
        /// </summary>
        public int IndexOf(GridViewColumn column)
        {
            return _columns.IndexOf(column);
        }
        
        /// <summary>
        /// Adds a column with default settings to the end of this collection.
        /// </summary>
        /// <returns>The new column.</returns>
        public GridViewColumn Add()
        {
            // Cell storage gets its new column before the column object exists, so the cell grid
            // and _columns grow in step.
            _gridView.Cells.AddColumn();
            GridViewColumn column = new GridViewColumn(_gridView);
            _columns.Add(column);
            // Only the appended column needs its index set; no earlier position changes.
            SetColumnIndices(_columns.Count - 1);
            column.SetHeaderRow(_headerRow);
            // Columns before the new one keep their X; only the new last column and the grid width
            // are recomputed.
            SetColumnLocations(_columns.Count - 1);
            _gridView.Invalidate();
            return column;
        }

        /// <summary>
        /// Adds a column with the specified settings to the end of this collection.
        /// </summary>
        /// <param name="autoSizeMode">The auto size mode of the new column.</param>
        /// <returns>The new column.</returns>
        public GridViewColumn Add(GridViewAutoSizeMode autoSizeMode)
        {
            // The mode is applied after the column is already placed with default settings.
            GridViewColumn column = Add();
            column.AutoSizeMode = autoSizeMode;
            return column;
        }

        /// <summary>
        /// Inserts a column with default settings at the specified index in this collection.
        /// </summary>
        /// <param name="index">The index at which to insert the column.</param>
        /// <returns>The new column.</returns>
        public GridViewColumn InsertAt(int index)
        {
            // before inserting a column at an index, all merged cells whose left edge lies
            // to the left of the index, but whose right edge extends past the index should
            // be removed
            int rows = _gridView.RowCount;
            // A span that starts exactly at index is kept; a null cell at that position is
            // skipped.
            for (int iRow = 0; iRow < rows; iRow++)
            {
                GridViewCell cell = _gridView.Cells[iRow, index];
                if (cell != null && cell.ColumnSpan != 1 && cell.StartColumnIndex != index)
                {
                    _gridView.Cells.RemoveCell(cell);
                }
            }
            
            // Cells shift first so the cell grid already has the gap when the column object is
            // inserted at the same index.
            _gridView.Cells.InsertColumnAt(index);
            GridViewColumn column = new GridViewColumn(_gridView);
            _columns.Insert(index, column);
            // Every column from index onward is renumbered; inserting at 2 into five columns gives
            // the old columns 2..4 the indices 3..5.
            SetColumnIndices(index);
            column.SetHeaderRow(_headerRow);
            SetColumnLocations(index);
            _gridView.Invalidate();
            return column;
        }
        
        /// <summary>
        /// Removes a specific column from this collection.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index <= FreezeTillIndex)
            { 
                FreezeTillIndex--;
            }
            
            // The cell column is removed before the column object, matching the order used by
            // insertion.
            _gridView.Cells.RemoveColumnAt(index);
            // Removal from the fill list must happen before _columns.RemoveAt, while index still
            // refers to the removed column; removing a non-fill column leaves the list unchanged.
            _fillColumns.Remove(_columns[index]);
            _columns.RemoveAt(index);
            // Columns that slid left into index and beyond get new indices and new X coordinates.
            SetColumnIndices(index);
            SetColumnLocations(index);
            _gridView.Invalidate();
        }
        
        /// <summary>
        /// Removes all columns from this collection.
        /// </summary>
        public void Clear()
        {
            // Columns are removed front-first through RemoveAt, so each step also updates the
            // freeze range and fill list; the loop is bracketed by the grid's BeginUpdate and
            // EndUpdate.
            _gridView.BeginUpdate();
            while (_columns.Count != 0)
            {
                RemoveAt(0);
            }
            _gridView.Invalidate();
            _gridView.EndUpdate();
        }

        /// <summary>
        /// Gets a column according to its index.
        /// </summary>
        /// <param name="index">The index of the column to get.</param>
        /// <returns>The column at the specified index.</returns>
        public GridViewColumn this[int index]
        {
            get { return _columns[index]; }
        }
        
        /// <summary>
        /// Gets an enumerator used to iterate through this collection.
        /// </summary>
        public IEnumerator<GridViewColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal bool ColumnHeadersVisible
        {
            get { return _headerRow.Visible; }
            set
            {
                // The header row is written only when the value actually changes.
                if (value != ColumnHeadersVisible)
                {
                    _headerRow.Visible = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the height of a row header.
        /// </summary>
        public float HeaderRowHeight
        {
            // Height lives on the header row; this property only forwards to it.
            get { return HeaderRow.Height; }
            set { HeaderRow.Height = value; }
        }
        
        internal GridViewHeaderRow HeaderRow
        {
            get { return _headerRow; }
        }
        
        internal List<GridViewColumn> FillColumns
        {
            get { return _fillColumns; }
        }
        
        internal int FreezeTillIndex
        {
            get { return _freezeTillIndex; }
            // An unchanged value does no work; a changed one relays out from value + 1 (every
            // column when the new value is -1), updates scrolling padding and repaints.
            set
            {
                if (value != FreezeTillIndex)
                {
                    _freezeTillIndex = value;
                    SetColumnLocations(value + 1);
                    _gridView.UpdateAutoScrollingPadding();
                    _gridView.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Attaches an already built column without touching cell storage, X coordinates or
        /// invalidation; the caller has to handle those.
        /// </summary>
        internal void Add(GridViewColumn column)
        {
            _columns.Add(column);
            SetColumnIndices(_columns.Count - 1);
            column.SetHeaderRow(_headerRow);
        }
        
        /// <summary>
        /// Sets the X-coordinates of the columns.  <paramref name="startColumn"/> specifies the index of
        /// the first column for which the coordinates need to be set.  Columns with indices less than this
        /// index will not be have their coordinates set.
        /// </summary>
        internal void SetColumnLocations(int startColumn)
        {
            // An empty collection has nothing to place, and the grid size is left as it is.
            if (ColumnCount == 0)
            {
                return;
            }
            
            // While the grid reports IsLayoutSuspended_MarkDirty, no coordinates or grid size
            // change in this call.
            if (_gridView.IsLayoutSuspended_MarkDirty)
            {
                return;
            }
            
            // Fill widths change first, so if the first visible fill column lies left of
            // startColumn the layout restarts there: startColumn 5 with the first fill column at 2
            // lays out from 2.
            if (_fillColumns.Count != 0)
            {
                int newStartColumn = SetFillColumnWidths();
                if (newStartColumn != -1 && newStartColumn < startColumn)
                {
                    startColumn = newStartColumn;
                }
            }
            
            float xCoord = 0;
            
            // Frozen columns are placed by their own pass, and the normal pass then begins right
            // after the frozen range.
            if (startColumn <= _freezeTillIndex)
            {
                SetFrozenColumnLocations();
                startColumn = _freezeTillIndex + 1;
            }
            
            // Starting X is the row header width when it is visible, otherwise 0; this value
            // stands when there is no visible column before startColumn.
            if (_gridView.Rows.HeaderColumn.Visible)
            {
                xCoord = _gridView.Rows.HeaderColumn.Width;
            }
            if (startColumn > 0)
            {
                // Otherwise X continues from the right edge of the nearest visible column to the
                // left.
                GridViewColumn previousVisColumn = GetPreviousVisibleColumn(startColumn);
                if (previousVisColumn != null)
                {
                    if (!previousVisColumn.Frozen)
                    {
                        xCoord = previousVisColumn.XCoordinate + previousVisColumn.Width;
                    }
                    else
                    {
                        // For a frozen predecessor, X is rebuilt by summing widths of visible
                        // columns 0..its index onto the header width: header 40 and visible frozen
                        // widths 100 and 80 give 220.
                        int end = previousVisColumn.Index;
                        for (int i = 0; i <= end; i++)
                        {
                            if (_gridView.Columns[i].Visible)
                            {
                                xCoord += _gridView.Columns[i].Width;
                            }
                        }
                    }
                }
            }
            // Hidden columns take no space and keep their previous XCoordinate.
            for (int i = startColumn; i < _columns.Count; i++)
            {
                GridViewColumn col = _columns[i];
                if (col.Visible)
                {
                    col.XCoordinate = xCoord;
                    xCoord += col.Width;
                }
            }
            // The grid width is the right edge of the last visible column plus 2;
            // SetFillColumnWidths subtracts the same 2 from the visible width, so fill columns end
            // exactly at the visible edge.
            xCoord += 2;
            // GridSize is replaced only when the width differs, and its height is carried over.
            if (xCoord != _gridView.GridSize.Width)
            {
                _gridView.GridSize = new SizeF(xCoord, _gridView.GridSize.Height);
            }
        }
        
        internal void SetFrozenColumnLocations()
        {
            // Frozen placement starts at the row header column's own XCoordinate rather than at 0,
            // adding its width only when row headers are visible.
            float xCoordinate = _gridView.Rows.HeaderColumn.XCoordinate;
            if (_gridView.RowHeadersVisible)
            {
                xCoordinate += _gridView.Rows.HeaderColumn.Width;
            }
            // Visible frozen columns are placed one after another, like the visible-only loop in
            // SetColumnLocations.
            for (int i = 0; i <= _freezeTillIndex; i++)
            {
                GridViewColumn col = _columns[i];
                if (!col.Visible)
                {
                    continue;
                }
                col.XCoordinate = xCoordinate;
                xCoordinate += col.Width;
            }
        }
        
        internal GridViewColumn GetColumnAtPoint(PointF point)
        {
            // The -1 of the index lookup becomes null here.
            int index = GetIndexOfColumnAtPoint(point);
            if (index < 0)
            {
                return null;
            }
            return _columns[index];
        }
        
        /// <summary>
        /// Binary search over the visible columns, relying on their XCoordinate increasing with
        /// list order; the result is the column's Index in the full list, not its position among
        /// visible columns.
        /// </summary>
        internal int GetIndexOfColumnAtPoint(PointF point)
        {
            List<GridViewColumn> visibleColumns = VisibleColumns;
            int count = visibleColumns.Count;
            if (count == 0)
            {
                return -1;
            }
            
            int startIndex = 0;
            int endIndex = count - 1;
            
            // A point over a visible row header belongs to no column.
            if (_gridView.RowHeadersVisible && 
                point.X < _gridView.Rows.HeaderColumn.XCoordinate + _gridView.Rows.HeaderColumn.Width)
            {
                return -1;
            }
            
            // With frozen columns, a point at or left of the last visible frozen column's right
            // edge is searched only among the frozen ones, any other point only among the rest. If
            // every frozen column is hidden, neither branch applies and all visible columns are
            // searched.
            if (FreezeTillIndex != -1)
            {
                GridViewColumn lastVisFrozenColumn = GetLastVisibleFrozenColumn();
                int lastVisFrozenPosition = visibleColumns.IndexOf(lastVisFrozenColumn);
                if (lastVisFrozenColumn != null && point.X <= lastVisFrozenColumn.XCoordinate + lastVisFrozenColumn.Width)
                {
                    endIndex = lastVisFrozenPosition;
                }
                else if (lastVisFrozenColumn != null)
                {
                    startIndex = lastVisFrozenPosition + 1;
                }
            }
            
            while (startIndex <= endIndex)
            {
                // Both edges count as inside, so a point exactly on the border of two adjacent
                // columns matches whichever one the search probes first. With columns at 0..100,
                // 100..180 and 180..300, X 150 matches the middle probe at once.
                int midIndex = (startIndex + endIndex) / 2;
                GridViewColumn midColumn = visibleColumns[midIndex];
                float midColumnXCoordinate = midColumn.XCoordinate;
                float midColumnRightSideXCoordinate = midColumnXCoordinate + midColumn.Width;
                if (point.X > midColumnRightSideXCoordinate)
                {
                    startIndex = midIndex + 1;
                }
                else if (point.X < midColumnXCoordinate)
                {
                    endIndex = midIndex - 1;
                }
                else
                {
                    return midColumn.Index;
                }
            }
            
            // No hit, for example a point to the right of the last visible column.
            return -1;
        }
        
        internal GridViewColumn GetPreviousVisibleColumn(GridViewColumn column)
        {
            return GetPreviousVisibleColumn(column.Index);
        }
        
        internal GridViewColumn GetPreviousVisibleColumn(int columnIndex)
        {
            // Scans leftward from the column before columnIndex; columnIndex 0 or all earlier
            // columns hidden gives null.
            for (int i = columnIndex - 1; i >= 0; i--)
            {
                GridViewColumn col = _gridView.Columns[i];
                if (col.Visible)
                {
                    return col;
                }
            }
            return null;
        }
        
        internal GridViewColumn GetNextVisibleColumn(GridViewColumn column)
        {
            return GetNextVisibleColumn(column.Index);
        }
        
        internal GridViewColumn GetNextVisibleColumn(int columnIndex)
        {
            int count = ColumnCount;
            // Scans rightward from the column after columnIndex; null when nothing visible
            // follows.
            for (int i = columnIndex + 1; i < count; i++)
            {
                GridViewColumn col = _gridView.Columns[i];
                if (col.Visible)
                {
                    return col;
                }
            }
            return null;
        }
        
        internal GridViewColumn GetClosestVisibleColumn(GridViewColumn col)
        {
            return GetClosestVisibleColumn(col.Index);
        }
        
        /// <summary>
        /// The column at colIndex itself is never returned, only its nearest visible neighbour.
        /// </summary>
        internal GridViewColumn GetClosestVisibleColumn(int colIndex)
        {
            GridViewColumn prevColumn = GetPreviousVisibleColumn(colIndex);
            GridViewColumn nextColumn = GetNextVisibleColumn(colIndex);
            if (prevColumn != null && nextColumn == null)
            {
                return prevColumn;
            }
            if (nextColumn != null && prevColumn == null)
            {
                return nextColumn;
            }
            if (nextColumn == null && prevColumn == null)
            {
                return null;
            }

            // Both neighbours exist here; ties go to the previous one: for colIndex 5, neighbours
            // at 3 and 7 give 3, neighbours at 3 and 6 give 6.
            int distToPrevColumn = colIndex - prevColumn.Index;
            if ((nextColumn.Index - colIndex) < distToPrevColumn)
            {
                return nextColumn;
            }
            return prevColumn;
        }
        
        internal GridViewColumn GetFirstVisibleFrozenColumn()
        {
            // Returns column 0 when it is visible, otherwise the first visible column after it.
            if (FreezeTillIndex == -1)
            {
                return null;
            }
            GridViewColumn column = _columns[0];
            if (column.Visible)
            {
                return column;
            }
            column = GetNextVisibleColumn(column);
            if (column != null && column.Visible)
            {
                return column;
            }
            return null;
        }
        
        internal GridViewColumn GetLastVisibleFrozenColumn()
        {
            // Returns the column at FreezeTillIndex if visible, otherwise the nearest visible
            // column to its left, or null when none is visible.
            if (FreezeTillIndex == -1)
            {
                return null;
            }
            GridViewColumn column = _columns[FreezeTillIndex];
            if (column.Visible)
            {
                return column;
            }
            return GetPreviousVisibleColumn(column);
        }
        
        // returns the index of the first fill column whose width has been modified
        internal int SetFillColumnWidths()
        {
            // get all the fill columns
            int fillColumnCount = _fillColumns.Count;
            // Returns -1 when no fill columns are registered or none of them is visible, and then
            // no width changes.
            if (fillColumnCount == 0)
            {
                return -1;
            }
            
            // The 2 matches the 2 that SetColumnLocations adds to the grid width; the row header
            // width is also taken off when row headers are visible.
            float gridViewWidth = _gridView.VisibleSize.Width - 2;
            if (_gridView.Rows.RowHeadersVisible)
            {
                gridViewWidth -= _gridView.Rows.HeaderColumn.Width;
            }
            
            List<GridViewColumn> visibleFillColumns = new List<GridViewColumn>(fillColumnCount);
            
            float usedWidth = 0;
            float totalFillWeight = 0;
            
            // Hidden columns are ignored; visible non-fill columns count as fixed used width,
            // visible fill columns supply the weights.
            foreach (GridViewColumn column in _columns)
            {
                if (!column.Visible)
                {
                    continue;
                }
                if (column.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    visibleFillColumns.Add(column);
                    totalFillWeight += column.FillWeight;
                }
                else
                {
                    usedWidth += column.Width;
                }
            }

            fillColumnCount = visibleFillColumns.Count;
            if (fillColumnCount == 0)
            {
                return -1;
            }

            // The space left for fill columns, for example 800 visible, 2 reserved and 298 fixed
            // leaves 500.
            float initialFillWidthAvailable = gridViewWidth - usedWidth;
            float fillWidthAvailable = initialFillWidthAvailable;
            
            // assign widths to all the columns except the last one
            for (int i = 0; i < fillColumnCount - 1; i++)
            {
                GridViewColumn column = visibleFillColumns[i];
                // Each share is taken from the initial available width by weight, then clamped to
                // the column's minimum and maximum; with 500 available and weights 1, 1 and 2, the
                // first two get 125 each.
                float width = initialFillWidthAvailable * (column.FillWeight / totalFillWeight);
                
                if (width < column.MinimumWidth)
                {
                    width = column.MinimumWidth;
                }
                if (width > column.MaximumWidth)
                {
                    width = column.MaximumWidth;
                }

                // The clamped width, not the raw share, is taken off, so clamping moves the
                // difference onto the last fill column.
                fillWidthAvailable -= width;
                
                column.SetWidth(width, true);
            }
            
            // assign remaining width to the last column
            GridViewColumn lastColumn = visibleFillColumns[fillColumnCount - 1];
            // The last fill column takes whatever is left, so the widths add up to the available
            // space unless its own clamp applies: with the first column forced to a minimum of
            // 200, the second gets 125 and the last gets 175 instead of 250.
            float lastColWidth = fillWidthAvailable;
            if (lastColWidth < lastColumn.MinimumWidth)
            {
                lastColWidth = lastColumn.MinimumWidth;
            }
            if (lastColWidth > lastColumn.MaximumWidth)
            {
                lastColWidth = lastColumn.MaximumWidth;
            }
            // Unlike the others, this width is truncated to a whole number before being set.
            lastColumn.SetWidth((int)lastColWidth, true);
            
            // return the index of the first fill column
            return visibleFillColumns[0].Index;
        }
        
        /// <summary>
        /// Builds a new list on every access; GetIndexOfColumnAtPoint reads it once per call.
        /// </summary>
        private List<GridViewColumn> VisibleColumns
        {
            get
            {
                List<GridViewColumn> visibles = new List<GridViewColumn>(_columns.Count);
                foreach (GridViewColumn col in _columns)
                {
                    if (col.Visible)
                    {
                        visibles.Add(col);
                    }
                }
                return visibles;
            }
        }
        
        private int ColumnCount
        {
            get { return _columns.Count; }
        }
        
        private void SetColumnIndices(int startColumn)
        {
            // Makes Index equal the list position for every column from startColumn to the end.
            for (int i = startColumn; i < _columns.Count; i++)
            {
                _columns[i].InternalSetIndex(i);
            }
        }
    }
}
