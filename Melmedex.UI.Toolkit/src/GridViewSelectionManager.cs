/*
 * Works out keyboard-style movement and mouse selection over a GridView's cells, where one cell
 * may span several rows and columns. FindAdjacentSelectableCell steps outward from a cell's edge
 * one row or column at a time. It skips hidden rows and columns and any cell that is null or not
 * selectable, and it can wrap into the neighbouring visible row or column. A remembered navigating
 * row and column, kept inside the focused cell's span by SetNavigatingCoordinate, decide which row
 * or column of a spanned cell a step leaves from. The three selection methods replace, extend or
 * toggle the grid's selection inside a BeginUpdate/SuspendLayout bracket and then move FocusedCell
 * to the chosen cell.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal class GridViewSelectionManager
    {
        public GridViewSelectionManager(GridView parentGridView)
        {
            _parentGridView = parentGridView;
            // Both navigating indices start at -1, which lies below any start index of 0 or more,
            // so the first SetNavigatingCoordinate call always moves them onto the focused cell.
            _navigatingRowIndex = -1;
            _navigatingColumnIndex = -1;
        }

        /// <summary>
        /// Keeps each navigating index if it still falls inside the focused cell's span and
        /// otherwise moves it to the span's first row or column. Example: after moving right along
        /// row 4 into a cell covering rows 3 to 5, the row stays 4; focusing a cell on rows 7 to 8
        /// resets it to 7.
        /// </summary>
        internal void SetNavigatingCoordinate(GridViewCell focusedCell)
        {
            if (_navigatingRowIndex < focusedCell.StartRowIndex || _navigatingRowIndex > focusedCell.EndRowIndex)
            {
                _navigatingRowIndex = focusedCell.StartRowIndex;
            }

            if (_navigatingColumnIndex < focusedCell.StartColumnIndex || _navigatingColumnIndex > focusedCell.EndColumnIndex)
            {
                _navigatingColumnIndex = focusedCell.StartColumnIndex;
            }
        }

        /// <summary>
        /// Scans columns left to right in the given row and returns the first non-null selectable
        /// cell, or null when the row has none; column visibility is not checked here.
        /// </summary>
        internal GridViewCell FindFirstSelectableCellInRow(int rowIndex)
        {
            for (int c = 0; c < ParentGridView.ColumnCount; ++c)
            {
                GridViewCell cell = ParentGridView.Cells[rowIndex, c];
                if (cell != null && cell.IsSelectable)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors FindFirstSelectableCellInRow, scanning from the last column down to column 0 and
        /// returning null when nothing qualifies.
        /// </summary>
        internal GridViewCell FindLastSelectableCellInRow(int rowIndex)
        {
            for (int c = ParentGridView.ColumnCount - 1; c > -1; --c)
            {
                GridViewCell cell = ParentGridView.Cells[rowIndex, c];
                if (cell != null && cell.IsSelectable)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the nearest selectable cell from startingCell in direction dir, or null when the
        /// search leaves the grid. With wrap set, running off the left or right edge continues in
        /// the previous or next visible row, and running off the top or bottom continues in the
        /// previous or next visible column. A null startingCell returns null at once.
        /// </summary>
        internal GridViewCell FindAdjacentSelectableCell(GridViewCell startingCell, GridViewCellSearchDirection dir, bool wrap)
        {
            if (startingCell == null)
            {
                return null;
            }

            #region Locals
            GridViewCell retCell = null;

            int numColumns = ParentGridView.ColumnCount;
            int numRows = ParentGridView.RowCount;

            // The associated columns and rows are read in order, so index 0 is taken as the span's
            // first row or column and Count - 1 as its last.
            List<GridViewColumn> columnsOccupiedByStartingCell = startingCell.AssociatedColumns;
            List<GridViewRow> rowsOccupiedByStartingCell = startingCell.AssociatedRows;

            bool noSelectableCellsFound = false;

            int numColumnsOccupiedByStartingCell = columnsOccupiedByStartingCell.Count;
            int numRowsOccupiedByStartingCell = rowsOccupiedByStartingCell.Count;
            #endregion Locals

            #region Compute initial column and row index in World coordinates
            int curColumnIndex = 0;
            int curRowIndex = 0;

            // Starts at the edge of the span that faces the direction of travel, so the first step
            // leaves the starting cell instead of landing inside it. Example: a cell covering
            // columns 2 to 4 starts at column 4 when moving Right and at column 2 when moving
            // Left.
            switch (dir)
            {
                case GridViewCellSearchDirection.Left:
                case GridViewCellSearchDirection.Up:
                    curColumnIndex = columnsOccupiedByStartingCell[0].Index;
                    curRowIndex = rowsOccupiedByStartingCell[0].Index;
                    break;
                case GridViewCellSearchDirection.Right:
                    curColumnIndex = columnsOccupiedByStartingCell[numColumnsOccupiedByStartingCell - 1].Index;
                    curRowIndex = rowsOccupiedByStartingCell[0].Index;
                    break;
                case GridViewCellSearchDirection.Down:
                    curColumnIndex = columnsOccupiedByStartingCell[0].Index;
                    curRowIndex = rowsOccupiedByStartingCell[numRowsOccupiedByStartingCell - 1].Index;
                    break;
                default:
                    break;
            }

            // For horizontal moves the row, and for vertical moves the column, is replaced by the
            // navigating coordinate when that coordinate lies within the starting cell's span.
            // Moving Right from a cell on rows 3 to 5 with navigating row 4 therefore continues
            // along row 4 rather than row 3.
            switch (dir)
            {
                case GridViewCellSearchDirection.Left:
                case GridViewCellSearchDirection.Right:
                    {
                        if (curRowIndex != _navigatingRowIndex && _navigatingRowIndex >= rowsOccupiedByStartingCell[0].Index && _navigatingRowIndex <= rowsOccupiedByStartingCell[numRowsOccupiedByStartingCell - 1].Index)
                        {
                            curRowIndex = _navigatingRowIndex;
                        }
                    }
                    break;
                case GridViewCellSearchDirection.Up:
                case GridViewCellSearchDirection.Down:
                    {
                        if (curColumnIndex != _navigatingColumnIndex && _navigatingColumnIndex >= columnsOccupiedByStartingCell[0].Index && _navigatingColumnIndex <= columnsOccupiedByStartingCell[numColumnsOccupiedByStartingCell - 1].Index)
                        {
                            curColumnIndex = _navigatingColumnIndex;
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion Compute initial column and row index in World coordinates

            #region Search through cells from the currently computed column and row index, till the next selectable cell
            // Loops until a selectable cell is found or the position leaves the grid. A position
            // on a hidden row or column leaves retCell unchanged, so the loop simply steps again.
            while (!noSelectableCellsFound && (retCell == null || !retCell.IsSelectable))
            {
                switch (dir)
                {
                    case GridViewCellSearchDirection.Left:
                        #region Go to cell on left
                        {
                            --curColumnIndex;
                            // If there is no previous visible row, curColumnIndex stays at -1 and
                            // the bounds check below ends the search with null; the same holds for
                            // the other three directions when no row or column is left to wrap
                            // into.
                            if (wrap && curColumnIndex < 0)
                            {
                                GridViewRow prevRow = ParentGridView.Rows.GetPreviousVisibleRow(curRowIndex);
                                if (prevRow != null)
                                {
                                    curRowIndex = prevRow.Index;
                                    curColumnIndex = numColumns - 1;
                                }
                            }
                        }
                        #endregion Go to cell on left
                        break;
                    case GridViewCellSearchDirection.Right:
                        #region Go to cell on right
                        {
                            ++curColumnIndex;
                            if (wrap && curColumnIndex >= numColumns)
                            {
                                GridViewRow nextRow = ParentGridView.Rows.GetNextVisibleRow(curRowIndex);
                                if (nextRow != null)
                                {
                                    curRowIndex = nextRow.Index;
                                    curColumnIndex = 0;
                                }
                            }
                        }
                        #endregion Go to cell on right
                        break;
                    case GridViewCellSearchDirection.Up:
                        #region Go to cell above
                        {
                            --curRowIndex;
                            // Vertical wrapping moves to the last row of the previous visible
                            // column, or to the first row of the next visible column when moving
                            // Down, and that position is checked on the same pass.
                            if (wrap && curRowIndex < 0)
                            {
                                GridViewColumn prevColumn = ParentGridView.Columns.GetPreviousVisibleColumn(curColumnIndex);
                                if (prevColumn != null)
                                {
                                    curColumnIndex = prevColumn.Index;
                                    curRowIndex = numRows - 1;
                                }
                            }
                        }
                        #endregion Go to cell above
                        break;
                    case GridViewCellSearchDirection.Down:
                        #region Go to cell below
                        {
                            ++curRowIndex;
                            if (wrap && curRowIndex >= numRows)
                            {
                                GridViewColumn nextColumn = ParentGridView.Columns.GetNextVisibleColumn(curColumnIndex);
                                if (nextColumn != null)
                                {
                                    curColumnIndex = nextColumn.Index;
                                    curRowIndex = 0;
                                }
                            }
                        }
                        #endregion Go to cell below
                        break;
                    default:
                        break;
                }

                #region Check if a cell can be found at the next position
                // Any index outside the grid ends the search; without wrap this happens as soon as
                // a step passes an edge.
                if (curColumnIndex < 0 || curColumnIndex >= numColumns || curRowIndex < 0 || curRowIndex >= numRows)
                {
                    retCell = null;
                    noSelectableCellsFound = true;
                }
                else if (ParentGridView.Rows[curRowIndex].IsVisibleAndExpanded && ParentGridView.Columns[curColumnIndex].Visible)
                {
                    // A cell on a visible, expanded row and a visible column becomes the
                    // candidate, and the loop condition then rejects it if it is null or not
                    // selectable.
                    retCell = ParentGridView.Cells[curRowIndex, curColumnIndex];
                }
                #endregion Check if a cell can be found at the next position
            }
            #endregion Search through cells from the currently computed column and row index, till the next selectable cell

            // if retCell returned is null, it means that another selectable cell was not found
            return retCell;
        }

        /// <summary>
        /// Clears the selection without letting InternalClear report it. The change is reported
        /// once through ProcessCellSelectionChanged only when asked, and every caller here passes
        /// false.
        /// </summary>
        private void ClearPreviouslySelectedCells(bool fireSelectionChangedEventAtEnd)
        {
            ParentGridView.SelectedCells.InternalClear(false);
            if (fireSelectionChangedEventAtEnd)
            {
                ParentGridView.ProcessCellSelectionChanged();
            }
        }

        /// <summary>
        /// Replaces the selection with cellToSelect and focuses it. The second argument to
        /// InternalSetSelected is false only when the cell is already the sole selected cell, so
        /// reselecting that cell is passed on differently from a real change. Null input does
        /// nothing.
        /// </summary>
        internal void RegularCellSelection(GridViewCell cellToSelect)
        {
            if (cellToSelect == null)
            {
                return;
            }

            // BeginUpdate and SuspendLayout are undone in reverse order at the end, so the clear
            // and the reselect are applied as one update.
            ParentGridView.BeginUpdate();
            ParentGridView.SuspendLayout();
            bool addToSelection = true;
            if (cellToSelect.Selected && ParentGridView.SelectedCells.Count == 1)
            {
                addToSelection = false;
            }

            ClearPreviouslySelectedCells(false);
            cellToSelect.InternalSetSelected(true, addToSelection);
            ParentGridView.FocusedCell = cellToSelect;

            ParentGridView.ResumeLayout();
            ParentGridView.EndUpdate();
        }

        /// <summary>
        /// Selects the rectangle of cells bounded by the anchor cell and cellToSelect, replacing
        /// any earlier selection. Without MultiSelect it falls back to RegularCellSelection.
        /// </summary>
        internal void ShiftCellSelection(GridViewCell cellToSelect, GridViewCell selectedCellWhenShiftKeyWasDepressed)
        {
            if (!ParentGridView.MultiSelect)
            {
                RegularCellSelection(cellToSelect);
                return;
            }

            if (cellToSelect == null)
            {
                return;
            }

            ParentGridView.BeginUpdate();
            ParentGridView.SuspendLayout();

            ClearPreviouslySelectedCells(false);

            // An anchor that is null, no longer in a grid, or has a start index of -1 is replaced
            // by the focused cell; if that is also null, only cellToSelect ends up selected.
            if (selectedCellWhenShiftKeyWasDepressed == null || selectedCellWhenShiftKeyWasDepressed.ParentGridView == null || selectedCellWhenShiftKeyWasDepressed.StartRowIndex == -1 || selectedCellWhenShiftKeyWasDepressed.StartColumnIndex == -1)
            {
                selectedCellWhenShiftKeyWasDepressed = ParentGridView.FocusedCell;
            }

            if (selectedCellWhenShiftKeyWasDepressed != null)
            {
                // FocusedCell may be null when the anchor did not come from it, so it is checked
                // before being marked dirty.
                if (ParentGridView.FocusedCell != null)
                {
                    ParentGridView.FocusedCell.MarkCellDirty();
                }

                #region Locals
                GridViewCell firstCell = selectedCellWhenShiftKeyWasDepressed;
                GridViewCell secondCell = cellToSelect;
                List<GridViewColumn> firstColumnRange = firstCell.AssociatedColumns;
                List<GridViewRow> firstRowRange = firstCell.AssociatedRows;
                List<GridViewColumn> secondColumnRange = secondCell.AssociatedColumns;
                List<GridViewRow> secondRowRange = secondCell.AssociatedRows;

                int firstCellStartColumnIndex = firstColumnRange[0].Index;
                int firstCellEndColumnIndex = firstColumnRange[firstColumnRange.Count - 1].Index;
                int secondCellStartColumnIndex = secondColumnRange[0].Index;
                int secondCellEndColumnIndex = secondColumnRange[secondColumnRange.Count - 1].Index;

                int firstCellStartRowIndex = firstRowRange[0].Index;
                int firstCellEndRowIndex = firstRowRange[firstRowRange.Count - 1].Index;
                int secondCellStartRowIndex = secondRowRange[0].Index;
                int secondCellEndRowIndex = secondRowRange[secondRowRange.Count - 1].Index;

                // The rectangle covers both cells' whole spans, taking the smaller start and the
                // larger end on each axis. Example: an anchor on columns 2 to 3 and row 1 with a
                // target on column 0 and rows 4 to 5 gives columns 0 to 3 and rows 1 to 5.
                int startColumnToSelect = firstCellStartColumnIndex;
                if (firstCellStartColumnIndex > secondCellStartColumnIndex)
                {
                    startColumnToSelect = secondCellStartColumnIndex;
                }

                int endColumnToSelect = secondCellEndColumnIndex;
                if (secondCellEndColumnIndex < firstCellEndColumnIndex)
                {
                    endColumnToSelect = firstCellEndColumnIndex;
                }

                int startRowToSelect = firstCellStartRowIndex;
                if (firstCellStartRowIndex > secondCellStartRowIndex)
                {
                    startRowToSelect = secondCellStartRowIndex;
                }

                int endRowToSelect = secondCellEndRowIndex;
                if (secondCellEndRowIndex < firstCellEndRowIndex)
                {
                    endRowToSelect = firstCellEndRowIndex;
                }
                #endregion Locals

                // Null and non-selectable cells inside the rectangle are skipped.
                for (int rowIndex = startRowToSelect; rowIndex <= endRowToSelect; ++rowIndex)
                {
                    for (int columnIndex = startColumnToSelect; columnIndex <= endColumnToSelect; ++columnIndex)
                    {
                        GridViewCell cell = ParentGridView.Cells[rowIndex, columnIndex];
                        if (cell != null && cell.IsSelectable)
                        {
                            cell.InternalSetSelected(true, false);
                        }
                    }
                }
            }
            // Deselecting cellToSelect and then reselecting it with true makes it the last cell
            // set this way, whether or not the loop already selected it.
            cellToSelect.InternalSetSelected(false, false);
            cellToSelect.InternalSetSelected(true, true);

            ParentGridView.ResumeLayout();
            ParentGridView.EndUpdate();
            // Unlike the other selection methods, focus moves only after EndUpdate.
            ParentGridView.FocusedCell = cellToSelect;
        }

        /// <summary>
        /// Toggles cellToSelect's selection without clearing other cells, then focuses it; without
        /// MultiSelect it behaves like RegularCellSelection.
        /// </summary>
        internal void CtrlCellSelection(GridViewCell cellToSelect)
        {
            if (!ParentGridView.MultiSelect)
            {
                RegularCellSelection(cellToSelect);
                return;
            }

            if (cellToSelect == null)
            {
                return;
            }

            ParentGridView.BeginUpdate();
            ParentGridView.SuspendLayout();

            if (ParentGridView.FocusedCell != null)
            {
                ParentGridView.FocusedCell.MarkCellDirty();
            }
            cellToSelect.InternalSetSelected(!cellToSelect.Selected, true);
            ParentGridView.FocusedCell = cellToSelect;

            ParentGridView.ResumeLayout();
            ParentGridView.EndUpdate();
        }

        #region Properties
        private GridView ParentGridView
        {
            get
            {
                return _parentGridView;
            }
        }
        #endregion Properties

        #region Members
        private GridView _parentGridView;
        /// <summary>
        /// Row and column inside the focused cell's span that navigation keeps to; both are -1
        /// until SetNavigatingCoordinate first runs.
        /// </summary>
        private int _navigatingRowIndex;
        private int _navigatingColumnIndex;
        #endregion Members
    }
}
