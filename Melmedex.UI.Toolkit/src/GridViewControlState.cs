/*
 * Base painter shared by the grid's input states: it repaints only the cells, headers and
 * selection that fall inside the invalidated area. OnPaint converts the paint bounds to world
 * coordinates, asks DetermineRowsAndColumnsToDraw for the scrolled row and column range, and then
 * paints layers in a fixed order. Frozen cells, headers, the top-left header cell and finally the
 * selection are drawn over the scrolled cells beneath them. Derived states override the mouse, key
 * and drag handlers and reach the grid through the shared _gridView field; a state that adds
 * decoration calls this OnPaint first.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit {
    internal abstract class GridViewControlState : ControlState {

        /// <summary>
        /// Grid whose rows, columns, cells and engines every derived state reads, and whose
        /// CurrentControlState they replace to move from one state to another.
        /// </summary>
        protected GridView _gridView;
    
        internal GridViewControlState(GridView gridView) {
            _gridView = gridView;
        }

        #region Painting
        
        internal override void OnPaint(PaintEventArgs args) {

            //if no rows or columns, bail
            if (_gridView.RowCount==0 && _gridView.ColumnCount==0) {
                return;
            }

            //Calculate the bounds we need to draw
            RectangleF worldBounds = (RectangleF)_gridView.WorldConverter.TransformToWorldRect(args.Bounds);

            //convert the world bounds to start/end rows/columns
            int startRow, startNonFrozenRow, endRow;
            int startCol, startNonFrozenCol, endCol;
            // The non-frozen start indices begin just past the frozen area, so the loop below does
            // not paint scrolled cells under frozen ones. Frozen rows and columns are painted
            // separately from index 0 up to FreezeTillIndex, whatever the scroll position.
            DetermineRowsAndColumnsToDraw(worldBounds,out startRow, out startNonFrozenRow, out endRow,out startCol, out startNonFrozenCol, out endCol);

            #region draw non frozen cells

            // Ranges are inclusive. endRow and endCol are the last indices touching the paint
            // area, or the last index in the grid when the bottom or right edge lies beyond it.
            for (int row = startNonFrozenRow; row <= endRow; row++) {
                // A row is skipped if it is collapsed, hidden or under 2 units tall; the same
                // 2-unit threshold hides columns and headers in the helpers below.
                GridViewRow curRow = _gridView.Rows[row];

                //if not visisble, skip
                if (!curRow.IsVisibleAndExpanded || curRow.Height < 2) {
                    continue;
                }

                for (int col = startNonFrozenCol; col <= endCol; col++) {
                    GridViewColumn curCol = _gridView.Columns[col];

                    //if not visible, skip
                    if (!curCol.Visible || curCol.Width < 2) {
                        continue;
                    }

                    //get the current cell
                    GridViewCell cell = _gridView.Cells[row,col];

                    //if cell was null, then draw empty cell
                    if (cell != null) {
                        cell.ProcessOnPaint(args.Graphics);
                    }
                    else {
                        DrawDefaultBackground(args.Graphics, row, col);
                    }
                }
            }

            #endregion

            //draw the frozen columns
            DrawFrozenColumns(args.Graphics, startNonFrozenRow, endRow);

            //draw the frozen rows
            DrawFrozenRows(args.Graphics, startNonFrozenCol, endCol);

            // This third pass paints the corner where frozen rows meet frozen columns, after the
            // frozen-row strip, so it sits on top of both strips. Example: with FreezeTillIndex 1
            // for both rows and columns, cells (0,0) through (1,1) are drawn here.
            DrawFrozenColumns(args.Graphics, 0, _gridView.Rows.FreezeTillIndex);

            //draw the column headers
            if (_gridView.ColumnHeadersVisible) {
                // Non-frozen headers go first and frozen ones after, so frozen header cells cover
                // scrolled headers that pass under them. The trailing flag makes DrawColumnHeaders
                // skip columns whose Frozen value differs from it.
                DrawColumnHeaders(args.Graphics, startNonFrozenCol, endCol,false);
                DrawColumnHeaders(args.Graphics, 0, _gridView.Columns.FreezeTillIndex,true);
            }

            //draw the row headers
            if (_gridView.RowHeadersVisible) {
                DrawRowHeaders(args.Graphics, startNonFrozenRow, endRow,false);
                DrawRowHeaders(args.Graphics, 0, _gridView.Rows.FreezeTillIndex,true);
            }

            if (_gridView.ColumnHeadersVisible && _gridView.RowHeadersVisible) {
                // The corner header is painted after both header strips and only when both show,
                // so it covers the spot where they cross.
                _gridView.Cells.TopLeftHeaderCell.ProcessOnPaint(args.Graphics);
            }

            //draw the selection box
            _gridView.SelectionRenderer.DrawSelection(_gridView,args.Graphics, worldBounds);
        }

        #endregion

        #region Helper Functions for drawing window/row based off given bounds

        /// <summary>
        /// Turns world-space paint bounds into inclusive row and column index ranges. The bounds
        /// are moved down past the column header row and right past the row header column, then to
        /// one past the last visible frozen row and column. That way the non-frozen start indices
        /// name the first scrolled row and column actually showing. Example: a header row at Y 0
        /// with height 20 and bounds.Y 5 gives heightRemoved 15, so Y becomes 20. A negative index
        /// from a lookup falls back to 0 for starts and to the last row or column for ends.
        /// </summary>
        private void DetermineRowsAndColumnsToDraw(RectangleF bounds, out int startRow, out int startNonFrozenRow, out int endRow,out int startCol, out int startNonFrozenCol, out int endCol) {

            if (_gridView.ColumnHeadersVisible) {
                GridViewRow columnHeaderRow = _gridView.Columns.HeaderRow;
                float columnHeaderBoundary = columnHeaderRow.YCoordinate + columnHeaderRow.Height;
                if (bounds.Y < columnHeaderBoundary) {
                    float heightRemoved = columnHeaderBoundary - bounds.Y;
                    bounds.Y += heightRemoved;
                }
            }

            if (_gridView.RowHeadersVisible) {
                GridViewColumn rowHeaderColumn = _gridView.Rows.HeaderColumn;
                float rowHeaderBoundary = rowHeaderColumn.XCoordinate + rowHeaderColumn.Width;
                if (bounds.X < rowHeaderBoundary) {
                    float widthRemoved = rowHeaderBoundary - bounds.X;
                    bounds.X += widthRemoved;
                }
            }

            startCol = _gridView.Columns.GetIndexOfColumnAtPoint(bounds.Location);

            // A FreezeTillIndex of -1 means no column is frozen; the null check covers a lookup
            // that finds no visible frozen column.
            if (_gridView.Columns.FreezeTillIndex != -1) {
                GridViewColumn lastFrozenCol = _gridView.Columns.GetLastVisibleFrozenColumn();
                if (lastFrozenCol != null) {
                    float boundary = lastFrozenCol.XCoordinate + lastFrozenCol.Width;
                    if (boundary >= bounds.X) {
                        bounds.X = boundary + 1;
                    }
                }
            }

            startRow = _gridView.Rows.GetIndexOfRowAtPoint(bounds.Location);

            if (_gridView.Rows.FreezeTillIndex != -1) {
                GridViewRow lastFrozenRow = _gridView.Rows.GetLastVisibleFrozenRow();
                if (lastFrozenRow != null) {
                    float boundary = lastFrozenRow.YCoordinate + lastFrozenRow.Height;
                    if (boundary >= bounds.Y) {
                        bounds.Y = boundary + 1;
                    }
                }
            }

            //get non frozen start row
            startNonFrozenRow = _gridView.Rows.GetIndexOfRowAtPoint(bounds.Location);
            if (startNonFrozenRow < 0) {
                startNonFrozenRow = 0; //set to top of list
            }

            // The bottom-left corner picks the last row and the top-right corner picks the last
            // column. A negative result falls back to Cells.RowCount - 1 or Cells.ColumnCount - 1.
            endRow = _gridView.Rows.GetIndexOfRowAtPoint(new PointF(bounds.Left, bounds.Bottom));
            if (endRow < 0) {
                endRow = _gridView.Cells.RowCount-1;
            }

            startNonFrozenCol = _gridView.Columns.GetIndexOfColumnAtPoint(bounds.Location);
            if (startNonFrozenCol < 0) {
                startNonFrozenCol = 0; //set to left most column
            }

            endCol = _gridView.Columns.GetIndexOfColumnAtPoint(new PointF(bounds.Right,bounds.Top));
            if (endCol < 0) {
                endCol = _gridView.Cells.ColumnCount - 1;
            }
        }

        /// <summary>
        /// Fills the rectangle built from the column's X and width and the row's Y and height with
        /// white, then outlines it in gray. The brush is created per call and disposed at the end.
        /// </summary>
        private void DrawDefaultBackground(Graphics graphics, int rowIndex, int colIndex) {
            GridViewRow curRow = _gridView.Rows[rowIndex];
            GridViewColumn curColumn = _gridView.Columns[colIndex];

            RectangleF cellBounds = new RectangleF(curColumn.XCoordinate, curRow.YCoordinate, curColumn.Width, curRow.Height);
            SolidBrush backBrush = new SolidBrush(Utilities.Palette.White);
            graphics.FillRectangle(backBrush, cellBounds);
            graphics.DrawRectangle(Pens.Gray,cellBounds);
            backBrush.Dispose();
        }

        /// <summary>
        /// Paints header cells for columns startColumn through endColumn whose Frozen flag equals
        /// drawFrozen, since the XOR is true only when they differ. Example: drawFrozen false with
        /// a frozen column gives true XOR false, so that column is skipped.
        /// </summary>
        private void DrawColumnHeaders(Graphics graphics, int startColumn, int endColumn,bool drawFrozen) {
            for (int curCol = startColumn; curCol <= endColumn; curCol++) {

                GridViewColumn col = _gridView.Columns[curCol];

                //if drawing frozen and it is not frozen, or drawing non-frozen and it is frozen, skip
                if (col.Frozen ^ drawFrozen) {
                    continue;
                }

                //if in view, draw
                if (col.Width >= 2) {
                    col.HeaderCell.ProcessOnPaint(graphics);
                }
            }
        }

        /// <summary>
        /// Row-header counterpart of DrawColumnHeaders, with the same XOR filter and the 2-unit
        /// height threshold.
        /// </summary>
        private void DrawRowHeaders(Graphics graphics, int startRow, int endRow,bool drawFrozen) {
            for (int curRow = startRow; curRow <= endRow; curRow++) {
                GridViewRow row = _gridView.Rows[curRow];

                //if drawing frozen and it is not frozen, or drawing non-frozen and it is frozen, skip
                if (row.Frozen ^ drawFrozen) {
                    continue;
                }

                //if visible, draw
                if (row.Height >= 2) {
                    row.HeaderCell.ProcessOnPaint(graphics);
                }
            }
        }

        /// <summary>
        /// Paints each frozen column, 0 to Columns.FreezeTillIndex, over the given inclusive row
        /// range; with no frozen columns (index -1) the outer loop never runs.
        /// </summary>
        private void DrawFrozenColumns(Graphics graphics, int startRow, int endRow) {
            for (int curCol = 0; curCol <= _gridView.Columns.FreezeTillIndex; curCol++) {
                GridViewColumn curColumn = _gridView.Columns[curCol];
                if (!curColumn.Visible || curColumn.Width < 2) {
                    continue;
                }

                for (int curRow = startRow; curRow <= endRow; curRow++) {

                    GridViewRow row = _gridView.Rows[curRow];

                    //if not visible, skip
                    if (!row.Visible || row.Height < 2) {
                        continue;
                    }

                    //get the current cell
                    GridViewCell cell = _gridView.Cells[curRow, curCol];

                    //if cell was null, then draw empty cell
                    if (cell != null) {
                        cell.ProcessOnPaint(graphics);
                    }
                    else {
                        DrawDefaultBackground(graphics, curRow, curCol);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of DrawFrozenColumns: paints each frozen row, 0 to Rows.FreezeTillIndex, across
        /// the given inclusive column range, and null cells get the default background.
        /// </summary>
        private void DrawFrozenRows(Graphics graphics, int startColumn, int endColumn) {
            for (int curRow = 0; curRow <= _gridView.Rows.FreezeTillIndex; curRow++) {
                GridViewRow curRowObj = _gridView.Rows[curRow];

                //if not visible, skip
                if (!curRowObj.Visible || curRowObj.Height < 2) {
                    continue;
                }

                for (int curCol = startColumn; curCol <= endColumn; curCol++) {

                    GridViewColumn col = _gridView.Columns[curCol];

                    //if not visible, skip
                    if (!col.Visible || col.Width < 2) {
                        continue;
                    }

                    //get the current cell
                    GridViewCell cell = _gridView.Cells[curRow,curCol];

                    //if cell was null, then draw empty cell
                    if (cell != null) {
                        cell.ProcessOnPaint(graphics);
                    }
                    else {
                        DrawDefaultBackground(graphics, curRow, curCol);
                    }
                }
            }
        }

        #endregion
    }
}
