/*
 * Implements the palette's drop-target states, one for reordering items and one for reordering
 * tabs. On each drag move the screen position is turned into client and then world coordinates and
 * hit-tested, and the item or tab under the pointer is recorded; a change of target repaints so
 * that OnPaint can draw a black insertion line. On drop the dragged object is read back from the
 * data object by type and moved within the tab or palette collections, and the state reverts to
 * default. Escape also reverts. The item state additionally expands a collapsed tab whose header
 * the pointer rests on for half a second.
 */
using System;
using System.Collections.Generic;
using Melmedex.Math;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Drop-target state for dragged items: a target item means insert after it, and a target tab
    /// header means append to that tab.
    /// </summary>
    internal class PaletteDragItemState : PaletteControlState
    {
        internal PaletteDragItemState(Palette owner)
            : base(owner)
        {
            // A 500 millisecond timer, started and stopped only by CurrentTabUnderMouse; its
            // handler stops it, so it fires once per hover.
            _headerHoverTimer = new System.Timers.Timer(500);
            _headerHoverTimer.Elapsed += new System.Timers.ElapsedEventHandler(_headerHoverTimer_Elapsed);
        }

        #region PaletteControlState overrides

        internal override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            if (CurrentItemUnderMouse != null)
            {
                Rectangle worldBounds = CurrentItemUnderMouse.WorldBounds;
                Point end = worldBounds.BottomRightPoint;

                Point start;
                // Full and Split tabs get a vertical line up the item's right edge, and other
                // styles get a horizontal line along its bottom edge. For bounds at (10,20) sized
                // 40 by 30, end is (50,50); Full draws to (50,20), and other styles draw to
                // (10,50).
                switch (CurrentItemUnderMouse.ParentTab.Style)
                {
                    case PaletteTabStyle.Full:
                    case PaletteTabStyle.Split:
                        start = Point.Offset(end, 0, -worldBounds.Height);
                        break;
                    default:
                        start = Point.Offset(end, -worldBounds.Width, 0);
                        break;
                }

                Pen pen = new Pen(Utilities.Palette.Black);
                args.Graphics.DrawLine(pen, start, end);
                pen.Dispose();
            }
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            // Escape drops the insertion feedback by returning to the default state.
            if (args.KeyCode == Keys.Escape)
            {
                _owner.RevertToDefaultState();
            }
        }

        internal override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);

            // Move is offered first and withdrawn below when the pointer is over neither an item
            // nor a header.
            args.Effect = DragDropEffects.Move;

            // args.GlobalLocation is in screen space, so it is taken to client space first and
            // then through the world converter so it can be compared with world-space bounds.
            PointF client = _owner.PointToClient(args.GlobalLocation).ToPointF();
            PointF world = _owner.PaletteWorldConverter.TransformToWorldPoint(client);

            PaletteTab tab;
            // HitDetect classifies the point and returns the tab involved through the out
            // parameter.
            PaletteHitResult hitResult = HitDetect(world, out tab);

            if (hitResult == PaletteHitResult.Item)
            {
                // Set the item we're over
                CurrentItemUnderMouse = ItemHitDetect(world, tab);
            }
            else
            {
                CurrentItemUnderMouse = null;
            }

            // A hit on a header or its expansion box makes the tab the target, which also drives
            // the hover-to-expand timer.
            if (hitResult == PaletteHitResult.Header || hitResult == PaletteHitResult.ExpansionBox)
            {
                // Set the tab we're over
                CurrentTabUnderMouse = tab;
            }
            else
            {
                CurrentTabUnderMouse = null;
            }

            // Over empty space, or over the selected item (which the setter turns into null), no
            // drop is possible.
            if (CurrentTabUnderMouse == null && CurrentItemUnderMouse == null)
            {
                args.Effect = DragDropEffects.None;
            }
        }

        internal override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);

            // Only data carrying a PaletteItem is moved; for anything else the method just reverts
            // and repaints.
            PaletteItem item = args.Data.GetData(typeof(PaletteItem)) as PaletteItem;

            if (item != null)
            {
                PaletteTab parentTab = item.ParentTab;

                // An item target takes precedence over a tab target. The item is removed before
                // the target's index is read, so for [A,B,C,D], dropping B on D removes B, finds D
                // at 2, inserts at 3, and gives [A,C,D,B].
                if (CurrentItemUnderMouse != null)
                {
                    // Insert after the current item
                    if (parentTab != null)
                    {
                        parentTab.Items.Remove(item);
                    }
                    PaletteTab curParent = CurrentItemUnderMouse.ParentTab;
                    int curIndex = curParent.Items.IndexOf(CurrentItemUnderMouse);
                    curParent.Items.Insert(curIndex + 1, item);
                }
                else if (CurrentTabUnderMouse != null && CurrentTabUnderMouse != parentTab)
                {
                    // Add to end of tab
                    if (parentTab != null)
                    {
                        parentTab.Items.Remove(item);
                    }
                    // This branch is skipped for the header of the item's own tab, so a drop there
                    // leaves the order unchanged.
                    CurrentTabUnderMouse.Items.Add(item);
                }
            }

            // Reverts and repaints whether or not anything moved.
            _owner.RevertToDefaultState();
            _owner.Invalidate();
        }

        #endregion

        #region Private members

        private PaletteItem _curItemUnderMouse;
        private PaletteTab _curTabUnderMouse;

        private PaletteItem CurrentItemUnderMouse
        {
            get
            {
                return _curItemUnderMouse;
            }
            set
            {
                if (_curItemUnderMouse != value)
                {
                    // The selected item is never stored as a target, so no insertion line is drawn
                    // against it; any change repaints to move the line.
                    if (value == _owner.SelectedItem)
                    {
                        _curItemUnderMouse = null;
                    }
                    else
                    {
                        _curItemUnderMouse = value;
                    }
                    _owner.Invalidate();
                }
            }
        }

        private PaletteTab CurrentTabUnderMouse
        {
            get
            {
                return _curTabUnderMouse;
            }
            set
            {
                if (_curTabUnderMouse != value)
                {
                    _curTabUnderMouse = value;

                    // Only a collapsed tab header starts the timer; an expanded tab or no tab
                    // stops it.
                    if (_curTabUnderMouse != null && !_curTabUnderMouse.Expanded)
                    {
                        _headerHoverTimer.Start();
                    }
                    else
                    {
                        _headerHoverTimer.Stop();
                    }
                }
            }
        }

        private System.Timers.Timer _headerHoverTimer;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the expansion goes
        /// through the owner's Invoke instead of touching the tab here.
        /// </summary>
        private void _headerHoverTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _headerHoverTimer.Stop();
            if (CurrentTabUnderMouse != null)
            {
                System.Threading.ThreadStart ts = new System.Threading.ThreadStart(ExpandTabUnderMouse);
                _owner.Invoke(ts, null);
            }
        }

        private void ExpandTabUnderMouse()
        {
            // Reads the target again when the invoked call runs, because it may have changed or
            // been cleared after the timer fired.
            PaletteTab tab = CurrentTabUnderMouse;
            if (tab != null)
            {
                tab.Expanded = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Drop-target state for dragged tabs; a drop inserts the tab before the tab under the pointer.
    /// </summary>
    internal class PaletteDragTabState : PaletteControlState
    {
        internal PaletteDragTabState(Palette owner)
            : base(owner)
        {
        }

        #region PaletteControlState overrides

        internal override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            if (CurrentTabUnderMouse != null)
            {
                Rectangle worldBounds = CurrentTabUnderMouse.Bounds;
                // The line sits one unit above the target tab's top edge and spans its width,
                // marking the insertion point.
                Point left = Point.Offset(worldBounds.Location, 0, -1);
                Point right = Point.Offset(left, worldBounds.Width, 0);
                Pen pen = new Pen(Utilities.Palette.Black);
                args.Graphics.DrawLine(pen, left, right);
                pen.Dispose();
            }
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (args.KeyCode == Keys.Escape)
            {
                _owner.RevertToDefaultState();
            }
        }

        internal override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);

            // Move is offered even when no tab is under the pointer; such a drop changes nothing.
            args.Effect = DragDropEffects.Move;

            PointF client = _owner.PointToClient(args.GlobalLocation).ToPointF();
            PointF world = _owner.PaletteWorldConverter.TransformToWorldPoint(client);
            // TabHitDetect yields the tab at the world point, or null if there is none.
            CurrentTabUnderMouse = TabHitDetect(world);
        }

        internal override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);

            PaletteTab item = args.Data.GetData(typeof(PaletteTab)) as PaletteTab;

            // Dropping a tab onto itself is ignored.
            if (item != null && item != CurrentTabUnderMouse)
            {
                Palette parentPalette = item.ParentPalette;

                if (CurrentTabUnderMouse != null)
                {
                    // Insert before the current tab
                    parentPalette.Tabs.Remove(item);
                    // The tab is removed from its own palette before the index is read in the
                    // target's palette. For [A,B,C,D], dropping D on B removes D, finds B at 1,
                    // and gives [A,D,B,C].
                    Palette curPalette = CurrentTabUnderMouse.ParentPalette;
                    int curIndex = curPalette.Tabs.IndexOf(CurrentTabUnderMouse);
                    curPalette.Tabs.Insert(curIndex, item);
                }
            }

            _owner.RevertToDefaultState();
            _owner.Invalidate();
        }

        #endregion

        #region Private members

        private PaletteTab _currentTabUnderMouse;

        private PaletteTab CurrentTabUnderMouse
        {
            get
            {
                return _currentTabUnderMouse;
            }
            set
            {
                // Repaints only when the target changes, so the insertion line follows the
                // pointer.
                if (CurrentTabUnderMouse != value)
                {
                    _currentTabUnderMouse = value;
                    _owner.Invalidate();
                }
            }
        }

        #endregion
    }
}
