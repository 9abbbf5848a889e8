/*
 * Keeps a grid's cells in a growable two-dimensional matrix alongside the row and column
 * collections that give each index its position and size. Placing a cell writes the same cell
 * reference into every coordinate of its span. It grows the row and column counts when the span
 * reaches past them, links the cell to the spanned rows and columns, then recomputes locations and
 * repaints. Removing a cell clears any selection, focus and edit state on it, nulls every
 * coordinate it covers and detaches it. The On… notifications respond to size, visibility and
 * fill-weight changes by re-laying out rows or columns from the affected index and invalidating
 * the grid view. GetCellAtPoint maps a world point back to a body cell or one of the header cells.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System.Collections;

namespace Melmedex.UI.Toolkit
{
    public class GridViewCellCollection : IEnumerable<GridViewCell>
    {
        private GridView _gridView;
        /// <summary>
        /// Indexed [row, col]; a cell spanning several coordinates is stored at each of them, and
        /// an empty coordinate holds null.
        /// </summary>
        private DynamicMatrix<GridViewCell> _cells;
        private GridViewRowCollection _rows;
        private GridViewColumnCollection _columns;
        /// <summary>
        /// The single header cell at the crossing of the row-header column and the column-header
        /// row, returned by GetCellAtPoint when a point falls in both header bands.
        /// </summary>
        private GridViewTopLeftHeaderCell _topLeftHeaderCell;

        internal GridViewCellCollection(GridView gridView)
        {
            _gridView = gridView;
            _cells = new DynamicMatrix<GridViewCell>(10, 10);
            _rows = new GridViewRowCollection(gridView);
            _columns = new GridViewColumnCollection(gridView);

            _topLeftHeaderCell = new GridViewTopLeftHeaderCell();

            // These associations need Rows.HeaderColumn and Columns.HeaderRow, so the row and
            // column collections must already be created at this point.
            _topLeftHeaderCell.AssociatedColumns.Add(Rows.HeaderColumn);
            _topLeftHeaderCell.AssociatedRows.Add(Columns.HeaderRow);
            _topLeftHeaderCell.ParentGridView = gridView;
        }

        public GridViewCell this[int row, int col]
        {
            get
            {
                // Any coordinate inside a spanned cell returns that same cell, and an empty
                // coordinate returns null.
                return _cells[row, col];
            }
        }

        public void SetCell(int row, int col, GridViewCell cell)
        {
            // Places the cell at a single coordinate by delegating with a span of one row and one
            // column.
            SetCell(row, col, 1, 1, cell);
        }

        /// <summary>
        /// Example: SetCell(2, 3, 2, 2, cell) on a 3×3 grid gives 2+2=4 &gt; 3, so RowCount becomes
        /// 4, and 3+2=5 &gt; 3, so ColumnCount becomes 5; then lastRow=3 and lastCol=4, and the
        /// cell fills rows 2–3 by columns 3–4.
        /// </summary>
        public void SetCell(int row, int col, int rowSpan, int colSpan, GridViewCell cell)
        {
            // If this cell is already in another grid, removeit from the other grid.
            if (cell.ParentGridView != null && cell.ParentGridView != _gridView)
            {
                // Detaching the cell from its old grid first keeps it from being referenced by two
                // grids at once.
                cell.ParentGridView.Cells.RemoveCell(cell);
            }

            // If the grid isn't large enough to accommodate the cell, make it larger.
            if (row + rowSpan > this.RowCount)
            {
                // The counts must grow before the span is written, because _rows[r], _columns[c]
                // and _cells[r, c] are read for every index up to lastRow and lastCol below.
                this.RowCount = row + rowSpan;
            }

            if (col + colSpan > this.ColumnCount)
            {
                this.ColumnCount = col + colSpan;
            }

            int lastRow = row + rowSpan - 1;
            int lastCol = col + colSpan - 1;

            // If this cell is already in a grid, remove it from that grid
            if (cell.AssociatedColumns.Count != 0 || cell.AssociatedRows.Count != 0)
            {
                // Reaches here when the cell still has associations, for example when it is
                // already in this grid. Removing it clears its old coordinates and empties both
                // association lists, so the loops below don't add rows or columns twice.
                this.RemoveCell(cell);
            }

            // Add it in the new grid.
            for (int r = row; r <= lastRow; r++)
            {
                // Each spanned row is added to the cell once per outer iteration, while the inner
                // loop fills every column of that row.
                cell.AssociatedRows.Add(_rows[r]);
                for (int c = col; c <= lastCol; c++)
                {
                    // ClearCoordinate removes the whole previous occupant, including its
                    // coordinates outside this span, so an overlapped cell is evicted completely
                    // rather than left partly overwritten.
                    ClearCoordinate(r, c);
                    _cells[r, c] = cell;
                }
            }

            for (int c = col; c <= lastCol; c++)
            {
                cell.AssociatedColumns.Add(_columns[c]);
            }

            cell.ParentGridView = _gridView;

            // Layout is recomputed starting at the placed cell's first column and first row.
            this.Columns.SetColumnLocations(col);
            this.Rows.SetRowLocations(row);

            _gridView.Invalidate();
        }

        public void RemoveCell(GridViewCell cell)
        {
            // Selection, focus and edit state are cleared before the cell is detached, so the grid
            // view keeps no focused or edited reference to it.
            if (cell.Selected)
            {
                cell.Selected = false;
            }

            if (cell.Focused)
            {
                // Focus is cleared through the grid view's FocusedCell rather than on the cell
                // itself.
                _gridView.FocusedCell = null;
            }

            if (_gridView.CellBeingEdited == cell)
            {
                _gridView.CellBeingEdited.EndEdit();
            }

            int startRow = cell.StartRowIndex;
            int startCol = cell.StartColumnIndex;
            int endRow = cell.EndRowIndex;
            int endCol = cell.EndColumnIndex;

            // Nulls every coordinate from the start index to the end index in both directions, so
            // a 2×2 span clears four entries.
            for (int r = startRow; r <= endRow; r++)
            {
                for (int c = startCol; c <= endCol; c++)
                {
                    _cells[r, c] = null;
                }
            }

            cell.AssociatedColumns.Clear();
            cell.AssociatedRows.Clear();
            cell.ParentGridView = null;
        }

        public IEnumerator<GridViewCell> GetEnumerator()
        {
            // Wraps the matrix enumerator in one that skips empty (null) coordinates.
            return new Enumerator(new DynamicMatrix<GridViewCell>.Enumerator(_cells));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// MoveNext advances the wrapped matrix enumerator until it reaches a non-null entry, and
        /// returns false once the matrix is exhausted. CurrentRow and CurrentColumn give the matrix
        /// coordinate of the current cell.
        /// </summary>
        public struct Enumerator : IEnumerator<GridViewCell>
        {
            private DynamicMatrix<GridViewCell>.Enumerator _origEnumerator;

            public Enumerator( DynamicMatrix<GridViewCell>.Enumerator origEnumerator )
            {
                _origEnumerator = origEnumerator;
            }

            public GridViewCell Current
            {
                get { return _origEnumerator.Current; }
            }

            public int CurrentRow
            {
                get { return _origEnumerator.CurrentRow; }
            }

            public int CurrentColumn
            {
                get { return _origEnumerator.CurrentColumn; }
            }

            object IEnumerator.Current
            {
                get { return _origEnumerator.Current; }
            }

            public bool MoveNext()
            {
                while ( _origEnumerator.MoveNext() )
                {
                    if ( this.Current != null )
                    {
                        return true;
                    }
                }

                return false;
            }

            public void Reset()
            {
                _origEnumerator.Reset();
            }

            /// <summary>
            /// The body is empty; the wrapped enumerator is not disposed here.
            /// </summary>
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The count comes from the row collection, and the setter calls SetRowCount only when the
        /// value differs.
        /// </summary>
        internal int RowCount
        {
            get
            {
                return _rows.Count;
            }
            set
            {
                if (value != this.RowCount)
                {
                    SetRowCount(value);
                }
            }
        }

        /// <summary>
        /// The count comes from the column collection, and the setter calls SetColumnCount only
        /// when the value differs.
        /// </summary>
        internal int ColumnCount
        {
            get
            {
                return _columns.Count;
            }
            set
            {
                if (value != this.ColumnCount)
                {
                    SetColumnCount(value);
                }
            }
        }

        internal GridViewRowCollection Rows
        {
            get { return _rows; }
        }

        internal GridViewColumnCollection Columns
        {
            get { return _columns; }
        }

        internal GridViewTopLeftHeaderCell TopLeftHeaderCell
        {
            get { return this._topLeftHeaderCell; }
        }

        internal void OnRowHeightChange(GridViewRow row)
        {
            // Rows after the resized one move, so locations are recomputed from its index onward.
            int rowIndex = this._rows.IndexOf(row);
            this.Rows.SetRowLocations(rowIndex);
            InvalidateGridView(rowIndex, true, 0, false);
        }

        internal void OnColumnWidthChange(GridViewColumn col)
        {
            // Columns after the resized one move, so locations are recomputed from its index
            // onward.
            int colIndex = this._columns.IndexOf(col);
            this.Columns.SetColumnLocations(colIndex);
            InvalidateGridView(0, false, colIndex, true);
        }

        internal void OnHeaderRowHeightChange()
        {
            // A header-row height change shifts every body row, so layout restarts at 0 and
            // headers are included in the repaint.
            this.Rows.SetRowLocations(0);
            InvalidateGridView(0, true, 0, true);
        }

        internal void OnHeaderColumnWidthChange()
        {
            this.Columns.SetColumnLocations(0);
            InvalidateGridView(0, true, 0, true);
        }

        internal void OnRowVisibilityChanged(GridViewRow row)
        {
            int rowIndex = _gridView.Rows.IndexOf(row);
            this.Rows.SetRowLocations(rowIndex);
            InvalidateGridView(rowIndex, true, 0, false);
        }

        internal void OnColumnVisibiltyChanged(GridViewColumn col)
        {
            int colIndex = this._columns.IndexOf(col);
            this.Columns.SetColumnLocations(colIndex);
            InvalidateGridView(0, false, colIndex, true);
        }

        internal void OnHeaderRowVisibilityChanged()
        {
            Rows.SetRowLocations(0);
            InvalidateGridView(0, true, 0, true);
        }

        internal void OnHeaderColumnVisibiltyChanged()
        {
            Columns.SetColumnLocations(0);
            InvalidateGridView(0, true, 0, true);
        }

        internal void OnVisibleAreaSizeChanged()
        {
            // Fill columns and fill rows share the visible area, so their sizes are recomputed
            // whenever the area changes, and skipped when there are none.
            if (this.Columns.FillColumns.Count != 0)
            {
                this.Columns.SetFillColumnWidths();
            }

            if (this.Rows.FillRows.Count != 0)
            {
                this.Rows.SetFillRowHeights();
            }

            InvalidateGridView(0, true, 0, true);
        }

        internal void OnRowFillWeightChanged()
        {
            // Row locations are recomputed from 0 only when at least one fill row exists; the
            // repaint happens in either case.
            if (this.Rows.FillRows.Count != 0)
            {
                this.Rows.SetRowLocations(0);
            }

            InvalidateGridView(0, true, 0, true);
        }

        internal void OnColumnFillWeightChanged()
        {
            // Column locations are recomputed from 0 only when at least one fill column exists;
            // the repaint happens in either case.
            if (this.Columns.FillColumns.Count != 0)
            {
                this.Columns.SetColumnLocations(0);
            }

            InvalidateGridView(0, true, 0, true);
        }

        /// <summary>
        /// Header cells are resolved from an index of -1 plus a coordinate inside the header band.
        /// Example: with the header row at Y 0 and height 20, a point at Y 15 with colIndex 2 and
        /// no body row returns _columns[2].HeaderCell. A point outside every header band with
        /// either index below 0 returns null, and a body coordinate with no cell also returns null.
        /// </summary>
        internal GridViewCell GetCellAtPoint(PointF point)
        {
            int rowIndex = this.Rows.GetIndexOfRowAtPoint(point);
            int colIndex = this.Columns.GetIndexOfColumnAtPoint(point);

            if (rowIndex == -1 && colIndex > -1
                && _gridView.ColumnHeadersVisible
                && point.Y <= _columns.HeaderRow.YCoordinate + _columns.HeaderRow.Height)
            {
                return _columns[colIndex].HeaderCell;
            }

            if (colIndex == -1 && rowIndex > -1
                && _gridView.RowHeadersVisible
                && point.X <= _rows.HeaderColumn.XCoordinate + _rows.HeaderColumn.Width )
            {
                return _rows[rowIndex].HeaderCell;
            }

            // Both indices are -1 and the point lies inside both header bands, so it is in the
            // top-left corner.
            if (colIndex == -1 && rowIndex == -1
                && _gridView.ColumnHeadersVisible
                && _gridView.RowHeadersVisible
                && point.Y <= _columns.HeaderRow.YCoordinate + _columns.HeaderRow.Height
                && point.X <= _rows.HeaderColumn.XCoordinate + _rows.HeaderColumn.Width)
            {
                return _topLeftHeaderCell;                
            }
            
            if ( rowIndex < 0 || colIndex < 0 )
            {
                return null;
            }


            return _cells[rowIndex, colIndex];
        }

        internal void SetHeaderLocations()
        {
            // The header-row and header-column are actually outside of the gridview.
            // That is, they are positioned at constant screen coordinates.
            // Therefore, we can't use the GridView matrix to determine the location of the
            // header-row and header-column.
            // We have to determine what the Matrix would be without any scaling, and we do that
            // by setting its scale (not its offset) to 1.0.

            PointF offset = new PointF(_gridView.Matrix.OffsetX, _gridView.Matrix.OffsetY);

            float[] elements = _gridView.Matrix.Elements;
            // Keeps the first four matrix elements and sets the translation to zero, so only the
            // offset point itself is converted to world space.
            Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], 0, 0);

            WorldConverter converter = new WorldConverter(_gridView, matrix);

            PointF origin = converter.TransformToWorldPoint(offset);

            // Negating the converted origin places the header column and header row at fixed
            // screen positions whatever the scroll offset.
            _rows.HeaderColumn.XCoordinate = -origin.X;
            _columns.HeaderRow.YCoordinate = -origin.Y;

            // Frozen rows and columns are repositioned after the header coordinates are set.
            this.Rows.SetFrozenRowLocations();
            this.Columns.SetFrozenColumnLocations();
        }

        internal void GetVisibleCells(out int startRow, out int endRow, out int startColumn, out int endColumn)
        {
            RectangleF worldBounds = (RectangleF)_gridView.WorldConverter.TransformToWorldRect(_gridView.Bounds);

            // The top-left probe is shifted past the header column width and header row height, so
            // the first indices are the first body row and column not covered by the headers.
            PointF topLeft = new PointF(worldBounds.Left + this.Rows.HeaderColumn.Width, worldBounds.Top + this.Columns.HeaderRow.Height);
            PointF bottomRight = new PointF(worldBounds.Right, worldBounds.Bottom);

            startRow = this.Rows.GetIndexOfRowAtPoint(topLeft);
            endRow = this.Rows.GetIndexOfRowAtPoint(bottomRight);
            startColumn = this.Columns.GetIndexOfColumnAtPoint(topLeft);
            endColumn = this.Columns.GetIndexOfColumnAtPoint(bottomRight);

            // Writes the computed ranges to the console on every call.
            Console.WriteLine("Rows {0} to {1}", startRow, endRow);
            Console.WriteLine("Column {0} to {1}", startColumn, endColumn);
        }

        #region privates

         /// <summary>
         /// Growing adds each new row to the collection and to the matrix in step, then recomputes
         /// locations from the first new index. For example, 3 → 5 adds two rows and calls
         /// SetRowLocations(3). Shrinking calls Rows.RemoveAt on the last index repeatedly, so 5 →
         /// 3 removes index 4 and then index 3.
         /// </summary>
         private void SetRowCount(int newRowCount)
        {
            int numRows = _rows.Count;

            if (newRowCount == numRows)
            {
                return;
            }

            int rowsToAdd = newRowCount - numRows;

            if (rowsToAdd > 0)
            {
                // Increase the number of rows
                for (int i = 0; i < rowsToAdd; i++)
                {
                    GridViewRow newRow = new GridViewRow(_gridView);                    
                    this.Rows.Add ( newRow );
                    this.AddRow();
                }

                this.Rows.SetRowLocations(numRows);
            }
            else
            {
                for (int i = -rowsToAdd; i > 0; i--)
                {
                    int lastRow = _rows.Count - 1;
                    this.Rows.RemoveAt(lastRow);
                }
            }
        }

        /// <summary>
        /// Mirrors SetRowCount for columns. Growing adds to the collection and matrix together and
        /// recomputes locations from the first new column; shrinking removes the last column
        /// repeatedly.
        /// </summary>
        private void SetColumnCount(int newColummnCount)
        {
            int numColumns = _columns.Count;

            if (newColummnCount == numColumns)
            {
                return;
            }

            int colsToAdd = newColummnCount - numColumns;

            if (colsToAdd > 0)
            {
                // Increase the number of columns
                for (int i = 0; i < colsToAdd; i++)
                {
                    GridViewColumn newColumn = new GridViewColumn(_gridView);
                    this.Columns.Add(newColumn);
                    this.AddColumn();
                }

                this.Columns.SetColumnLocations(numColumns);
            }
            else
            {
                for (int i = -colsToAdd; i > 0; i--)
                {
                    int lastCol = _columns.Count - 1;
                    this.Columns.RemoveAt(lastCol);
                }
            }
        }

        /// <summary>
        /// These wrappers change only the matrix shape; callers keep the row and column collections
        /// matched to it.
        /// </summary>
        internal void AddRow()
        {
            _cells.AddRow();
        }
        
        internal void AddColumn()
        {
            _cells.AddColumn();
        }

        internal void InsertRowAt(int rowIndex)
        {
            _cells.InsertRow(rowIndex);
        }
        
        internal void InsertColumnAt(int colIndex)
        {
            _cells.InsertColumn(colIndex);
        }
        
        /// <summary>
        /// Cells are removed before the matrix row is deleted, so a cell spanning into this row is
        /// detached from every coordinate it covers, including those in rows that remain.
        /// </summary>
        internal void RemoveRowAt(int rowIndex)
        {
            // We need to remove all cells in that row
            int numCols = this.Columns.Count;
            for (int col = 0; col < numCols; col++)
            {
                this.ClearCoordinate(rowIndex, col);
            }

            _cells.RemoveRowAt(rowIndex);
        }
        
        /// <summary>
        /// Cells are removed before the matrix column is deleted, so a cell spanning into this
        /// column is detached from every coordinate it covers, including those in columns that
        /// remain.
        /// </summary>
        internal void RemoveColumnAt(int colIndex)
        {
            // We need to remove all cells in that column
            int numRows = this.Rows.Count;
            for (int row = 0; row < numRows; row++)
            {
                this.ClearCoordinate(row, colIndex);
            }

            _cells.RemoveColumnAt(colIndex);
        }

        /// <summary>
        /// Does nothing for an empty coordinate; otherwise the whole cell is removed, not just this
        /// coordinate.
        /// </summary>
        private void ClearCoordinate(int rowIndex, int colIndex)
        {
            GridViewCell cell = _cells[rowIndex, colIndex];

            if (cell == null)
            {
                return;
            }

            this.RemoveCell(cell);
        }

        private void InvalidateGridView(int startingRowIndex, bool includeRowHeaders, int startingColumnIndex, bool includeColumnHeaders)
        {
            // The range runs to the last row and column, which is -1 when the collection is empty.
            InvalidateGridView(startingRowIndex, _rows.Count-1, includeRowHeaders, startingColumnIndex, _columns.Count-1, includeColumnHeaders);
        }

        /// <summary>
        /// The range and header flags don't narrow the repaint: the grid view, when present, is
        /// invalidated as a whole.
        /// </summary>
        private void InvalidateGridView(int startingRowIndex, int endingRowIndex, bool includeRowHeaders, int startingColumnIndex, int endingColumnIndex, bool includeColumnHeaders)
        {
            if (_gridView != null)
            {
                _gridView.Invalidate();
            }
        }

        #endregion    
    }                          
} 
