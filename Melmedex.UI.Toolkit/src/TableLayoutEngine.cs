/*
 * Turns the grid of child-control records, the row and column collections and the cell padding
 * into control positions and a panel size. Each record is stored in every cell its control spans,
 * so the matrix can hold one record many times. A Layout pass sizes columns, then rows, then
 * places each record once per pass. Suspend and resume calls nest; while suspended, Layout and
 * UpdateControlSize only set a flag, and ResumeLayout runs the deferred work when the count drops
 * back to zero.
 */
using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal class TableLayoutEngine : LayoutEngine
    {
        private TableLayoutPanel _tableLayoutPanel;
        private DynamicMatrix<TableLayoutChildControlInfo> _childControls;
        private TableLayoutRowCollection _rows;
        private TableLayoutColumnCollection _columns;
        private Padding _cellPadding;

        /// <summary>
        /// Pass counter compared with each record's LastPositioned in Layout; it advances after
        /// every completed pass.
        /// </summary>
        private int _layoutCount;
        /// <summary>
        /// Nesting depth of SuspendLayout calls; layout and size updates are deferred while it is
        /// above zero.
        /// </summary>
        private int _suspendLayoutCount;
        /// <summary>
        /// Set when a Layout call is skipped during suspension, so ResumeLayout can run it.
        /// </summary>
        private bool _needsLayout;
        private bool _controlSizeNeedsUpdated;
        /// <summary>
        /// Recorded at the start of each Layout and compared in the SizeChanged handler to avoid
        /// relaying out at an unchanged size.
        /// </summary>
        private Size _sizeOfParentDuringLastLayout;
        
        internal TableLayoutEngine(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;
            _childControls = new DynamicMatrix<TableLayoutChildControlInfo>(8, 5);
            _rows = new TableLayoutRowCollection(_tableLayoutPanel);
            _columns = new TableLayoutColumnCollection(_tableLayoutPanel);
            _cellPadding = new Padding(2, 2, 1, 1);
            _layoutCount = 1;

            // Resizing the panel triggers a relayout through ParentTableLayoutPanel_SizeChanged.
            _tableLayoutPanel.SizeChanged += ParentTableLayoutPanel_SizeChanged;
        }

        // The TableLayoutPanel has its own version of PerformLayout().  This is performed so that the
        // layout's OnLayoutPerformed() method can get called.  This is not easily accomplished within
        // this class, but inside the TableLayoutPanel class we know what OnLayoutPerformed() waits for
        // to get called.  Allowing the PerformLayout() method of the TableLayoutPanel to make this call
        // makes sure it gets called in the correct order.
        //
        public void PerformLayout(bool ignoreSuspendedLayoutCount)
        {
            // Passing true lets ResumeLayout force the pass even though the suspend count gates
            // plain Layout calls.
            Layout(ignoreSuspendedLayoutCount);
            OnLayoutPerformed(new EventArgs());
        }

        internal Padding CellPadding
        {
            get { return _cellPadding; }
            set
            {
                if (value != _cellPadding)
                {
                    _cellPadding = value;
                    // Goes through the suspend check, so a padding change made while suspended
                    // only marks the layout as needed.
                    Layout();
                }
            }
        }

        internal TableLayoutRowCollection Rows
        {
            get { return _rows; }
        }

        internal TableLayoutColumnCollection Columns
        {
            get { return _columns; }
        }

        internal DynamicMatrix<TableLayoutChildControlInfo> ChildControls
        {
            get { return _childControls; }
        }

        // update the size of the control.  this uses the column width and row height of all rows and columns
        //
        internal void UpdateControlSize()
        {
            UpdateControlSize(false);
        }

        internal void UpdateControlSize(bool ignoreSuspendedLayoutCount)
        {
            // The size is computed from current row heights and column widths, so a deferred
            // update waits for ResumeLayout, which runs it after the deferred layout.
            if (!ignoreSuspendedLayoutCount && _suspendLayoutCount > 0)
            {
                _controlSizeNeedsUpdated = true;
                return;
            }

            // Absolute rows count their Value and the others their last computed Height; rows
            // Absolute 20 and AutoSize with height 15 give 35.
            int height = 0;
            foreach (TableLayoutRow row in Rows)
            {
                if (row.SizeType == TableLayoutSizeType.Absolute)
                {
                    height += row.Value;
                }
                else
                {
                    height += row.Height;
                }
            }

            // Only under Qt with a ScrollArea grandparent is a fixed extra added to the height.
            if (Parent.Parent is ScrollArea && Application.IsUsingQt)
                height += 50;

            int width = 0;
            foreach (TableLayoutColumn column in Columns)
            {
                if (column.SizeType == TableLayoutSizeType.Absolute)
                {
                    width += column.Value;
                }
                else
                {
                    width += column.Width;
                }
            }

            if (Application.IsUsingQt && Parent.Parent is ScrollArea)
            {
                ScrollArea sa = (ScrollArea)Parent.Parent;

                // Each axis whose stretch policy is Fixed gets its minimum pinned to the computed
                // size; a non-fixed axis keeps its existing minimum.
                if (sa.VStretchPolicy == StretchPolicy.Fixed && sa.HStretchPolicy == StretchPolicy.Fixed)
                {
                    _tableLayoutPanel.MinimumSize = new Size(width, height);
                }
                else if (sa.HStretchPolicy == StretchPolicy.Fixed)
                {
                    _tableLayoutPanel.MinimumSize = new Size(width, _tableLayoutPanel.MinimumSize.Height);
                }
                else if (sa.VStretchPolicy == StretchPolicy.Fixed)
                {
                    _tableLayoutPanel.MinimumSize = new Size(_tableLayoutPanel.MinimumSize.Width, height);
                }
            }

            _tableLayoutPanel.Size = new Size(width, height);
        }

        internal void SuspendLayout()
        {
            _suspendLayoutCount++;
        }

        internal void ResumeLayout()
        {
            // The guard keeps an unmatched resume from driving the count negative; layout runs
            // before the size update so the size uses freshly computed widths and heights.
            if (_suspendLayoutCount > 0) _suspendLayoutCount--;
            if (_suspendLayoutCount == 0)
            {
                if (_needsLayout)
                {
                    _needsLayout = false;
                    PerformLayout(true);
                }
                if (_controlSizeNeedsUpdated)
                {
                    _controlSizeNeedsUpdated = false;
                    UpdateControlSize();
                }
            }
        }

        internal void AddChildControl(Control control, int row, int column, int rowSpan, int columnSpan)
        {
            // ensure there are enough rows and columns
            if (row + rowSpan > Rows.Count)
            {
                IncreaseRowCount(row + rowSpan);
            }
            if (column + columnSpan > Columns.Count)
            {
                IncreaseColumnCount(column + columnSpan);
            }

            // add control to matrix
            TableLayoutChildControlInfo childControlInfo = new TableLayoutChildControlInfo(_tableLayoutPanel, control);

            // The same record is stored in every covered cell; columns are added only while on the
            // first row so each appears once in AssociatedColumns, while each row is added once.
            for (int t_row = row; t_row < (row + rowSpan); t_row++)
            {
                childControlInfo.AssociatedRows.Add(Rows[t_row]);
                for (int t_column = column; t_column < (column + columnSpan); t_column++)
                {
                    // if there is a control in the cell we are replacing, then remove that control's
                    // reference to this cell
                    //
                    TableLayoutChildControlInfo oldChildControlInfo =
                        _childControls[t_row, t_column];
                    if (oldChildControlInfo != null)
                    {
                        // Removing through the panel's collection runs RemoveChildControl, which
                        // clears every cell of the old control, including cells outside the new
                        // span, before this cell is overwritten.
                        _tableLayoutPanel.Controls.Remove(oldChildControlInfo.Control);
                    }

                    if (t_row == row)
                        childControlInfo.AssociatedColumns.Add(Columns[t_column]);

                    _childControls[t_row, t_column] = childControlInfo;
                }
            }
        }

        internal void RemoveChildControl(Control control)
        {
            // see if control is a child control
            TableLayoutChildControlInfo childControlInfo = FindControlInfo(control);
            if (childControlInfo == null)
            {
                return;
            }

            int startRowIndex = childControlInfo.StartingRowIndex;
            int endRowIndex = childControlInfo.EndingRowIndex;
            int startColumnIndex = childControlInfo.StartingColumnIndex;
            int endColumnIndex = childControlInfo.EndingColumnIndex;

            // Clears the whole rectangle given by the record's starting and ending indices, so
            // every cell a spanning control occupied becomes empty.
            for (int rowIndex = startRowIndex; rowIndex <= endRowIndex; rowIndex++)
            {
                for (int columnIndex = startColumnIndex; columnIndex <= endColumnIndex; columnIndex++)
                {
                    _childControls[rowIndex, columnIndex] = null;
                }
            }

            // Emptied after the cells are cleared, since the ending indices read above may depend
            // on these lists.
            childControlInfo.AssociatedRows.Clear();
            childControlInfo.AssociatedColumns.Clear();
        }

        internal Control GetControlAtRowColumnCoordinate(int row, int column)
        {
            TableLayoutChildControlInfo childControlInfo = _childControls[row, column];
            if (childControlInfo == null)
            {
                return null;
            }
            return childControlInfo.Control;
        }

        protected override void Layout()
        {
            Layout(false);
        }

        protected void Layout(bool ignoreSuspendedLayoutCount)
        {
            if (!ignoreSuspendedLayoutCount && _suspendLayoutCount > 0)
            {
                _needsLayout = true;
                return;
            }

            // Stored before setup so a SizeChanged arriving at this same size does not start
            // another pass.
            _sizeOfParentDuringLastLayout = Parent.Size;

            // Columns are sized with rowsHaveBeenCalculated false, so auto-size columns measure
            // from preferred sizes before any row height exists; rows are sized after columns.
            _columns.SetupColumns(false);
            _rows.SetupRows();

            // A spanning record is met once per covered cell; comparing LastPositioned with the
            // pass counter positions it only once per pass.
            foreach (TableLayoutChildControlInfo ctrl in _childControls)
            {
                if (ctrl != null)
                {
                    if (ctrl.LastPositioned != _layoutCount)
                    {
                        ctrl.PositionControl();
                        ctrl.LastPositioned = _layoutCount;
                    }
                }
            }

            _layoutCount++;
        }

        private void IncreaseRowCount(int rowCount)
        {
            int rowIncreaseCount = rowCount - Rows.Count;
            for (int i = 0; i < rowIncreaseCount; i++)
            {
                // Rows added to fit a control are AutoSize with a value of 0.
                Rows.Add(TableLayoutSizeType.AutoSize, 0);
            }
        }

        private void IncreaseColumnCount(int columnCount)
        {
            int columnIncreaseCount = columnCount - Columns.Count;
            for (int i = 0; i < columnIncreaseCount; i++)
            {
                Columns.Add(TableLayoutSizeType.AutoSize, 0);
            }
        }

        internal TableLayoutChildControlInfo FindControlInfo(Control control)
        {
            // Linear scan of every cell; a spanning control matches at its first cell in
            // enumeration order, and null is returned when absent.
            foreach (TableLayoutChildControlInfo child in _childControls)
            {
                if (child != null && child.Control == control)
                {
                    return child;
                }
            }
            return null;
        }

        private void ParentTableLayoutPanel_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            // A size equal to the one recorded at the last layout is skipped, which stops a
            // relayout from re-triggering itself.
            if (args.Size != _sizeOfParentDuringLastLayout)
            {
                this.PerformLayout();
            }
        }
    }
}
