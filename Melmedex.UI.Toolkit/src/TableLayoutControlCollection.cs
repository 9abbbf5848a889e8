using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a collection of controls used by the <see cref="TableLayoutPanel"/> control.  The control
    /// collection overrides some of the add and remove signatures so additional location and span information
    /// about the control being added or removed can be handled.
    /// </summary>
    [Published]
    public class TableLayoutControlCollection : ControlCollection
    {
        private TableLayoutPanel _tableLayoutPanel;

        internal TableLayoutControlCollection(TableLayoutPanel tableLayoutPanel) :
            base(tableLayoutPanel.InternalControl.Controls)
        {
            _tableLayoutPanel = tableLayoutPanel;
        }

        [Published]
        public override void Add(Control control)
        {
            Add(control, 0, 0);
        }

        [Published]
        public void Add(Control control, int row, int column)
        {
            Add(control, row, column, 1, 1);
        }

        [Published]
        public void Add(Control control, int row, int column, int rowSpan, int columnSpan)
        {
            // if the control's parent is already this table layout panel, then remove it so that we don't
            // have duplicate controls
            //
            if (control.Parent == _tableLayoutPanel)
            {
                Remove(control);
            }

            // The matrix is updated before the control joins the base collection; this may grow
            // the grid and may evict controls already in the target cells.
            _tableLayoutPanel.LayoutEngine.AddChildControl(control, row, column, rowSpan, columnSpan);

            base.Add(control);
        }

        [Published]
        public override void Remove(Control control)
        {
            // Clearing the cells first keeps the matrix from pointing at a control that is no
            // longer a child.
            _tableLayoutPanel.LayoutEngine.RemoveChildControl(control);
            base.Remove(control);
        }

        [Published]
        public override void RemoveAt(int index)
        {
            int controlCurrentIndex = 0;
            // The index counts controls in enumeration order, not cells; an index past the end
            // removes nothing.
            foreach (Control control in this)
            {
                if (controlCurrentIndex == index)
                {
                    Remove(control);
                    return;
                }
                controlCurrentIndex++;
            }

        }

        [Published]
        public override void Clear()
        {
            // A copy is enumerated because Remove changes the collection being walked.
            foreach (Control control in new List<Control>(this))
            {
                Remove(control);
            }
        }

        /// <summary>
        /// Returns the control at the given cell.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        [Published]
        public Control this[int row, int column]
        {
            get { return _tableLayoutPanel.LayoutEngine.GetControlAtRowColumnCoordinate(row, column); }
        }

        /// <summary>
        /// Retrieves the starting cell and the spans of the given control.
        /// </summary>
        /// <param name="control">The control to look up.</param>
        /// <param name="row">Receives the starting row.</param>
        /// <param name="column">Receives the starting column.</param>
        /// <param name="rowSpan">Receives the number of rows spanned.</param>
        /// <param name="columnSpan">Receives the number of columns spanned.</param>
        /// <returns>True if the control is contained in the table; otherwise false.</returns>
        [Published]
        public bool GetControlLocation(Control control, ref int row, ref int column, ref int rowSpan, ref int columnSpan)
        {
            TableLayoutChildControlInfo info = _tableLayoutPanel.LayoutEngine.FindControlInfo(control);
            if (info != null)
            {
                row = info.StartingRowIndex;
                column = info.StartingColumnIndex;
                rowSpan = info.RowSpan;
                columnSpan = info.ColumnSpan;
                return true;
            }
            return false;
        }
    }
}
