/*
 * Turns keyboard and mouse input on grid cells into selection, navigation and edit actions.
 * GridViewHidHandler is the abstract base that holds the grid, and each Process method returns
 * true when it has consumed the event. GridViewDefaultHidHandler keeps two pieces of state across
 * calls. One is the range anchor recorded when Shift goes down, which later Shift-clicks and
 * Shift-arrow moves extend from. The other is a flag set on mouse down over an already selected
 * cell, which the next mouse up acts on. GridViewTreeStyleHidHandler takes over Left and Right to
 * collapse, expand and move between parent and child rows, and passes most other keys to the
 * default handler.
 */
namespace Melmedex.UI.Toolkit
{
    using System;

    internal class GridViewDefaultHidHandler : GridViewHidHandler
    {
        /// <summary>
        /// Fixed end of Shift range selections, shared by Shift-click and Shift-arrow moves.
        /// </summary>
        GridViewCell _selectedCellWhenShiftKeyWasDepressed;
        /// <summary>
        /// Set when a click without Ctrl lands on an already selected cell; the next mouse up
        /// collapses the selection to the focused cell and clears it.
        /// </summary>
        bool _setSelectionToFocusedCellOnMouseUp;

        public GridViewDefaultHidHandler(GridView gridView)
            : base(gridView)
        {
        }

        /// <summary>
        /// Backspace starts editing a focused text cell with an empty value and no selection, yet
        /// still returns false. Navigation keys always return true, even when no target cell is
        /// found.
        /// </summary>
        public override bool ProcessKeyDown(KeyEventArgs args)
        {
            switch ( args.KeyCode )
            {
                case Keys.Back:
                {
                    GridViewTextCell cell = GridView.FocusedCell as GridViewTextCell;
                    if( cell != null )
                    {
                        cell.BeginEdit (string.Empty, false);
                    }
                    break;
                }
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Tab:
                case Keys.Enter:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                {
                    KeyboardCellSelection (args);
                    return true;
                }
                case Keys.ShiftKey:
                {
                    // A second Shift press while a multi-cell range is selected keeps the existing
                    // anchor, so the same range is extended instead of restarting from the focused
                    // cell.
                    if (GridView.SelectedCells.Count < 2 || _selectedCellWhenShiftKeyWasDepressed == null)
                    {
                        _selectedCellWhenShiftKeyWasDepressed = FocusedCell;
                    }
                    break;
                }
                default:
                break;
            }
            return false;
        }

        /// <summary>
        /// Consumes no key-up events.
        /// </summary>
        public override bool ProcessKeyUp(KeyEventArgs args)
        {
            switch (args.KeyCode)
            {
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only left and right buttons on selectable cells act. Returns true only when an
        /// unselected cell became selected. A right click on a selected cell leaves the selection
        /// as it is, and any other click on a selected cell only refocuses it.
        /// </summary>
        public override bool ProcessMouseDownOnCell(WorldMouseEventArgs args, GridViewCell cell)
        {
            if (args.Button == MouseButton.Left || args.Button == MouseButton.Right)
            {
                if( cell.IsSelectable )
                {
                    if( args.Button != MouseButton.Right || !cell.Selected)
                    {
                        if( cell.Selected )
                        {
                            // Ctrl-click on a selected cell deselects it; focus still moves to it
                            // below.
                            if( args.MouseEventArgs.Modifiers.HasFlag (Keys.Control) )
                            {
                                cell.InternalSetSelected(false, true);
                            }
                            else
                            {
                                // The selection is not reduced yet. ProcessMouseUpOnCell does
                                // that, so the other cells of a multi-cell selection stay selected
                                // until the button is released.
                                _setSelectionToFocusedCellOnMouseUp = true;
                            }
                            GridView.FocusedCell = cell;
                        }
                        else
                        {
                            if( args.MouseEventArgs.Modifiers.HasFlag (Keys.Shift) ) // range select
                            {
                                // Selects the range between the clicked cell and the Shift anchor.
                                GridView.SelectionManager.ShiftCellSelection (cell, _selectedCellWhenShiftKeyWasDepressed);
                            }
                            else if( args.MouseEventArgs.Modifiers.HasFlag (Keys.Control) )
                            {
                                // A Ctrl-click drops the old anchor, so the next Shift press
                                // records a fresh one from the focused cell.
                                _selectedCellWhenShiftKeyWasDepressed = null;
                                GridView.SelectionManager.CtrlCellSelection (cell);
                            }
                            else // normal selection behavior  --- deselect all the rest then set selection
                            {
                                GridView.SelectionManager.RegularCellSelection(cell);
                            }
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Selects the focused cell, not the cell under the pointer, so a release elsewhere still
        /// keeps the cell that was pressed. Always returns false.
        /// </summary>
        public override bool ProcessMouseUpOnCell(WorldMouseEventArgs args, GridViewCell cell)
        {
            if( _setSelectionToFocusedCellOnMouseUp )
            {
                GridView.SelectionManager.RegularCellSelection(GridView.FocusedCell);
                _setSelectionToFocusedCellOnMouseUp = false;
            }
            return false;
        }

// handler functions
        void KeyboardCellSelection(KeyEventArgs args)
        {
            // Does nothing without a focused cell; every search below starts from it.
            if (FocusedCell == null)
            {
                return;
            }
            GridViewCell cellToSelect = null;
            bool isEnterKeyWithsShiftDown = false;

            switch (args.KeyCode)
            {
                case Keys.Left:
                {
                    // Arrow keys pass true as the last search argument unless Shift is held; Enter
                    // and Tab always pass true.
                    cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Left, !args.Modifiers.HasFlag (Keys.Shift));
                    break;
                }
                case Keys.Right:
                {
                    cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Right, !args.Modifiers.HasFlag (Keys.Shift));
                    break;
                }
                case Keys.Up:
                {
                    cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Up, !args.Modifiers.HasFlag (Keys.Shift));
                    break;
                }
                case Keys.Down:
                {
                    cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Down, !args.Modifiers.HasFlag (Keys.Shift));
                    break;
                }
                case Keys.Tab:
                {
                    // Tab does its own selection and may move focus out of the grid, so it skips
                    // the shared selection step below.
                    TabNavigation (args.Modifiers.HasFlag (Keys.Shift));
                    return;   
                }
                case Keys.Enter:
                {
                    // Shift+Enter moves up and Enter moves down. Both end in a plain selection
                    // rather than a range, because the flag excludes Enter from the Shift branch
                    // below.
                    if (args.Modifiers.HasFlag (Keys.Shift))
                    {
                        cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Up, true);
                        isEnterKeyWithsShiftDown = true;
                    }
                    else
                    {
                        cellToSelect = GridView.SelectionManager.FindAdjacentSelectableCell (FocusedCell, GridViewCellSearchDirection.Down, true);
                    }
                    break;
                }
                case Keys.Home:
                {
                    if (args.Modifiers.HasFlag (Keys.Control))
                    {
                        // Ctrl+Home targets the first selectable cell of row 0; Home targets the
                        // first one in the focused cell's starting row.
                        cellToSelect = GridView.SelectionManager.FindFirstSelectableCellInRow (0);
                    }
                    else
                    {
                        cellToSelect = GridView.SelectionManager.FindFirstSelectableCellInRow (FocusedCell.StartRowIndex);
                    }
                    break;
                }
                case Keys.End:
                {
                    if (args.Modifiers.HasFlag (Keys.Control))
                    {
                        // Ctrl+End targets the last row, index RowCount - 1; with 20 rows that is
                        // row 19.
                        cellToSelect = GridView.SelectionManager.FindLastSelectableCellInRow (GridView.RowCount - 1);
                    }
                    else
                    {
                        cellToSelect = GridView.SelectionManager.FindLastSelectableCellInRow (FocusedCell.StartRowIndex);
                    }
                    break;
                }
                case Keys.PageDown:
                {
                    // The grid's page move reports the cell to select through the out parameter.
                    GridView.PageDown(false, out cellToSelect);
                    break;
                }
                case Keys.PageUp:
                {
                    GridView.PageUp(false, out cellToSelect);
                    break;
                }

            }

            // A failed search leaves selection and focus unchanged.
            if (cellToSelect == null)
            {
                return;
            }

            // Shift with any navigation key except Enter extends the selection from the anchor;
            // anything else replaces the selection with the single target cell.
            if ( args.Modifiers.HasFlag (Keys.Shift) && !isEnterKeyWithsShiftDown) // range select
            {
                GridView.SelectionManager.ShiftCellSelection (cellToSelect, _selectedCellWhenShiftKeyWasDepressed);
            }
            else // normal selection behavior  --- deselect all the rest then set selection
            {
                GridView.SelectionManager.RegularCellSelection(cellToSelect);
            }
        }

        /// <summary>
        /// Steps left or right from the focused cell through selectable cells, skipping those whose
        /// TabStop is false. When the search runs out of cells, focus leaves the grid: forward for
        /// Tab, backward for Shift+Tab.
        /// </summary>
        void TabNavigation(bool left)
        {
            GridViewCell currentCell = FocusedCell;
            do 
            {
                currentCell = GridView.SelectionManager.FindAdjacentSelectableCell (currentCell, left ? GridViewCellSearchDirection.Left : GridViewCellSearchDirection.Right, true);
            } while(currentCell != null && !currentCell.TabStop);
            if (currentCell == null)
            {
                GridView.FocusNextControl (!left);
            }
            else
            {
                GridView.SelectionManager.RegularCellSelection (currentCell);
            }
        }
    }

    /// <summary>
    /// Base for the input handlers that a grid style supplies; holds the grid it was built for.
    /// </summary>
    public abstract class GridViewHidHandler
    {
        GridView _gridView;
        public GridViewHidHandler(GridView gridView)
        {
            _gridView = gridView;
        }

        protected GridView GridView
        {
            get { return _gridView; }
        }

        /// <summary>
        /// Read through the grid on every access, so it reflects the current focus rather than a
        /// value captured at construction.
        /// </summary>
        protected GridViewCell FocusedCell
        {
            get { return GridView.FocusedCell; }
        }

        // If the event is handled the derived classes will return true.  If false the event will be also be handled
        // by the default HID handler.
        public abstract bool ProcessKeyDown(KeyEventArgs args);
        public abstract bool ProcessKeyUp(KeyEventArgs args);
        public abstract bool ProcessMouseDownOnCell(WorldMouseEventArgs args, GridViewCell cell);

        // Another method for processing a mouse up on a cell
        public abstract bool ProcessMouseUpOnCell(WorldMouseEventArgs args, GridViewCell cell);
    }

    /// <summary>
    /// Tree-style input: Left and Right expand, collapse or move between parent and child rows
    /// instead of moving sideways.
    /// </summary>
    class GridViewTreeStyleHidHandler : GridViewDefaultHidHandler
    {
        public GridViewTreeStyleHidHandler(GridView gridView)
            : base(gridView)
        {
        }

        public override bool ProcessKeyDown(KeyEventArgs args)
        {
            switch ( args.KeyCode )
            {
                case Keys.Left:
                {
                    ProcessLeftOrRightKey(Keys.Left);
                    return true;
                }
                case Keys.Right:
                {
                    ProcessLeftOrRightKey(Keys.Right);
                    return true;
                }
                // Tab and Enter return false without reaching the default handler, so this style
                // does no Tab or Enter navigation of its own.
                case Keys.Tab:
                case Keys.Enter:
                return false;
                default:
                // Other keys, including Up, Down, Backspace and Shift, keep the default behaviour.
                return base.ProcessKeyDown(args);
            }
        }

        void ProcessLeftOrRightKey(Keys key)
        {
            switch (key)
            {
                case Keys.Left:
                case Keys.Right:
                {
                    // get left expansion box and expand/collapse it
                    if( GridView.FocusedCell == null || GridView.FocusedCell.AssociatedRows.Count == 0 )
                    {
                        return;
                    }
                    // Only the first associated row and the first associated column of the focused
                    // cell are used to find groups and target cells.
                    GridViewRow row = GridView.FocusedCell.AssociatedRows[0];
                    // The group this row heads, if any; its expanded or collapsed state decides
                    // whether Left and Right toggle it.
                    GridViewGroup group = row.AssociatedGroups.ParentOf;
                    if ( key == Keys.Left )
                    {
                        // Left first collapses an expanded group headed by this row. Only when
                        // there is none does it move to the parent row's cell in the same column.
                        if (group != null && group.IsExpanded)
                        {
                            group.Collapse ();
                            break;
                        }
                        if(row.AssociatedGroups.MemberOf != null)
                        {
                            int parentRowIndex = row.AssociatedGroups.MemberOf.Parent.Index;
                            GridViewCell selectedCell = GridView.Cells [parentRowIndex, FocusedCell.AssociatedColumns[0].Index];
                            // Nothing happens when the grid has no cell at that position.
                            if( selectedCell != null )
                            {
                                GridView.SelectionManager.RegularCellSelection(selectedCell);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Right mirrors Left: it first expands a collapsed group, otherwise it
                        // moves to the cell of the group's first child row in the same column.
                        if (group != null && group.IsCollapsed)
                        {
                            group.Expand ();
                            break;
                        }
                        if( group != null && group.Children.Count > 0 )
                        {
                            int childRowIndex = group.Children[0].Index;
                            GridViewCell selectedCell = GridView.Cells [childRowIndex, FocusedCell.AssociatedColumns[0].Index];
                            if( selectedCell != null )
                            {
                                GridView.SelectionManager.RegularCellSelection(selectedCell);
                            }
                        }
                    }
                }
                break;
            }
        }
    }
}
