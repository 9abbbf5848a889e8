/*
 * Header cell for a grid column; every member reads the first entry of AssociatedColumns. It
 * produces a letter label from the column index, decides whether a point lies in a resize zone and
 * hands the actual resizing to the grid's column resizing engine. A click either selects the cells
 * of the column (with Ctrl and Shift handling) or, under other click behaviour settings, becomes
 * an event of the grid. A selected column in the flat style gets a gradient background.
 */
using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    internal class GridViewColumnHeaderCell : GridViewHeaderCell
    {
        public GridViewColumnHeaderCell()
            : base()
        {
        }
        
        protected override bool ParentIsSelected
        {
            // Selection state comes from the first associated column.
            get { return AssociatedColumns[0].Selected; }
        }
        
        /// <summary>
        /// Produces spreadsheet-style letters: index 0 gives "A", 25 gives "Z", 26 gives "AA", 27
        /// gives "AB".
        /// </summary>
        protected override string GetDefaultTextValue()
        {
            int colIndex = AssociatedColumns[0].Index;
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            
            int val = colIndex;
            int quotient = -1;
            int rem = -1;

            // The -1 start makes the loop run at least once, so index 0 still yields "A".
            while (quotient != 0)
            {
                // For 27: 27 / 26 gives quotient 1, remainder 1, so "B" is written and val becomes
                // 0; next 0 / 26 gives remainder 0, so "A" goes in front, giving "AB".
                quotient = Math.DivRem(val, 26, out rem);
                sb.Insert(0, char.ConvertFromUtf32(65 + rem));
                // Subtracting 1 makes the letters bijective base 26 (no zero digit), which is why
                // 26 becomes "AA" and not "BA".
                val = quotient - 1;
            }
            
            return sb.ToString();
        }
        
        protected override bool InsideResizingRegion(PointF point)
        {
            GridViewColumn col = AssociatedColumns[0];
            // The last 5 units of this column, for example X above 295 for a column at 200 with
            // width 100, belong to its own right border; the engine must still confirm the column
            // before it is stored for resizing.
            if (point.X > col.XCoordinate + col.Width - 5) // inside the right border
            {
                if (ParentGridView.ColumnResizingEngine.InResizingRegion(point) == col)
                {
                    ParentGridView.ColumnResizingEngine.ColumnToResize = col;
                    return true;
                }
                // A failed edge check returns false without changing ColumnToResize.
                return false;
            }
            
            // The first 5 units of this column belong to the right border of the previous visible
            // column, so dragging there resizes that column; with no visible predecessor there is
            // nothing to resize.
            if (point.X < col.XCoordinate + 5) // inside the left border
            {
                GridViewColumn prevCol = ParentGridView.Columns.GetPreviousVisibleColumn(col);
                if (prevCol == null)
                {
                    return false;
                }
                if (ParentGridView.ColumnResizingEngine.InResizingRegion(point) == prevCol)
                {
                    ParentGridView.ColumnResizingEngine.ColumnToResize = prevCol;
                    return true;
                }
                return false;
            }
            
            // A point away from both borders clears the column to resize, so a later Resize call
            // does nothing.
            ParentGridView.ColumnResizingEngine.ColumnToResize = null;
            return false;
        }
        
        protected override void Resize(PointF curCursorLoc)
        {
            ParentGridView.ColumnResizingEngine.Resize(curCursorLoc);
        }
        
        protected override void ResizeToContents()
        {
            ParentGridView.ColumnResizingEngine.ResizeToContents();
        }
        
        protected override void ChangeCursor()
        {
            ParentGridView.Cursor = Cursors.SplitHorizontal;
            // _cursorChanged is state inherited from the base cell.
            _cursorChanged = true;
        }
        
        protected override void SelectAssociatedCells(MouseEventArgs args, bool respectClickBehaviorSettings)
        {
            // Only the default click behaviour, or a caller not respecting the settings, selects
            // cells here; any other setting passes the click to the grid as an event.
            if (!respectClickBehaviorSettings || ParentGridView.ColumnHeaderCellClickBehavior == GridView.DefaultHeaderClickBehavior)
            {
                // Ctrl and Shift are read from the modifier flags of the click.
                SelectAssociatedCells(args.Button, (args.Modifiers & Keys.Control) != 0, (args.Modifiers & Keys.Shift) != 0);
                return;
            }

            // The handler receives a read-only view of AssociatedColumns together with the
            // original mouse arguments.
            ParentGridView.ProcessColumnHeaderCellClick(new GridViewColumnHeaderCellClickEventArgs(AssociatedColumns.AsReadOnly(), args));
        }

        protected override void SelectAssociatedCells(MouseButton button, bool ctrlKeyPressed, bool shiftKeyPressed)
        {
            // someChanges decides whether the selection list is rebuilt at the end; focusSet stops
            // later steps from moving the focused cell.
            bool someChanges = false;
            bool focusSet = false;
            
            GridViewColumn col = AssociatedColumns[0];
            int colIndex = col.Index;
            
            // if ctrl key is not pressed and some other column was earlier selected, deselect it
            if (!ctrlKeyPressed)
            {
                // A right click on a column whose cells are all selected keeps the selection and
                // the focus.
                if (button == Melmedex.UI.Toolkit.MouseButton.Right && col.AllCellsSelected)
                {
                    focusSet = true;
                }
                else
                {
                    // Any existing selection counts as a change because it is cleared.
                    someChanges |= ParentGridView.SelectedCells.Count > 0;
                    ParentGridView.SelectedCells.InternalClear(false);
                }
            }
            
            // select all columns between the last focused column and this column
            if (shiftKeyPressed && ParentGridView != null && ParentGridView.FocusedCell != null)
            {
                int focusStartColIndex = ParentGridView.FocusedCell.StartColumnIndex;
                int startColIndex = (focusStartColIndex < colIndex) ? focusStartColIndex : colIndex + 1;
                int endColIndex = (focusStartColIndex < colIndex) ? colIndex : focusStartColIndex + 1;
                while (startColIndex < endColIndex)
                {
                    someChanges |= SelectCellsInColumn(startColIndex, /*forceFocusSet:*/ true);
                    startColIndex++;
                }
                
                // The focus already exists, so the clicked column must not take it over.
                if (ParentGridView.FocusedCell != null)
                {
                    focusSet = true;
                }
            }
            
            // Without Shift, or without a focused cell, the first selectable cell of the clicked
            // column becomes focused.
            someChanges |= SelectCellsInColumn(colIndex, focusSet);
            
            if (someChanges)
            {
                // Cells were marked with updateSelList false, so the grid's selection list is
                // rebuilt once here after all of them are marked.
                ParentGridView.UpdateSelectedCellList(null, true);
            }
        }
        
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (_resizing)
            {
                // The press position becomes the reference point from which the engine measures
                // the first drag delta.
                ParentGridView.ColumnResizingEngine.CursorLocationOfLastResizeOp = args.Location;
            }
            return false;
        }
        
        protected override void OnAfterParentGridViewChanged(EventArgs args)
        {
            base.OnAfterParentGridViewChanged(args);
            
            if (ParentGridView != null)
            {
                // The grid's header style is copied when the cell is attached to a grid; detaching
                // keeps the last style.
                HeaderStyle = ParentGridView.ColumnHeaderStyle;
            }
        }
        
        protected override void OnPaint_Flat(string text, Graphics graphics)
        {
            // The two colours differ only in their last component, running from the top to the
            // bottom of the cell; the brush is disposed right after filling, and the base painting
            // runs afterwards.
            if (ParentIsSelected && HeaderStyle == GridViewHeaderStyle.Flat) // draw a gradient-filled background if the column is selected
            {
                RectangleF bounds = Bounds;
                
                Melmedex.Utilities.Color startColor = new Melmedex.Utilities.Color(255, 187, 0, 40);
                Melmedex.Utilities.Color endColor = new Melmedex.Utilities.Color(255, 187, 0, 180);

                PointF startPoint = new PointF(0, bounds.Y);
                PointF endPoint = new PointF(0, bounds.Bottom);
                LinearGradientBrush gdiBrush = new LinearGradientBrush(startPoint, endPoint, startColor, endColor);

                graphics.FillRectangle(gdiBrush, bounds);

                gdiBrush.Dispose();
            }
            
            base.OnPaint_Flat(text, graphics);
        }
        
        private bool SelectCellsInColumn(int colIndex, bool focusSet)
        {
            bool someChanges = false;
            int rows = ParentGridView.RowCount;
            for (int iRow = 0; iRow < rows; iRow++)
            {
                // Hidden rows, non-selectable cells and empty positions are skipped.
                GridViewCell cell = ParentGridView.Cells[iRow, colIndex];
                if (cell != null && cell.IsSelectable && ParentGridView.Rows[iRow].Visible)
                {
                    // Only the first qualifying cell can take the focus, and only when the caller
                    // did not already settle it.
                    if (!focusSet)
                    {
                        ParentGridView.FocusedCell = cell;
                        focusSet = true;
                    }
                    cell.InternalSetSelected(true, /*updateSelList:*/ false);
                    // Reports true for any qualifying cell, even one that was already selected.
                    someChanges = true;
                }
            }
            
            return someChanges;
        }
    }
}
