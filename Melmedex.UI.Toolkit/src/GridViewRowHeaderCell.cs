/*
 * Serves as the row header cell for a grid view, always acting on the first of its associated
 * rows. It shows that row's 1-based number and tints itself when the row is selected. Pointer
 * positions near its top or bottom edge choose a row for the grid's row resizing engine, which
 * then does the resizing. Clicks either select the row's cells (a range with Shift, added to the
 * selection with Ctrl) or are passed to the grid view as a GridViewRowHeaderCellClickEventArgs.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a header cell in the row header of <see cref="GridView"/>.
    /// </summary>
    internal class GridViewRowHeaderCell : GridViewHeaderCell
    {
        // Constructors

        public GridViewRowHeaderCell()
        {
        }

        // Internal members

        protected override bool ParentIsSelected
        {
            get { return AssociatedRows[0].Selected; }
        }

        protected override string GetDefaultTextValue()
        {
            // Row indices start at 0, so row 0 is labelled "1".
            return (AssociatedRows[0].Index + 1).ToString();
        }

        /// <summary>
        /// The bottom 5 units resize this row, and the top 5 units resize the previous visible row,
        /// whose bottom border meets this row's top. For a row at Y=100 with height 20, Y=116 falls
        /// in the bottom band and Y=103 in the top band. The bottom is checked first, so in rows
        /// under 10 units high the overlap goes to this row.
        /// </summary>
        protected override bool InsideResizingRegion(PointF point)
        {
            GridViewRow associatedRow = AssociatedRows[0];
            if (point.Y > associatedRow.YCoordinate + associatedRow.Height - 5f)
            {
                // RowToResize is set even if the row is not resizable; only the return value
                // reflects IsResizable.
                ParentGridView.RowResizingEngine.RowToResize = associatedRow;
                return associatedRow.IsResizable;
            }
            if (point.Y < associatedRow.YCoordinate + 5f)
            {
                ParentGridView.RowResizingEngine.RowToResize = ParentGridView.Rows.GetPreviousVisibleRow(associatedRow);
                if (ParentGridView.RowResizingEngine.RowToResize == null)
                    return false;

                return ParentGridView.RowResizingEngine.RowToResize.IsResizable;
            }
            // Clearing the target makes later Resize and ResizeToContents calls on the engine do
            // nothing.
            ParentGridView.RowResizingEngine.RowToResize = null;
            return false;
        }

        protected override void Resize(PointF curCursorLoc)
        {
            ParentGridView.RowResizingEngine.Resize(curCursorLoc);
        }

        protected override void ResizeToContents()
        {
            ParentGridView.RowResizingEngine.ResizeToContents();
        }

        protected override void ChangeCursor()
        {
            ParentGridView.Cursor = Cursors.SplitVertical;
            _cursorChanged = true;
        }

        protected override void SelectAssociatedCells(MouseEventArgs args, bool respectClickBehaviorSettings)
        {
            // Only the built-in setting, or a caller not respecting the settings, selects cells
            // here; any other setting hands the click to the grid view with a read-only row list.
            if (!respectClickBehaviorSettings || ParentGridView.RowHeaderCellClickBehavior == GridViewHeaderCellClickBehavior.AutoSelectAssociatedCells)
                SelectAssociatedCells(args.Button, (args.Modifiers & Keys.Control) != Keys.None, (args.Modifiers & Keys.Shift) != Keys.None);
            else
                ParentGridView.ProcessRowHeaderCellClick(new GridViewRowHeaderCellClickEventArgs(AssociatedRows.AsReadOnly(), args));
        }

        protected override void SelectAssociatedCells(MouseButton button, bool ctrlKeyPressed, bool shiftKeyPressed)
        {
            bool selectionChanged = false;
            bool allColsSelected = false;

            GridViewRow associatedRow = AssociatedRows[0];
            int rowIndex = associatedRow.Index;

            // Without Ctrl the selection is cleared, except for a right-click on a row that is
            // already fully selected. That case keeps the selection and marks focus as set, so the
            // focused cell does not move.
            if (!ctrlKeyPressed)
            {
                if (button == MouseButton.Right && associatedRow.AllCellsSelected)
                    allColsSelected = true;
                else
                {
                    selectionChanged |= ParentGridView.SelectedCells.Count > 0;
                    ParentGridView.SelectedCells.InternalClear(false);
                }
            }

            if (shiftKeyPressed)
            {
                if (ParentGridView != null && ParentGridView.FocusedCell != null)
                {
                    int sourceRowIndex = ParentGridView.FocusedCell.StartRowIndex;
                    // The loop covers every row between the focused row and the clicked row,
                    // excluding the clicked row, which is handled below. With focus in row 2 and a
                    // click on row 5, the loop covers rows 2 to 4. With focus in row 7, it covers
                    // rows 6 and 7.
                    int row = sourceRowIndex < rowIndex ? sourceRowIndex : rowIndex + 1;

                    while (row < (sourceRowIndex < rowIndex ? rowIndex : sourceRowIndex + 1))
                    {
                        // Passing true keeps the focused cell where it is while the range is
                        // selected.
                        selectionChanged |= SelectCellsInRow(row, true);
                        row++;
                    }

                    if (ParentGridView.FocusedCell != null)
                        allColsSelected = true;
                }
            }

            // If focus was not marked as set, the first selectable visible cell of the clicked row
            // becomes the focused cell.
            selectionChanged |= SelectCellsInRow(rowIndex, allColsSelected);

            // The grid's selected cell list is rebuilt only if a clear or a cell selection
            // actually took place.
            if (selectionChanged)
                ParentGridView.UpdateSelectedCellList(null, true);
        }

        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);
            if (_resizing)
            {
                // The press location becomes the baseline from which the engine measures the delta
                // of the next Resize.
                ParentGridView.RowResizingEngine.CursorLocationOfLastResizeOp = args.Location;
            }
            return false;
        }

        protected override void OnAfterParentGridViewChanged(EventArgs args)
        {
            base.OnAfterParentGridViewChanged(args);
            if (ParentGridView != null)
            {
                HeaderStyle = ParentGridView.RowHeaderStyle;
            }
        }

        protected override void OnPaint_Flat(string text, Graphics graphics)
        {
            // The fill is drawn before the base paint, so the header text and border are drawn on
            // top of it.
            if (ParentIsSelected && HeaderStyle == GridViewHeaderStyle.Flat)
            {
                var brush = new SolidBrush(new Color((byte)255, (byte)187, (byte)0, (byte)110));
                graphics.FillRectangle(brush, Bounds);
                brush.Dispose();
            }
            base.OnPaint_Flat(text, graphics);
        }

        // Private member functions

        private bool SelectCellsInRow(int rowIndex, bool focusSet)
        {
            bool selectionChanged = false;

            int columnCount = ParentGridView.ColumnCount;
            for (int j = 0; j < columnCount; j++)
            {
                GridViewCell cell = ParentGridView.Cells[rowIndex, j];
                if (cell != null &&
                    cell.IsSelectable &&
                    ParentGridView.Columns[j].Visible)
                {
                    // Only the first qualifying cell takes focus; after that the flag stops any
                    // later cell from taking it.
                    if (!focusSet)
                    {
                        ParentGridView.FocusedCell = cell;
                        focusSet = true;
                    }

                    cell.InternalSetSelected(true, false);
                    selectionChanged = true;
                }
            }

            return selectionChanged;
        }
    }

    /// <summary>
    /// Provides data for a click on a row header cell of <see cref="GridView"/>.
    /// </summary>
    public class GridViewRowHeaderCellClickEventArgs : GridViewHeaderCellClickEventArgs
    {
        // Constructors and Destructor

        internal GridViewRowHeaderCellClickEventArgs(System.Collections.Generic.IList<GridViewRow> associatedRows, MouseEventArgs args)
            : base(args)
        {
            AssociatedRows = associatedRows;
        }

        // Public members

        /// <summary>
        /// Gets the <see cref="GridViewRow"/> that are selected by the operation.
        /// </summary>
        public System.Collections.Generic.IList<GridViewRow> AssociatedRows { get; private set; }
    }
}
