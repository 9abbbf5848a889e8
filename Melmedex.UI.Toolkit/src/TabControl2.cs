using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Tab strip whose input and painting are forwarded to the current control state, so a drag
    /// state can take over behavior without this class branching on it.
    /// </summary>
    public class TabControl2 : UserControl
    {
        #region controlstate

        private TabCollection2 _tabs;

        private TabAlignment _tabAlignment;

        private Tab2 _selectedTab;

        /// <summary>
        /// Either the shared default state or a temporary one, such as a drag state;
        /// RevertToDefaultState restores the default.
        /// </summary>
        private TabControlControlState _currentControlState;
        private TabControlControlState _defaultControlState;
        private TabControlTheme _tabControlTheme;
        /// <summary>
        /// Index of the first tab laid out in the header strip; the scroll buttons move it by one.
        /// </summary>
        private int _scrollIndexOffset;
        private bool _showNavigationButtons;

        #endregion

        #region behaviors

        private TabScrollIncrementButton _incrementScrollButton;
        private TabScrollDecrementButton _decrementScrollButton;
        private TabDropDownButton _tabDropDownButton;

        private bool _allowReorder;
        private bool _allowExternalTabDrop;
        private bool _allowTabRemovalViaDragDrop;

        #endregion

        private TabAnimator _tabAnimator;

        /// <summary>
        /// Stores the CloseButton that currently has the mouse over it.  Is needed to work
        /// around the API not reporting a mouse out and a mouse over when the mouse moves
        /// directly from over one control to over another.
        /// </summary>
        private Tab2 _tabCloseButtonMouseOver;

        public event SelectedTabChangedEventDelegate SelectedTabChanged;
        public event TabControlTabDragEventDelegate TabDragBeforeCompleted;
        public event TabControlTabDragEventDelegate TabDragAfterCompleted;
        public event TabControlTabClosedEventDelegate TabClosed;
        public event TabDropDownButtonClickedEvent TabDropDownButtonClicked;

        private ContextMenu _tabContextMenu;

        public TabControl2()
        {
            _tabs = new TabCollection2(this);
            _currentControlState = _defaultControlState = new TabControlDefaultState(this);
            _tabControlTheme = new TabControlClassicTheme(this);
            // -1 is the starting value; the setter skips layout when the value is unchanged.
            _maxTabWidth = -1;
            // Needed so OnDragEnter and OnDragDrop fire when tabs are dragged from another tab
            // strip or back onto this one.
            this.AllowDrop = true;
        }

        public TabAlignment TabAlignment
        {
            get { return _tabAlignment; }
            set
            {
                if (value != this.TabAlignment)
                {
                    _tabAlignment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected tab.
        /// </summary>
        /// <value>The currently selected tab.</value>
        public Tab2 SelectedTab
        {
            get
            {
                // During a drag the state keeps its own selection, so callers see the in-progress
                // view rather than the stored field.
                if (_currentControlState is TabControlTabDragState)
                {
                    return ((TabControlTabDragState)_currentControlState).SelectedTab;
                }
                else
                {
                    return _selectedTab;
                }
            }
            set
            {
                // Compares against the getter, so during a drag the check is against the drag
                // state's selection, not _selectedTab.
                if (value != this.SelectedTab)
                {
                    //since the visibility of selected is programatically changed, if selected is null we can't access child.visibile
                    if (_selectedTab != null && _selectedTab.Control != null)
                        _selectedTab.Control.Visible = false;

                    _selectedTab = value;

                    if (_selectedTab != null)
                    {
                        if (_selectedTab.Control != null)
                        {
                            // A tab's control is added to this control the first time it is
                            // selected; later selections only show it and resize it.
                            if (_selectedTab.Control.Parent != this)
                            {
                                Controls.Add(_selectedTab.Control);
                                _selectedTab.Control.Bounds = TabControlTheme.TabChildControlBounds;
                            }
                            // Guarded by Parent because the control is shown only once it has been
                            // added to a parent.
                            if (_selectedTab.Control.Parent != null)
                                _selectedTab.Control.Visible = true;
                            // Bounds are set again even when the control was already a child,
                            // because the size may have changed while it was hidden.
                            _selectedTab.Control.Bounds = TabControlTheme.TabChildControlBounds;
                        }
                        // Can scroll the header strip so the new selection is in view; this does
                        // nothing when navigation buttons are hidden.
                        EnsureTabVisible(_selectedTab);
                    }
                    Invalidate();
                    // The event args carry no tab, so handlers must read SelectedTab or
                    // SelectedIndex from the sender.
                    OnSelectedTabChanged(new SelectedTabChangedEventArgs((Tab)null));
                }
            }
        }

        public Tab2 TabCloseButtonMouseOver
        {
            get { return _tabCloseButtonMouseOver; }
            set { _tabCloseButtonMouseOver = value; }
        }

        /// <summary>
        /// Gets or sets the index of the currently selected tab.
        /// </summary>
        /// <value>The index of the currently selected tab.</value>
        public int SelectedIndex
        {
            get
            {
                // -1 means no selection; it also comes back from IndexOf when the selected tab is
                // no longer in the collection.
                if (_selectedTab == null)
                {
                    return -1;
                }
                return this._tabs.IndexOf(_selectedTab);
            }
            set
            {
                if (value != SelectedIndex)
                {
                    // The indexer throws on an out-of-range value, and -1 cannot be used to clear
                    // the selection.
                    SelectedTab = _tabs[value];
                }
            }
        }

        /// <summary>
        /// Get the collection of tabs for this instance
        /// </summary>
        /// <returns>The collection of tabs</returns>
        public TabCollection2 Tabs
        {
            get
            {
                // While dragging, the drag state supplies its own collection, which may already
                // hold the dragged tab at its preview position.
                if (_currentControlState is TabControlTabDragState)
                {
                    return ((TabControlTabDragState)_currentControlState).Tabs;
                }
                else
                {
                    return _tabs;
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether or not tabs can be re-ordered
        /// via drag and drop operations within the tab header.
        /// </summary>
        /// <value>A flag indicating whether or not tabs can be re-ordered
        /// via drag and drop operations within the tab header.</value>
        /// <remarks>
        /// This value determines whether the user may click and drag a tab header
        /// to reposition the tab within the collection of tab headers.
        /// </remarks>
        public bool AllowTabReorder
        {
            get { return _allowReorder; }
            set
            {
                _allowReorder = value;
                // Turning reorder off turns off the two drag options that rely on it, keeping both
                // false whenever reorder is false.
                if (!value)
                {
                    AllowExternalTabDrop = false;
                    AllowTabRemovalViaDragDrop = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether or not tabs can be dragged
        /// and dropped onto this tab control from other tab controls.
        /// </summary>
        /// <value>A flag indicating whether or not tabs can be dragged
        /// and dropped onto this tab control from other tab controls.</value>
        /// <remarks>
        /// Setting this value to true implicitly sets the <see cref="AllowTabReorder"/>
        /// to true. Setting <see cref="AllowTabReorder"/> to false implicitly
        /// sets this value to false as well.
        /// </remarks>
        public bool AllowExternalTabDrop
        {
            get { return _allowExternalTabDrop; }
            set
            {
                _allowExternalTabDrop = value;
                // Turning this on forces reorder on; turning it off leaves reorder unchanged.
                if (value)
                {
                    this.AllowTabReorder = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether tabs can be dragged and dropped
        /// outside the bounds of the tab control to remove that tab.
        /// </summary>
        /// <remarks>
        /// Setting this value to true implicitly sets <see cref="AllowTabReorder"/> to
        /// true. Setting <see cref="AllowTabReorder"/> to false implicitly sets this value
        /// to false as well.
        /// </remarks>
        public bool AllowTabRemovalViaDragDrop
        {
            get { return _allowTabRemovalViaDragDrop; }
            set
            {
                _allowTabRemovalViaDragDrop = value;
                // Turning this on forces reorder on; turning it off leaves reorder unchanged.
                if (value)
                {
                    this.AllowTabReorder = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the theme.
        /// </summary>
        public Themes Theme
        {
            get
            {
                if (_tabControlTheme is TabControlModernTheme)
                    return Themes.Modern;
                else if (_tabControlTheme is TabControlRectangleTheme)
                    return Themes.Rectangle;
                else
                    return Themes.Classic;
            }
            set
            {
                // Every assignment makes a new theme object, even when the theme is unchanged; no
                // layout or repaint is started here.
                if (value == Themes.Modern)
                    _tabControlTheme = new TabControlModernTheme(this);
                else if (value == Themes.Rectangle)
                    _tabControlTheme = new TabControlRectangleTheme(this);
                else
                    _tabControlTheme = new TabControlClassicTheme(this);
            }
        }

        /// <summary>
        /// Enum specifying possible themes.
        /// </summary>
        public enum Themes
        {
            /// <summary>
            /// Classic theme
            /// </summary>
            Classic,
            /// <summary>
            /// Modern theme
            /// </summary>
            Modern,
            /// <summary>
            /// Rectangle theme
            /// </summary>
            Rectangle
        }

        /// <summary>
        /// Returns the tab that is closest to the specified point in global coordinates.
        /// </summary>
        /// <remarks>
        /// This function will not return null regardless of the position; There is of
        /// course a caveat - and that is: all of the tabs in this instance must be located
        /// along the same axis as specified by <seealso cref="TabAlignment"/>.
        /// </remarks>
        /// <param name="pt">The location, in global coordinates, from which to calculate
        /// neareste tab.</param>
        /// <returns>the tab overtop the data at the specified point.</returns>
        public Tab2 GetTabAtPoint(Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            // The theme decides hit testing, so the result depends on which theme is active.
            return _tabControlTheme.GetTabAtPoint(pt);
        }

        public void ResetButtons()
        {
            // These fields are filled only by the lazy properties, so this throws if any button
            // has not been created yet.
            _incrementScrollButton.IsDepressed = false;
            _decrementScrollButton.IsDepressed = false;
            _tabDropDownButton.IsDepressed = false;
            RevertToDefaultState();
            Invalidate();
        }

        internal TabControlTheme TabControlTheme
        {
            get
            {
                return _tabControlTheme;
            }
        }

        internal TabAnimator TabAnimator
        {
            get
            {
                if (_tabAnimator == null)
                {
                    _tabAnimator = new TabAnimator(this);
                }
                return _tabAnimator;
            }
        }

        internal int ScrollIndexOffset
        {
            get { return _scrollIndexOffset; }
        }

        /// <summary>
        /// Clamps the offset after tabs are removed; with 3 tabs and offset 5 it becomes 2. The
        /// offset stays below Count while any tab remains.
        /// </summary>
        internal void ValidateScrollIndexOffset()
        {
            int count = Tabs.Count;
            if (_scrollIndexOffset > count - 1)
            {
                _scrollIndexOffset = System.Math.Max(count - 1, 0);
            }
        }

        internal bool ShowNavigationButtons
        {
            get { return _showNavigationButtons; }
            set
            {
                _showNavigationButtons = value;
                // Hiding the buttons leaves no way to scroll back, so the strip resets to the
                // first tab and is laid out again.
                if (!_showNavigationButtons && _scrollIndexOffset != 0)
                {
                    _scrollIndexOffset = 0;
                    LayoutTabHeaders();
                }
            }
        }

        public bool ShowDropDownButton
        {
            get;
            set;
        }

        internal TabScrollButton IncrementScrollButton
        {
            get
            {
                if (_incrementScrollButton == null)
                {
                    _incrementScrollButton = new TabScrollIncrementButton(this);
                }
                return _incrementScrollButton;
            }
        }

        internal TabScrollButton DecrementScrollButton
        {
            get
            {
                if (_decrementScrollButton == null)
                {
                    _decrementScrollButton = new TabScrollDecrementButton(this);
                }
                return _decrementScrollButton;
            }
        }

        internal TabDropDownButton TabDropDownButton
        {
            get
            {
                if (_tabDropDownButton == null)
                {
                    _tabDropDownButton = new TabDropDownButton(this);
                }

                return _tabDropDownButton;
            }
        }

        internal TabControlControlState CurrentControlState
        {
            get
            {
                return _currentControlState;
            }
            set
            {
                _currentControlState = value;
            }
        }

        internal void LayoutTabHeaders()
        {
            // With no tabs the theme layout is skipped entirely, so it never sees an empty
            // collection.
            if (this.Tabs.Count == 0)
            {
                return;
            }
            _tabControlTheme.LayoutTabHeaders();
        }

        internal void RevertToDefaultState()
        {
            _currentControlState = _defaultControlState;
        }

        internal bool IncrementScrollIndex()
        {
            // Throws when there are no tabs, because it reads the last tab before checking the
            // count.
            Melmedex.UI.Toolkit.Drawing.Rectangle bounds = Tabs[Tabs.Count - 1].HeaderBounds;
            // Stops one short of Count, so at least one tab always stays in the strip.
            if (_scrollIndexOffset < Tabs.Count - 1)
            {
                // Scrolls only while the last tab still overlaps the decrement button with a
                // 4-pixel margin along the strip axis, so the strip cannot scroll past its end.
                // This reads the field directly, so the button must already exist.
                if ((TabAlignment == TabAlignment.Top || TabAlignment == TabAlignment.Bottom) &&
                    bounds.Right > _decrementScrollButton.Bounds.Left - 4
                    || (TabAlignment == TabAlignment.Left || TabAlignment == TabAlignment.Right) &&
                    bounds.Bottom > _decrementScrollButton.Bounds.Top - 4)
                {
                    _scrollIndexOffset++;
                    LayoutTabHeaders();
                    Invalidate();
                    return true;
                }
            }
            return false;
        }

        internal bool DecrementScrollIndex()
        {
            // Never goes below 0, so at the first tab this returns false and does nothing.
            if (_scrollIndexOffset > 0)
            {
                _scrollIndexOffset--;
                LayoutTabHeaders();
                Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The ContextMenu to show for this tab control when the tab header is right clicked
        /// </summary>
        public ContextMenu TabContextMenu
        {
            get
            {
                if (_tabContextMenu == null)
                    _tabContextMenu = new ContextMenu();
                return _tabContextMenu;
            }
        }

        private int _maxTabWidth;
        public int MaxTabWidth
        {
            get { return _maxTabWidth; }
            set
            {
                // Skipping equal values avoids a relayout and repaint when nothing changed.
                if (value == _maxTabWidth)
                    return;
                _maxTabWidth = value;
                LayoutTabHeaders();
                Invalidate();
            }
        }

        internal void ProcessTabDragBeforeCompleted(TabControlTabDragEventArgs args)
        {
            this.OnTabDragBeforeCompleted(args);
        }

        internal void ProcessTabDragAfterCompleted(TabControlTabDragEventArgs args)
        {
            this.OnTabDragAfterCompleted(args);
        }

        internal void ProcessTabClosed(TabControlTabClosedEventArgs args)
        {
            this.OnTabClosed(args);
            // Handlers of TabClosed can veto removal by setting Cancel; the tab is removed only
            // when it stays false.
            if (!args.Cancel)
            {
                _tabs.Remove(args.Tab);
            }
        }

        internal void ProcessTabDropDownButtonClicked(TabDropDownButtonClickedEventArgs args)
        {
            this.OnTabDropDownButtonClicked(args);
        }

        #region Overrides
        protected override void OnFontChanged(EventArgs args)
        {
            base.OnFontChanged(args);

            // Guards against a font change arriving before the constructor has created the
            // collection.
            if (Tabs == null)
            {
                return;
            }

            foreach (Tab2 entry in Tabs)
            {
                // Text sizes are cached per tab, so they must be measured again before layout uses
                // the new font.
                entry.CacheTextSize();
            }
            LayoutTabHeaders();
            Invalidate();
        }

        /// <summary>
        /// Raises the SelectedTabChanged event.
        /// </summary>
        protected virtual void OnSelectedTabChanged(SelectedTabChangedEventArgs args)
        {
            if (SelectedTabChanged != null)
            {
                SelectedTabChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the TabDragBeforeCompleted event.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnTabDragBeforeCompleted(TabControlTabDragEventArgs args)
        {
            if (TabDragBeforeCompleted != null)
            {
                TabDragBeforeCompleted(this, args);
            }
        }

        /// <summary>
        /// Raises the TabDragAfterCompleted event.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnTabDragAfterCompleted(TabControlTabDragEventArgs args)
        {
            if (TabDragAfterCompleted != null)
            {
                TabDragAfterCompleted(this, args);
            }
        }

        protected virtual void OnTabClosed(TabControlTabClosedEventArgs args)
        {
            if (TabClosed != null)
            {
                TabClosed(this, args);
            }
        }

        protected virtual void OnTabDropDownButtonClicked(TabDropDownButtonClickedEventArgs args)
        {
            if (TabDropDownButtonClicked != null)
            {
                TabDropDownButtonClicked(this, args);
            }
        }

        /// <summary>
        /// Paints the control
        /// </summary>
        /// <param name="args">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            base.OnPaint(args);
            _currentControlState.OnPaint(args);
        }

        protected override void OnMouseEnter(EventArgs args)
        {
            _currentControlState.OnMouseEnter(args);
            base.OnMouseEnter(args);
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            _currentControlState.OnMouseLeave(args);
            base.OnMouseLeave(args);
        }

        protected override void OnMouseDown(MouseEventArgs args)
        {
            _currentControlState.OnMouseDown(args);
            base.OnMouseDown(args);
        }

        protected override void OnMouseUp(MouseEventArgs args)
        {
            _currentControlState.OnMouseUp(args);
            base.OnMouseUp(args);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            _currentControlState.OnMouseDoubleClick(args);
            base.OnMouseDoubleClick(args);
        }

        protected override void OnMouseMove(MouseEventArgs args)
        {
            _currentControlState.OnMouseMove(args);
            base.OnMouseMove(args);
        }

        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            // Keys are passed to the state only after base handlers had the chance to suppress
            // them.
            if (!args.SuppressKeyPress)
            {
                _currentControlState.OnKeyDown(args);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);
            if (!args.Handled)
            {
                _currentControlState.OnKeyPress(args);
            }
        }

        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);
            if (!args.SuppressKeyPress)
            {
                _currentControlState.OnKeyUp(args);
            }
        }

        protected override void OnGotFocus(EventArgs args)
        {
            Invalidate();
            _currentControlState.OnGotFocus(args);
            base.OnGotFocus(args);
        }

        protected override void OnLostFocus(EventArgs args)
        {
            Invalidate();
            _currentControlState.OnLostFocus(args);
            base.OnLostFocus(args);
        }

        protected override void OnDragEnter(DragEventArgs args)
        {
            base.OnDragEnter(args);

            // External drops rely on reorder, so no drag state is entered when reorder is off.
            if (!AllowTabReorder)
            {
                return;
            }

            // Data that is not a tab drag gets null here and is ignored.
            TabControlTabDragInfo dragInfo = (TabControlTabDragInfo)args.Data.GetData(typeof(TabControlTabDragInfo));
            if (dragInfo == null)
            {
                return;
            }

            // Not yet dragging means the tab came from another tab strip; a drag state is created
            // only if external drops are allowed.
            if (!(CurrentControlState is TabControlTabDragState))
            {
                if (AllowExternalTabDrop)
                {
                    args.Effect = DragDropEffects.Move;

                    //we didn't start the drag-drop
                    TabControlTabDragState newState = new TabControlTabDragState(this, dragInfo, false);
                    this.CurrentControlState = newState;
                    // Initialize runs after the state is installed, so anything it calls on this
                    // control already sees the drag state.
                    newState.Initialize();
                }
            }
            else
            {
                // A drag this control began comes back in, for example after leaving its bounds,
                // and is handed to the existing state.
                args.Effect = DragDropEffects.Move;
                this.CurrentControlState.OnDragEnter(args, dragInfo);
            }
        }

        protected override void OnDragLeave(EventArgs args)
        {
            base.OnDragLeave(args);
            _currentControlState.OnDragLeave(args);
        }

        protected override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);
            _currentControlState.OnDragMove(args);
        }

        protected override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);
            _currentControlState.OnDragDrop(args);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs args)
        {
            base.OnSizeChanged(args);

            // The child control is resized before the headers are laid out again.
            if (_selectedTab != null && _selectedTab.Control != null)
            {
                _selectedTab.Control.Bounds = TabControlTheme.TabChildControlBounds;
            }
            this.LayoutTabHeaders();
        }
        #endregion

        #region private helper methods

        private void EnsureTabVisible(Tab2 tab)
        {
            // Without scroll buttons the offset is never changed, so there is nothing to adjust.
            if (!ShowNavigationButtons)
            {
                //no need to adust scroll positions
                return;
            }

            if (TabAlignment == TabAlignment.Left || TabAlignment == TabAlignment.Right)
            {
                if (tab.HeaderBounds.Top < 0)
                {
                    // Recursion moves one step at a time and stops once scrolling fails or the tab
                    // fits.
                    if (DecrementScrollIndex())
                    {
                        EnsureTabVisible(tab);
                    }
                }
                else if ((!ShowNavigationButtons && (tab.HeaderBounds.Bottom > Height &&
                    (tab.Index != ScrollIndexOffset || tab.HeaderBounds.Bottom < Height)))
                    || (ShowNavigationButtons && (tab.HeaderBounds.Bottom > DecrementScrollButton.Bounds.Top &&
                    (tab.Index != ScrollIndexOffset || tab.HeaderBounds.Height < DecrementScrollButton.Bounds.Top))))
                {
                    if (IncrementScrollIndex())
                    {
                        EnsureTabVisible(tab);
                    }
                }
            }
            else
            {
                if (tab.HeaderBounds.Left < 0)
                {
                    if (DecrementScrollIndex())
                    {
                        EnsureTabVisible(tab);
                    }
                }
                // 1) if navigation buttons are hidden, the tab must not extend past the tabcontrol bounds.
                // 2) if navigation buttons are visibile and the tab is the scroll index offset, the tab can
                //    extend over the scroll buttons but must not be wider than the tabcontrol
                // 3) if navigation buttons are visible other tabs must not extend over the scroll buttons
                else if ((!ShowNavigationButtons && (tab.HeaderBounds.Right > Width &&
                    (tab.Index != ScrollIndexOffset || tab.HeaderBounds.Width < Width)))
                    || (ShowNavigationButtons && (tab.HeaderBounds.Right > DecrementScrollButton.Bounds.Left &&
                    (tab.Index != ScrollIndexOffset || tab.HeaderBounds.Width < DecrementScrollButton.Bounds.Left))))
                {
                    if (IncrementScrollIndex())
                    {
                        EnsureTabVisible(tab);
                    }
                }
            }
        }
        #endregion
    }
}
