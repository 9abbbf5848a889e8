using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;
    using InPlaceEditing;

    /// <summary>
    /// This is the normal interaction state. It handles selection, focus, hover tracking, keyboard
    /// navigation, the context menu and clipboard keys.
    /// </summary>
    internal class DiagramDefaultState : DiagramControlState
    {
        private DiagramBlock _blockMouseIsDownOn;
        private DiagramLinkPath _linkPathMouseIsDownOn;

        // these hold the overlays/blocks the mouse was over on the 
        // last 'OnMouseMove' event.  They are used to detect moving
        // into and out of block selection.
        private DiagramOverlay _lastOverlayMouseWasOver;
        /// <summary>
        /// These track which items the mouse is over, so that each one gets enter and leave exactly
        /// once.
        /// </summary>
        private DiagramBlock _lastBlockMouseWasOver;
        private DiagramLinkPath _lastLinkPathMouseWasOver;

        internal DiagramDefaultState(Diagram owner) : base(owner)
        {
        }

        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // End editing if the block being edited is being left.
            if (_owner.IsItemBeingEdited)
            {
                _owner.ItemBeingEdited.EndEdit();
            }

            // Any in-place edit ends first, even for buttons that are otherwise ignored.
            if (args.Button != MouseButton.MouseButton1 && args.Button != MouseButton.MouseButton2)
            {
                return;
            }

            // Blocks are hit-tested before links, so a block that overlaps a link takes the click.
            _blockMouseIsDownOn = _owner.Blocks.GetBlockAtPoint(args.Location, false);

            if (_blockMouseIsDownOn != null)
            {
                _linkPathMouseIsDownOn = null;
                // Clicking a block drops any link selection, so blocks and links are never
                // selected together from one click.
                ClearPreviouslySelectedLinks(true);
                ProcessMouseDownOnBlock(args, _blockMouseIsDownOn);
                return;
            }

            _linkPathMouseIsDownOn = _owner.LinkPaths.GetLinkPathAtPoint(args.Location);

            if (_linkPathMouseIsDownOn != null)
            {
                ClearPreviouslySelectedBlocks();
                ProcessMouseDownOnLinkPath(args, _linkPathMouseIsDownOn);
                return;
            }

            // A click on empty space clears focus and both selections, unless Ctrl is held so the
            // user can keep adding to the selection.
            if (((int) args.MouseEventArgs.Modifiers & (int) Keys.Control) == 0)
            {
                _owner.FocusedBlock = null;
                ClearPreviouslySelectedBlocks();
                ClearPreviouslySelectedLinks(true);
            }
        }

        internal override void OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);

            // only one of these will ever be set at a time
            if (_blockMouseIsDownOn != null)
            {
                // When the item handles the mouse-up itself, its reference is kept and no context
                // menu is raised.
                if (_blockMouseIsDownOn.ProcessMouseUp(args))
                {
                    return;
                }
            }
            _blockMouseIsDownOn = null;

            if (_linkPathMouseIsDownOn != null)
            {
                if (_linkPathMouseIsDownOn.ProcessMouseUp(args))
                {
                    return;
                }
            }
            _linkPathMouseIsDownOn = null;

            if (args.Button == MouseButton.MouseButton2)
            {
                // The point (-1,-1) is passed for a mouse-triggered context menu, unlike the
                // keyboard path, which passes a computed point.
                _owner.InternalRaiseBeforeShowContextMenu(new Point(-1,-1));
            }
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            // Overlays, blocks and links are each tracked on their own, so the mouse can be inside
            // several of them at the same time.
            base.OnMouseMove(args);
            // deal with the overlays first (selection)
            DiagramOverlay overlayAtPoint = _owner.Overlays.GetOverlayAtPoint(args.Location);

            if (_lastOverlayMouseWasOver != overlayAtPoint)
            {
                // we just entered a new overlay                
                if (_lastOverlayMouseWasOver != null)
                {
                    _lastOverlayMouseWasOver.ProcessMouseLeave(new EventArgs());
                }
                if (overlayAtPoint != null)
                {
                    overlayAtPoint.ProcessMouseEnter(new EventArgs());
                }

                // update the internal variable
                _lastOverlayMouseWasOver = overlayAtPoint;
            }

            if (overlayAtPoint != null)
            {
                overlayAtPoint.ProcessMouseMove(args);
            }

            // deal with the block last.  If an overlay is over part of the
            // block then the block will not receive the mouse enter event.
            DiagramBlock blockAtPoint = _owner.Blocks.GetBlockAtPoint(args.Location, false);

            if (_lastBlockMouseWasOver != blockAtPoint)
            {
                // we just entered a new block                
                if (_lastBlockMouseWasOver != null)
                {
                    _lastBlockMouseWasOver.ProcessMouseLeave(new EventArgs());
                }
                if (blockAtPoint != null)
                {
                    blockAtPoint.ProcessMouseEnter(new EventArgs());
                }

                // update the internal variable
                _lastBlockMouseWasOver = blockAtPoint;
            }

            if (blockAtPoint != null)
            {
                blockAtPoint.ProcessMouseMove(args);
            }

            // now try the linkpath
            DiagramLinkPath linkPathAtPoint = _owner.LinkPaths.GetLinkPathAtPoint(args.Location);

            if (_lastLinkPathMouseWasOver != linkPathAtPoint)
            {
                // we just entered a new link path                
                if (_lastLinkPathMouseWasOver != null)
                {
                    _lastLinkPathMouseWasOver.ProcessMouseLeave(new EventArgs());
                }
                if (linkPathAtPoint != null)
                {
                    linkPathAtPoint.ProcessMouseEnter(new EventArgs());
                }

                // update the internal variable
                _lastLinkPathMouseWasOver = linkPathAtPoint;
            }

            if (linkPathAtPoint != null)
            {
                linkPathAtPoint.ProcessMouseMove(args);
            }
        }

        /// <summary>
        /// Every tracked item gets its leave event, and its reference is cleared so that
        /// re-entering raises enter again.
        /// </summary>
        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            // send the mouse leave event to the necessary item
            if (_lastOverlayMouseWasOver != null)
            {
                _lastOverlayMouseWasOver.ProcessMouseLeave(args);
                _lastOverlayMouseWasOver = null;
            }

            if (_lastBlockMouseWasOver != null)
            {
                _lastBlockMouseWasOver.ProcessMouseLeave(args);
                _lastBlockMouseWasOver = null;
            }

            if (_lastLinkPathMouseWasOver != null)
            {
                _lastLinkPathMouseWasOver.ProcessMouseLeave(args);
                _lastLinkPathMouseWasOver = null;
            }
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            // Both are checked, but mouse down sets at most one of them.
            if (_blockMouseIsDownOn != null)
            {
                _blockMouseIsDownOn.ProcessMouseDoubleClick(args);
            }
            if (_linkPathMouseIsDownOn != null)
            {
                _linkPathMouseIsDownOn.ProcessMouseDoubleClick(args);
            }
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

                //firstly let the focused block have the first opportunity to handle the key down event
            if (_owner.FocusedBlock != null)
            {
                // A focused block that handles the key stops all diagram navigation and clipboard
                // handling.
                if (_owner.FocusedBlock.ProcessKeyDown(args))
                    return;
            }

            switch (args.KeyCode)
            {
                case Keys.Tab:
                    
                    //block-change behavior with the tab key
                case Keys.Up: 
                    
                    //block-change behavior with the up arrow key
                case Keys.Down: 
                    
                    //block-change behavior with the down arrow key
                case Keys.Right: 
                    
                    //block-change behavior with the right arrow key
                case Keys.Left: 
                    
                    //block-change behavior with the left arrow key
                case Keys.Enter: 
                    
                    //block-select behavior with the enter key
                case Keys.Home: 
                    
                    //diagram home key
                case Keys.End: 
                    
                    //diagram end key
                case Keys.PageDown: 
                    
                    //diagram page down key
                case Keys.PageUp:
                    // All of these keys go to KeyboardBlockSelection, but only the arrow keys move
                    // the selection there; the rest fall through and do nothing.
                    KeyboardBlockSelection(args);
                    break;

                    //displaying the context menu with the application key
                case Keys.Apps:
                    ProcessAppKeyDown();
                    break;

                    //displaying the context menu with shift + F10 combination key
                case Keys.F10:
                    if (args.Shift)
                        ProcessAppKeyDown();
                    break;
                    // copy with Ctrl + C
                case Keys.C:
                    // The modifiers must equal exactly Control, so Ctrl+Shift+C does not copy.
                    if (((Int32)args.Modifiers) == ((Int32)Keys.Control))
                    {
                        _owner.ProcessCopyRequested();
                    }
                    break;
                    // paste with Ctrl + V
                case Keys.V:
                    if (((Int32)args.Modifiers) == ((Int32)Keys.Control))
                    {
                        _owner.ProcessPasteRequested();
                    }
                    break;
            }
        }

        internal override void OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);

                //firstly let the focused block have the first opportunity to handle the key press event
            if (_owner.FocusedBlock != null)
            {
                // A focused block takes every key press, and the diagram does no further handling
                // of it.
                _owner.FocusedBlock.ProcessKeyPress(args);
                return;
            }
        }

        internal override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);

                //firstly let the focused block have the first opportunity to handle the key up event
            if (_owner.FocusedBlock != null)
            {
                _owner.FocusedBlock.ProcessKeyUp(args);
                return;
            }
        }

        private void ProcessMouseDownOnBlock(WorldMouseEventArgs args, DiagramBlock blockMouseIsDownOn)
        {
            // The block may consume the press, for example for its own controls, before any
            // selection change.
            if (blockMouseIsDownOn.ProcessMouseDown(args)) return;
            if (blockMouseIsDownOn.IsSelectable == false) return;

            if (((int) args.MouseEventArgs.Modifiers & (int) Keys.Control) != 0)
                CtrlBlockSelection(blockMouseIsDownOn);
            else
                RegularBlockSelection(blockMouseIsDownOn);
        }

        private void ProcessMouseDownOnLinkPath(WorldMouseEventArgs args, DiagramLinkPath linkPathMouseIsDownOn)
        {
            if (linkPathMouseIsDownOn.ProcessMouseDown(args)) return;
            if (linkPathMouseIsDownOn.IsSelectable == false) return;

            // Right-clicking a link that is already selected keeps the current multi-link
            // selection for the context menu.
            if (args.Button == MouseButton.MouseButton2 && linkPathMouseIsDownOn.Selected)
            {
                return;
            }

            if (((int) args.MouseEventArgs.Modifiers & (int) Keys.Control) != 0)
                CtrlLinkSelection(linkPathMouseIsDownOn);
            else
                RegularLinkSelection(linkPathMouseIsDownOn);
        }

        // keyboard selection of blocks using the arrow keys
        // will only occur when there is already a focused block on the diagram
        private void KeyboardBlockSelection(KeyEventArgs args)
        {
            // no block has focus, so we don't know which way to search
            if (_owner.FocusedBlock == null)
                return;

            // Tab, Enter, Home, End and the page keys leave this null and so return without
            // changing anything.
            DiagramBlock adjacentBlock = null;
            switch (args.KeyCode)
            {
                case Keys.Left:
                    adjacentBlock =
                        _owner.Blocks.FindAdjacentSelectableBlock(_owner.FocusedBlock,
                                                                  DiagramBlockSearchDirection.Left);
                    break;
                case Keys.Right:
                    adjacentBlock =
                        _owner.Blocks.FindAdjacentSelectableBlock(_owner.FocusedBlock,
                                                                  DiagramBlockSearchDirection.Right);
                    break;
                case Keys.Up:
                    adjacentBlock =
                        _owner.Blocks.FindAdjacentSelectableBlock(_owner.FocusedBlock, DiagramBlockSearchDirection.Up);
                    break;
                case Keys.Down:
                    adjacentBlock =
                        _owner.Blocks.FindAdjacentSelectableBlock(_owner.FocusedBlock,
                                                                  DiagramBlockSearchDirection.Down);
                    break;
            }

            if (adjacentBlock == null)
                return;

            // need to make copy of the current FocusedItem before
            // changing the selection, since the RegularBlockSelection
            // will cause the FocusedBlock and FocusedItem to change
            IDiagramItem previouslyFocusedItem = _owner.FocusedItem;

            // Navigation replaces the selection instead of adding to it.
            RegularBlockSelection(adjacentBlock);

            adjacentBlock.ProcessBlockNavigatedToViaKeyboard(args, previouslyFocusedItem);
        }

        private void RegularBlockSelection(DiagramBlock blockToSelect)
        {
            if (blockToSelect == null) return;
            // Reselecting a block that is already selected does nothing, which keeps a
            // multi-selection for a drag or context menu.
            if (blockToSelect.Selected) return;

            ClearPreviouslySelectedBlocks();
            blockToSelect.InternalSetSelected(true, true);
            _owner.FocusedBlock = blockToSelect;
        }

        private void CtrlBlockSelection(DiagramBlock blockToSelect)
        {
            if (blockToSelect == null) return;
            // BeginUpdate and EndUpdate bracket the toggle and the focus change, so they are
            // handled as one update.
            _owner.BeginUpdate();
            blockToSelect.InternalSetSelected(!blockToSelect.Selected, true);
            _owner.FocusedBlock = blockToSelect;
            _owner.EndUpdate();
        }

        private void RegularLinkSelection(DiagramLinkPath linkPathToSelect)
        {
            if (linkPathToSelect == null) return;

            ClearPreviouslySelectedLinks(false);

            foreach (DiagramLink linkToSelect in linkPathToSelect.RepresentedLinks)
            {
                // Passing false keeps each link from updating the list by itself; the single
                // update below raises one event for the whole path.
                linkToSelect.InternalSetSelected(true, false);
            }

            // link selection changed event is fired after the above loop completes.
            _owner.UpdateSelectedLinkList(null, true);
            _owner.FocusedBlock = null;
        }

        private void CtrlLinkSelection(DiagramLinkPath linkPathToSelect)
        {
            if (linkPathToSelect == null) return;

            _owner.BeginUpdate();

            foreach (DiagramLink linkToSelect in linkPathToSelect.RepresentedLinks)
            {
                // The toggle is based on the path's state before the loop, so all links in the
                // path end up in the same state.
                linkToSelect.InternalSetSelected(!linkPathToSelect.Selected, false);
            }

            // link selection changed event is fired after the above loop completes.
            _owner.UpdateSelectedLinkList(null, true);
            _owner.FocusedBlock = null;
            _owner.EndUpdate();
        }

        private void ClearPreviouslySelectedBlocks()
        {
            _owner.BeginUpdate();

            // unselect all currently selected blocks
            foreach (DiagramBlock blockToUnselect in _owner.SelectedBlocks.SelectedBlockArray())
            {
                // don't try to remove them from the selection list here.  We will
                // take care of that in a second.
                blockToUnselect.InternalSetSelected(false, false);
            }

            // fire the selection changed event an update the list accordingly
            _owner.UpdateSelectedBlockList(null, true);

            _owner.EndUpdate();
        }

        private void ClearPreviouslySelectedLinks(Boolean fireSelectionChangedEventAtEnd)
        {
            _owner.BeginUpdate();

            // The event is raised only when something was actually deselected, which avoids empty
            // selection-changed events.
            Boolean atLeastOneItemRemoved = false;

            // unselect all currently selected links
            foreach (DiagramLink linkToUnselect in _owner.SelectedLinks.SelectedLinkArray())
            {
                // don't try to remove them from the selection list here.  We will
                // take care of that in a second.
                linkToUnselect.InternalSetSelected(false, false);
                atLeastOneItemRemoved = true;
            }

            // fire the selection changed event an update the list accordingly
            if (fireSelectionChangedEventAtEnd && atLeastOneItemRemoved)
            {
                _owner.UpdateSelectedLinkList(null, true);
            }

            _owner.EndUpdate();
        }

        // Called when the app key or Shift+F10 key combo has a KeyDown event.
        // since the DiagramDefaultState has the control's current state,
        // the context menu display request must be initiated from here instead
        // of in the diagram control itself.
        private void ProcessAppKeyDown()
        {
            Point ptScreen;
            if (_owner.FocusedItem == null)
            {
                Rectangle displayRect = _owner.Bounds;
                // With nothing focused, the menu is centered in the control. For example, bounds
                // of (0,0,200,100) give (100,50).
                int xCenter = displayRect.Size.Width / 2;
                int yCenter = displayRect.Size.Height / 2;

                ptScreen = Point.Offset(displayRect.Location, xCenter, yCenter);
            }
            else
            {
                // The center of the focused item is converted from world coordinates to screen
                // coordinates and truncated to whole pixels.
                ptScreen = Point.Truncate(_owner.WorldConverter.TransformFromWorldPoint(_owner.FocusedItem.Bounds.CenterPoint));
            }

            _owner.InternalRaiseBeforeShowContextMenu(ptScreen);
        }
    }
}
