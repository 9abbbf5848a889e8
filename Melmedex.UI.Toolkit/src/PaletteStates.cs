/*
 * Paints a palette and turns its mouse and key input into actions through state objects. The base
 * state draws the tabs that overlap the repaint area, or the empty-palette message when there are
 * no tabs, and offers hit tests that search tabs and their items in collection order. The default
 * state uses these tests to select items, toggle tab expansion and track the highlighted item. It
 * also asks the palette to show a context menu and hands control to other states through the
 * owner's SetControlState. Mouse positions arrive in world coordinates, the same space that tab
 * and item bounds are tested in.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;
using Point = Melmedex.UI.Toolkit.Drawing.Point;
using PointF = Melmedex.UI.Toolkit.Drawing.PointF;
using Rectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;
using Font = Melmedex.UI.Toolkit.Drawing.Font;
using StringFormat = Melmedex.UI.Toolkit.Drawing.StringFormat;
using FontStyle = Melmedex.UI.Toolkit.Drawing.FontStyle;
using Size = Melmedex.UI.Toolkit.Drawing.Size;
using StringAlignment = Melmedex.UI.Toolkit.Drawing.StringAlignment;
using Pen = Melmedex.UI.Toolkit.Drawing.Pen;
using Brush = Melmedex.UI.Toolkit.Drawing.Brush;
using PaintEventArgs = Melmedex.UI.Toolkit.Drawing.PaintEventArgs;
using SolidBrush = Melmedex.UI.Toolkit.Drawing.SolidBrush;
using Timer = Melmedex.UI.Toolkit.Timer;


namespace Melmedex.UI.Toolkit
{
    ///<exclude/>
    internal abstract class PaletteControlState
    {
        /// <summary>
        /// The palette whose tabs, selection, highlight and current state every method here reads
        /// or changes.
        /// </summary>
        protected Palette _owner;
        internal PaletteControlState(Palette owner)
        {
            _owner = owner;
        }
        internal Palette Owner
        {
            get { return _owner; }
        }
        internal virtual void OnPaint(PaintEventArgs args)
        {
            Graphics graphics = args.Graphics;
            // With no tabs, nothing but the message is drawn, and only when that message is
            // non-empty.
            if (_owner.Tabs.Count == 0)
            {
                if (_owner.EmptyPaletteMessage.Length != 0)
                {
                    DrawEmptyPaletteMessage(graphics);
                }
                return;
            }
            int startTabIndex, endTabIndex;
            // The repaint area is converted into world coordinates and truncated to whole units,
            // so that it can be compared with tab bounds.
            Rectangle paintBounds = Rectangle.Truncate(
                _owner.PaletteWorldConverter.TransformToWorldRect(args.Bounds));
            GetStartAndEndTabIndicesForBounds(paintBounds, out startTabIndex, out endTabIndex);
            // Either index stays -1 when no tab overlaps the area: no tab reaches down to its top,
            // or the first tab already starts below its bottom.
            if (startTabIndex == -1 || endTabIndex == -1)
            {
                // Nothing to paint.
                return;
            }
            for (int i = startTabIndex; i <= endTabIndex; i++)
            {
                _owner.Tabs[i].DrawTab(args);
            }
        }
        internal virtual void OnMouseMove(WorldMouseEventArgs args)
        {

        }
        internal virtual void OnMouseDown(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseUp(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseLeave(EventArgs args)
        {
        }
        internal virtual void OnKeyDown(KeyEventArgs args)
        {
        }
        internal virtual void OnKeyUp(KeyEventArgs args)
        {
        }
        internal virtual void OnDragMove(DragEventArgs args)
        {
        }
        internal virtual void OnDragDrop(DragEventArgs args)
        {
        }
        protected PaletteHitResult HitDetect(PointF point)
        {
            PaletteTab tab;
            return HitDetect(point, out tab);
        }
        /// <summary>
        /// The first tab, in collection order, whose own test returns anything but None decides the
        /// result; on None, tab stays null.
        /// </summary>
        protected PaletteHitResult HitDetect(PointF point, out PaletteTab tab)
        {
            tab = null;
            foreach (PaletteTab paletteTab in _owner.Tabs)
            {
                PaletteHitResult hitResult = paletteTab.HitDetect(point);
                if (hitResult != PaletteHitResult.None)
                {
                    tab = paletteTab;
                    return hitResult;
                }
            }
            return PaletteHitResult.None;
        }
        /// <summary>
        /// Returns null when the point hits no tab.
        /// </summary>
        protected PaletteTab TabHitDetect(PointF point)
        {
            PaletteTab ownerTab;
            HitDetect(point, out ownerTab);
            return ownerTab;
        }
        /// <summary>
        /// Returns the first item hit in any tab, searching tabs and their items in order, or null
        /// when none is hit.
        /// </summary>
        protected PaletteItem ItemHitDetect(PointF point)
        {
            PaletteItem footerItem = null;
            foreach (PaletteTab paletteTab in _owner.Tabs)
            {
                footerItem = ItemHitDetect(point, paletteTab);
                if (footerItem != null)
                {
                    break;
                }
            }
            return footerItem;
        }
        protected PaletteItem ItemHitDetect(PointF point, PaletteTab tab)
        {
            foreach (PaletteItem footerItem in tab.Items)
            {
                if (footerItem.HitDetect(point))
                {
                    return footerItem;
                }
            }
            return null;
        }
        /// <summary>
        /// The menu location is the selected item's world center converted back out of world
        /// coordinates. With no selection it is the palette's center; for example, bounds at
        /// (10,20) with size 101x50 give offsets 50 and 25 under integer division, so (60,45).
        /// </summary>
        protected void ProcessAppKeyDown()
        {
            Point location;
            if (_owner.SelectedItem == null)
            {
                Rectangle bounds = _owner.Bounds;
                int centerValueX = bounds.Size.Width / 2;
                int centerValueY = bounds.Size.Height / 2;
                location = Point.Offset(bounds.Location, centerValueX, centerValueY);
            }
            else
            {
                location = Point.Truncate(
                    _owner.PaletteWorldConverter.TransformFromWorldPoint(
                    _owner.SelectedItem.WorldBounds.CenterPoint));

            }
            _owner.InternalRaiseBeforeShowContextMenu(location);
        }
        /// <summary>
        /// The scan ends at the first tab whose top lies below the area, so this works only if
        /// collection order matches vertical order. The indices stored come from tab.Index.
        /// Example: tabs spanning 0-30, 30-60 and 60-90, with an area from 40 to 50, give start 1
        /// and end 1.
        /// </summary>
        private void GetStartAndEndTabIndicesForBounds(Rectangle bounds,
                               out int startIndex, out int endIndex)
        {
            startIndex = endIndex = -1;
            foreach (PaletteTab tab in _owner.Tabs)
            {
                if (startIndex == -1)
                {
                    if (tab.Bounds.Bottom >= bounds.Top)
                    {
                        startIndex = tab.Index;
                    }
                }
                if (tab.Bounds.Top <= bounds.Bottom)
                {
                    endIndex = tab.Index;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The text is centered and word-wrapped in a box inset 14 from the left and 20 from the
        /// top. Its width is the control width minus 28, raised to at least 40; for example, a
        /// width of 60 gives 32, which becomes 40.
        /// </summary>
        private void DrawEmptyPaletteMessage(Graphics graphics)
        {
            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Center;
            format.VerticalAlignment = StringAlignment.Near;
            format.WrapMode = WordWrap.Word;

            //Calculate the size of the text to be drawn
            Size size = new Size(_owner.Size.Width - 28, _owner.Size.Height - 40);

            if (size.Width < 40)
            {
                size.Width = 40;
            }
            Rectangle stringBounds = new Rectangle(new Point(14, 20), size);
            Pen pen = new Pen(_owner.ForeColor);
            TextRenderer.DrawText(graphics, pen, _owner.Font, stringBounds,
                                format, _owner.EmptyPaletteMessage);
            pen.Dispose();
            format.Dispose();
            graphics.MeasureString(_owner.EmptyPaletteMessage,
                                   _owner.Font, size);
            // The size passed on as the minimum is the layout box computed above.
            Size minimumControlSize = Size.Truncate(size);
            _owner.SetChildControlSize(minimumControlSize);
        }
    }
    ///<exclude/>
    internal class PaletteDefaultState : PaletteControlState
    {
        /// <summary>
        /// Started whenever a new item becomes highlighted and stopped on a press, on leaving or
        /// when the highlight clears. A tick after an interval of 700 opens the tooltip state.
        /// </summary>
        private Timer _hoverTimer;
        internal PaletteDefaultState(Palette owner)
            : base(owner)
        {
            _hoverTimer = new Timer();
            _hoverTimer.Interval = 700;
            _hoverTimer.Tick += new EventDelegate(_hoverTimer_Tick);
        }

        /// <summary>
        /// Only the left and right buttons act. A press on a header hands off to a state that
        /// tracks that press. A press on the expansion box toggles the tab at once. A press on an
        /// enabled item selects and highlights it, then hands off to an item-press state that is
        /// given this state. A disabled item or a miss does nothing.
        /// </summary>
        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            _hoverTimer.Stop();
            base.OnMouseDown(args);
            if (args.Button != MouseButton.Left &&
                args.Button != MouseButton.Right)
            {
                return;
            }
            PointF location = args.Location;
            PaletteTab tab;
            PaletteHitResult result = HitDetect(location, out tab);
            switch (result)
            {
                case PaletteHitResult.Header:
                    PaletteMouseDownOnTabState state =
                        new PaletteMouseDownOnTabState(_owner, tab, args.Button, args.Location);
                    _owner.SetControlState(state);
                    break;
                case PaletteHitResult.ExpansionBox:
                    tab.Expanded = !tab.Expanded;
                    break;
                case PaletteHitResult.Item:
                    PaletteItem item = ItemHitDetect(location, tab);
                    if (item != null && item.Enabled)
                    {
                        item.Selected = true;
                        _owner.SelectedItem = item;
                        CurrentlyHighlightedItem = item;
                        // Highlighting a newly pressed item starts the timer through the property
                        // setter, so it is stopped again to keep a tooltip from opening while the
                        // button is held.
                        _hoverTimer.Stop();
                        PaletteMouseDownOnItemState itemState =
                            new PaletteMouseDownOnItemState(this, args.Button, args.Location);
                        _owner.SetControlState(itemState);
                    }
                    break;
            }
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            PaletteTab tab;
            base.OnMouseMove(args);
            PointF point = args.Location;
            // The highlight follows the pointer. It clears over anything other than an item, and
            // also when no item of the hit tab contains the point.
            if (HitDetect(point, out tab) == PaletteHitResult.Item)
            {
                PaletteItem item = ItemHitDetect(point, tab);
                CurrentlyHighlightedItem = item;
            }
            else
            {
                CurrentlyHighlightedItem = null;
            }
        }
        /// <summary>
        /// Only a left double-click on a header does anything, and it toggles that tab's expansion.
        /// </summary>
        internal override void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            _hoverTimer.Stop();
            base.OnMouseDoubleClick(args);
            if (args.Button != MouseButton.Left)
            {
                return;
            }
            PointF point = args.Location;
            PaletteTab tab;
            PaletteHitResult result = HitDetect(point, out tab);
            if (result == PaletteHitResult.Header)
            {
                tab.Expanded = !tab.Expanded;
            }
        }
        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _hoverTimer.Stop();
            CurrentlyHighlightedItem = null;
        }
        /// <summary>
        /// The Apps key, or Shift+F10, requests the context menu; F10 without Shift is ignored.
        /// </summary>
        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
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

        #region Private Properties
        /// <summary>
        /// The setter acts only when the value changes, so moving within the same item neither
        /// restarts the timer nor repaints. A new item starts the timer and null stops it, and
        /// either change repaints the palette.
        /// </summary>
        private PaletteItem CurrentlyHighlightedItem
        {
            get { return _owner.CurrentlyHighlightedItem; }
            set
            {
                if (CurrentlyHighlightedItem != value)
                {
                    _owner.CurrentlyHighlightedItem = value;
                    if (value != null)
                    {
                        _hoverTimer.Start();
                    }
                    else
                    {
                        _hoverTimer.Stop();
                    }
                    _owner.Invalidate();
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Stopped first so each highlight opens at most one tooltip.
        /// </summary>
        private void _hoverTimer_Tick(object sender, EventArgs args)
        {
            _hoverTimer.Stop();
            SetToolTipState();
        }
        /// <summary>
        /// If the highlight cleared before the tick, nothing happens. Otherwise the palette moves
        /// to a tooltip state that is given this state and the highlighted item.
        /// </summary>
        private void SetToolTipState()
        {
            if (CurrentlyHighlightedItem != null)
            {
                PaletteToolTipState state = new PaletteToolTipState(this, CurrentlyHighlightedItem);
                _owner.SetControlState(state);
            }
        }
        #endregion
    }
}
