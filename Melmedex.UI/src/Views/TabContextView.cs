using System;
using Melmedex.Core.Locale;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Attributes;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using System.Threading;
using System.Linq;


namespace Melmedex.UI.Views
{
    /// <summary>
    /// This class defines the TabContextView
    /// </summary>
    [RegisterView(TabContextView.ViewName, ViewCategory.TabContext)]
    public class TabContextView : View
    {
        public const string ViewName = "TabContext";
        public const string ProjectTabName = "Project";
        internal const string HomeTabName = "Home (Beta)";
        internal const string WebUITabName = "WebUI";

        #region CONSTRUCTORS

        #region internalConstructors

        private TableLayoutPanel _pnl = new TableLayoutPanel();

        private static TabSourceMonitor Monitor = null;
        // shared among all the tab context view
        private static Color DarkerGray = new Color(65, 64, 66);
        private static Color Gray = new Color(147, 149, 152);
        private static Color LightGray = new Color(188, 189, 192);
        private static TabContextView _sourceView = null;
        private static object _layoutState = null;
        private static Tab2 _affectedTab = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TabContextView"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public TabContextView(string name) : base(ViewName)
        {
            _pageControl = new TabControl2();
            _pageControl.Font = new UI.Toolkit.Drawing.Font("Arial", 9);
            _pageControl.AllowTabReorder = true;
            _pageControl.AllowExternalTabDrop = OptionsHelper.EnableAdvancedTabOperations;
            _pageControl.AllowTabRemovalViaDragDrop = OptionsHelper.EnableAdvancedTabOperations;
            _pageControl.TabDragBeforeCompleted += new TabControlTabDragEventDelegate(_pageControl_TabDragBeforeCompleted);
            _pageControl.TabDragAfterCompleted += new TabControlTabDragEventDelegate(_pageControl_TabDragAfterCompleted);
            _pageControl.TabClosed += new TabControlTabClosedEventDelegate(_pageControl_TabClosed);
            _pageControl.MouseUp += new MouseEventDelegate(_tab_MouseUp);
            _pageControl.MinimumSize = new Size(0, 26);

            _pageControl.ShowDropDownButton = true;
            _pageControl.TabDropDownButtonClicked += _pageControl_TabDropDownButtonClicked;

            // Only the ASim workspace gets the two-row panel: 26 px for the tab bar and a row for
            // the toolbar that AdjustPanelSizeForToolbar resizes later.
            if (this.Workspace is ASimWorkspace)
            {
                _pnl.Rows.Add(TableLayoutSizeType.Absolute, 26); // the tab bar
                _pnl.Rows.Add(TableLayoutSizeType.Absolute, 0); // the tool bar

                GuiEntity_QuickAccessBar bar = UIManager.Instance.ToolbarManager.SpecialToolbars.QuickAccessBar;
                TableLayoutPanel buttonContentPnl = new TableLayoutPanel();
                if (Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                {
                    _pageControl.BackColor = DarkerGray;
                    _pageControl.ForeColor = LightGray;
                    _pageControl.Theme = TabControl2.Themes.Classic;
                    _pageControl.Font = new Font("Arial", 9.0f);
                    _pageControl.MaxTabWidth = 210;
                    _pnl.CellPadding = new Padding(0, 0, 0, 0);
                    _pnl.Margins = new Padding(0, 0, 0, 0);
                    _pnl.BackColor = DarkerGray;
                    // In ASim mode column 0 holds the home button, so quick-access buttons start
                    // at column index 1.
                    _pnl.Columns.Add(TableLayoutSizeType.Absolute, 26);
                    this._btnHome = new Button();
                    this._btnHome.Image = UIManager.Instance.ImageLibrary["Info"];
                    this._btnHome.ToolTipText = Message.Format("Home");
                    this._btnHome.Click += new EventDelegate(_btnHome_Click);
                    _pnl.Controls.Add(this._btnHome, 0, 0);

                    buttonContentPnl.BackColor = Gray;
                    buttonContentPnl.Margins = new Padding(0, 0, 1, 0);
                    buttonContentPnl.CellPadding = new Padding(-1, -1, -1, -1);
                }
                else
                {
                    _pageControl.Theme = TabControl2.Themes.Modern;
                    _pnl.CellPadding = new Padding(0, 0, 0, 0);
                    _pnl.Margins = new Padding(0, 0, 0, 0);
                    _pageControl.Margins = new Padding(0, 0, 0, 0);
                }
                // This counts the same entities as the loop below; both must use the same filter
                // or buttons would land in the wrong columns or the tab strip column.
                foreach (GuiEntity entity in bar.GuiEntityList)
                {
                    if (entity.MetaData.DetermineUIStateByGlobalRestrictions() &&
                        entity.ApplicableInCurrentWorkspace(this))
                    {
                        _pnl.Columns.Add(TableLayoutSizeType.Absolute, 26);
                    }
                }

                // The last column takes the remaining width, and the tab control goes there.
                _pnl.Columns.Add(TableLayoutSizeType.Percent, 100);
                _pnl.Controls.Add(_pageControl, 0, _pnl.Columns.Count - 1);

                buttonContentPnl.Columns.Add(TableLayoutSizeType.Percent, 100);
                // Start index matches the columns added above: 1 when the home button takes column
                // 0, otherwise 0.
                int index = Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsASimMode ? 1 : 0;
                foreach (GuiEntity entity in bar.GuiEntityList)
                {
                    if (entity.MetaData.DetermineUIStateByGlobalRestrictions() &&
                        entity.ApplicableInCurrentWorkspace(this))
                    {
                        GuiEntity_ActionButton actionButton = (entity as GuiEntity_ActionButton);
                        _pnl.Controls.Add(actionButton.Button, 0, index++);
                    }
                }
                
                if (Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                {
                    // The toolbar spans every column of row 1; in ASim mode it sits inside a gray
                    // panel with a 1 px right margin.
                    _pnl.Controls.Add(buttonContentPnl, 1, 0, 1, _pnl.Columns.Count);
                    buttonContentPnl.Controls.Add(UIManager.Instance.ToolbarManager.SpecialToolbars.Default.ToolBar, 1, 0, 1, buttonContentPnl.Columns.Count);
                }
                else
                {
                    _pnl.Controls.Add(UIManager.Instance.ToolbarManager.SpecialToolbars.Default.ToolBar, 1, 0, 1, _pnl.Columns.Count);
                }

                _pnl.AllowDrop = true;

                this.Control = _pnl;
                if (_btnHome != null)
                    this._btnHome.GotFocus -= new EventDelegate(_control_GotFocus);

                GeometryEditingObserver gmObserver = new GeometryEditingObserver(this);
            }
            else
            {
                this.Control = _pageControl;
            }

            _pageControl.GotFocus -= new EventDelegate(_control_GotFocus);

            // The monitor is static and created once, shared by all tab context views;
            // subscription is handled in CreateTabAgent and InternalClose.
            if (Monitor == null)
            {
                Monitor = new TabSourceMonitor();
            }

            _dropDownMenu = new ContextMenu();
            // Resets the drop-down button state once the menu closes, however it was dismissed.
            _dropDownMenu.Closed += (o, eventArgs) =>
            {
                this._pageControl.ResetButtons();
            };
        }

        #region Color Theme
        /// <summary>
        /// When new a view, all the tab-context view should apply the default theme
        /// </summary>
        public void ApplyDefaultColorTheme()
        {
            this.Control.BackColor = DarkerGray;
        }
        #endregion

        #region Drag&Drop
        /// <summary>
        /// Runs before the toolkit finishes a drag. A move to another tab control records this
        /// view, its layout state and the tab in statics so the receiving view can rebuild the tab
        /// in its after-completed handler.
        /// </summary>
        private void _pageControl_TabDragBeforeCompleted(object sender,  TabControlTabDragEventArgs args)
        {
            var newControl = args.NewTabControl;
            var thisTabControl = this._pageControl;
            if (newControl != thisTabControl &&
                args.Result == TabControlTabDragEventArgs.TabDragResult.MovedToAnotherTabControl)
            {
                // dragging from this pane to the other
                if (!OptionsHelper.EnableAdvancedTabOperations)
                {
                    // With advanced tab operations off, cross-pane moves and new-window drops are
                    // cancelled before anything is recorded.
                    args.Cancel = true;
                    return;
                }

                _sourceView = this;
                // The layout is exported from the source workspace now, before the tab leaves it,
                // since the receiving view may live in another window.
                _layoutState = this.Workspace.ExportLayoutState();
                _affectedTab = args.Tab;
            }
            else if (args.Result == TabControlTabDragEventArgs.TabDragResult.TabDroppedOustideOfBounds)
            {
                // dragged to a new window, create a new window to host this tab
                if (!OptionsHelper.EnableAdvancedTabOperations)
                {
                    args.Cancel = true;
                    return;
                }

                // A new frame window is opened on the main workspace for a tab dropped outside
                // every tab control.
                UIManager.Instance.CreateWindow(Workspace.MainWorkspace.Name);
            }
        }
        /// <summary>
        /// Runs on the receiving side. Only the view whose own control is the drag target rebuilds
        /// the tab; the statics written by the source view are the handoff.
        /// </summary>
        private void _pageControl_TabDragAfterCompleted(object sender, TabControlTabDragEventArgs args)
        {
            if (args.Result == TabControlTabDragEventArgs.TabDragResult.Cancelled)
                return;

            if (!OptionsHelper.EnableAdvancedTabOperations)
            {
                args.Cancel = true;
                return;
            }

            var newControl = args.NewTabControl;
            var sourceControl = this._pageControl;
            if (newControl == sourceControl &&
                args.Result == TabControlTabDragEventArgs.TabDragResult.MovedToAnotherTabControl)
            {
                // No recorded source view means the drag did not start from a tab context view, so
                // there is no agent to move.
                if (null == _sourceView)
                    return;

                if (!OptionsHelper.EnableAdvancedTabOperations)
                {
                    return;
                }

                InvokeOperation("MoveTabContext", () =>
                {
                    TabContext agent;
                    // The agent is looked up in the source view's map because the Tab2 still
                    // belongs to the source view's records.
                    if (_sourceView._tabToAgents.TryGetValue(args.Tab, out agent))
                    {
                        MoveTabFrom(agent, _sourceView);
                    }
                });

                // The statics are cleared after the move so a later drag cannot reuse stale layout
                // state or a stale source view.
                _sourceView = null;
                _layoutState = null;
                _affectedTab = null;
            }
        }

        #endregion

        private void _pageControl_TabClosed(object sender, TabControlTabClosedEventArgs args)
        {
            // The toolkit's own removal is cancelled; InternalClose removes the tab so both maps
            // and the sub-layout state stay in step with the control.
            args.Cancel = true;

            TabContext agent;
            if (_tabToAgents.TryGetValue(args.Tab, out agent))
            {
                InternalClose(agent);
            }
        }

        #region Drop-down-menu for tabs
        private readonly ContextMenu _dropDownMenu;

        void _pageControl_TabDropDownButtonClicked(object sender, TabDropDownButtonClickedEventArgs args)
        {
            _dropDownMenu.Items.Clear();

            foreach (Tab2 tab in _pageControl.Tabs)
            {
                TabContext t = null;
                if (_tabToAgents.TryGetValue(tab, out t) && t != null && t.IsSystemTab)
                    AddMenuItem(tab);
            }

            // A separator goes in only when non-system tabs follow, e.g. 3 system tabs out of 5
            // give 3 items, so 3 < 5 adds the separator.
            if (_dropDownMenu.Items.Count < _pageControl.Tabs.Count)
                _dropDownMenu.Items.Add(new MenuSeparator());

            foreach (Tab2 tab in _pageControl.Tabs)
            {
                TabContext t = null;
                if (_tabToAgents.TryGetValue(tab, out t) && t != null && !t.IsSystemTab)
                    AddMenuItem(tab);
            }

            UIManager.Instance.ContextMenuManager.FireContextMenuEvent("Reserved_TabOperations", null, this, UIContextMenuManagerEvent.ContextMenuManagerEventType.BeforeShown, null, false);

            _dropDownMenu.Show(args.Location);
        }

        private void AddMenuItem(Tab2 tab)
        {
            MenuItem item = new MenuItem(tab.Text);
            item.Image = tab.Image;
            item.IsCheckable = true;
            // Compares by index, so SelectedTab must be non-null when the menu is built.
            item.IsChecked = tab.Index == _pageControl.SelectedTab.Index;
            item.Clicked += delegate(object o, MenuItemClickEventArgs eventArgs)
            {
                // The tab is looked up again by its current index when the item is clicked.
                _pageControl.SelectedTab = _pageControl.Tabs[tab.Index];
            };
            _dropDownMenu.Items.Add(item);
        }

        #endregion

        #region Tabs on views

        /// <summary>
        /// Move a tab from one pane to another
        /// </summary>
        /// <param name="tab">the tab to be moved</param>
        /// <param name="sourceView">the current view that holds the tab</param>
        internal void MoveTabFrom(TabContext tab, TabContextView sourceView)
        {
            // A new agent is built from the old one because Close below deactivates the old agent
            // and removes it from the source view.
            TabContext newTab = new TabContext(tab);
            newTab.View = this;
            tab.OnDeactivated();
            // The appendix is reset so the label can be renumbered in the new pane.
            tab.UniqueLabelAppendix = 0;

            /// If 3D cell and 2D/3D Monitor are in the same view, the layout state is
            /// from the main window and it cannot be used in other window. So, we update
            /// the layout state for the dragging view only.
            object layoutState = _layoutState ?? sourceView.Workspace.ExportLayoutState();
            // The source is closed before the layout is imported here; importing uses the new
            // agent's ContextId so the sub-layout is keyed to this pane.
            sourceView.Close(tab);

            Workspace.ImportLayoutState(Toolkit.WindowManager.LayoutName.BuildFullLayoutName(newTab.AssociatedLayout, newTab.AssociatedSubLayout, newTab.ContextId), layoutState);

            // Add publishes an activation only when the agent is the project tab, so a moved
            // analysis tab becomes active when selection changes.
            this.Add(newTab);
            Workspace.FrameWindow.Window.BringToFront();
        }

        #endregion

        private void _btnHome_Click(object sender, Toolkit.EventArgs args)
        {
            Workspace.FrameWindow.Menubar.Refresh(Workspace.ActiveView);

            // ctxMenu is cleared and the menu bar items are appended to it on every click.
            ctxMenu.Items.Clear();
            foreach (Toolkit.Menu item in Workspace.FrameWindow.Menubar.MenuBar.Items)
            {
                ctxMenu.Items.Add(item);
            }

            UIManager.Instance.ContextMenuManager.FireContextMenuEvent("Home", null, Workspace.ActiveView, UIContextMenuManagerEvent.ContextMenuManagerEventType.BeforeShown, null, false);

            RectangleF rect = _btnHome.Bounds;
            // The menu opens at the lower-left corner of the home button, converted to global
            // coordinates.
            PointF pt = new PointF(rect.Left, rect.Bottom);
            Point globalPt = this._pnl.PointToGlobal(Point.Truncate(pt));
            ctxMenu.Show(globalPt);
        }
        #endregion
        #endregion
        Toolkit.ContextMenu ctxMenu = new Toolkit.ContextMenu();

        /// <summary>
        /// Creates the system tabs in order Home, Project, then Study. Each publishes an activation
        /// event as it is created.
        /// </summary>
        protected internal override void InitializeForWorkspace()
        {
            // OK: set up the default tab if it is a main workspace
            if (OptionsHelper.EnableStartPage && Workspace.IsMainWorkspace)
            {
                CreateSystemTabAgent("Startpage", HomeTabName, Message.Format(HomeTabName),
                    UIManager.Instance.ImageLibrary[ProjectTabName], null, null);
            }

            CreateSystemTabAgent("Schematic", ProjectTabName, Message.Format(ProjectTabName),
                                UIManager.Instance.ImageLibrary["workspace_schematic_outline_details"],
                                null, null);
            if (Workspace is ASimWorkspace && OptionsHelper.IsWebUILoaded && OptionsHelper.AutoCreateASimContainer)
            {
                CreateSystemTabAgent(WebUITabName, WebUITabName, Message.Format("Study"),
                    UIManager.Instance.ImageLibrary["workspace_schematic_outline_details"],
                    null, "ASim");
            }

            // Selection handling is hooked only after the system tabs exist, so adding them fires
            // no switch logic.
            _pageControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);
        }

        bool _inTabSwitching = false;

        private void _tab_MouseUp(object sender, MouseEventArgs args)
        {
            if (args.Button == MouseButton.Middle)
            {
                var tab = _pageControl.GetTabAtPoint(args.Location);
                if (tab != null)
                {
                    TabContext tabagent;
                    if (_tabToAgents.TryGetValue(tab, out tabagent))
                    {
                        // do not close the project tagbagent
                        if (tabagent != this.ProjectTabContext && tabagent != this.HomeTabContext)
                            InvokeOperation("CloseTabContext", () => { InternalClose(tabagent); });
                    }
                }
            }
            else if (args.Button == MouseButton.Right)
            {
                Tab2 tab = _pageControl.GetTabAtPoint(args.Location);
                // A right-click on a tab's close button opens no context menu.
                if (tab == null || (tab != null && !tab.CloseButtonBounds.Contains(args.Location)))
                    ShowContextMenu(ViewName, TabUnderCursor, _pageControl, new Point(args.GlobalX, args.GlobalY));
            }
        }

        protected internal override void AboutToShutDown()
        {
            base.AboutToShutDown();

            if (ctxMenu != null)
                ctxMenu.Dispose();
            
            if (this._btnHome != null)
                this._btnHome.Click -= new EventDelegate(_btnHome_Click);
            
            if (this._dropDownMenu != null)
                this._dropDownMenu.Dispose();

            if (null != _pageControl)
            {
                _pageControl.SelectedTabChanged -= new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);
                _pageControl.MouseUp -= new MouseEventDelegate(_tab_MouseUp);
                _pageControl.TabDragBeforeCompleted -= new TabControlTabDragEventDelegate(_pageControl_TabDragBeforeCompleted);
                _pageControl.TabDragAfterCompleted -= new TabControlTabDragEventDelegate(_pageControl_TabDragAfterCompleted);
                _pageControl.TabClosed -= new TabControlTabClosedEventDelegate(_pageControl_TabClosed);
                _pageControl.TabDropDownButtonClicked -= _pageControl_TabDropDownButtonClicked;

                _pageControl.Dispose();
            }
        }

        private void _tab_SelectedTabChanged(object sender, SelectedTabChangedEventArgs args)
        {
            // The flag is tested and set under the lock; a nested or concurrent call logs and
            // returns without touching the current tab.
            lock (_tabSwitchLocker)
            {
                if (_inTabSwitching)
                {
                    Melmedex.Utilities.TraceWriter.WriteLine("##### TabContextView: Receive tab changed event during tab switching. Return immediately for protection. #####");
                    return;
                }
                _inTabSwitching = true;
            }

            try
            {
                InvokeOperation("ActiveTabContextChanged", () =>
                {
                    TabContext before = this.CurrentTab;

                    // if user is editing geometry, we could not switch tabs (e.x. switch to startpage)
                    // unless, user is moving to another webui container
                    if (InGeometryEditing && before.Name == WebUITabName)
                    {
                        if (_pageControl.SelectedTab != WebUITabContext.Tab)
                        {
                            new MessageDialog(Melmedex.Core.Messaging.MessageType.Warning, Message.Format("You must close the Model Editor before navigating to another tab.")).ShowDialog();
                            // Setting SelectedTab raises SelectedTabChanged again, but the
                            // re-entrancy flag is still set, so that nested event returns at once.
                            _pageControl.SelectedTab = before.Tab;
                        }
                        return; // do not switch tabs
                    }

                    // switched away from a tab context is a 'deactivate' operation
                    if (before != null)
                    {
                        before.OnDeactivated();
                    }

                    // after all, this actually becomes the last selected tab
                    TabContext agent;
                    // If the selected tab has no agent, _currentTab keeps its old value and that
                    // tab is activated again.
                    if (_pageControl.SelectedTab != null)
                    {
                        if (_tabToAgents.TryGetValue(_pageControl.SelectedTab, out agent))
                        {
                            _currentTab = agent;
                        }
                    }

                    // switched to a tab context is an 'activate operation
                    this.CurrentTab.OnActivated();

                    // broadcast this event
                    UIManager.Instance.EventManager.Publish(new ActiveTabContextChangedEvent(before, CurrentTab));
                });
            }
            finally
            {
                // Reset in finally so an exception inside the switch does not leave every later
                // tab change ignored.
                lock (_tabSwitchLocker)
                {
                    _inTabSwitching = false;
                }
            }
        }

        object _tabSwitchLocker = new object();

        #region internalMembers
        /// <summary>
        /// We need to keep track of the info kept in each data tab (it is actually a sub-layout state)
        /// once user switches from one tab to another. Since a workspace may be shared among all the panes, we cannot
        /// keep an instance of data tab in workspace (otherwise once user switch to WBPL pane, the data tab in ASIM pane
        /// may not behave as expected).
        /// </summary>
        protected System.Collections.Generic.List<TabContext> _contexts = new System.Collections.Generic.List<TabContext>();
        protected System.Collections.Generic.Dictionary<Tuple<string, object, object>, TabContext> _idToTabAgents = new System.Collections.Generic.Dictionary<Tuple<string, object, object>, TabContext>();
        protected System.Collections.Generic.Dictionary<Tab2, TabContext> _tabToAgents = new System.Collections.Generic.Dictionary<Tab2, TabContext>();

        /// <summary>
        /// Save the active index before switching tabs. Used by <see cref="ActiveContextIndex"/>.
        /// </summary>
        private int _activeContextIndex = -1;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the user is editing geometry.
        /// </summary>
        internal bool InGeometryEditing
        {
            get
            {
                return _inGeometryEditing;
            }
            set
            {
                _inGeometryEditing = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the active tab.
        /// </summary>
        internal int ActiveContextIndex
        {
            get
            {
                return _activeContextIndex;
            }
            set
            {
                // When no index has been saved and the requested index is already selected,
                // setting SelectedIndex would raise no change event, so the switch handler is run
                // by hand.
                if (_activeContextIndex == -1 && _pageControl.SelectedIndex == value && value >= 0)
                {
                    _tab_SelectedTabChanged(this, null);
                    return;
                }
                _pageControl.SelectedIndex = value;
                _activeContextIndex = value;
            }
        }

        internal int ProjectTabIndex
        {
            get
            {
                if (_projectTab == null)
                    return -1;
                return _pageControl.Tabs.IndexOf(_projectTab);
            }
        }

        internal int HomeTabIndex
        {
            get
            {
                if (_homeTab == null)
                    return -1;
                return _pageControl.Tabs.IndexOf(_homeTab);
            }
        }

        internal int WebUITabIndex
        {
            get
            {
                if (_webUITab == null)
                    return -1;
                return _pageControl.Tabs.IndexOf(_webUITab);
            }
        }

        /// <summary>
        /// Gets the number of system tabs that have been created.
        /// </summary>
        internal int ReservedSystemTabCount
        {
            get
            {
                // Counts 0 to 3 depending on which of the Project, Home and Study agents exist;
                // the close methods compare it with the number of agents.
                return (_projectTabAgent == null ? 0 : 1) + (_homeTabAgent == null ? 0 : 1) + (_webUITabAgent == null ? 0 : 1);
            }
        }

        internal int TabCount
        {
            get
            {
                return _pageControl.Tabs.Count;
            }
        }

        internal bool IsSystemTabActivated
        {
            get
            {
                return CurrentTab == ProjectTabContext || CurrentTab == HomeTabContext || CurrentTab == WebUITabContext;
            }
        }

        /// <summary>
        /// Gets the current tab.
        /// </summary>
        /// <value>The current tab.</value>
        public TabContext CurrentTab
        {
            get
            {
                // The project agent is returned while no tab has been chosen; it may itself be
                // null before InitializeForWorkspace.
                return (null == _currentTab) ? ProjectTabContext : _currentTab;
            }
        }

        /// <summary>
        /// Gets an enumeration of tab contexts.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TabContext> Tabs => _idToTabAgents.Values;

        /// <summary>
        /// Returns the TabContext created when the workspace is created. The TabContext corresponds 
        /// to tab with the Name <see cref="TabContextView.ProjectTabName"/> in the view <see cref="UIViewProviderID.TabContext"/>.
        /// </summary>
        public TabContext ProjectTabContext => _projectTabAgent;

        /// <summary>
        /// Returns the TabContext created when the workspace is created. The TabContext corresponds 
        /// to tab with the Name <see cref="TabContextView.HomeTabName"/> in the view <see cref="UIViewProviderID.TabContext"/>.
        /// </summary>
        public TabContext HomeTabContext => _homeTabAgent;
        public TabContext WebUITabContext => _webUITabAgent;

        /// <summary>
        /// Adds a context to tabcontext, which sets up tab based on exploretabcontext
        /// </summary>
        /// <param name="context">The context.</param>
        public TabContext Add(IExploreTabContext context)
        {
            TabContext tabContext = new TabContext(this, context);
            this.Add(tabContext);
            return tabContext;
        }

        /// <summary>
        /// Changes the source and owner of a tab and re-registers it under the new criteria.
        /// </summary>
        /// <param name="tabagent">The tab agent.</param>
        /// <param name="source">The new source.</param>
        /// <param name="owner">The new owner.</param>
        public void UpdateTabAgentCriteria(TabContext tabagent, object source, object owner)
        {
            if (tabagent == null)
                return;

            tabagent.Source = source;
            tabagent.Owner = owner;

            // The old key is removed before the new one is written, so equal criteria keep the
            // agent in the map.
            Tuple<string, object, object> oldCriteria = tabagent.SourceCriteria;
            tabagent.SourceCriteria = new Tuple<string, object, object>(tabagent.AssociatedLayout, source, owner);
            _idToTabAgents.Remove(oldCriteria);
            _idToTabAgents[tabagent.SourceCriteria] = tabagent;
        }

        /// <summary>
        /// The reserved tabs.
        /// </summary>
        protected Toolkit.TabControl2 _pageControl;
        const string TabCloseButton = "tabCloseButton";
        private Button _btnHome;

        private bool _inGeometryEditing;
        private Tab2 _projectTab;
        private Tab2 _homeTab;
        private Tab2 _webUITab;

        /// <summary>
        /// The project context.
        /// </summary>
        private TabContext _projectTabAgent;

        /// <summary>
        /// The home context.
        /// </summary>
        private TabContext _homeTabAgent;

        /// <summary>
        /// The web u i context.
        /// </summary>
        private TabContext _webUITabAgent;

        /// <summary>
        /// The current tab.
        /// </summary>
        private TabContext _currentTab;

        /// <summary>
        /// Accomodates <paramref name="tabagent"/> in this view.
        /// </summary>
        /// <param name="tabagent"></param>
        internal void Add(TabContext tabagent)
        {
            // A second agent with the same layout, source and owner replaces the first in this
            // map, while both keep their tabs.
            _idToTabAgents[tabagent.SourceCriteria] = tabagent;

            Tab2 tab = new Tab2(tabagent.DisplayedText);
            tab.Image = tabagent.Icon;
            tab.ToolTipText = tabagent.Tooltip;
            if (!tabagent.IsSystemTab)
                tab.ShowCloseButton = true;
            _pageControl.Tabs.Add(tab);

            tabagent.Tab = tab;

            _tabToAgents[tab] = tabagent;

            /// Note this situation happens in two cases: one is after all panes are closed, the other is
            /// when user switches to compare mode for the WebUI
            if (tabagent == this.ProjectTabContext)
            {
                _projectTab = tab;
                UIManager.Instance.EventManager.Publish(new ActiveTabContextChangedEvent(null, tabagent));
                tabagent.OnActivated();
            }
            else if (tabagent == _homeTabAgent)
                _homeTab = tab;
            else if (tabagent == _webUITabAgent)
                _webUITab = tab;
        }

        internal void AddUserContext(string layout, string subLayout, string label, Toolkit.Image icon)
        {
            TabContext tabagent = CreateTabAgent(layout, null, null);
            if (tabagent == null)
                return;
            tabagent.Label = label;

            tabagent.Tab.Text = tabagent.DisplayedText;
            tabagent.Tab.ToolTipText = tabagent.Tooltip;
        }

        /// <summary>
        /// Duplicate a tab from another tab. The newly duplicated tab will be placed to
        /// the end of the tab list as another context tab.
        /// </summary>
        /// <param name="source">The tab to duplicate.</param>
        internal void Duplicate(TabContext source)
        {
            // The Home tab is never duplicated.
            if (HomeTabContext != null && source == HomeTabContext) return;

            // switched away from a tab context is a 'deactivate' operation
            source.OnDeactivated();

            TabContext tabagent = new TabContext(source);

            tabagent.ResetViewData(this.Workspace);

            // Selection events are unhooked while the tab is added so the add does not start a
            // full switch; activation and the event are done by hand below.
            _pageControl.SelectedTabChanged -= new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);

            this.Add(tabagent);

            _pageControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);
            // The sub-layout state is copied after the new agent exists, because the copy is keyed
            // by the new ContextId.
            Workspace.FrameWindow.WindowManager.ActiveLayout.DuplicateSubLayoutState(source.AssociatedSubLayout, tabagent.ContextId);

            // switched to a tab context is an 'activate operation
            tabagent.OnActivated();

            // broadcast this event
            UIManager.Instance.EventManager.Publish(new ActiveTabContextChangedEvent(source, tabagent));
        }

        /// <summary>
        /// Gets the tab which its context event control sits.
        /// </summary>
        internal TabContext TabUnderCursor
        {
            get
            {
                var tab = _pageControl.GetTabAtPoint(_pageControl.PointToClient(Melmedex.UI.Toolkit.Cursor.Position));
                if (tab == null)
                    return null;

                // Throws KeyNotFoundException if the tab under the cursor has no agent.
                return _tabToAgents[tab];
            }
        }

        private void UpdateUnqiueLabel(TabContext tab)
        {
            /// Unique label for those data tab should be always be configured at product level, such 
            /// as Electro-Mechanic Tab, Fatigue Tab, etc. The Melmedex.UI has no idea how to deal with 
            /// name related stuffs for data tab. Despite of this case, the name of every tab has to be unique.
        }

        private void UpdateCoordinateLabel(TabContext tab)
        {
            var coordMap = this.Workspace.GetView("ProjectSchematic", false).CoordinateMap;

            // Without a schematic coordinate for the source the coordinate label is empty.
            if (tab.Source != null && coordMap != null && coordMap.Count > 0 && coordMap.ContainsKey(tab.Source))
                tab.SourceCoodindate = IDManager.GetAlphabeticLabelFromCoordinate(coordMap[tab.Source]);
            else
                tab.SourceCoodindate = string.Empty;
        }

        /// <summary>
        /// Closes the specified tabagent.
        /// </summary>
        /// <param name="tabagent">The tabagent.</param>
        internal void InternalClose(TabContext tabagent)
        {
            // System tabs and null are ignored, so the Project, Home and Study tabs survive every
            // close path.
            if (tabagent == null || tabagent.IsSystemTab) return;

            //create an event
            UIManager.Instance.EventManager.Publish(new TabContextAboutToCloseEvent(tabagent));

            tabagent.ClearContextData();

            tabagent.OnDeactivated();

            Tab2 tab = tabagent.Tab;
            // Both maps and the tab control are updated together; removing only some of them would
            // leave a stale Tab2 or key.
            _tabToAgents.Remove(tab);
            _idToTabAgents.Remove(tabagent.SourceCriteria);
            // A twin left by Duplicate, which shares the key, takes the key back.
            foreach (TabContext twin in _tabToAgents.Values.Where(t => Equals(t.SourceCriteria, tabagent.SourceCriteria)))
                _idToTabAgents[twin.SourceCriteria] = twin;
            _pageControl.Tabs.Remove(tab);

            //if we don't remove the layout here, we will see the workspaceundo memories every time we import workspace. It is weird but an issue though.
            foreach (Melmedex.UI.Toolkit.WindowManager.Layout layout in Workspace.FrameWindow.WindowManager.AllLayouts)
            {
                if (layout.Name == tabagent.AssociatedLayout)
                {
                    layout.RemoveSubLayoutState(tabagent.ContextId);
                    break; //we found it
                }
            }

            /// Only when user deletes the schematic tab, the Workspace.HideView will be
            /// called for hiding TabContext view. If user deletes all <see cref="IExploreTabContext"/>
            /// corresonding TabContext in an extension application (there not any tabs showing the extension environment),
            /// the TabContext view should be hiden.
            if (_idToTabAgents.Count == 1 && !OptionsHelper.AlwaysShowTabContext)
            {
                Workspace.HideView(this.Name);
            }

            /// Unsubscribe this observer for 3Dcell related stuff once no tab context view holds data tabs
            if (_idToTabAgents.Count <= ReservedSystemTabCount &&
                !ViewHelper.GetAllViews(ViewName).Cast<TabContextView>().Any(v => v != this && v._idToTabAgents.Count > v.ReservedSystemTabCount))
            {
                if (UIManager.Instance.EventManager != null)
                    UIManager.Instance.EventManager.Unsubscribe(Monitor);
            }
        }

        /// <summary>
        /// Closes the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        internal void InternalClose(int index)
        {
            // This overload works on _contexts by position, not on the maps. An index out of range
            // throws.
            TabContext agent = _contexts[index];
            if (agent.IsSystemTab)
                return;

            //create an event
            UIManager.Instance.EventManager.Publish(new TabContextAboutToCloseEvent(agent));
            agent.ClearContextData();

            // Keeps the saved active index pointing at the same tab, e.g. active 4 with index 2
            // closed becomes 3; closing the active one resets it to -1.
            if (_activeContextIndex == index)
                _activeContextIndex = -1;
            else if (_activeContextIndex > index)
                _activeContextIndex--;

            // The tab control is changed only while its count matches _contexts, so positions in
            // both lists mean the same tab.
            if (_pageControl.Tabs.Count == _contexts.Count)
            {
                _contexts.RemoveAt(index);
                agent.OnDeactivated();
                _pageControl.Tabs.RemoveAt(index);
            }
            else
            {
                _contexts.RemoveAt(index);
            }

            //if we don't remove the layout here, we will see the workspaceundo memories every time we import workspace. It is weird but an issue though.
            foreach (Melmedex.UI.Toolkit.WindowManager.Layout layout in Workspace.FrameWindow.WindowManager.AllLayouts)
            {
                if (layout.Name == agent.AssociatedLayout)
                {
                    layout.RemoveSubLayoutState(agent.ContextId);
                    break; //we found it
                }
            }

            /// Only when user deletes the schematic tab, the Workspace.HideView will be
            /// called for hiding TabContext view. If user deletes all <see cref="IExploreTabContext"/>
            /// corresonding TabContext in an extension application (there not any tabs showing the extension environment),
            /// the TabContext view should be hiden.
            if (_contexts.Count == 1 && !OptionsHelper.AlwaysShowTabContext)
            {
                Workspace.HideView(this.Name);
            }

            /// Unsubscribe this observer for 3Dcell related stuff once no tab context view holds data tabs
            if (this._contexts.Count <= ReservedSystemTabCount &&
                !ViewHelper.GetAllViews(ViewName).Cast<TabContextView>().Any(v => v != this && v._idToTabAgents.Count > v.ReservedSystemTabCount))
            {
                if (UIManager.Instance.EventManager != null)
                    UIManager.Instance.EventManager.Unsubscribe(Monitor);
            }
        }

        /// <summary>
        /// Closes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public void Close(string name)
        {
            /// If only the first two tabs left, we have no need to close it.
            if (_idToTabAgents.Count == this.ReservedSystemTabCount) return;

            InternalClose(this.FindTabContext(name));
        }

        public void Close(TabContext tab)
        {
            if (tab.IsSystemTab)
                return;

            InternalClose(tab);
        }

        /// <summary>
        /// Walks backwards so closing a tab does not shift the tabs still to be checked.
        /// </summary>
        internal void CloseAllInvalidTabs()
        {
            if (_idToTabAgents.Count > ReservedSystemTabCount)
            {
                // Selection events are unhooked during the batch so each close does not start a
                // switch; one switch runs at the end if the selected tab changed.
                _pageControl.SelectedTabChanged -= new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);
                TabContext previous = this.CurrentTab;
                for (int i = _pageControl.Tabs.Count - 1; i > -1; i--)
                {
                    TabContext agent;
                    if (_tabToAgents.TryGetValue(_pageControl.Tabs[i], out agent) && !agent.IsSystemTab)
                    {
                        /// If both source and owner are dead, close it. 
                        /// Exception: if a tab contains a property named "TabContext.ExcludeFromAutoClose", it will not be closed automatically,
                        /// This property is set at the extension application level. By now, the EM extension should provide an option for users
                        /// to not close the tabs automatically since it requires more response time after such clean process.

                        if (agent.ContainsData("TabContext.ExcludeFromAutoClose"))
                            continue;

                        // A tab closes when its source reference is no longer alive; otherwise it
                        // closes when its owner reference is no longer alive. Sources or owners of
                        // other types never trigger a close.
                        if (((agent.Source is DataReference) && !(agent.Source as DataReference).IsAlive ||
                            (agent.Source is DataContainerReference) && !(agent.Source as DataContainerReference).IsAlive))
                        {
                            InternalClose(agent);
                        }
                        /// If either source or owner is removed, we close it. This case is ONLY okay for defeaturing tab, and might not
                        /// be okay for others.
                        else if (((agent.Owner is DataReference) && !(agent.Owner as DataReference).IsAlive) ||
                            ((agent.Owner is DataContainerReference) && !(agent.Owner as DataContainerReference).IsAlive))
                        {
                            InternalClose(agent);
                        }
                    }
                }
                _pageControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);

                if (previous.Tab != _pageControl.SelectedTab)
                    _tab_SelectedTabChanged(_pageControl, null);
            }
        }

        /// <summary>
        /// Closes every non-system tab, last tab first, with selection events unhooked.
        /// </summary>
        internal void CloseAll()
        {
            if (_idToTabAgents.Count > this.ReservedSystemTabCount)
            {
                _pageControl.SelectedTabChanged -= new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);
                TabContext previous = this.CurrentTab;
                for (int i = _pageControl.Tabs.Count - 1; i > -1; i--)
                {
                    TabContext agent;
                    if (_tabToAgents.TryGetValue(_pageControl.Tabs[i], out agent) && !agent.IsSystemTab)
                    {
                        InternalClose(agent);
                    }
                }
                _pageControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(_tab_SelectedTabChanged);

                // If the selected tab changed, the default layout is activated instead of running
                // the switch handler.
                if (previous.Tab != _pageControl.SelectedTab)
                    UIManager.ActivateDefaultLayout(this.Workspace, false);
            }
        }

        /// <summary>
        /// Activates the tab.
        /// </summary>
        /// <param name="name">The name.</param>
        public void ActivateTab(string name)
        {
            SelectTabAgent(FindTabContext(name), false);
        }

        /// <summary>
        /// Finds the tab agent.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="source">The source.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>TabContext.</returns>
        /// <exception cref="System.ArgumentNullException">layout;Tab content name must be specified, when added the content to tab.</exception>
        internal TabContext FindTabAgent(string layout, object source, object owner)
        {
            if (string.IsNullOrEmpty(layout))
            {
                throw new ArgumentNullException("layout");
            }
            TabContext agent = null;
            // First tries an exact key match; when source and owner are both null, the first agent
            // with that layout is returned.
            if (_idToTabAgents.TryGetValue(new Tuple<string, object, object>(layout, source, owner), out agent))
                return agent;
            else if (source == null && owner == null)
            {
                foreach (TabContext a in this.Tabs)
                {
                    if (a.AssociatedLayout == layout)
                    {
                        return a;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the tab agent.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="name">The name.</param>
        /// <param name="label">The label.</param>
        /// <param name="image">The image.</param>
        /// <param name="source">The source.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>TabContext.</returns>
        /// <exception cref="System.ArgumentNullException">layout;Tab content name must be specified, when added the content to tab.</exception>
        internal TabContext CreateSystemTabAgent(string layout, string name, string label, Image image, object source, object owner)
        {
            if (string.IsNullOrEmpty(layout))
            {
                throw new ArgumentNullException("layout");
            }

            TabContext tabagent = new SystemTabContext(this, name, label, null, image);
            tabagent.AssociatedLayout = layout;
            tabagent.AssociatedSubLayout = "Default";

            // A null source keeps whatever source the new agent already has.
            if (source != null)
                tabagent.Source = source;
            tabagent.Owner = owner;

            tabagent.SourceCriteria = new Tuple<string, object, object>(layout, tabagent.Source, owner);

            // The name decides which system slot is filled; Home and Study hide the status bar and
            // toolbar.
            if (ProjectTabName == name)
            {
                _projectTabAgent = tabagent;
            }
            else if (HomeTabName == name)
            {
                _homeTabAgent = tabagent;
                _homeTabAgent.EnableStatusBar = false;
                _homeTabAgent.EnableToolBar = false;
            }
            else if (WebUITabName == name)
            {
                _webUITabAgent = tabagent;
                _webUITabAgent.EnableStatusBar = false;
                _webUITabAgent.EnableToolBar = false;
            }

            this.Add(tabagent);

            /// ugly, need to broadcast webui tab context created for later safety registration use.
            /// should use event manager instead.
            UIManager.Instance.EventManager.Publish(new ActiveTabContextChangedEvent(null, tabagent));

            return tabagent;
        }

        /// <summary>
        /// Creates the tab agent.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="source">The source.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>TabContext.</returns>
        /// <exception cref="System.ArgumentNullException">layout;Tab content name must be specified, when added the content to tab.</exception>
        internal TabContext CreateTabAgent(string layout, object source, object owner)
        {
            if (string.IsNullOrEmpty(layout))
            {
                throw new ArgumentNullException("layout");
            }

            /// When create a WebUI container, I need to know its source -- dependency in EM
            /// layout should be in the format of "<webui_package_name>/<container type>", e.x. Explore/ASim
            if (WebUITabName == layout)
                return CreateSystemTabAgent(layout, WebUITabName, Message.Format("Study"),
                    UIManager.Instance.ImageLibrary["workspace_schematic_outline_details"],
                    source, owner);

            TabContext tabagent = new TabContext(this, null);

            tabagent.AssociatedLayout = layout;
            tabagent.AssociatedSubLayout = "sublayer";

            tabagent.Source = source;
            tabagent.Owner = owner;

            tabagent.SourceCriteria = new Tuple<string, object, object>(layout, source, owner);

            // The label is the source's text, or the project tab name when there is no source.
            tabagent.Label = source != null ? source.ToString() : Message.Format(ProjectTabName);
            UpdateCoordinateLabel(tabagent);

            // The shared monitor is subscribed only once; InternalClose unsubscribes it when the
            // last data tab of every tab context view is gone.
            if (!UIManager.Instance.EventManager.IsObserverSubscribed(Monitor))
            {
                UIManager.Instance.EventManager.Subscribe(
                    Monitor,
                    Monitor                    
                    );
            }

            // the user cannot move to another 3d cell tab while model editing
            if (InGeometryEditing)
            {
                new MessageDialog(Melmedex.Core.Messaging.MessageType.Warning, Message.Format("You must close the Model Editor before navigating to another tab.")).ShowDialog();
                return null;
            }

            this.Add(tabagent);

            UIManager.Instance.EventManager.Publish(new TabContextCreatedEvent(tabagent));

            return tabagent;
        }

        /// <summary>
        /// Selects the tab agent.
        /// </summary>
        /// <param name="tabagent">The tabagent.</param>
        /// <param name="force">if set to <c>true</c> [force].</param>
        /// <exception cref="System.ArgumentNullException">tabagent</exception>
        public void SelectTabAgent(TabContext tabagent, bool force)
        {
            if (tabagent == null)
            {
                throw new ArgumentNullException("tabagent");
            }

            // When the tab is already selected in the control but another agent is current,
            // setting SelectedTab would raise nothing, so the switch handler is run directly.
            if (force ||
                (_pageControl.SelectedTab == tabagent.Tab &&
                (null == CurrentTab || this.CurrentTab != tabagent)))
            {
                this._tab_SelectedTabChanged(this, null);
            }
            else
            {
                // Otherwise the selection change event performs the switch; _currentTab is then
                // set again here.
                _pageControl.SelectedTab = tabagent.Tab;
                _currentTab = tabagent;
            }
        }

        /// <summary>
        /// Determines whether the specified name contains name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if the specified name contains name; otherwise, <c>false</c>.</returns>
        public bool Contains(string name)
        {
            return null != FindTabContext(name);
        }

        /// <summary>
        /// Returns a list of TabContext whose key value pair matches the specified key name and the value object.
        /// </summary>
        /// <param name="key">The key name.</param>
        /// <param name="value">The value of the key name.</param>
        /// <returns> a list of TabContext whose key value pair matches the specified key name and the value object.</returns>
        public IEnumerable<TabContext> FindTabContext(string key, object value)
        {
            List<TabContext> tabs = new List<TabContext>();
            foreach (TabContext tab in this.Tabs)
            {
                // Values are compared by reference, so a boxed value type never matches.
                if (tab[key] == value)
                    tabs.Add(tab);
            }

            return tabs;
        }

        /// <summary>
        /// Returns a TabContext whose name( RibbonCell, Mesher, Model, etc.) matches the specified pane name.
        /// </summary>
        /// <param name="name">The name of the pane.</param>
        /// <returns>The correspondingTabContext.</returns>
        public TabContext FindTabContext(string name)
        {
            foreach (TabContext t in _idToTabAgents.Values)
            {
                if (t.Name == name)
                    return t;
            }

            return null;
        }

        /// <summary>
        /// Finds the tab context for the layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="subLayout">The sub layout.</param>
        /// <param name="source">The source.</param>
        /// <param name="ownerKey">The owner key.</param>
        /// <returns>TabContext.</returns>
        internal TabContext FindTabContextForLayout(string layout, string subLayout, object source, object ownerKey)
        {
            // An empty sub-layout means "Default", and also matches agents whose own sub-layout is
            // empty.
            subLayout = string.IsNullOrEmpty(subLayout) ? "Default" : subLayout;

            for (int i = 0; i < _contexts.Count; i++)
            {
                if (_contexts[i].AssociatedLayout == layout)
                {
                    if (subLayout == _contexts[i].AssociatedSubLayout ||
                        ("Default" == subLayout &&
                        string.IsNullOrEmpty(_contexts[i].AssociatedSubLayout)))
                    {
                        if (_contexts[i].Owner == ownerKey)
                        {
                            // With a null source, only agents with no source, or system tabs,
                            // match.
                            if (null == source)
                            {
                                if (null == _contexts[i].Source || _contexts[i].IsSystemTab)
                                    return _contexts[i];
                            }
                            else if (source.Equals(_contexts[i].Source))
                                return _contexts[i];
                        }
                    }
                }
            }

            return null;
        }

        public void UpdateTab(TabContext tab, string newLabel, string newTooltip, UI.Toolkit.Image newIcon)
        {
            InternalUpdateTab(tab, newLabel, newTooltip, newIcon, false);
        }

        internal void UpdateCoordinateLabel(TabContext tab, string coord)
        {
            if (tab.SourceCoodindate != coord)
            {
                tab.SourceCoodindate = coord;

                // the source coord changed, so the label needs updating

                tab.Tab.Text = tab.DisplayedText;
            }
        }

        /// <summary>
        /// Updates the label, tooltip and icon of a tab.
        /// </summary>
        /// <param name="tab"></param>
        /// <param name="newLabel"></param>
        internal void InternalUpdateTab(TabContext tab, string newLabel, string newTooltip, Toolkit.Image newIcon, bool isCustomizedLabel)
        {
            // BeginUpdate is paired with EndUpdate in finally so the control redraws even if an
            // update throws.
            _pageControl.BeginUpdate();
            try
            {
                // A customized label is replaced only by another customized label; a
                // non-customized update leaves it alone.
                if (!tab.IsLabelCustomized || tab.IsLabelCustomized & isCustomizedLabel)
                {
                    // A real label change resets the numeric appendix.
                    if (tab.Label != newLabel)
                        tab.UniqueLabelAppendix = 0;
                    tab.Label = newLabel;
                    tab.IsLabelCustomized = isCustomizedLabel;
                }

                tab.Icon = newIcon;
                // change the internal member and let the tab context to update its display if necessary
                if (tab.View == this)
                {
                    UpdateUnqiueLabel(tab);

                    Tab2 t = tab.Tab;
                    if (t != null)
                    {
                        t.Image = newIcon;
                        t.Text = tab.DisplayedText;
                        t.ToolTipText = newTooltip;
                    }
                }
            }
            finally
            {
                _pageControl.EndUpdate();
            }
        }

        public override void UnhookViewModel(ViewModel model)
        {
            base.UnhookViewModel(model);

            CloseAll();
        }
                       
        #endregion
        internal bool IsToolBarVisible
        {
            get
            {
                // The toolbar counts as visible only when row 1 exists with a positive size.
                return _pnl.Rows.Count > 1 && _pnl.Rows[1].Value > 0;
            }
        }

        protected internal void AdjustPanelSizeForToolbar()
        {
            if (Workspace is ASimWorkspace)
            {
                GuiEntity_ToolBar toolbar = Workspace.FrameWindow.ToolbarManager.SpecialToolbars.Default;
                if (toolbar.Visible)
                {
                    _pnl.Rows[1].SizeType = TableLayoutSizeType.AutoSize;
                    _pnl.Rows[1].Value = toolbar.ToolBar.Height;
                }
                else
                {
                    _pnl.Rows[1].SizeType = TableLayoutSizeType.Absolute;
                    // A hidden toolbar gets size -1 so the panel's preferred height reduces to the
                    // tab bar.
                    _pnl.Rows[1].Value = -1;
                }

                Toolkit.WindowManager.Pane tabPane = this.Workspace.GetPane(this);
                // The pane is resized to the panel's preferred height after the row changes.
                Workspace.FrameWindow.WindowManager.Resize(tabPane, _pnl.PreferredSize.Height);
            }

        }
    }
}
