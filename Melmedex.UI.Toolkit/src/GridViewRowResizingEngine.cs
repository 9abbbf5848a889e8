using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    /// <summary>
    /// Calculates and implements resizing of row of <see cref="GridView"/>.
    /// </summary>
    internal class GridViewRowResizingEngine
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GridViewRowResizingEngine"/> using its <see cref="GridView"/>.
        /// </summary>
        /// <param name="gridView">The <see cref="GridView"/> to which the row resizing engine applies.</param>
        public GridViewRowResizingEngine(GridView gridView)
        {
            _gridView = gridView;
        }

        /// <summary>
        /// Gets or sets the <see cref="GridViewRow"/> to resize.
        /// </summary>
        public GridViewRow RowToResize
        {
            get { return _rowToResize; }
            set { _rowToResize = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="Point"/> that specifies the location of cursor used during the recent resizing operation.
        /// </summary>
        public PointF CursorLocationOfLastResizeOp
        {
            get { return _cursorLocOfLastResizeOp; }
            set { _cursorLocOfLastResizeOp = value; }
        }

        /// <summary>
        /// Gets a <see cref="GridViewRow"/> that a cursor with specified location is in resizing region of.
        /// </summary>
        /// <param name="pt">A <see cref="Point"/> that specifies the location of the cursor to check resizing region for.</param>
        public GridViewRow InResizingRegion(PointF pt)
        {
            GridViewRow row = _gridView.Rows.GetRowAtPoint(pt);
            if (row == null)
                return null;

            // A point within 5 units of a row's bottom edge, on either side, counts as on the
            // border.
            bool resizable = row.IsResizable && Math.Abs(pt.Y - (row.YCoordinate + row.Height)) < RESIZING_REGION_ADJACENT_TO_ROW_BORDER_THICKNESS;

            if (!resizable)
            {
                // The point may sit just inside the next row, so the border above it is tried.
                row = _gridView.Rows.GetPreviousVisibleRow(row);
                if (row == null)
                    return null;

                resizable = row.IsResizable && Math.Abs(pt.Y - (row.YCoordinate + row.Height)) < RESIZING_REGION_ADJACENT_TO_ROW_BORDER_THICKNESS;
            }

            if (resizable && row.AutoSizeMode == GridViewAutoSizeMode.Fill)
            {
                // A single fill row cannot change height by drag, because fill rows share the
                // remaining height.
                resizable = _gridView.Rows.FillRows.Count > 1;
            }

            if (!resizable)
                return null;

            GridViewColumn col = _gridView.Columns.GetColumnAtPoint(pt);
            if (col == null)
                return null;

            GridViewCell cell = _gridView.Cells[row.Index, col.Index];
            if (cell == null)
                resizable = true;
            else
                resizable = Math.Abs(cell.Bounds.Bottom - pt.Y) < RESIZING_REGION_ADJACENT_TO_ROW_BORDER_THICKNESS;

            if (resizable)
                return row;

            return null;
        }

        /// <summary>
        /// Sizes <see cref="GridViewRow"/> to fit its contents.
        /// </summary>
        public void ResizeToContents()
        {
            if (_rowToResize == null)
                return;

            _rowToResize.ResizeToContents();
        }

        /// <summary>
        /// Resizes the <see cref="GridViewRow"/> so that the specified point is just on its border.
        /// </summary>
        /// <param name="curCursorLoc">A <see cref="Point"/> that specifies the location of cursor just on the border.</param>
        public void Resize(PointF curCursorLoc)
        {
            if (_rowToResize == null)
                return;

            if (_rowToResize.AutoSizeMode == GridViewAutoSizeMode.Fill)
            {
                Resize_ByAdjustingFillWeights(curCursorLoc);
                return;
            }

            Resize_ByAdjustingHeights(curCursorLoc);
        }

        // Private members

        private void Resize_ByAdjustingHeights(PointF curCursorLoc)
        {
            float delta = curCursorLoc.Y - _cursorLocOfLastResizeOp.Y;
            float newHeight = _rowToResize.Height + delta;
            // Check for Maximum & Minimum Heights
            if (newHeight <= _rowToResize.MinimumHeight)
            {
                // The cursor is moved back by the part that was clamped, so the next delta starts
                // at the row's real edge, not where the mouse went.
                curCursorLoc.Y -= newHeight - _rowToResize.MinimumHeight;
                newHeight = _rowToResize.MinimumHeight;
            }
            else if (newHeight >= _rowToResize.MaximumHeight)
            {
                curCursorLoc.Y -= newHeight - _rowToResize.MaximumHeight;
                newHeight = _rowToResize.MaximumHeight;
            }
         
            _rowToResize.Height = newHeight;
            _cursorLocOfLastResizeOp = curCursorLoc;
        }

        private void Resize_ByAdjustingFillWeights(PointF curCursorLoc)
        {
            List<GridViewRow> orderedFillRows = new List<GridViewRow>();
            float minFillRowHeightSum = 0;
            float nonFillRowHeightSum = 0;
            SizeF gridSize = _rowToResize.ParentGridView.VisibleSize;

            foreach (GridViewRow row in _rowToResize.ParentGridView.Rows)
            {
                if (row.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    if (row != _rowToResize)
                    {
                        orderedFillRows.Add(row);
                        minFillRowHeightSum += row.MinimumHeight;
                    }
                }
                else
                    nonFillRowHeightSum += row.Height;
            }

            float delta = curCursorLoc.Y - _cursorLocOfLastResizeOp.Y;
            float currRowHeight = _rowToResize.Height;
            float newHeight = currRowHeight + delta;
            float minAllowedHeightForCurrRow = _rowToResize.MinimumHeight;
            // Example: view 400, non-fill 100, other fill minimums 60, margin 3 and header 25
            // allow at most 212 for this row.
            float maxAllowedHeightForCurrRow = gridSize.Height - nonFillRowHeightSum - minFillRowHeightSum - ROW_HEIGHT_MARGIN;

            if (_rowToResize.ParentGridView.ColumnHeadersVisible)
                maxAllowedHeightForCurrRow -= _rowToResize.ParentGridView.Columns.HeaderRow.Height;

            if (maxAllowedHeightForCurrRow > _rowToResize.MaximumHeight)
                maxAllowedHeightForCurrRow = _rowToResize.MaximumHeight;

            if (newHeight <= minAllowedHeightForCurrRow)
            {
                curCursorLoc.Y -= newHeight - minAllowedHeightForCurrRow;
                newHeight = minAllowedHeightForCurrRow;
            }
            else if (newHeight >= maxAllowedHeightForCurrRow)
            {
                curCursorLoc.Y -= newHeight - maxAllowedHeightForCurrRow;
                newHeight = maxAllowedHeightForCurrRow;
            }

            // Heights are compared to three decimals so float noise does not change weights.
            if (Math.Round(newHeight, 3) == Math.Round(currRowHeight, 3))
            {
                _cursorLocOfLastResizeOp = curCursorLoc;
                return;
            }

            float currWeight = _rowToResize.FillWeight;
            // Weight scales with height: height 50 at weight 1 dragged to 75 gives weight 1.5.
            float newWeight = (newHeight * currWeight) / currRowHeight;
            _rowToResize.FillWeight = newWeight;

            // Set FillWeights accordingly
            float totalWeightAdjustment = currWeight - newWeight;                     // -ve indicates that total is to be reduced
            // The weight change is spread evenly over the other fill rows and floored at 0; with
            // no other rows it becomes NaN, which InResizingRegion prevents for drags it finds.
            float weightAdjustmentPerFillRow = totalWeightAdjustment / orderedFillRows.Count;
            foreach (GridViewRow row in orderedFillRows)
            {
                float weight = row.FillWeight + weightAdjustmentPerFillRow;
                if (weight < 0)
                    weight = 0;
                row.FillWeight = weight;
            }

            _cursorLocOfLastResizeOp = curCursorLoc;

            // Cells are told only after every weight is set, so they see one consistent set.
            _rowToResize.ParentGridView.Cells.OnRowFillWeightChanged();
        }

        // Fields

        private const float RESIZING_REGION_ADJACENT_TO_ROW_BORDER_THICKNESS = 5f;
        private const float ROW_HEIGHT_MARGIN = 3f;

        private GridView _gridView;
        private GridViewRow _rowToResize;
        private PointF _cursorLocOfLastResizeOp;
    }
}
