/*
 * Default input state of the grid. It tracks the cell under the pointer and the cell a press
 * started on, and forwards mouse and key events to cells first and to the grid's HidHandler when a
 * cell does not handle them. It also runs clipboard, delete and context-menu shortcuts. Touching a
 * resize border on an axis without headers switches to a resize-region state, and dragging a
 * pressed cell more than 6 units starts a cell drag. Resting on a cell until the hover timer ticks
 * switches to GridViewToolTipState, which keeps this object to return to.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit {

    internal class GridViewDefaultState : GridViewControlState {

        /// <summary>
        /// Cell that last received ProcessMouseEnter. Each move compares against it to send leave
        /// and enter notifications, and the hover timer reads it when it fires.
        /// </summary>
        private GridViewCell _lastCellMouseWasOver;
        /// <summary>
        /// Cell a press started on. It receives move, up and double-click events until the button
        /// that pressed it is released, a drag starts, or focus is lost.
        /// </summary>
        private GridViewCell _cellMouseIsDownOn;
        /// <summary>
        /// Button that set _cellMouseIsDownOn; only the release of this button clears that capture.
        /// </summary>
        private MouseButton _initialButtonPressedOnCell;
        /// <summary>
        /// Press location, used as the origin for the drag threshold.
        /// </summary>
        private PointF _ptMouseWentDownAt;
        /// <summary>
        /// Started when the pointer enters a cell and stopped on leaving it, on a press, or on a
        /// state switch; a tick opens the tooltip state. It is protected so the resize-region
        /// subclasses can stop it after base handlers run.
        /// </summary>
        protected Timer _hoverTimer;

        public GridViewDefaultState(GridView owner) : base(owner) {
            _hoverTimer = new Timer();
            _hoverTimer.Interval = 700;
            _hoverTimer.Tick += new EventDelegate(_hoverTimer_Tick);
        }

        internal override void OnMouseMove(WorldMouseEventArgs args) {
            base.OnMouseMove(args);

            //if mouse is down on a cell, forward event to it
            if (_cellMouseIsDownOn != null) {

                //if mouse moved, but the cell handled it, just eat the event
                if (_cellMouseIsDownOn.ProcessMouseMove(args)) {
                    return;
                }
                else if (PointF.CalculateManhattanDistance(args.Location, _ptMouseWentDownAt) > 6) {
                    GridViewCell cellMouseWentDownOn = _cellMouseIsDownOn;
                    _cellMouseIsDownOn = null;
                    _gridView.ProcessCellDrag(cellMouseWentDownOn, args.Button);
                }
            }

            //if no column headers, check column resizing region
            if (!_gridView.ColumnHeadersVisible && InColumnResizingRegion(args.Location)) {
                // Once a resizing state has been installed, the rest of this handler is skipped so
                // no hover tracking runs on the replaced state.
                return;
            }

            //if no row headers, check row resizing region
            if (!_gridView.RowHeadersVisible && InRowResizingRegion(args.Location)) {
                return;
            }

            //get the cell that we're hovering over
            GridViewCell curCell = _gridView.Cells.GetCellAtPoint(args.Location);

            // On a change of cell, the old cell gets a leave and the timer stops, then the new
            // cell gets an enter and the timer starts, so the tooltip delay counts from entering
            // the current cell.
            if (_lastCellMouseWasOver != curCell) {

                //if cell was previously not null, send mouse left message to it
                if (_lastCellMouseWasOver != null) {
                    _lastCellMouseWasOver.ProcessMouseLeave(new EventArgs());
                    _hoverTimer.Stop();
                }

                if (curCell != null) {
                    curCell.ProcessMouseEnter(new EventArgs());
                    _hoverTimer.Start();
                }
                _lastCellMouseWasOver = curCell;

            }

            if (curCell != null) {
                curCell.ProcessMouseMove(args);
            }
        }

        internal override void OnMouseLeave(EventArgs args) {
            base.OnMouseLeave(args);

            if (_lastCellMouseWasOver != null) {
                _lastCellMouseWasOver.ProcessMouseLeave(args);
                _lastCellMouseWasOver = null;
            }
        }

        internal override void OnMouseDown(WorldMouseEventArgs args) {
            base.OnMouseDown(args);
            _hoverTimer.Stop();

            _ptMouseWentDownAt = args.Location;

            // A press while another button is already held keeps the original cell and button, so
            // only the first button's release ends the capture.
            if (_cellMouseIsDownOn == null) {
                _cellMouseIsDownOn = _gridView.Cells.GetCellAtPoint(args.Location);

                if (_cellMouseIsDownOn != null) {
                    _initialButtonPressedOnCell = args.Button;
                }
            }

            //if a cell had mouse going down on it, check if it handled the mouse button
            if (_cellMouseIsDownOn != null) {

                //if handled the event, just return
                if (_cellMouseIsDownOn.ProcessMouseDown(args)) {
                    return;
                }

                //otherwise, let HID handle the event
                else if (_cellMouseIsDownOn != null && _cellMouseIsDownOn.ParentGridView == _gridView){  //Note: We need to double check cells as a cell could have been processed as not handled...but been removed from grid causing crudy code in event handlers
                    _gridView.HidHandler.ProcessMouseDownOnCell(args,_cellMouseIsDownOn);
                }
            }
        }

        internal override void OnMouseUp(WorldMouseEventArgs args) {
            base.OnMouseUp(args);

            if (_cellMouseIsDownOn != null) {
                // Both the cell and the HidHandler see every release on a captured cell, but the
                // capture is dropped only when the released button is the one that started it.
                bool handled = _cellMouseIsDownOn.ProcessMouseUp(args);
                _gridView.HidHandler.ProcessMouseUpOnCell(args,_cellMouseIsDownOn);

                if (_initialButtonPressedOnCell == args.Button) {
                    _cellMouseIsDownOn = null;
                }
                if (handled) {
                    return;
                }
            }

            // When no cell handled the release, a right release asks for a context menu at the
            // location of the underlying mouse event, not the world location.
            if (args.Button == MouseButton.Right) {
                _gridView.ProcessBeforeShowContextMenu(args.MouseEventArgs.Location);
            }
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args) {
            base.OnMouseDoubleClick(args);

            //if a cell had mouse going down on it, check if it handled the mouse button
            if (_cellMouseIsDownOn != null) {

                //if handled the mouse double click event, just return
                if (_cellMouseIsDownOn.ProcessMouseDoubleClick(args)) {
                    return;
                }
            }

            //if still don't have a match, send to focused cell
            if (FocusedCell != null && _cellMouseIsDownOn == FocusedCell) {
                _gridView.ProcessCellMouseDoubleClick(new GridViewCellMouseClickEventArgs(FocusedCell));
            }
        }

        /// <summary>
        /// Keys go to the focused cell, then to the HidHandler, then to the built-in shortcuts
        /// below, and the first that reports handled ends the chain. The modifier checks use
        /// equality, so Ctrl+Shift+C, for example, does not copy.
        /// </summary>
        internal override void OnKeyDown(KeyEventArgs args) {
            base.OnKeyDown(args);

            //move to focused cell till handled, and if not handled, try keyboard interface
            if (FocusedCell != null) {
                if (FocusedCell.ProcessKeyDown(args)) {
                    return;
                }
            }

            if (_gridView.HidHandler.ProcessKeyDown(args)) {
                return;
            }

            switch (args.KeyCode) {
                case Keys.Insert:
                    if (args.Modifiers == Keys.Control) {
                        // A true result from the grid skips the built-in copy of the focused text
                        // cell; the paste branches below work the same way.
                        if (!_gridView.ProcessCopyRequested()) {
                            CopyValuesToClipboard();
                        }
                    }
                    else if (args.Modifiers == Keys.Shift) {
                        if (!_gridView.ProcessPasteRequested()) {
                            PasteValueFromClipboard();
                        }
                    }
                    break;

                case Keys.C:
                    if (args.Modifiers==Keys.Control) {
                        if (!_gridView.ProcessCopyRequested()) {
                            CopyValuesToClipboard();
                        }
                    }
                    break;

                case Keys.V:
                    if (args.Modifiers == Keys.Control) {
                        if (!_gridView.ProcessPasteRequested()) {
                            PasteValueFromClipboard();
                        }
                    }
                    break;

                case Keys.Delete:
                    DeleteSelectedValues();
                    break;

                case Keys.Apps:
                    ProcessAppKeyDown();
                    break;

                case Keys.F10:
                    // Shift+F10 opens the context menu like the Apps key.
                    if (args.Shift) {
                        ProcessAppKeyDown();
                    }
                    break;
            }
        }

        internal override void OnKeyPress(KeyPressEventArgs args) {
            base.OnKeyPress(args);

            //move to focused cell
            if (FocusedCell != null) {
                FocusedCell.ProcessKeyPress(args);
            }
        }

        internal override void OnKeyUp(KeyEventArgs args) {
            base.OnKeyUp(args);

            //move to focused cell till handled, and if not handled, try keyboard interface
            if (FocusedCell != null) {
                if (FocusedCell.ProcessKeyUp(args)) {
                    return;
                }
            }

            _gridView.HidHandler.ProcessKeyUp(args);
        }

        internal override void OnLostFocus(EventArgs args) {
            base.OnLostFocus(args);
            // Dropping the capture here means a release arriving after focus is lost is not routed
            // to the old cell.
            _cellMouseIsDownOn = null;
        }

        /// <summary>
        /// Pass-through to the grid, so the grid alone holds which cell has focus.
        /// </summary>
        private GridViewCell FocusedCell {
            get {
                return _gridView.FocusedCell;
            }
            set {
                _gridView.FocusedCell = value;
            }
        }

        /// <summary>
        /// With no focused cell, the menu point is the centre of the grid's Bounds; e.g. a 400 by
        /// 300 grid at (10,20) gives (210,170). Otherwise it is the focused cell's centre,
        /// converted out of world coordinates and truncated.
        /// </summary>
        private void ProcessAppKeyDown() {
            Point ptToProcessContextMenu;
            if (FocusedCell == null) {
                Rectangle bounds = _gridView.Bounds;
                int centerX = bounds.Size.Width / 2;
                int centerY = bounds.Size.Height / 2;
                ptToProcessContextMenu = Point.Offset(bounds.Location, centerX, centerY);
            }
            else {
                ptToProcessContextMenu = Point.Truncate(_gridView.WorldConverter.TransformFromWorldPoint(FocusedCell.Bounds.CenterPoint)); 
            }

            _gridView.ProcessBeforeShowContextMenu(ptToProcessContextMenu);
        }

        /// <summary>
        /// Copies only when the focused cell is a GridViewTextCell. Null or empty text still puts a
        /// DataObject holding no text on the clipboard.
        /// </summary>
        private void CopyValuesToClipboard() {
            DataObject ido = new DataObject();

            GridViewTextCell cell = FocusedCell as GridViewTextCell;
            if (cell == null) {
                return;
            }

            string txt = cell.Text;
            if (!string.IsNullOrEmpty(txt)) {
                ido.SetText(txt);
            }
            Clipboard.SetDataObject(ido);
        }

        /// <summary>
        /// Does nothing for a read-only or non-text focused cell, an empty clipboard, or clipboard
        /// data without text. Otherwise it raises the after-edit event with reason Unknown, so
        /// handlers can cancel or replace args.Value. The result is assigned through an as-string
        /// cast, so a non-string value becomes null.
        /// </summary>
        private void PasteValueFromClipboard() {
            GridViewTextCell cell = FocusedCell as GridViewTextCell;
            if (cell == null || cell.ReadOnly) {
                return;
            }

            DataObject ido = Clipboard.GetDataObject();
            if (ido == null) {
                return;
            }

            string txt = ido.GetText();
            if (txt == null) {
                return;
            }

            GridViewCellEditEventArgs args = new GridViewAfterCellEditEventArgs(cell, txt, InPlaceEditing.EditEngine.EndEditReason.Unknown);
            _gridView.ProcessAfterCellEdit(args);

            if (!args.CancelEdit) {
                cell.Text = args.Value as string;
            }
        }

        /// <summary>
        /// Works on a copy of SelectedCells so ProcessDeleteValue can change the selection without
        /// disturbing the loop; read-only cells are left untouched.
        /// </summary>
        private void DeleteSelectedValues() {

            //keep a copy of selection
            GridViewCell[] cellsSelected = new GridViewCell[_gridView.SelectedCells.Count];
            _gridView.SelectedCells.CopyTo(cellsSelected, 0);

            foreach (GridViewCell curCell in cellsSelected) {
                if (curCell.ReadOnly) {
                    continue;
                }

                curCell.ProcessDeleteValue();
            }
        }

        private void _hoverTimer_Tick(object sender, System.EventArgs args) {
            // Stopping first makes the timer fire only once per hover.
            _hoverTimer.Stop();
            SetToolTipState();
        }

        private void SetToolTipState() {
            if (_lastCellMouseWasOver != null) {
                // Passes this state as the one to return to; nothing happens if the pointer is
                // over no cell.
                _gridView.CurrentControlState = new GridViewToolTipState(this,_lastCellMouseWasOver,_gridView);
            }
        }

        /// <summary>
        /// Returns true after switching to the resize-region state when the point lies on a column
        /// border. The hover timer is stopped first, so this object, no longer current, cannot
        /// later switch to a tooltip.
        /// </summary>
        private bool InColumnResizingRegion(PointF pt) {

            GridViewColumn columnResizingRegionBorderCursorIsOver = _gridView.ColumnResizingEngine.InResizingRegion(pt);

            if (columnResizingRegionBorderCursorIsOver == null) {
                return false;
            }

            _hoverTimer.Stop();
            _gridView.CurrentControlState = new GridViewCursorInColumnResizingRegionState(_gridView, columnResizingRegionBorderCursorIsOver);
            return true;
        }

        /// <summary>
        /// Row counterpart of InColumnResizingRegion.
        /// </summary>
        private bool InRowResizingRegion(PointF pt) {

            GridViewRow rowResizingRegionBorderCursorIsOver = _gridView.RowResizingEngine.InResizingRegion(pt);

            if (rowResizingRegionBorderCursorIsOver == null) {
                return false;
            }

            _hoverTimer.Stop();
            _gridView.CurrentControlState = new GridViewCursorInRowResizingRegionState(_gridView, rowResizingRegionBorderCursorIsOver);
            return true;
        }
    }
}
