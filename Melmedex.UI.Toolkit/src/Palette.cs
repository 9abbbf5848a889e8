using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Base.Controls;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A palette is a stack of tabs that contain items.
    /// </summary>
    public class Palette : ScrollableControl
    {
        #region Constructors/destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Toolkit.Palette"/> class.
        /// </summary>
        public Palette()
        {
            // Kept non-null so the setter's comparison and painting code never see a null message.
            _emptyPaletteMessage = string.Empty;
            AllowDrop = true;

            AllowHorizontalScrolling = false;

            BackColor = Utilities.Palette.White;

            Font = Theme.ControlFont;

            // The tab collection is created before the default state, which is given this palette
            // and may read its tabs.
            _tabs = new PaletteTabCollection(this);
            // The current state starts as the default state; RevertToDefaultState compares against
            // this same instance.
            _curState = _defaultState = new PaletteDefaultState(this);
        }

        #endregion

        #region Public members
        /// <summary>
        /// Gets the collection of tabs that are managed with a <see cref="Palette"/> control.
        /// </summary>
        public PaletteTabCollection Tabs
        {
            get
            {
                return _tabs;
            }
        }

        /// <summary>
        /// Gets or sets the selected item in the <see cref="Melmedex.UI.Toolkit.Palette"/>. 
        /// This is the item selected when a palette item is clicked.
        /// </summary>
        public PaletteItem SelectedItem
        {
            get
            {
                return _curSelectedItem;
            }
            set
            {
                // Assigning the current item again does nothing, so SelectionChanged fires only on
                // a real change.
                if (value != SelectedItem)
                {
                    PaletteItem prevItem = null;
                    // The old item is cleared before the new one is marked, so at most one item
                    // has Selected set at a time.
                    if (SelectedItem != null)
                    {
                        SelectedItem.Selected = false;
                        prevItem = SelectedItem;
                    }
                    if (value != null)
                    {
                        value.Selected = true;
                    }

                    // The field is set before the event is raised, so handlers reading
                    // SelectedItem see the new item.
                    _curSelectedItem = value;
                    OnSelectionChanged(new PaletteSelectionChangedEventArgs(prevItem, SelectedItem));
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the message that is displayed when the <see cref="Melmedex.UI.Toolkit.Palette"/> has no tabs.
        /// </summary>
        public string EmptyPaletteMessage
        {
            get
            {
                return _emptyPaletteMessage;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (value != EmptyPaletteMessage)
                {
                    _emptyPaletteMessage = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the specified size of the Palette control.
        /// </summary>
        public override Size PreferredSize
        {
            get
            {
                // Returns the size last applied by SetChildControlSize, not a measured size.
                return _paletteSize;
            }
        }

        /// <summary>
        /// Gets the <see cref="WorldConverter" /> instance that is
        /// used to convert points in and out of world space.
        /// </summary>
        public new WorldConverter WorldConverter
        {
            get
            {
                return base.WorldConverter;
            }
        }

        /// <summary>
        /// Returns -1, as a preferred height for a given width is not supported.
        /// </summary>
        /// <param name="width">The width for which to calculate the height.</param>
        /// <returns>Always -1.</returns>
        public override int GetPreferredHeightForWidth(int width)
        {
            return -1;
        }

        /// <summary>
        /// Resumes painting the control after BeginUpdate is called.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();
            // A size requested while updating is held back and applied once here, when the
            // outermost EndUpdate leaves the updating state.
            if (!IsUpdating && !_ctrlSizeAssignedDuringUpdate.IsEmpty)
            {
                SetChildControlSize(_ctrlSizeAssignedDuringUpdate);
                // Size.Empty marks that no deferred size is waiting.
                _ctrlSizeAssignedDuringUpdate = Size.Empty;
            }
        }

        /// <summary>
        /// Gets the item at the specified point.
        /// </summary>
        /// <param name="pt">The point at which to find an item.</param>
        /// <returns>The <see cref="Melmedex.UI.Toolkit.PaletteItem"/> at
        /// the specified point; otherwise, null.</returns>
        public PaletteItem GetItemAtPoint(Point pt)
        {
            // Tab and item bounds are kept in world space, so the client point is converted before
            // hit testing.
            PointF worldPt = WorldConverter.TransformToWorldPoint((PointF)pt);
            PaletteTab tab = Tabs.GetTabAtPoint(worldPt);
            
            if (tab == null)
            {
                return null;
            }

            return tab.Items.GetItemAtPoint(worldPt);
        }

        /// <summary>
        /// Gets the tab at the specified point.
        /// </summary>
        /// <param name="pt">The point at which to find a tab.</param>
        /// <returns>The <see cref="Melmedex.UI.Toolkit.PaletteTab"/> at
        /// the specified point; otherwise, null.</returns>
        public PaletteTab GetTabAtPoint(Point pt)
        {
            PointF worldPt = WorldConverter.TransformToWorldPoint((PointF)pt);
            return Tabs.GetTabAtPoint(worldPt);
        }

        /// <summary>
        /// Scrolls the palette to show the main portion of the specified tab.
        /// </summary>
        /// <param name="tab">Tab to scroll into view.</param>
        public void ScrollToTab(PaletteTab tab)
        {
            // With no vertical scroll bar the content already fits, so there is nothing to scroll.
            if (!IsVerticalScrollBarVisible)
            {
                return;
            }
            // The tab's top is used as the scroll position and clamped to the maximum, so tabs
            // near the end show as far as scrolling allows.
            int scrollPos = tab.Bounds.Top;
            if (scrollPos > VerticalScrollBarMaximum)
            {
                scrollPos = VerticalScrollBarMaximum;
            }
            VerticalScrollBarValue = scrollPos;
        }

        /// <summary>
        /// Scrolls the palette to show the main portion of the specified item.
        /// </summary>
        /// <param name="item">Item to scroll into view.</param>
        public void ScrollToItem(PaletteItem item)
        {
            if (!IsVerticalScrollBarVisible)
            {
                return;
            }
            // Uses WorldBounds, unlike EnsureItemVisible, because the scroll value is a world
            // coordinate.
            int scrollPos = item.WorldBounds.Top;
            if (scrollPos > VerticalScrollBarMaximum)
            {
                scrollPos = VerticalScrollBarMaximum;
            }
            VerticalScrollBarValue = scrollPos;
        }

        /// <summary>
        /// Scrolls the palette to show the specified tab in the viewport. This method
        /// scrolls by the minimum amount necessary to see the specified tab.
        /// </summary>
        /// <param name="tab">The tab to show.</param>
        public void EnsureTabVisible(PaletteTab tab)
        {
            // HeaderBounds is relative to the viewport: a negative Y means above the view and
            // Bottom past Height means below it. The scroll value moves by just that overshoot,
            // for example Bottom 530 with Height 500 scrolls down 30.
            int scrollPos = VerticalScrollBarValue;
            int modScrollPos = scrollPos;

            if (tab.HeaderBounds.Y < 0)
            {
                modScrollPos += tab.HeaderBounds.Y;
            }
            else if (tab.HeaderBounds.Bottom > Height)
            {
                modScrollPos += tab.HeaderBounds.Bottom - Height;
            }

            // The scroll bar is set only when the position actually changes.
            if (modScrollPos != scrollPos)
            {
                VerticalScrollBarValue = modScrollPos;
            }
        }

        /// <summary>
        /// Scrolls the palette to show the specified item in the viewport. This method 
        /// expands the parent tab automatically and scrolls by the minimum amount 
        /// necessary to see the specified item.
        /// </summary>
        /// <param name="item">The item to show.</param>
        public void EnsureItemVisible(PaletteItem item)
        {
            // The parent tab is expanded first so the item has bounds inside the tab before they
            // are measured.
            if (!item.ParentTab.Expanded)
            {
                item.ParentTab.Expanded = true;
            }

            int scrollPos = VerticalScrollBarValue;
            int modScrollPos = scrollPos;

            // Same minimal scroll as EnsureTabVisible, using the item's viewport-relative Bounds.
            if (item.Bounds.Y < 0)
            {
                modScrollPos += item.Bounds.Y;
            }
            else if (item.Bounds.Bottom > Height)
            {
                modScrollPos += item.Bounds.Bottom - Height;
            }

            if (modScrollPos != scrollPos)
            {
                VerticalScrollBarValue = modScrollPos;
            }
        }

        /// <summary>
        /// Clears all tabs from this palette.
        /// </summary>
        public void Clear()
        {
            _tabs.Clear();
        }


        /// <summary>
        /// Disposes all managed resources inside <see cref="Palette"/>
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed before the tabs.
            base.Dispose();
            Tabs.Dispose();
        }

        #endregion

        #region Internals

        /// <summary>
        /// Only one item is highlighted at a time; the old item's flag is cleared before the new
        /// item's flag is set.
        /// </summary>
        internal PaletteItem CurrentlyHighlightedItem
        {
            get
            {
                return _curHighlightedItem;
            }
            set
            {
                if (_curHighlightedItem != value)
                {
                    if (_curHighlightedItem != null)
                    {
                        _curHighlightedItem.Highlighted = false;
                    }

                    _curHighlightedItem = value;

                    if (_curHighlightedItem != null)
                    {
                        _curHighlightedItem.Highlighted = true;
                    }

                    Invalidate();
                }
            }
        }
        internal int VisibleWidth
        {
            get
            {
                return PortholeSize.Width;
            }
        }

        internal WorldConverter PaletteWorldConverter
        {
            get
            {
                return base.WorldConverter;
            }
        }

        /// <summary>
        /// While updating, the size is only recorded and EndUpdate applies it later; otherwise the
        /// preferred size and the scrollable size change together.
        /// </summary>
        internal void SetChildControlSize(Size size)
        {
            if (IsUpdating)
            {
                _ctrlSizeAssignedDuringUpdate = size;
                return;
            }

            _paletteSize = size;
            DerivedControlSize = size;
        }

        /// <summary>
        /// Every mouse, key, paint and drag event is forwarded to the state set here.
        /// </summary>
        internal void SetControlState(PaletteControlState curState)
        {
            _curState = curState;
        }

        internal void RevertToDefaultState()
        {
            if (_curState != _defaultState)
            {
                SetControlState(_defaultState);
            }
        }

        /// <summary>
        /// The event carries the selected item, not the item under the point, plus both client and
        /// global positions.
        /// </summary>
        internal void InternalRaiseBeforeShowContextMenu(Point clientPt)
        {
            Point globalPt = PointToGlobal(clientPt);
            PaletteContextMenuEventArgs contextEventArgs = new PaletteContextMenuEventArgs(SelectedItem, clientPt, globalPt);
            OnBeforeShowContextMenu(contextEventArgs);
        }

        /// <summary>
        /// The click is reported against SelectedItem; with no selection no event is raised.
        /// </summary>
        internal void InternalRaiseItemMouseClick(MouseEventArgs mouseEventArgs)
        {
            PaletteItem downOn = SelectedItem;
            if (downOn == null)
            {
                return;
            }

            OnItemMouseClick(new PaletteItemMouseClickEventArgs(mouseEventArgs, downOn));
        }

        internal void InternalRaiseItemMouseDoubleClick(MouseEventArgs mouseEventArgs)
        {
            PaletteItem downOn = SelectedItem;
            if (downOn == null)
            {
                return;
            }

            OnItemMouseDoubleClick(new PaletteItemMouseClickEventArgs(mouseEventArgs, downOn));
        }

        #endregion
        
        #region Control overrides

        /// <summary>
        /// Takes the given delta and returns the vertical scroll change for the mouse wheel event.
        /// </summary>
        /// <param name="delta">The amount the mouse wheel has turned.</param>
        /// <returns>The distance to scroll. 0 if the distance cannot be ascertained.</returns>
        protected override int GetMouseWheelVerticalScrollChange(int delta)
        {
            // The tab under a point just inside the top-left corner decides the scroll unit; with
            // no tab there the wheel does not scroll.
            PaletteTab tabUnderLoc = GetTabAtPoint(new Point(5, 5));
            if (tabUnderLoc == null)
                return 0;

            // One notch is 120 delta, and a positive delta scrolls up. For example delta 240 with
            // 3 wheel lines gives -6 units.
            int numClicks = -(delta / 120) * Application.WheelScrollLines;
            int vertSmallChange = 0;

            // An expanded tab with items scrolls by its first item's height, otherwise by its
            // header height. For example -6 units of a 20-pixel item is -120.
            if (tabUnderLoc.Expanded && tabUnderLoc.Items.Count > 0)
            {
                if (tabUnderLoc.Items.Count > 0)
                {
                    vertSmallChange = tabUnderLoc.Items[0].WorldBounds.Height * numClicks;
                }
            }
            else
            {
                vertSmallChange = tabUnderLoc.HeaderBounds.Height * numClicks;
            }

            return vertSmallChange;
        }

        /// <summary>
        /// Paints the control.
        /// </summary>
        /// <param name="args">A <see cref="Melmedex.UI.Toolkit.Drawing.PaintEventArgs"/> that contains the data object
        /// for this paint event.</param>
        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);
            // The base paints first, then the current state draws its overlay, such as a drop
            // marker.
            _curState.OnPaint(args);
        }

        /// <summary>
        /// Handles the mouse moving across the control's canvas.
        /// </summary>
        /// <param name="args">A <see cref="MouseEventArgs"/> 
        /// that contains the data object for this event.</param>
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            // States work in world coordinates, so mouse arguments are converted before they are
            // forwarded.
            _curState.OnMouseMove(PaletteWorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Handles the left or right mouse button being pressed down.
        /// </summary>
        /// <param name="args">A <see cref="MouseEventArgs"/> 
        /// that contains the data object for this event.</param>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);
            _curState.OnMouseDown(PaletteWorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Handles the left or right mouse button being released.
        /// </summary>
        /// <param name="args">A <see cref="MouseEventArgs"/> 
        /// that contains the data object for this event.</param>
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
            _curState.OnMouseUp(PaletteWorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when the control is double-clicked by the mouse.
        /// </summary>
        /// <param name="args">A <see cref="MouseEventArgs"/> 
        /// that contains the data object for this event.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            _curState.OnMouseDoubleClick(PaletteWorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when the mouse leaves the control.
        /// </summary>
        /// <param name="args">A <see cref="System.EventArgs"/> 
        /// that contains the data object for this event.</param>
        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _curState.OnMouseLeave(args);
        }

        /// <summary>
        /// Occurs when the control has focus and a key has been pressed down.
        /// </summary>
        /// <param name="args">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            _curState.OnKeyDown(args);
        }

        /// <summary>
        /// Occurs when the control has focus and a key has been released.
        /// </summary>
        /// <param name="args">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);
            _curState.OnKeyUp(args);
        }

        /// <summary>
        /// When an object is dragged into a control's bounds.
        /// </summary>
        /// <param name="args">A <see cref="DragEventArgs"/> that contains the event data.</param>
        protected override void OnDragEnter(DragEventArgs args)
        {
            base.OnDragEnter(args);
        }

        /// <summary>
        /// When an object is dragged over a control's bounds.
        /// </summary>
        /// <param name="args">A <see cref="DragEventArgs"/> that contains the event data.</param>
        protected override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);
            _curState.OnDragMove(args);
        }

        /// <summary>
        /// When an object has been dragged out of the control's bounds.
        /// </summary>
        /// <param name="args">A <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnDragLeave(EventArgs args)
        {
            base.OnDragLeave(args);
            // Leaving the control during a drag ends any drag state and clears its drop marker.
            RevertToDefaultState();
            Invalidate();
        }

        /// <summary>
        /// When an object has been dropped onto the control.
        /// </summary>
        /// <param name="args">A <see cref="DragEventArgs"/> that contains the event data.</param>
        protected override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);
            _curState.OnDragDrop(args);
        }

        #endregion

        #region Virtual functions

        /// <summary>
        /// Raises the <see cref="SelectionChanged"/> event.
        /// </summary>
        /// <param name="args">An event argument that contains the event data.</param>
        protected virtual void OnSelectionChanged(PaletteSelectionChangedEventArgs args)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="BeforeShowContextMenu"/> event.
        /// </summary>
        /// <param name="args">An event argument that contains the event data.</param>
        protected virtual void OnBeforeShowContextMenu(PaletteContextMenuEventArgs args)
        {
            if (BeforeShowContextMenu != null)
            {
                BeforeShowContextMenu(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="ItemMouseClick"/> event.
        /// </summary>
        /// <param name="args">An event argument that contains the event data.</param>
        protected virtual void OnItemMouseClick(PaletteItemMouseClickEventArgs args)
        {
            if (ItemMouseClick != null)
            {
                ItemMouseClick(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="ItemMouseDoubleClick"/> event.
        /// </summary>
        /// <param name="args">An event argument that contains the event data.</param>
        protected virtual void OnItemMouseDoubleClick(PaletteItemMouseClickEventArgs args)
        {
            if (ItemMouseDoubleClick != null)
            {
                ItemMouseDoubleClick(this, args);
            }
        }

        /// <summary>
        /// Called when the porthole size has changed.
        /// </summary>
        /// <param name="args">An event argument that contains the event data.</param>
        protected override void OnPortholeSizeChanged(SizeChangedEventArgs args)
        {
            base.OnPortholeSizeChanged(args);
            // Tab positions are laid out again from the top when the visible area changes size.
            Tabs.SetLocations(0);
        }
		
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the palette's selected item is changed.
        /// </summary>
        public event PaletteSelectionChangedEventDelegate SelectionChanged;

        /// <summary>
        /// Occurs when a context menu for the palette is about to be shown.
        /// </summary>
        public event PaletteContextMenuEventDelegate BeforeShowContextMenu;

        /// <summary>
        /// Occurs when the left or right mouse button is clicked on an item in the palette.
        /// </summary>
        public event PaletteItemMouseClickEventDelegate ItemMouseClick;

        /// <summary>
        /// Occurs when an item in the palette is double clicked.
        /// </summary>
        public event PaletteItemMouseClickEventDelegate ItemMouseDoubleClick;

        #endregion

        #region Private members
        private PaletteTabCollection _tabs;
        private PaletteControlState _curState;
        private PaletteControlState _defaultState;
        private PaletteItem _curSelectedItem;
        private PaletteItem _curHighlightedItem;
        private Size _ctrlSizeAssignedDuringUpdate;
        private string _emptyPaletteMessage;
        private Size _paletteSize;
        #endregion
    }
}
