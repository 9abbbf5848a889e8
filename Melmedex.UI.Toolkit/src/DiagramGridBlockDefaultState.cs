/*
 * Default input state of a grid block, which routes mouse and keyboard input to cells and runs
 * cell selection. A mouse-down is hit-tested and sent on by region. A press on the menu button, or
 * a left or right press on a selectable cell, replaces the owner's CurrentControlState with a
 * pressed-state object, and that object later calls RevertToDefaultState. Between a press and its
 * release, _cellMouseIsDownOn remembers the pressed cell so that the release can be forwarded to
 * it. Keys go to the focused cell first, and arrow keys it leaves unhandled move the selection.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;

namespace Melmedex.UI.Toolkit
{
    internal class DiagramGridBlockDefaultState : DiagramGridBlockControlState
    {
        /// <summary>
        /// Set by ProcessMouseDownOnCell and cleared on mouse-up, or on a press outside the cell
        /// area, so later events never reach a stale cell.
        /// </summary>
        DiagramGridBlockCell _cellMouseIsDownOn;
        /// <summary>
        /// Last cell made selected by a click or a key. A Ctrl-click that deselects does not update
        /// it, so it can still name a cell that is no longer selected.
        /// </summary>
        DiagramGridBlockCell _lastSelectedCell;
        /// <summary>
        /// Cell under the pointer at the last move, kept so that every enter is paired with one
        /// leave.
        /// </summary>
        DiagramGridBlockCell _lastCellMouseWasOver;

        internal DiagramGridBlockDefaultState(DiagramGridBlock owner)
            : base(owner)
        {

        }

        internal override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // In preview mode a press does nothing beyond the base handling.
            if (((IDiagramPreviewable)_owner).ShowAsPreview)
            {
                return false;
            }

            DiagramGridBlockHitDetect hit = _owner.DiagramGridBlock_HitDetect(args.Location);
            // Drops the previous pressed cell, so the next mouse-up is not forwarded to a cell the
            // press did not hit.
            if (hit != DiagramGridBlockHitDetect.Cells)
            {
                _cellMouseIsDownOn = null;
            }

            switch (hit)
            {
                case DiagramGridBlockHitDetect.MenuButton:
                    return ProcessMouseDownOnMenuButton(args);
                case DiagramGridBlockHitDetect.Cells:
                    return ProcessMouseDownOnCell(args);
                case DiagramGridBlockHitDetect.ColumnHeaders:
                    return ProcessMouseDownOnColumnHeaders(args);
                case DiagramGridBlockHitDetect.RowHeaders:
                    return ProcessMouseDownOnRowHeaders(args);
                default:
                    return false;
            }
        }

        internal override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);

            bool handled = false;
            // The pressed cell gets the click and then the up, even if the release happens over
            // another cell, because the release position is never checked.
            if (_cellMouseIsDownOn != null)
            {
                _cellMouseIsDownOn.ProcessMouseClick(args);
                handled = _cellMouseIsDownOn.ProcessMouseUp(args);
                _cellMouseIsDownOn = null;
            }

            // A right release that no cell consumed prepares the context menu and counts as
            // handled.
            if (!handled && args.Button == MouseButton.Right)
            {
                _owner.ProcessBeforeShowContextMenu();
                return true;
            }

            return handled;
        }

        internal override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);

            if (_cellMouseIsDownOn != null)
            {
                // The double-click reaches the pressed cell, but the method still reports it as
                // unhandled.
                _cellMouseIsDownOn.ProcessMouseDoubleClick(args);
            }

            return false;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);

            DiagramGridBlockCell cellMouseIsOver = _owner.Cells.GetCellAtPoint(args.Location);
            // Enter and leave fire only when the hovered cell changes. Moving from A to B sends
            // leave to A and enter to B. Moving off all cells sends only a leave and stores null.
            if (_lastCellMouseWasOver != cellMouseIsOver)
            {
                if (_lastCellMouseWasOver != null)
                {
                    _lastCellMouseWasOver.ProcessMouseLeave(new EventArgs());
                }
                if (cellMouseIsOver != null)
                {
                    cellMouseIsOver.ProcessMouseEnter(new EventArgs());
                }
                _lastCellMouseWasOver = cellMouseIsOver;
            }

            // Move events reach the hovered cell on every move, not only on change.
            if (cellMouseIsOver != null)
            {
                cellMouseIsOver.ProcessMouseMove(args);
            }
        }

        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            if (_lastCellMouseWasOver != null)
            {
                // Resetting to null makes re-entering the same cell raise enter again.
                _lastCellMouseWasOver.ProcessMouseLeave(args);
                _lastCellMouseWasOver = null;
            }
        }

        internal override bool OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            // The focused cell handles the key first, and navigation runs only if it declines.
            if (_owner.FocusedCell != null && _owner.FocusedCell.ProcessKeyDown(args))
            {
                return true;
            }

            switch (args.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                // PageUp, PageDown, Home, End, Tab and Enter are routed here too, but
                // KeyboardCellSelection finds a target only for the arrow keys, so these keys
                // return false.
                case Keys.Tab:
                case Keys.Enter:
                    return KeyboardCellSelection(args);
                default:
                    break;
            }

            return false;
        }

        internal override bool OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);

            if(_owner.FocusedCell != null && _owner.FocusedCell.ProcessKeyPress(args))
            {
                return true;
            }

            return false;
        }

        internal override bool OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);

            if (_owner.FocusedCell != null && _owner.FocusedCell.ProcessKeyUp(args))
            {
                return true;
            }

            return false;
        }

        private bool ProcessMouseDownOnMenuButton(WorldMouseEventArgs args)
        {
            // The press is recorded by swapping state, and false is returned so the event is not
            // marked handled.
            _owner.CurrentControlState = new DiagramGridBlockMouseDownOnMenuButton(_owner, args.Button);

            return false;
        }

        private bool ProcessMouseDownOnCell(WorldMouseEventArgs args)
        {
            // Stored before the checks below, so even a press the cell consumes itself gets its
            // mouse-up.
            _cellMouseIsDownOn = _owner.Cells.GetCellAtPoint(args.Location);
            if (_cellMouseIsDownOn == null)
            {
                return false;
            }

            // A cell that handles its own press skips selection and keeps the current state.
            if (_cellMouseIsDownOn.ProcessMouseDown(args))
            {
                return true;
            }

            if (args.Button != MouseButton.Left && args.Button != MouseButton.Right)
            {
                return false;
            }

            Diagram parentDiagram = _owner.ParentDiagram;
            // Updates are batched from here on, and every return below calls EndUpdate first.
            parentDiagram.BeginUpdate();

            if (!_cellMouseIsDownOn.IsSelectable)
            {
                parentDiagram.EndUpdate();
                return false;
            }

            // Right-clicking an already selected cell keeps a multi-cell selection and only moves
            // focus, so the context menu applies to the whole selection.
            if (args.Button == MouseButton.Right && _cellMouseIsDownOn.Selected)
            {
                _owner.FocusedCell = _cellMouseIsDownOn;
                parentDiagram.EndUpdate();
                return true;
            }

            // The first and last branches do the same thing. The effect is that Ctrl toggles the
            // cell, and any other press makes it the only selection.
            if ((args.MouseEventArgs.Modifiers & Keys.Control) == 0 && _cellMouseIsDownOn.Selected)
            {
                RegularCellSelection(_cellMouseIsDownOn);
            }
            else if ((args.MouseEventArgs.Modifiers & Keys.Control) != 0)
            {
                CtrlCellSelection(_cellMouseIsDownOn);
            }
            else
            {
                RegularCellSelection(_cellMouseIsDownOn);
            }

            // The new state receives _lastSelectedCell, not the pressed cell. After a
            // Ctrl-deselect these differ.
            _owner.CurrentControlState = new DiagramGridBlockMouseDownOnCell(_owner,
                                                                             _lastSelectedCell,
                                                                             args.Button,
                                                                             args.Location);

            parentDiagram.EndUpdate();

            return true;
        }

        private bool ProcessMouseDownOnColumnHeaders(WorldMouseEventArgs args)
        {
            return false;
        }

        private bool ProcessMouseDownOnRowHeaders(WorldMouseEventArgs args)
        {
            return false;
        }
        
        private bool KeyboardCellSelection(KeyEventArgs args)
        {
            // Navigation needs a focused cell to start from.
            if (_owner.FocusedCell == null)
            {
                return false;
            }

            DiagramGridBlockCell cellToSelect = null;
            switch (args.KeyCode)
            {
                case Keys.Left:
                    cellToSelect = _owner.Cells.FindAdjacentSelectableCell(_owner.FocusedCell, DiagramGridBlockCellSearchDirection.Left, false);
                    break;
                case Keys.Right:
                    cellToSelect = _owner.Cells.FindAdjacentSelectableCell(_owner.FocusedCell, DiagramGridBlockCellSearchDirection.Right, false);
                    break;
                case Keys.Up:
                    cellToSelect = _owner.Cells.FindAdjacentSelectableCell(_owner.FocusedCell, DiagramGridBlockCellSearchDirection.Up, false);
                    break;
                case Keys.Down:
                    cellToSelect = _owner.Cells.FindAdjacentSelectableCell(_owner.FocusedCell, DiagramGridBlockCellSearchDirection.Down, false);
                    break;
            }

            if (cellToSelect == null)
            {
                return false;
            }

            // Arrow navigation always replaces the selection with the found cell and never extends
            // it.
            RegularCellSelection(cellToSelect);

            return true;
        }

        /// <summary>
        /// Makes the given cell the only selected cell and the focused cell, deselecting other
        /// blocks when needed.
        /// </summary>
        private void RegularCellSelection(DiagramGridBlockCell cellToSelect)
        {
            if (cellToSelect == null)
            {
                return;
            }

            // Returns early when the cell is already the sole selection in the sole selected
            // block, so nothing is cleared and set again.
            if (cellToSelect.Selected &&
                cellToSelect.ParentDiagramGridBlock.SelectedCells.Count == 1 &&
                _owner.ParentDiagram.SelectedBlocks.Count == 1 &&
                _owner.ParentDiagram.SelectedBlocks[0] == cellToSelect.ParentDiagramGridBlock)
            {
                return;
            }

            // Other blocks are cleared when the cell's block is not selected yet, or when several
            // blocks are selected.
            if (!cellToSelect.ParentDiagramGridBlock.Selected || _owner.ParentDiagram.SelectedBlocks.Count > 1)
            {
                _owner.ParentDiagram.ClearPreviouslySelectedBlocks(true);
            }
            // Existing cells are cleared before the target is set. In the reverse order the clear
            // would deselect the target too.
            _owner.ClearPreviouslySelectedCells(false);
            cellToSelect.InternalSetSelected(true, true);
            _lastSelectedCell = cellToSelect;
            _owner.FocusedCell = cellToSelect;
        }

        /// <summary>
        /// Toggles one cell's selection without touching the others, as for a Ctrl-click.
        /// </summary>
        private void CtrlCellSelection(DiagramGridBlockCell cellToSelect)
        {
            if (cellToSelect == null)
            {
                return;
            }

            Diagram parentDiagram = _owner.ParentDiagram;
            parentDiagram.BeginUpdate();

            bool selectOrDeselect = !cellToSelect.Selected;
            cellToSelect.InternalSetSelected(selectOrDeselect, true);
            // Deselecting the block's last selected cell also deselects the block.
            if (cellToSelect.ParentDiagramGridBlock != null &&
                cellToSelect.ParentDiagramGridBlock.SelectedCells.Count == 0)
            {
                cellToSelect.ParentDiagramGridBlock.Selected = false;
            }

            if (selectOrDeselect)
            {
                _lastSelectedCell = cellToSelect;
            }
            // Focus moves to the toggled cell even when that cell was just deselected.
            _owner.FocusedCell = cellToSelect;

            parentDiagram.EndUpdate();
        }
    }
}
