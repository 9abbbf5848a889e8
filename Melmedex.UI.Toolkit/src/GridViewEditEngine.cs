using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Implements an edit engine for use by GridView cell classes
    /// </summary>
    public class GridViewEditEngine : EditEngine
    {
        private IGridViewEditableItem _host;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host"></param>
        public GridViewEditEngine(IGridViewEditableItem host, EditorType type) : base(host, type)
        {
            _host = host;
        }

        #region Overrides of EditEngine

        /// <summary>
        /// Establishes the behavior when users try to edit a read-only GridView cell by showing the
        /// cell's read-only clicked text, if any.
        /// </summary>
        protected override void EditOnReadOnlyHost()
        {
            // Assumes the host is a GridViewCell. Otherwise the cast gives null and reading the
            // property throws.
            if(!string.IsNullOrEmpty((_host as GridViewCell).ReadOnlyClickedText))
            {
                MessageBox.Show((Window)null, (_host as GridViewCell).ReadOnlyClickedText, "Melmedex Workbench", MessageBoxType.OK, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Performs actions before the edit is started.
        /// </summary>
        /// <param name="reason">The reason an EditEngine::BeginEdit was initiated.</param>
        /// <param name="value">The value that will be placed in the cell prior to the start of the edit. If this value is modified, the behavior of the host
        /// control is dependent on the type of editor host (Text-editable or not).</param>
        /// <param name="cancel">If set to true, the edit effort will be cancelled</param>
        protected override void OnBeginEdit(EditEngine.BeginEditReason reason, ref object value, out bool cancel)
        {
            // Only one cell is edited at a time: any edit in progress elsewhere is ended, and so
            // committed, first.
            if (_host.ParentGridView.IsCellBeingEdited)
            {
                _host.ParentGridView.CellBeingEdited.EndEdit();
            }
            GridViewCellEditEventArgs args = new GridViewBeforeCellEditEventArgs(_host as GridViewCell, value, reason);
            _host.ParentGridView.ProcessBeginCellEdit(args);
            // A handler of the grid's begin-edit event can stop the edit from starting.
            cancel = args.CancelEdit;
        }

        /// <summary>
        /// Performs actions after the cell editing is finalized.
        /// </summary>
        /// <param name="userCancelled">Whether the user cancelled the edit action.</param>
        /// <param name="reason">The reason the edit ended.</param>
        /// <param name="value">The current value of the edited cell.</param>
        /// <param name="cancel">May be set to true in order to cancel the edit action.</param>
        protected override void OnAfterEdit(bool userCancelled, EditEngine.EndEditReason reason, ref object value, out bool cancel)
        {
            GridViewCellEditEventArgs args = new GridViewAfterCellEditEventArgs(_host as GridViewCell, value, reason);
            // A cancel by the user is passed to handlers as a cancelled edit. They can reverse it
            // or change the value.
            args.CancelEdit = userCancelled;
            _host.ParentGridView.ProcessAfterCellEdit(args);
            // A value replaced by a handler becomes the value that is committed.
            value = args.Value;
            cancel = args.CancelEdit;
        }

        protected override void OnEndEditProcessed(EndEditReason reason)
        {
            base.OnEndEditProcessed(reason);

            GridViewCell cell = _host as GridViewCell;
            // A cell that is no longer in a grid skips the after-edit processing and navigation.
            if (cell == null || cell.ParentGridView == null) return;

            cell.ProcessAfterEndEdit(reason);
            cell.MarkCellDirty(true);

            if (reason == EndEditReason.EnterKeyPressed || reason == EndEditReason.ShiftEnterKeyPressed ||
                    reason == EndEditReason.TabKeyPressed || reason == EndEditReason.ShiftTabKeyPressed)
            {
                // Moving to the next cell happens only when the grid allows navigation during
                // editing.
                if (!cell.ParentGridView.NavigateOnEditing)
                    return;

                GridViewCellSearchDirection searchDirection;
                switch(reason)
                {
                    case EndEditReason.TabKeyPressed:
                        // With NoWrapOnEditing set, Tab in the last column stays in place instead
                        // of wrapping.
                        if (cell.ParentGridView.NoWrapOnEditing && cell.EndColumnIndex == cell.ParentGridView.ColumnCount - 1)
                            return;
                        searchDirection = GridViewCellSearchDirection.Right;
                        break;
                    case EndEditReason.ShiftTabKeyPressed:
                        if (cell.ParentGridView.NoWrapOnEditing && cell.StartColumnIndex == 0)
                            return;
                        searchDirection = GridViewCellSearchDirection.Left;
                        break;
                    case EndEditReason.ShiftEnterKeyPressed:
                        if (cell.ParentGridView.NoWrapOnEditing && cell.StartRowIndex == 0)
                            return;
                        searchDirection = GridViewCellSearchDirection.Up;
                        break;
                    // Enter moves down; in the last row with NoWrapOnEditing set, it stays in
                    // place.
                    default:
                        if (cell.ParentGridView.NoWrapOnEditing && cell.EndRowIndex == cell.ParentGridView.RowCount - 1)
                            return;
                        searchDirection = GridViewCellSearchDirection.Down;
                        break;
                }

                GridViewCell adjacentCell = _host.ParentGridView.SelectionManager.FindAdjacentSelectableCell(cell, searchDirection, true);
                if (adjacentCell != null)
                {
                    cell.InternalSetSelected(false, false);
                    adjacentCell.Selected = true;
                    if (_host != null && _host.ParentGridView != null)
                        _host.ParentGridView.FocusedCell = adjacentCell;
                }
            }
        }

        #endregion

    }
}
