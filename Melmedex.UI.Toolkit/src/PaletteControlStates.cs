/*
 * Holds the palette's short-lived input states for a press on an item, a press on a tab header,
 * and a tooltip over a hovered item. Each state is given the palette as owner, directly or through
 * the state it replaces, and is made current with SetControlState; the palette then forwards its
 * mouse and key events to it in world coordinates. A left press that moves past a small threshold
 * starts a drag-and-drop through the owner. A release of the pressed button hands control back to
 * an earlier state or to the default one.
 */
using System;
using Melmedex.Math;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Active while a button is held over an item. It keeps the state it replaced so that a click
    /// can restore it, and it decides whether the press becomes a drag or a click.
    /// </summary>
    internal class PaletteMouseDownOnItemState : PaletteControlState
    {
        public PaletteMouseDownOnItemState(PaletteControlState prevState, MouseButton downButton, PointF startPoint)
            : base(prevState.Owner)
        {
            // Clears the hover highlight when the press begins; OnMouseUp restores it if the
            // release lands back on the selected item.
            _owner.CurrentlyHighlightedItem = null;
            _prevState = prevState;
            _downButton = downButton;
            _startPoint = startPoint;
        }

        #region PaletteControlState overrides

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);

            // Only the left button can start a drag; a held right button just waits for its
            // release, which raises the context menu event.
            if (_downButton != MouseButton.Left)
            {
                return;
            }

            // The drag begins only after the pointer is more than 3 units from the press point, so
            // small jitter during a click still counts as a click.
            if (PointF.CalculateManhattanDistance(args.Location, _startPoint) > 3.0)
            {
                // The drag carries the selected item, so with nothing selected the move is ignored
                // and this state stays current.
                if (_owner.SelectedItem == null)
                {
                    return;
                }

                // The data object carries the item's text, the item itself (read back by type in
                // PaletteDragItemState.OnDragDrop), and its Tag when one is set.
                DataObject paletteItem = new DataObject();
                PaletteItem palItem = _owner.SelectedItem;
                paletteItem.SetText(palItem.Text);
                paletteItem.SetData(palItem);
                if (palItem.Tag != null)
                {
                    paletteItem.SetData(palItem.Tag);
                }
                
                string[] values = { "Value_1", "Value_2", "Value_3" };
                paletteItem.SetData(values);

                DragDropEffects result = _owner.DoDragDrop(paletteItem, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);
                paletteItem.Dispose();

                // Any accepted effect clears the selection; None keeps the item selected.
                if (result != DragDropEffects.None)
                {
                    _owner.SelectedItem = null;
                }
                
                // After a drag attempt the palette goes to the default state, not to _prevState.
                _owner.RevertToDefaultState();
            }
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            // Raises the event before clearing the selection, because
            // InternalRaiseItemMouseDoubleClick reads SelectedItem and does nothing when it is
            // null.
            _owner.InternalRaiseItemMouseDoubleClick(args.MouseEventArgs);
            _owner.SelectedItem = null;
        }

        internal override void OnMouseUp(WorldMouseEventArgs args)
        {
            // This runs before the button check, so a release of any button over the selected item
            // highlights it again.
            if (_owner.SelectedItem != null && _owner.SelectedItem.HitDetect(args.Location))
            {
                _owner.CurrentlyHighlightedItem = _owner.SelectedItem;
            }

            base.OnMouseUp(args);
            
            // Releasing a different button than the one pressed leaves this state current until
            // the matching release.
            if (args.Button != _downButton)
            {
                return;
            }   

            // The earlier state is restored before the events are raised, so a handler that
            // switches state is not overwritten afterwards.
            _owner.SetControlState(_prevState);

            // A right release first raises the context menu event; the click event follows for
            // either button.
            if (args.Button == MouseButton.Right)
            {
                _owner.InternalRaiseBeforeShowContextMenu(args.MouseEventArgs.Location);
            }

            _owner.InternalRaiseItemMouseClick(args.MouseEventArgs);
        }

        #endregion

        #region Private members

        private PaletteControlState _prevState;
        private MouseButton _downButton;
        private PointF _startPoint;

        #endregion
    }

    /// <summary>
    /// Active while a button is held on a tab header: a left-button move past the threshold drags
    /// the tab, and a double-click toggles its expansion.
    /// </summary>
    internal class PaletteMouseDownOnTabState : PaletteControlState
    {
        public PaletteMouseDownOnTabState(Palette owner, PaletteTab tabMouseIsDownOn, MouseButton downButton, PointF startPoint)
            : base(owner)
        {
            _tabMouseIsDownOn = tabMouseIsDownOn;
            _downButton = downButton;
            _startPoint = startPoint;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);

            if (_downButton != MouseButton.Left)
            {
                return;
            }
            
            if (PointF.CalculateManhattanDistance(args.Location, _startPoint) > 3.0)
            {
                DataObject paletteItem = new DataObject();

                paletteItem.SetText(_tabMouseIsDownOn.Text);
                paletteItem.SetData(_tabMouseIsDownOn);
                
                // The tab is offered for Move only, and the result of the drag is not examined.
                _owner.DoDragDrop(paletteItem, DragDropEffects.Move);
                
                paletteItem.Dispose();

                _owner.RevertToDefaultState();
            }
        }

        internal override void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            _tabMouseIsDownOn.Expanded = !_tabMouseIsDownOn.Expanded;
        }

        internal override void OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);

            if (args.Button != _downButton)
            {
                return;
            }

            // Unlike the item state, a matching release always goes to the default state rather
            // than the state before the press.
            _owner.RevertToDefaultState();
        }

        #region Private members

        private PaletteTab _tabMouseIsDownOn;
        private MouseButton _downButton;
        private PointF _startPoint;

        #endregion
    }

    /// <summary>
    /// Active while the pointer rests on an item; the tooltip is shown as soon as the state is
    /// built.
    /// </summary>
    internal class PaletteToolTipState : PaletteControlState
    {
        internal PaletteToolTipState(PaletteControlState prevState, PaletteItem itemToolTipIsFor)
            : base(prevState.Owner)
        {
            _prevState = prevState;
            _itemToolTipIsFor = itemToolTipIsFor;
            ShowToolTip();
        }

        #region PaletteControlState overrides

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);
            
            // Leaving the item's hit area hides the tooltip and returns to the default state.
            if (!_itemToolTipIsFor.HitDetect(args.Location))
            {
                _toolTip.Hide();
                _owner.RevertToDefaultState();
            }
        }

        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            _toolTip.Hide();
            // The press is handed to the state that was active before the tooltip, so a click on a
            // hovered item behaves like a normal press.
            _prevState.OnMouseDown(args);
        }

        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _toolTip.Hide();
            _itemToolTipIsFor.Highlighted = false;
            _owner.RevertToDefaultState();
            _owner.Invalidate();
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            // The Apps key and Shift+F10 both call ProcessAppKeyDown; other keys only reach the
            // base handler.
            switch (args.KeyCode)
            {
                case Keys.Apps:
                    ProcessAppKeyDown();
                    break;
                case Keys.F10:
                    if (args.Shift)
                    {
                        ProcessAppKeyDown();
                    }
                    break;
            }
        }

        #endregion

        #region Private members

        private PaletteControlState _prevState;
        private PaletteItem _itemToolTipIsFor;
        // One tooltip serves every state, so its native window is made once, not at each hover.
        private static ToolTip _toolTip;

        private void ShowToolTip()
        {
            // Cursor.Position is in screen coordinates, so it is converted to the palette's client
            // coordinates to place the tooltip at the cursor.
            Point clientCoords = _owner.PointToClient(Cursor.Position);

            string tooltipToShow;
            // A non-empty ToolTipText takes precedence; otherwise the item's own text is shown.
            if (_itemToolTipIsFor.ToolTipText != string.Empty)
            {
                tooltipToShow = _itemToolTipIsFor.ToolTipText;
            }
            else
            {
                tooltipToShow = _itemToolTipIsFor.Text;
            }
            if (_toolTip == null)
                _toolTip = new ToolTip();
            _toolTip.Show(tooltipToShow, _owner, clientCoords);
        }

        #endregion
    }
}
