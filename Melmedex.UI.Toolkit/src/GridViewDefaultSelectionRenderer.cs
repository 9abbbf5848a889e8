using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;


namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Paints the selection in four passes, one per region formed by frozen rows and columns. Each
    /// pass clips to its own region so a selection in scrolled cells never paints over the locked
    /// rows or columns.
    /// </summary>
    internal class GridViewDefaultSelectionRenderer : GridViewSelectionRenderer
    {
        /// <summary>
        /// Set on every DrawSelection call and read by all the helpers, so one instance can serve
        /// any grid as long as calls are not interleaved.
        /// </summary>
        private GridView _gridView;

        public override void DrawSelection(GridView gridView,
                                           Graphics graphics,
                                           RectangleF clipBounds_WorldCoords)
        {
            _gridView = gridView;

            // Draw selected cells
            this.DrawSelectedCells(graphics, clipBounds_WorldCoords);
        }

        private void DrawSelectedCells(Graphics graphics, RectangleF bounds)
        {
            // Draw selected cells in regions
            this.DrawSelectedCellsInUnfrozenRegion(graphics, bounds);
            // Order matters: the frozen regions are painted after the scrolling area, so their
            // tint and focus border sit on top where the regions meet.
            this.DrawSelectedCellsInFrozenRowRegion(graphics, bounds);
            this.DrawSelectedCellsInFrozenColumnRegion(graphics, bounds);
            // Called when either rows or columns are frozen. The corner region is later clipped to
            // the intersection of the frozen rows and frozen columns.
            this.DrawSelectedCellsInFrozenRowAndColumnRegion(graphics, bounds);
        }

        /// <summary>
        /// The scrolling area lies below the last frozen row (or the column header row) and to the
        /// right of the last frozen column (or the row header column).
        /// </summary>
        private void DrawSelectedCellsInUnfrozenRegion(Graphics graphics, RectangleF bounds)
        {
            RectangleF unfrozenRegion = bounds;

            // With a frozen row as the boundary, the region starts 2 units higher so the 2-wide
            // focus border on the first scrolling row is not cut off. Against the header row the
            // offset is 0, so the border does not spill onto the header.
            int offset = 2;

            GridViewRow boundingRow = _gridView.Rows.GetLastVisibleFrozenRow();
            if (boundingRow == null && _gridView.ColumnHeadersVisible)
            {
                boundingRow = _gridView.Columns.HeaderRow;
                offset = 0;
            }

            if (boundingRow != null)
            {
                if (unfrozenRegion.Y < boundingRow.YCoordinate + boundingRow.Height)
                {
                    // For example, a last frozen row at Y 40 with height 20 moves the top to 60 -
                    // 2 = 58.
                    unfrozenRegion.Y = boundingRow.YCoordinate + boundingRow.Height - offset;
                }
            }

            // Resets the offset for the column edge, since the row edge may have set it to 0.
            offset = 2;

            GridViewColumn boundingColumn = _gridView.Columns.GetLastVisibleFrozenColumn();
            if (boundingColumn == null && _gridView.RowHeadersVisible)
            {
                boundingColumn = _gridView.Rows.HeaderColumn;
                offset = 0;
            }

            if (boundingColumn != null)
            {
                if (unfrozenRegion.X < boundingColumn.XCoordinate + boundingColumn.Width)
                {
                    // For example, a last frozen column at X 100 with width 50 moves the left edge
                    // to 150 - 2 = 148.
                    unfrozenRegion.X = boundingColumn.XCoordinate + boundingColumn.Width - offset;
                }
            }

                // Set the clipping bounds
                graphics.SetClip(unfrozenRegion);

                // Passing None makes the filter skip every cell that lies in a frozen row or
                // frozen column.
                this.DrawSelectedCellsInFrozenRegion(graphics,
                                                     unfrozenRegion,
                                                     FrozenRegion.None);

                // Reset the clipping bounds
                graphics.ResetClip();
        }

        /// <summary>
        /// The band of frozen rows to the right of the frozen columns, or to the right of the row
        /// header column when no columns are frozen.
        /// </summary>
        private void DrawSelectedCellsInFrozenRowRegion(Graphics graphics, RectangleF bounds)
        {
            // Bail out if there are no frozen rows
            RectangleF frozenRegion = bounds;

            // A FreezeTillIndex of -1 means no rows are frozen, so this pass draws nothing.
            if (_gridView.Rows.FreezeTillIndex == -1) return;

            GridViewRow firstVisibleFrozenRow = _gridView.Rows.GetFirstVisibleFrozenRow();
            GridViewRow lastVisibleFrozenRow = _gridView.Rows.GetLastVisibleFrozenRow();
            GridViewColumn lastVisibleFrozenColumn = _gridView.Columns.GetLastVisibleFrozenColumn();

            if (firstVisibleFrozenRow != null && frozenRegion.Y < firstVisibleFrozenRow.YCoordinate)
            {
                // Adjust the bounds to eliminate the top spacing that otherwise appears
                frozenRegion.Y = firstVisibleFrozenRow.YCoordinate;
            }

            // The extra 2 units below the last frozen row keep the lower edge of a focus border
            // drawn there from being clipped.
            if (lastVisibleFrozenRow != null && frozenRegion.Bottom > lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height)
            {
                // Adjust the bounds to eliminate the bottom spacing that otherwise appears
                frozenRegion.Height = lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height + 2 - frozenRegion.Y;
            }

            if (lastVisibleFrozenColumn != null && frozenRegion.X < lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width)
            {
                // Starts 2 units left of the frozen-column edge, the same allowance the scrolling
                // area uses.
                frozenRegion.X = lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width - 2;
            }
            else if (lastVisibleFrozenColumn == null && _gridView.RowHeadersVisible && frozenRegion.X < _gridView.Rows.HeaderColumn.XCoordinate + _gridView.Rows.HeaderColumn.Width)
            {
                // Against the header column there is no 2-unit allowance, so nothing is painted
                // over the row headers.
                frozenRegion.X = _gridView.Rows.HeaderColumn.XCoordinate + _gridView.Rows.HeaderColumn.Width;
            }

            // Set the clipping bounds
            graphics.SetClip(frozenRegion);

            DrawSelectedCellsInFrozenRegion(graphics,
                                            frozenRegion,
                                            FrozenRegion.Rows);

            // Reset the clipping bounds
            graphics.ResetClip();
        }

        /// <summary>
        /// The band of frozen columns below the frozen rows, or below the column header row when no
        /// rows are frozen. This mirrors the frozen-row pass with the axes swapped.
        /// </summary>
        private void DrawSelectedCellsInFrozenColumnRegion(Graphics graphics, RectangleF bounds)
        {
            // Bail out if there are no frozen columns
            RectangleF frozenRegion = bounds;

            // A FreezeTillIndex of -1 means no columns are frozen.
            if (_gridView.Columns.FreezeTillIndex == -1) return;

            GridViewColumn firstVisibleFrozenColumn = _gridView.Columns.GetFirstVisibleFrozenColumn();
            GridViewColumn lastVisibleFrozenColumn = _gridView.Columns.GetLastVisibleFrozenColumn();
            GridViewRow lastVisibleFrozenRow = _gridView.Rows.GetLastVisibleFrozenRow();

            if (firstVisibleFrozenColumn != null && frozenRegion.X < firstVisibleFrozenColumn.XCoordinate)
            {
                // Adjust the bounds to eliminate the left spacing that otherwise appears
                frozenRegion.X = firstVisibleFrozenColumn.XCoordinate;
            }

            // The 2-unit extension past the last frozen column keeps the right edge of a focus
            // border visible.
            if (lastVisibleFrozenColumn != null && frozenRegion.Right > lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width)
            {
                // Adjust the bounds to eliminate the right spacing that otherwise appears
                frozenRegion.Width = lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width + 2 - frozenRegion.X;
            }

            if (lastVisibleFrozenRow != null && frozenRegion.Y < lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height)
            {
                frozenRegion.Y = lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height - 2;
            }
            else if (lastVisibleFrozenRow == null && _gridView.ColumnHeadersVisible && frozenRegion.Y < _gridView.Columns.HeaderRow.YCoordinate + _gridView.Columns.HeaderRow.Height)
            {
                frozenRegion.Y = _gridView.Columns.HeaderRow.YCoordinate + _gridView.Columns.HeaderRow.Height;
            }

            // Set the clipping bounds 
            graphics.SetClip(frozenRegion);

            DrawSelectedCellsInFrozenRegion(graphics,
                                            frozenRegion,
                                            FrozenRegion.Columns);

            // Reset the clipping bounds
            graphics.ResetClip();
        }

        /// <summary>
        /// The corner where frozen rows and frozen columns overlap. Unlike the other passes, the
        /// bottom and right edges get no 2-unit allowance.
        /// </summary>
        private void DrawSelectedCellsInFrozenRowAndColumnRegion(Graphics graphics, RectangleF bounds)
        {
            // Bail out if there are no frozen rows or columns
            RectangleF frozenRegion = bounds;

            // Returns only when neither axis is frozen.
            if (_gridView.Rows.FreezeTillIndex == -1 && _gridView.Columns.FreezeTillIndex == -1) return;

            GridViewRow firstVisibleFrozenRow = _gridView.Rows.GetFirstVisibleFrozenRow();
            GridViewRow lastVisibleFrozenRow = _gridView.Rows.GetLastVisibleFrozenRow();
            GridViewColumn firstVisibleFrozenColumn = _gridView.Columns.GetFirstVisibleFrozenColumn();
            GridViewColumn lastVisibleFrozenColumn = _gridView.Columns.GetLastVisibleFrozenColumn();

            if (firstVisibleFrozenRow != null && frozenRegion.Y < firstVisibleFrozenRow.YCoordinate)
            {
                // Adjust the bounds to eliminate the top spacing that otherwise appears
                frozenRegion.Y = firstVisibleFrozenRow.YCoordinate;
            }

            if (lastVisibleFrozenRow != null && frozenRegion.Bottom > lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height)
            {
                // Adjust the bounds to eliminate the bottom spacing that otherwise appears
                frozenRegion.Height = lastVisibleFrozenRow.YCoordinate + lastVisibleFrozenRow.Height - frozenRegion.Y;
            }

            if (firstVisibleFrozenColumn != null && frozenRegion.X < firstVisibleFrozenColumn.XCoordinate)
            {
                // Adjust the bounds to eliminate the left spacing that otherwise appears
                frozenRegion.X = firstVisibleFrozenColumn.XCoordinate;
            }

            if (lastVisibleFrozenColumn != null && frozenRegion.Right > lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width)
            {
                // Adjust the bounds to eliminate the right spacing that otherwise appears
                frozenRegion.Width = lastVisibleFrozenColumn.XCoordinate + lastVisibleFrozenColumn.Width - frozenRegion.X;
            }

            // Set the clipping bounds
            graphics.SetClip(frozenRegion);

            // Rows & Columns evaluates to 0, which matches none of the named values. The filter in
            // DrawSelectedCellsInFrozenRegion compares against the same expression to recognise
            // this pass.
            DrawSelectedCellsInFrozenRegion(graphics,
                                            frozenRegion,
                                            FrozenRegion.Rows & FrozenRegion.Columns);

            // Reset the clipping bounds
            graphics.ResetClip();
        }

        /// <summary>
        /// Fills each selected cell in this region, then outlines the focused cell. The caller must
        /// already have clipped the graphics to clipBounds.
        /// </summary>
        private void DrawSelectedCellsInFrozenRegion(Graphics graphics,
                                                     RectangleF clipBounds,
                                                     FrozenRegion region)
        {
            GridView.SelectedGridViewCellCollection selectedCells = _gridView.SelectedCells;

            int selectedCellCount = selectedCells.Count;

            Control focusedControl = Application.FocusedControl;
            // The grid counts as focused if it has focus itself, if one of its direct children has
            // focus (such as a cell editor), or if the active top-level control is a
            // GridViewDropDownHost.
            bool controlIsFocused = _gridView.Focused || focusedControl != null && focusedControl.Parent == _gridView || Application.GetActiveTopLevelControl() is GridViewDropDownHost;

            Color backColor;
            // Draw selected cells
            if (selectedCellCount > 0)
            {
                // The selection color should be transparent if GridView doesn't have focus
                if (controlIsFocused)
                {
                    // A blue at an alpha of 70 out of 255, so the cell content stays readable
                    // through the tint.
                    backColor = new Color(41, 74, 173, 70);
                }
                else
                {
                    // Without focus the fill is transparent, so cells lose their tint but the
                    // focus border is still drawn below.
                    backColor = Utilities.Palette.Transparent;
                }

                SolidBrush selectionBrush = new SolidBrush(backColor);

                // Each cell is checked against its first associated row and column only. A cell is
                // painted only in the region those two put it in.
                for (int i = 0; i < selectedCellCount; i++)
                {
                    GridViewCell cell = selectedCells[i];

                    // Skip this cell if we are in the unfrozen region and this cell is in a frozen row or column
                    if (region == FrozenRegion.None && (cell.AssociatedRows[0].Frozen || cell.AssociatedColumns[0].Frozen))
                    {
                        continue;
                    }
                    // Skip this cell if we are in the frozen row and column region and the cell is not in both a frozen row and column
                    if (region == (FrozenRegion.Rows & FrozenRegion.Columns) &&
                        (!cell.AssociatedRows[0].Frozen || !cell.AssociatedColumns[0].Frozen))
                    {
                        continue;
                    }
                    // Skip this cell if we are in the frozen columns region but the cell is not in a frozen column
                    if (region == FrozenRegion.Columns && !cell.AssociatedColumns[0].Frozen)
                    {
                        continue;
                    }
                    // Skip this cell if we are in the frozen rows region but the cell is not in a frozen row
                    if (region == FrozenRegion.Rows && !cell.AssociatedRows[0].Frozen)
                    {
                        continue;
                    }

                    RectangleF cellBounds = cell.Bounds;

                    // Cells outside the clip bounds are skipped rather than filled.
                    if (RectangleF.Intersect(clipBounds, cellBounds) != RectangleF.Empty)
                    {
                        // Don't paint the selection over the cell being edited, so that it
                        // doesn't show behind the cell editor.
                        if (_gridView.CellBeingEdited != cell)
                        {
                            graphics.FillRectangle(selectionBrush, cellBounds);
                        }
                    }
                }

                selectionBrush.Dispose();
            }

            // The focused cell is outlined whether or not it is selected.
            if (_gridView.FocusedCell != null)
            {
                GridViewCell cell = _gridView.FocusedCell;

                // Skip this cell if we are in the unfrozen region and this cell is in a frozen row or column
                if (region == FrozenRegion.None && (cell.AssociatedRows[0].Frozen || cell.AssociatedColumns[0].Frozen))
                {
                    // These checks return instead of continuing, because nothing follows the focus
                    // border in this method.
                    return;
                }
                // Skip this cell if we are in the frozen row and column region and the cell is not in both a frozen row and column
                if (region == (FrozenRegion.Rows & FrozenRegion.Columns) && (!cell.AssociatedRows[0].Frozen || !cell.AssociatedColumns[0].Frozen))
                {
                    return;
                }
                // Skip this cell if we are in the frozen columns region but the cell is not in a frozen column

                if (region == FrozenRegion.Columns && !cell.AssociatedColumns[0].Frozen)
                {
                    return;
                }
                // Skip this cell if we are in the frozen rows region but the cell is not in a frozen row

                if (region == FrozenRegion.Rows && !cell.AssociatedRows[0].Frozen)
                {
                    return;
                }

                RectangleF focusBounds = cell.Bounds;

                // A cell narrower or shorter than 1 unit, such as a hidden or collapsed one, gets
                // no border.
                if (focusBounds.Width < 1 || focusBounds.Height < 1)
                {
                    return;
                }

                Pen pen = new Pen(Utilities.Palette.Black);
                pen.Width = 2;

                // A dotted border marks focus when the grid is inactive. The cell being edited
                // keeps a solid border.
                if (!controlIsFocused && _gridView.CellBeingEdited != cell)
                {
                    pen.DashStyle = DashStyle.Dot;
                }

                graphics.DrawRectangle(pen, focusBounds);

                pen.Dispose();
            }
        }

        /// <summary>
        /// Each value is a separate bit, and None is 1 rather than 0, so None never equals the 0
        /// produced by Rows &amp; Columns.
        /// </summary>
        [Flags]
        private enum FrozenRegion
        {
            None = 1,
            Rows = 1 << 1,
            Columns = 1 << 2
        }
    }
}
