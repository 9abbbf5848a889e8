/*
 * Hosts one or more controls for the window manager, together with a header strip, two header
 * drop-down menus and an optional tab control. Most behavior is handed to one of three state
 * objects (docked, floating, navigator) held in _activeState. Header mouse, button and focus
 * events, and every menu click, are forwarded to that state. Menu clicks are then followed by
 * UpdateMenuState on whichever state is active afterwards. A single shown control is placed
 * directly, while a TabControl2 is created once a second control is activated and dropped when one
 * tab remains. The Bounds setter lays everything out and is rerun after each add, remove, activate
 * or hide.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// Encapsulates a set of controls (called "Window") contained within the WindowManager
    /// </summary>
    public class Pane : IDisposable
    {
        #region Public Constructor
        /// <summary>
        /// Constructor, called from Window.Controls.Add
        /// Any added controls will be contained by a new pane.
        /// </summary>
        /// <param name="name">The name of the pane</param>
        /// <param name="winMgr">The window manager that hosts the pane</param>
        public Pane(string name, WindowManager winMgr)
        {
            // The name is stored exactly as given. GetPaneByName compares it with ==, so a later
            // pane with the same name is shadowed by the one registered first.
            _name = name;
            _winMgr = winMgr;

            // Create the various states the window can be in
            _dockedState = new DockedPaneState(this);
            _floatedState = new FloatingPaneState(this);
            _navigatorState = new NavigatorState(this);
            // All three state objects are created up front, before the header exists, and every
            // pane begins in the docked state. Switching state only changes which object
            // _activeState refers to.
            _activeState = _dockedState;

            // Registration in the shared static list happens here and is undone only in Dispose.
            // Until then the pane is found by AllPanes, GetPaneByName and
            // GetPaneContainingControl.
            _allPanes.Add(this);

            // Create the Header
            _header = new WindowHeader();
            // Tooltips come from the docked state's map. The header starts with the arrange and
            // aux drop-down buttons hidden, the close button shown and the pin state set.
            _header.ToolTipTextMap = _dockedState.ToolTipTextMap;
            _header.ArrangeVisible = false;
            _header.AuxDropDownVisible = false;
            _header.CloseVisible = true;
            _header.PinState = true;

            _header.AllowDrop = true;

            _header.DropDownButtonClicked += new EventDelegate(_header_DropDownButtonClicked);
            _header.AuxDropDownButtonClicked += new EventDelegate(_header_AuxDropDownButtonClicked);
            _header.ArrangeButtonClicked += new EventDelegate(_header_ArrangeButtonClicked);
            _header.PinButtonClicked += new EventDelegate(_header_PinButtonClicked);
            _header.MinimizeButtonClicked += new EventDelegate(_header_MinimizeButtonClicked);
            _header.CloseButtonClicked += new EventDelegate(_header_CloseButtonClicked);

            // The header is parented directly to the window manager. The content controls are not
            // placed here; the Bounds setter later positions the header and the content as two
            // separate children of the layout.
            _header.Parent = winMgr;
            _header.GotFocus += new EventDelegate(_header_GotFocus);

            _header.MouseDoubleClick += new MouseEventDelegate(_header_MouseDoubleClick);
            _header.MouseDown += new MouseEventDelegate(_header_MouseDown);
            _header.MouseMove += new MouseEventDelegate(_header_MouseMove);
            _header.MouseUp += new MouseEventDelegate(_header_MouseUp);
            _header.MouseEnter += new EventDelegate(_header_MouseEnter);
            _header.MouseLeave += new EventDelegate(_header_MouseLeave);
            _header.DragEnter += new DragEventDelegate(_header_DragEnter);

            // The shared _headers list lets any pane's focus handlers clear the Active flag on
            // every other pane's header. As a result, at most one header across all panes is
            // marked active after a focus change.
            _headers.Add(_header);

            // Both menus report closing so that the open flags can be cleared.
            // UpdateSizeBasedOnCursor reads those flags to avoid shrinking an auto-hide pane while
            // one of its menus is on screen.
            _contextMenu = new ContextMenu();
            _contextMenu.Closed += new EventDelegate(_contextMenu_Closed);

            _auxContextMenu = new ContextMenu();
            _auxContextMenu.Closed += new EventDelegate(_auxContextMenu_Closed);

            #region ContextMenu items

            MenuItem menuItem;

            // Restore, Minimize and Maximize each appear twice with the same caption: once wired
            // to a floating-pane handler and once to a navigator handler. Each pair of handlers
            // calls the same state method, and separate fields keep each item reachable on its
            // own. The two Restore items are the only ones created disabled.
            menuItem = new MenuItem(Application.TranslatedString("Restore"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doRestoreFloatingPane);
            menuItem.Enabled = false;
            menuItem.Image = EmbeddedImageAndIconLibrary.Restore_16x16;
            RestoreFloatingPaneMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Restore"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doRestoreNavigator);
            menuItem.Enabled = false;
            menuItem.Image = EmbeddedImageAndIconLibrary.Restore_16x16;
            RestoreNavigatorMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Minimize"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMinimizeFloatingPane);
            menuItem.Image = EmbeddedImageAndIconLibrary.Minimize_16x16;
            MinimizeFloatingPaneMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Minimize"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMinimizeNavigator);
            menuItem.Image = EmbeddedImageAndIconLibrary.Minimize_16x16;
            MinimizeNavigatorMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Maximize"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMaximizeFloatingPane);
            menuItem.Image = EmbeddedImageAndIconLibrary.Maximize_16x16;
            MaximizeFloatingPaneMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Maximize"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMaximizeNavigator);
            menuItem.Image = EmbeddedImageAndIconLibrary.Maximize_16x16;
            MaximizeNavigatorMenuItem = menuItem;

            Separator1MenuItem = new MenuSeparator();
            _contextMenu.Items.Add(Separator1MenuItem);

            // Keep Open, Keep On Top and the three Show items are checkable and start unchecked,
            // regardless of the current Autohide or AlwaysOnTop values.
            menuItem = new MenuItem(Application.TranslatedString("Keep Open"));
            _contextMenu.Items.Add(menuItem);
            menuItem.IsCheckable = true;
            menuItem.IsChecked = false;
            menuItem.Clicked += new MenuItemClickEventDelegate(doToggleKeepOpen);
            menuItem.Image = EmbeddedImageAndIconLibrary.KeepOpen_16x16;
            KeepOpenMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Keep On Top"));
            _contextMenu.Items.Add(menuItem);
            menuItem.IsCheckable = true;
            menuItem.IsChecked = false;
            menuItem.Clicked += new MenuItemClickEventDelegate(doToggleKeepOnTop);
            menuItem.Image = EmbeddedImageAndIconLibrary.KeepOnTop_16x16;
            KeepOnTopMenuItem = menuItem;

            Separator2MenuItem = new MenuSeparator();
            _contextMenu.Items.Add(Separator2MenuItem);

            menuItem = new MenuItem(Application.TranslatedString("Dock"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doDock);
            menuItem.Image = EmbeddedImageAndIconLibrary.Pinned_16x16;
            DockMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Float"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doFloat);
            menuItem.Image = EmbeddedImageAndIconLibrary.Unpinned_16x16;
            FloatMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Close"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doClose);
            menuItem.Image = EmbeddedImageAndIconLibrary.LittleX_16x16;
            CloseFloatingPaneMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Restore Full Mode"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doRestoreFullWorkbenchMode);
            menuItem.Image = EmbeddedImageAndIconLibrary.RestoreFullMode_16x16;
            RestoreFullWorkbenchModeMenuItem = menuItem;

            Separator3MenuItem = new MenuSeparator();
            _contextMenu.Items.Add(Separator3MenuItem);

            menuItem = new MenuItem(Application.TranslatedString("Show Menu"));
            _contextMenu.Items.Add(menuItem);
            menuItem.IsCheckable = true;
            menuItem.IsChecked = false;
            menuItem.Clicked += new MenuItemClickEventDelegate(doShowMenu);
            ShowMenuMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Show Toolbars"));
            _contextMenu.Items.Add(menuItem);
            menuItem.IsCheckable = true;
            menuItem.IsChecked = false;
            menuItem.Clicked += new MenuItemClickEventDelegate(doShowToolbars);
            ShowToolbarsMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Show Status Bar"));
            _contextMenu.Items.Add(menuItem);
            menuItem.IsCheckable = true;
            menuItem.IsChecked = false;
            menuItem.Clicked += new MenuItemClickEventDelegate(doShowStatusBar);
            ShowStatusBarMenuItem = menuItem;

            Separator4MenuItem = new MenuSeparator();
            _contextMenu.Items.Add(Separator4MenuItem);

            menuItem = new MenuItem(Application.TranslatedString("Exit"));
            _contextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doExit);
            menuItem.Image = EmbeddedImageAndIconLibrary.X_16x16;
            ExitApplicationMenuItem = menuItem;

            // The aux menu drives the state's all-window actions (restore, minimize, maximize,
            // tile, close all). Its two separators are added inline without fields, unlike the
            // four separators of the main menu.
            menuItem = new MenuItem(Application.TranslatedString("Restore"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doRestoreApplications);
            menuItem.Image = EmbeddedImageAndIconLibrary.Restore_16x16;
            RestoreApplicationsMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Minimize"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMinimizeApplications);
            menuItem.Image = EmbeddedImageAndIconLibrary.Minimize_16x16;
            MinimizeApplicationsMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Maximize"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doMaximizeApplications);
            menuItem.Image = EmbeddedImageAndIconLibrary.Maximize_16x16;
            MaximizeApplicationsMenuItem = menuItem;

            _auxContextMenu.Items.Add(new MenuSeparator());

            menuItem = new MenuItem(Application.TranslatedString("Arrange Horizontally"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doTileApplicationsHorizontal);
            menuItem.Image = EmbeddedImageAndIconLibrary.ArrangeHorizontally_16x16;
            TileApplicationsHorizontalMenuItem = menuItem;

            menuItem = new MenuItem(Application.TranslatedString("Arrange Vertically"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doTileApplicationsVertical);
            menuItem.Image = EmbeddedImageAndIconLibrary.ArrangeVertically_16x16;
            TileApplicationsVerticalMenuItem = menuItem;

            _auxContextMenu.Items.Add(new MenuSeparator());

            menuItem = new MenuItem(Application.TranslatedString("Close All"));
            _auxContextMenu.Items.Add(menuItem);
            menuItem.Clicked += new MenuItemClickEventDelegate(doCloseApplications);
            menuItem.Image = EmbeddedImageAndIconLibrary.CloseWindows_16x16;
            CloseApplicationsMenuItem = menuItem;

            #endregion
        }
        #endregion

        /// <summary>
        /// Both Closed handlers only clear the open flag set by ShowContextMenu, ShowAuxContextMenu
        /// or a right-button release on the header. That flag is what pauses auto-hide shrinking.
        /// </summary>
        void _auxContextMenu_Closed(object sender, EventArgs args)
        {
            _auxContextMenuOpen = false;
        }

        void _contextMenu_Closed(object sender, EventArgs args)
        {
            _contextMenuOpen = false;
        }

        #region Public Properties
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Read by the Bounds setter. When false, the content starts at the top of the pane's
        /// rectangle and a Normal-style header is given zero size. A change takes effect on the
        /// next Bounds assignment, not immediately.
        /// </summary>
        public bool ShowHeader
        {
            get { return _showHeader; }
            set { _showHeader = value; }
        }

        public bool HorizontalScaleOnResize
        {
            get { return _horizontalScaleOnResize; }
            set { _horizontalScaleOnResize = value; }
        }

        public bool VerticalScaleOnResize
        {
            get { return _verticalScaleOnResize; }
            set { _verticalScaleOnResize = value; }
        }

        /// <summary>
        /// When persisting layouts, this flag determines if this pane should be ignored (i.e. not included
        /// in the persisted string). This is useful for "client" panes that do not need to persist their state.
        /// </summary>
        public bool IsNonClientPane
        {
            get { return _skipInLayoutPersistence; }
            set { _skipInLayoutPersistence = value; }
        }

        /// <summary>
        /// Linear search over all live panes in registration order. The first pane whose Contains
        /// matches wins, and null is returned when no pane holds the control.
        /// </summary>
        public static Pane GetPaneContainingControl(Control control)
        {
            foreach (Pane pane in Pane.AllPanes)
            {
                if (pane.Contains(control))
                    return pane;
            }

            return null;
        }

        /// <summary>
        /// A control belongs to the pane if it is the displayed control, the tab control, the
        /// header, or any control registered through AddControl. A registered control counts even
        /// while it is hidden and has no tab.
        /// </summary>
        private bool Contains(Control control)
        {
            if (_activeControl == control)
                return true;

            if (_tabControl != null && _tabControl == control)
                return true;

            if (_controls.ContainsKey(control))
                return true;

            if (_header == control)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the live shared list itself rather than a snapshot, so callers see panes appear
        /// and disappear as they are constructed and disposed.
        /// </summary>
        public static List<Pane> AllPanes
        {
            get { return _allPanes; }
        }

        /// <summary>
        /// Exact, case-sensitive comparison. Returns the earliest registered pane with that name,
        /// or null when none matches.
        /// </summary>
        public static Pane GetPaneByName(string name)
        {
            foreach (Pane pane in _allPanes)
            {
                if (pane.Name == name)
                    return pane;
            }

            return null;
        }

        /// <summary>
        /// Until a value is set, the header's current text is reported. Once set, the stored value
        /// wins even when the header later shows another tab's text. Setting it renames the
        /// selected tab when a tab control exists, but leaves the header text unchanged.
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (_displayText == null)
                    return _header.Text;
                else
                    return _displayText;
            }
            set
            {
                _displayText = value;
                if (_tabControl != null && _tabControl.SelectedTab != null)
                    _tabControl.SelectedTab.Text = value;
            }
        }

        public bool MaintainVisibilityForAllLayouts
        {
            get { return _sharevisibilityAcrossLayouts; }
            set { _sharevisibilityAcrossLayouts = value; }
        }

        public bool MaintainSizePerSubLayout
        {
            get { return _maintainSizePerSubLayout; }
            set { _maintainSizePerSubLayout = value; }
        }

        /// <summary>
        /// Each of the three Allow setters stores its flag and then asks the current state to
        /// refresh the menu items. The change is therefore visible the next time a menu opens,
        /// without waiting for another menu action.
        /// </summary>
        public bool AllowFloating
        {
            get { return _allowFloating; }
            set
            {
                _allowFloating = value;

                // Update the context menu
                _activeState.UpdateMenuState();
            }
        }

        public bool AllowDocking
        {
            get { return _allowDocking; }
            set
            {
                _allowDocking = value;

                // Update the context menu
                _activeState.UpdateMenuState();
            }
        }

        public bool AllowMinimized
        {
            get { return _allowMinizing; }
            set
            {
                _allowMinizing = value;

                // Update the context menu
                _activeState.UpdateMenuState();
            }
        }

        /// <summary>
        /// Gates control_GotFocus only. When false, focus on a content control, its children or the
        /// tab control does not mark this pane's header active. Focus on the header itself still
        /// does.
        /// </summary>
        public bool AcceptFocus
        {
            get { return _acceptFocus; }
            set { _acceptFocus = value; }
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Registers a control under its display text and hooks its focus and mouse-leave events.
        /// The first control becomes the displayed control at once; later ones are only registered
        /// and appear when ActivateControl is called. Registering the same control twice throws
        /// from Dictionary.Add.
        /// </summary>
        public void AddControl(Control control, ControlList childControls, string displayText)
        {
            //
            // Set up the Control
            //				
            if (displayText == null)
                displayText = string.Empty;

            // Both halves start equal. First is the fixed key used for layout persistence; Second
            // is the shown text that SetControlText may later change.
            _controls.Add(control, new Pair<string, string>(displayText, displayText));
            control.MouseLeave += new EventDelegate(_control_MouseLeave);

            // The count is checked after the add, so 1 means no other control is registered. This
            // also happens when a pane whose controls were all removed receives a new one.
            if (_controls.Count == 1)
            {
                _activeControl = control;   // There's no need to create a tab control...yet.

                DoInternalSwitchDisplayedControl(null, _activeControl);

                // Put up the Header
                _header.Text = displayText;
            }

            // Focus on the control or on any of the listed children marks this pane's header
            // active through control_GotFocus.
            control.GotFocus += new EventDelegate(control_GotFocus);

            //
            // Handle the child controls
            //
            if (childControls != null)
            {
                foreach (Control childControl in childControls)
                {
                    childControl.GotFocus += new EventDelegate(control_GotFocus);
                }
            }

            // Bring up the desired layout
            // Re-assigning the last stored bounds reruns layout so the new control gets its size;
            // this is skipped while floating or when control update is disabled.
            this.Bounds = _bounds;
        }

        /// <summary>
        /// Builds the tab control needed once two controls must be shown, and moves the current
        /// single control into its first tab. That tab is titled with the header's current text,
        /// not with the control's stored text. The method neither places nor shows the tab control;
        /// the caller must swap it in through the active state.
        /// </summary>
        private void CreateTabControl()
        {
            _tabControl = new TabControl2();
            _tabControl.AllowTabReorder = true;
            _tabControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(tabcon_SelectedTabChanged);
            _tabControl.GotFocus += new EventDelegate(control_GotFocus);

            if (_activeControl != null)
            {
                _tabControl.Tabs.Add(_header.Text);
                _tabControl.Tabs[0].Control = _activeControl;
            }
        }

        /// <summary>
        /// Changes only Second, the shown text. First, the key set by AddControl, keeps its
        /// original value, so layouts saved through VisibleControls still match after a rename.
        /// Controls the pane does not manage are ignored without error.
        /// </summary>
        public void SetControlText(Control control, string displayText)
        {
            if (!_controls.ContainsKey(control))
                return;

            _controls[control].Second = displayText;
            // With tabs, the matching tab is renamed and the header is left alone; if the control
            // has no tab, nothing visible changes. Without a tab control, the header text is
            // replaced when the control is the one displayed, or when nothing usable is displayed
            // because ActiveControl is null or disposed.
            if (_tabControl != null && _tabControl.Tabs.Count > 0)
            {
                // Look to see if any of the tabs contain the control, and if so, update its text
                foreach (var tab in _tabControl.Tabs)
                {
                    if (tab.Control == control)
                    {
                        tab.Text = displayText;
                        return;
                    }
                }
            }
            else
            {
                // For this case:
                // (1) the active control has been fixed to the corresponding pane (and thus there is no tab control), or
                // (2) the tab control has not been setup (so no tabs exist)
                if (_activeControl == control || (ActiveControl == null && _controls.ContainsKey(control)))
                    _header.Text = displayText;
            }
        }

        /// <summary>
        /// Unregisters a control and unhooks its handlers; a control not managed by the pane is
        /// tolerated. If removing its tab leaves exactly one tab, the tab control is discarded and
        /// the remaining control is displayed directly. Layout is rerun at the end so the survivor
        /// fills the content area.
        /// </summary>
        public void RemoveControl(Control control)
        {
            if (_controls.ContainsKey(control))
                _controls.Remove(control);

            control.GotFocus -= new EventDelegate(control_GotFocus);
            control.MouseLeave -= new EventDelegate(_control_MouseLeave);

            if (_tabControl != null)
            {
                for (int i = 0; i < _tabControl.Tabs.Count; i++)
                {
                    if (_tabControl.Tabs[i].Control == control)
                    {
                        _tabControl.Tabs.RemoveAt(i);
                        break;
                    }
                }

                // Example: with tabs A and B, removing B leaves one tab. A then replaces the tab
                // control as the displayed control and _tabControl becomes null, so later
                // activations start again from the single-control path.
                if (_tabControl.Tabs.Count == 1)
                {
                    // The switch happens before _activeControl is reassigned. At this point
                    // _activeControl still holds the tab control, so the state swaps the tab
                    // control out and the remaining control in.
                    DoInternalSwitchDisplayedControl(_activeControl, _tabControl.Tabs[0].Control);
                    _activeControl = _tabControl.Tabs[0].Control;
                    _tabControl = null;
                }
            }
            else
            {
                // Without a tab control the displayed control is removed only if it is the one
                // passed in.
                if (_activeControl == control)
                {
                    DoInternalSwitchDisplayedControl(_activeControl, null);
                    _activeControl = null;
                }
            }

            // Bring up the desired layout
            this.Bounds = _bounds;
        }

        /// <summary>
        /// Counts every registered control, whether shown, tabbed or hidden.
        /// </summary>
        public int ControlCount
        {
            get { return _controls.Count; }
        }

        /// <summary>
        /// Shows a registered control and brings it to the front, throwing ArgumentException for
        /// controls the pane does not manage. With nothing displayed, the control becomes the
        /// displayed control directly. Otherwise a tab control is created on demand and becomes the
        /// displayed control, and the target is found among the tabs or appended as a new one, then
        /// selected.
        /// </summary>
        public void ActivateControl(Control control)
        {
            if (!_controls.ContainsKey(control))
                throw new ArgumentException("Attempt to access a control not managed by the pane.");

            if (_activeControl == null)
            {
                _activeControl = control;
                _header.Text = _controls[control].Second;
                DoInternalSwitchDisplayedControl(null, _activeControl);

                _activeControl.Visible = true;
            }
            else
            {
                // Once tabs exist, _activeControl is the tab control, so this test passes for any
                // content control and the tab path runs. Activating the sole directly displayed
                // control changes nothing except rerunning the layout.
                if (_activeControl != control)
                {
                    // We need a tab control to keep track of these active controls
                    if (_tabControl == null)
                    {
                        // Creation moves the current control into tab 0 before the state swaps the
                        // displayed control for the tab control, so the old control stays
                        // reachable as the first tab.
                        CreateTabControl();

                        DoInternalSwitchDisplayedControl(_activeControl, _tabControl);
                    }

                    _activeControl = _tabControl;

                    Tab2 tabToActivate = null;
                    for (int i = 0; i < _tabControl.Tabs.Count; i++)
                    {
                        if (_tabControl.Tabs[i].Control == control)
                        {
                            tabToActivate = _tabControl.Tabs[i];
                            break;
                        }
                    }

                    if (tabToActivate == null)
                    {
                        // New tabs are titled with Second, the current shown text, so renames made
                        // through SetControlText carry over.
                        tabToActivate = _tabControl.Tabs.Add(_controls[control].Second);
                        tabToActivate.Control = control;
                    }

                    // If selecting the tab raises SelectedTabChanged, tabcon_SelectedTabChanged
                    // focuses the control and copies the tab text into the header.
                    _tabControl.SelectedTab = tabToActivate;
                    _tabControl.Visible = true;
                    control.Visible = true;
                }
            }

            // Bring up the desired layout
            this.Bounds = _bounds;
        }

        /// <summary>
        /// Activates the controls identified by 'visisbleControls' and puts 'activeControl'
        /// in front.
        /// </summary>
        internal void ActivateControls(string visibleControls, bool hideExistingVisibleControls, string activeControl)
        {
            // Nothing to do if there is only one control
            if (_controls.Count <= 1)
                return;

            // VisibleControls is a '|'-joined list of First keys for the tabs, or the single
            // displayed key. When the requested list matches it, the shown set is kept and only
            // the front control is changed below. Example: tabs A then B give "A|B", so a request
            // for "B|A" counts as different and is rebuilt.
            if (visibleControls != VisibleControls)
            {
                // Deactivate the existing visible controls (if requested)
                if (hideExistingVisibleControls)
                {
                    // Hiding clears everything: the state removes the displayed control, all tabs
                    // are dropped and the tab control is discarded. The activations that follow
                    // therefore rebuild the tabs in the requested order.
                    DoInternalSwitchDisplayedControl(_activeControl, null);

                    if (_tabControl != null)
                    {
                        _tabControl.Tabs.Clear();
                        _tabControl = null;
                    }

                    _activeControl = null;
                }

                // Bring up the new visible controls
                string[] splitTitles = visibleControls.Split('|');
                foreach (string visibleTitle in splitTitles)
                {
                    foreach (KeyValuePair<Control, Pair<string, string>> iter in _controls)
                    {
                        if (iter.Value.First == visibleTitle)
                        {
                            ActivateControl(iter.Key);
                            break;
                        }
                    }
                }
            }

            // Put up the active control
            if (!string.IsNullOrEmpty(activeControl))
            {
                // The front control must match the key and also be visible right now. The method
                // returns after the first such control. If none qualifies, whichever control was
                // activated last in the loop above stays in front.
                foreach (KeyValuePair<Control, Pair<string, string>> iter in _controls)
                {
                    if (iter.Value.First == activeControl && IsControlVisible(iter.Key))
                    {
                        ActivateControl(iter.Key);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a control's tab without unregistering it, so ActivateControl can show it again
        /// later. When one tab remains, the tab control is dropped and that control is displayed
        /// directly.
        /// </summary>
        public void HideControl(Control control)
        {
            if (!_controls.ContainsKey(control))
                throw new ArgumentException("Attempt to access a control not managed by the pane.");

            // This counts registered controls, not visible ones. A pane with two registered
            // controls but only one shown can therefore hide the shown one and end up displaying
            // nothing.
            if (_controls.Count <= 1)
                return;

            if (_tabControl != null)
            {
                for (int i = 0; i < _tabControl.Tabs.Count; i++)
                {
                    if (_tabControl.Tabs[i].Control == control)
                    {
                        _tabControl.Tabs.RemoveAt(i);
                        control.Visible = false;
                        break;
                    }
                }

                if (_tabControl.Tabs.Count == 1)
                {
                    _activeControl = _tabControl.Tabs[0].Control;
                    // Here _activeControl already points at the remaining control, so the tab
                    // control is passed explicitly as the old control. The outcome is the same
                    // swap RemoveControl performs.
                    DoInternalSwitchDisplayedControl(_tabControl, _activeControl);
                    _tabControl = null;
                    _activeControl.Visible = true;
                }
            }
            else
            {
                if (_activeControl == control)
                {
                    DoInternalSwitchDisplayedControl(_activeControl, null);
                    _activeControl = null;
                }
            }

            // Bring up the desired layout
            this.Bounds = _bounds;
        }

        internal void HideAllControls()
        {
        }

        /// <summary>
        /// Same shape as VisibleControls, but joins Second, the shown texts, instead of the
        /// persistence keys. Returns empty when nothing is displayed or the displayed control is
        /// not registered.
        /// </summary>
        internal string GetVisibleControlHeaderText()
        {
            string text = string.Empty;

            // Example: tabs A and B whose texts were changed to "a1" and "b1" give "a1|b1". The
            // separator is written only before an entry that follows a non-empty result.
            if (_tabControl != null)
            {
                foreach (var tab2 in _tabControl.Tabs)
                {
                    if (!string.IsNullOrEmpty(text))
                        text += "|";
                    text += _controls[tab2.Control].Second;
                }
            }
            else if (_activeControl != null)
            {
                if (_controls.ContainsKey(_activeControl))
                    text = _controls[_activeControl].Second;
            }

            return text;
        }

        /// <summary>
        /// Keys are the First strings from AddControl, which SetControlText never changes, so this
        /// value stays stable across renames. ActivateControls compares its request against this
        /// value. Returns empty when nothing registered is displayed.
        /// </summary>
        internal string VisibleControls
        {
            get
            {
                if (_tabControl != null)
                {
                    string controls = string.Empty;
                    foreach (var tab2 in _tabControl.Tabs)
                    {
                        if (!string.IsNullOrEmpty(controls))
                            controls += "|";

                        controls += _controls[tab2.Control].First;
                    }

                    return controls;
                }
                else if (_activeControl != null)
                {
                    if (_controls.ContainsKey(_activeControl))
                        return _controls[_activeControl].First;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 0 is returned both for a pane without tabs and for a selected first tab, so the index
        /// alone does not tell the two cases apart.
        /// </summary>
        internal int ActiveTabIndex
        {
            get
            {
                if (_tabControl != null)
                    return _tabControl.SelectedIndex;

                return 0;
            }
        }

        /// <summary>
        /// With a tab control, a control counts as visible while the tab control is visible and the
        /// control owns a tab, selected or not. Without tabs, it counts only when it is the
        /// displayed control and its own Visible flag is set. Unregistered controls throw
        /// ArgumentException.
        /// </summary>
        public bool IsControlVisible(Control control)
        {
            if (!_controls.ContainsKey(control))
                throw new ArgumentException("Attempt to access a control not managed by the pane.");

            if (_tabControl != null)
            {
                if (!_tabControl.Visible)
                    return false;

                for (int i = 0; i < _tabControl.Tabs.Count; i++)
                {
                    if (_tabControl.Tabs[i].Control == control)
                        return true;
                }
            }

            // Had to add the check for visibility because the control is made visible
            // only on Tab change, or on Show in this routine. Therefore, when the pane is closed
            // no tab change occurs, and the other control is therefore not explicitly
            // made invisible. so we check for the visibility as well here.
            if (_activeControl == control)
                return _activeControl.Visible;

            return false;
        }

        /// <summary>
        /// Unlike IsControlVisible, only the selected tab counts here. When no tab is selected, a
        /// lone tab holding the control is treated as activated.
        /// </summary>
        public bool IsActivatedControl(Control control)
        {
            if (!_controls.ContainsKey(control))
                throw new ArgumentException("Attempt to access a control not managed by the pane.");

            if (_tabControl != null)
            {
                if (!_tabControl.Visible)
                    return false;

                if (_tabControl.SelectedTab == null)
                    return _tabControl.Tabs.Count == 1 && _tabControl.Tabs[0].Control == control;

                return _tabControl.SelectedTab.Control == control;
            }

            // Had to add the check for visibility because the control is made visible
            // only on Tab change, or on Show in this routine. Therefore, when the pane is closed
            // no tab change occurs, and the other control is therefore not explicitly
            // made invisible. so we check for the visibility as well here.
            if (_activeControl == control)
                return _activeControl.Visible;

            return false;
        }

        /// <summary>
        /// Called from Window.Controls.NavigateWindow
        /// </summary>
        internal void AttachWindow(Toolkit.Window window, Rectangle newBounds)
        {
            // Cleanup the floating state (if we've been called from there)
            if (ActiveState is FloatingPaneState)
                _floatedState.ExitState();

            // The floating state is exited first only when it is the active one. From the docked
            // or navigator state, the navigator state is entered directly with the window and the
            // target bounds.
            _navigatorState.EnterState(this, window, newBounds);
        }

        /// <summary>
        /// If the pane is already floating and its floating window exists, that window is just made
        /// visible again; this covers a header double-click. Otherwise the floating state is
        /// entered, with the flag passed through to EnterState.
        /// </summary>
        public void FloatPane(bool useCurrentWindowLocationAndSize)
        {
            // Incase of Double Clicking on Header, in the Navigated State
            if (ActiveState is FloatingPaneState && FloatedState.FloatingPane != null)
            {
                FloatedState.FloatingPane.Visible = true;
            }
            else
            {
                _floatedState.EnterState(useCurrentWindowLocationAndSize, this);
            }
        }

        /// <summary>
        /// Stores the location of the floating pane, if it is floated. This
        /// is used in various operations, such as docking and re-dock a Pane onto
        /// the Window Manager, and to keep track (and persist) the location of
        /// the floating panes.
        /// </summary>
        public Point FloatingLocation
        {
            // Reading refreshes the cached location from the live floating window only while that
            // window is Normal. A minimized or maximized window therefore reports its last normal
            // location. With no floating window the stored value is returned, which starts at
            // (0,0).
            get
            {
                if (_floatedState != null
                    && _floatedState.FloatingPane != null
                    && _floatedState.FloatingPane.WindowState == WindowState.Normal)
                {
                    _floatingLocation = FloatedState.FloatingPane.Location;
                }

                return _floatingLocation;
            }
            set
            {
                // The value is always cached, but it is pushed to the window only when one exists
                // and is Normal. Otherwise the floating state applies the cached value later.
                _floatingLocation = value;

                // Update if the floating window exists, else the floating state will update it in 
                // OnFirstTimeFloat(), which is called the very first time the floating pane is ever created
                if (_floatedState != null
                    && _floatedState.FloatingPane != null
                    && _floatedState.FloatingPane.WindowState == WindowState.Normal)
                {
                    _floatedState.FloatingPane.Location = value;
                }
            }
        }

        /// <summary>
        /// Stores the size of the floating pane, if it is floated. This
        /// is used in various operations, such as docking and re-dock a Pane onto
        /// the Window Manager, and to keep track (and persist) the location of
        /// the floating panes.
        /// </summary>
        public Size FloatingSize
        {
            // Same caching rule as FloatingLocation: the live size is copied only from a Normal
            // window, and the default before any floating is 0 by 0.
            get
            {
                if (_floatedState != null
                    && _floatedState.FloatingPane != null
                    && _floatedState.FloatingPane.WindowState == WindowState.Normal)
                {
                    _floatingSize = FloatedState.FloatingPane.Size;
                }

                return _floatingSize;
            }
            set
            {
                _floatingSize = value;

                // Update if the floating window exists, else the floating state will update it in 
                // OnFirstTimeFloat(), which is called the  very first time the floating pane is ever created
                if (_floatedState != null
                    && _floatedState.FloatingPane != null
                    && _floatedState.FloatingPane.WindowState == WindowState.Normal)
                {
                    _floatedState.FloatingPane.Size = value;
                }
            }
        }

        /// <summary>
        /// Stores the window state of the floating pane, if it is floated. This
        /// is used in various operations, such as docking and re-dock a Pane onto
        /// the Window Manager, and to keep track (and persist) the location of
        /// the floating panes.
        /// </summary>
        public WindowState FloatingWindowState
        {
            // Unlike location and size, the window state is read from and written to any existing
            // floating window, whatever its current state. This keeps a minimized or maximized
            // state visible to persistence.
            get
            {
                if (_floatedState != null
                    && _floatedState.FloatingPane != null)
                {
                    _floatingWindowState = _floatedState.FloatingPane.WindowState;
                }

                return _floatingWindowState;
            }
            set
            {
                _floatingWindowState = value;

                // Update if the floating window exists, else the floating state will update it in 
                // OnFirstTimeFloat(), which is called the very first time the floating pane is ever created
                if (_floatedState != null
                    && _floatedState.FloatingPane != null)
                {
                    _floatedState.FloatingPane.WindowState = value;
                }
            }
        }

        /// <summary>
        /// If the Window Manager's auto-hide behavior is desired for an individual pane.
        /// 
        /// Note that although the Pin button of an auto-hiding window is disabled by the doMakeFloating method,
        /// it is recommended that this property NOT be changed after the window state changes away from Docked.
        /// In other words, basically set this property ONLY at pane (or application) startup.
        /// </summary>
        public bool Autohide
        {
            get
            {
                return _autohide;
            }
            set
            {
                // Keep Open is the inverse of auto-hide and is updated in every state. The pin
                // button follows the flag only while the pane is in the navigator state.
                _autohide = value;

                // We must set the pin button state as directly as this because we are turning off the UI Imperative
                if (ActiveState is NavigatorState)
                    _header.PinState = !_autohide;
                _header.KeepOpenState = !_autohide;
            }
        }

        public bool AlwaysOnTop
        {
            get
            {
                return _alwaysOnTop;
            }
            set
            {
                // The header's Keep On Top indicator mirrors the flag directly in every state.
                _alwaysOnTop = value;

                // We must set the pin button state as directly as this because we are turning off the UI Imperative
                _header.KeepOnTopState = _alwaysOnTop;
            }
        }


        public WindowHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public PaneState ActiveState
        {
            get { return _activeState; }
            set { _activeState = value; }
        }

        /// <summary>
        /// Set to null, the property falls back to the embedded logo, so DockedIcon never returns
        /// null.
        /// </summary>
        protected Image _dockedIcon = EmbeddedImageAndIconLibrary.MelmedexLogo_16x16;
        public Image DockedIcon
        {
            get { return _dockedIcon; }
            set { _dockedIcon = value == null ? EmbeddedImageAndIconLibrary.MelmedexLogo_16x16 : value; }
        }

        #endregion

        #region private/internal properties

        /// <summary>
        /// Write-only layout entry point. It stores the rectangle and splits it into a header strip
        /// and a content area below, sizing the tab control and the displayed control to fill the
        /// content area. The whole call is ignored while floating or when
        /// Layout.EnableControlUpdate is false, and _bounds then keeps its previous value.
        /// </summary>
        internal Rectangle Bounds
        {
            set
            {
                // Ignore this call if the pane is floating, or if control update is disabled
                if (_activeState is FloatingPaneState || !Layout.EnableControlUpdate)
                    return;

                _bounds = value;

                // A non-Normal header is 8 pixels taller and is never clipped, while a Normal
                // header is clipped to the available height. Example: if HeaderHeight is 18 and
                // the pane is 10 high, a Normal header gets 10 and the content gets 0.
                int headerHeight = _header.Style == Style.Normal ? HeaderHeight : HeaderHeight + 8;
                if (_header.Style == Style.Normal && value.Height < headerHeight)
                {
                    headerHeight = value.Height;
                }

                // Content starts below the header only when the header is shown; a hidden header
                // leaves the whole rectangle to the content.
                int tabControlTop = _showHeader == true ? headerHeight : 0;

                // Setup the Header
                if (_showHeader == true)
                {
                    Rectangle newHeaderBounds = new Rectangle(value.X, value.Y, value.Width, headerHeight);
                    // A negative width, as from a very narrow split, becomes an empty rectangle at
                    // the origin instead of a negative size.
                    if (newHeaderBounds.Width < 0 || newHeaderBounds.Height < 0)
                    {
                        newHeaderBounds = Rectangle.Empty;
                    }


                    if (_header != null)
                    {
                        _header.Location = newHeaderBounds.Location;
                        _header.Size = newHeaderBounds.Size;
                        // During a splitter drag, the header is repainted immediately so it keeps
                        // up with the moving edge.
                        if (WindowList.IsMovingSplitter)
                        {
                            _header.Refresh();
                        }
                    }
                }
                else if (_header.Style == Style.Normal)
                {
                    // A hidden Normal header shrinks to zero size. A hidden header of another
                    // style keeps its last size and position.
                    _header.Size = new Size();
                }

                // Setup the control(s), and the TabControl, if one exists
                Rectangle controlBounds = new Rectangle(
                    value.X,
                    value.Y + tabControlTop,
                    value.Width,
                    value.Height - tabControlTop);

                // Example: bounds (0,0,200,100) with a shown 18-pixel header give content
                // (0,18,200,82). With the header hidden, the content is (0,0,200,100). A negative
                // height, as when a non-Normal header is taller than the pane, falls back to the
                // empty rectangle.
                if (controlBounds.Width < 0 || controlBounds.Height < 0)
                {
                    controlBounds = Rectangle.Empty;
                }

                // ActivateControl sets _activeControl to the tab control, so in that case both
                // blocks below size the same control. Without tabs, only the second block applies.
                if (_tabControl != null)
                {
                    _tabControl.Location = controlBounds.Location;
                    _tabControl.Size = controlBounds.Size;
                    if (WindowList.IsMovingSplitter)
                    {
                        _tabControl.Refresh();
                    }

                }

                if (_activeControl != null)
                {
                    _activeControl.Location = controlBounds.Location;
                    _activeControl.Size = controlBounds.Size;
                    if (WindowList.IsMovingSplitter)
                    {
                        _activeControl.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// A disposed control is reported as null, but _activeControl itself is not cleared. Code
        /// that reads the field directly still sees the disposed control.
        /// </summary>
        internal Control ActiveControl
        {
            get
            {
                if (_activeControl != null && _activeControl.IsDisposed)
                    return null;

                return _activeControl;
            }
            set { _activeControl = value; }
        }

        /// <summary>
        /// Every change to the displayed control is routed through the active state rather than
        /// made here. Callers pass null when there is no old control to take out or no new one to
        /// put in.
        /// </summary>
        private void DoInternalSwitchDisplayedControl(Control oldControl, Control newControl)
        {
            ActiveState.doSwitchControl(oldControl, newControl);
        }

        /// <summary>
        /// The three state properties have setters, so the objects created in the constructor can
        /// be replaced from inside the assembly.
        /// </summary>
        internal DockedPaneState DockedState
        {
            get { return _dockedState; }
            set { _dockedState = value; }
        }

        internal FloatingPaneState FloatedState
        {
            get { return _floatedState; }
            set { _floatedState = value; }
        }

        internal NavigatorState NavigatorState
        {
            get { return _navigatorState; }
            set { _navigatorState = value; }
        }

        /// <summary>
        /// Answered by the window manager on each call; the pane stores no minimized flag of its
        /// own.
        /// </summary>
        internal bool IsMinimized
        {
            get
            {
                return _winMgr.IsPaneMinimized(this);
            }
        }

        internal WindowManager WindowManager
        {
            get { return _winMgr; }
        }

        /// <summary>
        /// When true, every header event handler returns at once, so header clicks, drags and the
        /// right-click menu do nothing. Menu item handlers and control_GotFocus are not affected.
        /// </summary>
        internal bool StateDisabled
        {
            get { return _stateDisabled; }
            set { _stateDisabled = value; }
        }

        /// <summary>
        /// Recorded by UpdateSizeBasedOnCursor while the control is at full size, and used as the
        /// target size when growing back.
        /// </summary>
        internal Size FullSize
        {
            get { return _fullSize; }
            set { _fullSize = value; }
        }
        #endregion

        #region Navigator state
        /// <summary>
        /// Auto-hide logic: compares the cursor with the control's bounds and animates the control
        /// down to a header-sized strip when the cursor leaves. It animates back to FullSize when
        /// the cursor returns. Nothing happens unless Autohide is on, while either header menu is
        /// open, or when a Window is minimized or maximized.
        /// </summary>
        internal void UpdateSizeBasedOnCursor(Control control)
        {
            if (!Autohide)
                return;

            // Need to ignore when menus are open
            if (_contextMenuOpen || _auxContextMenuOpen)
                return;

            // When the window is collapsed, don't let it re-show itself, mess with the AutoMenu (sometimes)
            if (control is Toolkit.Window && (control as Toolkit.Window).WindowState != WindowState.Normal)
                return;

            // Add some hysteresis, by shrinking the region we stay in the full view of the pane
            Point pt = Cursor.Position;
            Rectangle rect = control.Bounds;
            // Negative inflation shrinks the test rectangle on each axis by half the total margin,
            // applied to both sides. Example: left 4 and right 6 give -5, so a 100-wide rectangle
            // becomes 90 wide, 5 pixels in from each edge. Integer division truncates, so margins
            // 1 and 2 give -1.
            rect.Inflate(
                -(control.Margins.Left + control.Margins.Right) / 2,
                -(control.Margins.Top + control.Margins.Bottom) / 2);
            if (_shrunk)
            {
                if (rect.Contains(pt))
                    AnimateToFullSize(control);
            }
            else
            {
                // FullSize is captured only when no animation is running, so a size taken part-way
                // through an animation is never stored as the full size.
                if (_animator == null)
                {
                    // Remember the size to shrink to at startup
                    FullSize = control.Size;
                }

                // Start the animated shrink if we're out of the region
                if (!rect.Contains(pt))
                    AnimateToShrunkenSize(control);
            }

        }

        /// <summary>
        /// Activation restores a shrunken window. Deactivation defers to UpdateSizeBasedOnCursor,
        /// so all of its auto-hide, menu and window-state checks still apply. Calls made during an
        /// animation are dropped rather than queued.
        /// </summary>
        internal void OnWindowActivationChange(bool activated, Toolkit.Window win)
        {
            // Don't update size if animating
            if (_animator != null)
            {
                return;
            }

            // Bring back the full layout when we are focused
            if (activated)
            {
                if (_shrunk)
                {
                    AnimateToFullSize(win);
                }
            }
            else
            {
                // Shrink the window if it doesn't already have the cursor
                if (!_shrunk)
                {
                    UpdateSizeBasedOnCursor(win); // Notice that this method won't cause shrinking if the cursor is still inside the window
                }
            }
        }

        private void AnimateToShrunkenSize(Control control)
        {
            // The shrunken size is the header's collapsed width by 4 pixels less than the header
            // height. The flag is set after the animation starts, so AnimateToSize still sees the
            // pane as full size and saves the status bar and buttons.
            Size shrunkenSize = new Size(_header.CollapsedWidth, _header.Height - 4);
            AnimateToSize(control, shrunkenSize);
            _shrunk = true;
        }

        private void AnimateToFullSize(Control control)
        {
            // _shrunk is still true inside AnimateToSize, so the save step is skipped on the way
            // up. OnAnimationFinished later restores what the shrink saved.
            AnimateToSize(control, FullSize);
            _shrunk = false;
        }

        /// <summary>
        /// Any running animation is stopped and replaced by a new one. Window manager updates stay
        /// suspended until OnAnimationFinished calls EndUpdate.
        /// </summary>
        private void AnimateToSize(Control control, Size size)
        {
            if (_animator != null)
            {
                _animator.Stop();
            }

            _winMgr.BeginUpdate();
            _animator = new ControlAnimator(control, OnAnimationFinished);

            // Runs only when starting from full size. The status bar visibility and the header
            // button state are saved, and both are hidden for the shrink; OnAnimationFinished
            // brings them back after a later grow.
            if (!_shrunk)
            {
                Toolkit.Window win = control as Toolkit.Window;
                if (win != null)
                {
                    _statusBarVisibleBeforeAnimator = win.StatusBar.Visible;
                    win.StatusBar.Visible = false;
                }
                Header.SaveButtonState();
                Header.HideAllButtons();
            }
            _animator.AnimateToSize(size);
        }

        /// <summary>
        /// By now _shrunk already holds the target state, so !_shrunk means a grow has ended. The
        /// window is hidden after a shrink and shown after a grow, and the manager resumes updates.
        /// </summary>
        private void OnAnimationFinished()
        {
            if (_animator == null) // Can happen if a closing pane is stage I shrink
            {
                return;
            }

            Toolkit.Window win = _animator.Control as Toolkit.Window;

            if (!_shrunk)
            {
                if (win != null)
                {
                    win.StatusBar.Visible = _statusBarVisibleBeforeAnimator;
                }
                Header.RestoreButtonState();
            }

            // Pairs with the BeginUpdate in AnimateToSize.
            _winMgr.EndUpdate();
            if (win != null)
            {
                win.Visible = !_shrunk;

                // Temporary resize to cause redraw of the window, which doesn't seem to
                // happen when it is re-shown.
                if (!_shrunk)
                {
                    win.Size = new Size(
                        win.Size.Width + 1,
                        win.Size.Height);

                    win.Size = new Size(
                        win.Size.Width - 1,
                        win.Size.Height);

                    // Listeners are told about visibility only when the window comes back, not
                    // when it shrinks.
                    _winMgr.FirePaneEvent(this, PaneEventArgs.ChangeType.Visibility);
                }
            }

            // Clearing the animator reopens OnWindowActivationChange, and lets the next
            // UpdateSizeBasedOnCursor capture FullSize again.
            _animator = null;
        }
        #endregion

        #region MouseEvents
        /// <summary>
        /// The state handles the release first. A right-button release then opens the main menu at
        /// its default position and marks it open, so auto-hide waits until the menu closes.
        /// </summary>
        private void _header_MouseUp(object sender, MouseEventArgs args)
        {
            if (_stateDisabled)
                return;
            _activeState._header_MouseUp(sender, args);
            if (args.Button == MouseButton.Right)
            {
                _contextMenuOpen = true;
                _contextMenu.Show();
            }
        }

        private void _header_MouseMove(object sender, MouseEventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_MouseMove(sender, args);
        }

        private void _header_MouseDown(object sender, MouseEventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_MouseDown(sender, args);
        }

        private void _header_MouseDoubleClick(object sender, MouseEventArgs args)
        {
            if (_stateDisabled)
                return;

            // Double-clicks on one of the header's buttons are dropped here, so they do not also
            // reach the state's double-click handling.
            if (_header.RegionMouseIsIn != WindowHeader.ButtonRegion.None)
            {
                return;
            }

            _activeState._header_MouseDoubleClick(sender, args);
        }

        private void _header_MouseEnter(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_MouseEnter(sender, args);
        }

        private void _header_MouseLeave(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_MouseLeave(sender, args);
        }

        private void _control_MouseLeave(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._control_MouseLeave(sender, args);
        }

        private void _header_DragEnter(object sender, DragEventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_DragEnter(sender, args);
        }

        private void _header_DropDownButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_DropDownButtonClicked(sender, args);
        }

        private void _header_AuxDropDownButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_AuxDropDownButtonClicked(sender, args);
        }

        private void _header_ArrangeButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_ArrangeButtonClicked(sender, args);
        }

        private void _header_MinimizeButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_MinimizeButtonClicked(sender, args);
        }

        private void _header_PinButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_PinButtonClicked(sender, args);
        }

        private void _header_CloseButtonClicked(object sender, EventArgs args)
        {
            if (_stateDisabled)
                return;

            _activeState._header_CloseButtonClicked(sender, args);
        }


        private void _header_GotFocus(object sender, EventArgs args)
        {
            // Besides the disabled check, focus is ignored once the window manager is disposed.
            // Every header in the shared list is then deactivated except this pane's, before the
            // state sees the event.
            if (_stateDisabled || _winMgr.IsDisposed)
                return;

            foreach (WindowHeader h in _headers)
            {
                h.Active = (h == Header);
            }

            _activeState._header_GotFocus(sender, args);
        }

        /// <summary>
        /// Opens the main menu just below the drop-down button, converting the button's bottom-left
        /// corner to global coordinates. The open flag pauses auto-hide until _contextMenu_Closed
        /// clears it.
        /// </summary>
        internal void ShowContextMenu()
        {
            _contextMenuOpen = true;
            _contextMenu.Show(Header.PointToGlobal(new Point(Header.DropDownButtonBounds.Left, Header.DropDownButtonBounds.Bottom)));
        }

        internal void ShowAuxContextMenu()
        {
            // Same placement rule for the aux menu, anchored under the aux drop-down button.
            _auxContextMenuOpen = true;
            _auxContextMenu.Show(Header.PointToGlobal(new Point(Header.AuxDropDownButtonBounds.Left, Header.AuxDropDownButtonBounds.Bottom)));
        }
        #endregion

        #region ContextMenu handlers

        /// <summary>
        /// Marks this pane's header active like _header_GotFocus, but without forwarding to the
        /// state and without checking StateDisabled.
        /// </summary>
        void control_GotFocus(object sender, EventArgs args)
        {
            if (!_acceptFocus)
                return;

            foreach (WindowHeader h in _headers)
            {
                h.Active = (h == _header);
            }
        }

        /// <summary>
        /// Events from any tab control other than the current one are ignored, which covers tab
        /// controls discarded when a pane collapses back to one control. Otherwise the selected
        /// tab's control is focused and its tab text is shown in the header.
        /// </summary>
        void tabcon_SelectedTabChanged(object sender, SelectedTabChangedEventArgs args)
        {
            // if being called for another tab control, do not process this event.
            if (_tabControl != sender)
                return;

            if (_tabControl == null || _tabControl.SelectedTab == null)
                return;

            Control control = _tabControl.SelectedTab.Control;
            if (control == null)
                return;

            control.Focus();
            // Put up the Header
            _header.Text = _tabControl.SelectedTab.Text;
        }

        /// <summary>
        /// Every menu handler follows the same pattern. The action runs on the current state, and
        /// then _activeState is read again for the menu refresh. If the action switched states, the
        /// new state updates the menu.
        /// </summary>
        internal void doMaximizeApplications(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMaximizeAll();

            _activeState.UpdateMenuState();
        }

        internal void doMinimizeApplications(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMinimizeAll();

            _activeState.UpdateMenuState();
        }

        internal void doTileApplicationsHorizontal(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doTileAll(true);

            _activeState.UpdateMenuState();
        }

        internal void doTileApplicationsVertical(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doTileAll(false);

            _activeState.UpdateMenuState();
        }

        internal void doRestoreApplications(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doRestoreAll();

            _activeState.UpdateMenuState();
        }

        internal void doCloseApplications(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doCloseAll();

            _activeState.UpdateMenuState();
        }

        internal void doToggleKeepOpen(object sender, MenuItemClickEventArgs args)
        {
            _activeState.doToggleKeepOpen();

            _activeState.UpdateMenuState();
        }

        internal void doDock(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doDock();

            _activeState.UpdateMenuState();
        }

        internal void doFloat(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doFloat();

            _activeState.UpdateMenuState();
        }

        internal void doClose(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doClose();

            _activeState.UpdateMenuState();
        }

        /// <summary>
        /// Exit goes through the state's close-button handler rather than doClose, passing along
        /// the menu's sender and arguments.
        /// </summary>
        internal void doExit(object sender, MenuItemClickEventArgs args)
        {
            this._activeState._header_CloseButtonClicked(sender, args);

            _activeState.UpdateMenuState();
        }

        internal void doRestoreFullWorkbenchMode(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doRestoreFullWorkbenchMode();

            _activeState.UpdateMenuState();
        }

        internal void doToggleKeepOnTop(object sender, MenuItemClickEventArgs args)
        {
            _activeState.doToggleKeepOnTop();

            _activeState.UpdateMenuState();
        }

        /// <summary>
        /// The floating and navigator variants of Minimize, Maximize and Restore call the same
        /// state method. They differ only in which menu item triggers them.
        /// </summary>
        internal void doMinimizeFloatingPane(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMinimize();

            _activeState.UpdateMenuState();
        }

        internal void doMinimizeNavigator(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMinimize();

            _activeState.UpdateMenuState();
        }

        internal void doMaximizeFloatingPane(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMaximize();

            _activeState.UpdateMenuState();
        }

        internal void doMaximizeNavigator(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doMaximize();

            _activeState.UpdateMenuState();
        }

        internal void doRestoreFloatingPane(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doRestore();

            _activeState.UpdateMenuState();
        }

        internal void doRestoreNavigator(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doRestore();

            _activeState.UpdateMenuState();
        }

        internal void doShowMenu(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doShowMenu();

            _activeState.UpdateMenuState();
        }

        internal void doShowToolbars(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doShowToolbars();

            _activeState.UpdateMenuState();
        }

        internal void doShowStatusBar(object sender, MenuItemClickEventArgs args)
        {
            this._activeState.doShowStatusBar();

            _activeState.UpdateMenuState();
        }   
     
        #endregion

        #region Dispose

        /// <summary>
        /// Unhooks every handler the constructor attached, disposes both menus and the header, and
        /// removes the pane and its header from the shared static lists. Unsubscribing with new
        /// delegate instances works because delegates compare equal by target and method.
        /// Registered controls and the state objects are not disposed here.
        /// </summary>
        public void Dispose()
        {
            if (RestoreNavigatorMenuItem != null)
                RestoreNavigatorMenuItem.Clicked -= new MenuItemClickEventDelegate(doRestoreNavigator);

            if (RestoreFloatingPaneMenuItem != null)
                RestoreFloatingPaneMenuItem.Clicked -= new MenuItemClickEventDelegate(doRestoreFloatingPane);

            if (RestoreApplicationsMenuItem != null)
                RestoreApplicationsMenuItem.Clicked -= new MenuItemClickEventDelegate(doRestoreApplications);

            if (MinimizeFloatingPaneMenuItem != null)
                MinimizeFloatingPaneMenuItem.Clicked -= new MenuItemClickEventDelegate(doMinimizeFloatingPane);

            if (MinimizeNavigatorMenuItem != null)
                MinimizeNavigatorMenuItem.Clicked -= new MenuItemClickEventDelegate(doMinimizeNavigator);

            if (MinimizeApplicationsMenuItem != null)
                MinimizeApplicationsMenuItem.Clicked -= new MenuItemClickEventDelegate(doMinimizeApplications);

            if (MaximizeFloatingPaneMenuItem != null)
                MaximizeFloatingPaneMenuItem.Clicked -= new MenuItemClickEventDelegate(doMaximizeFloatingPane);

            if (MaximizeNavigatorMenuItem != null)
                MaximizeNavigatorMenuItem.Clicked -= new MenuItemClickEventDelegate(doMaximizeNavigator);

            if (MaximizeApplicationsMenuItem != null)
                MaximizeApplicationsMenuItem.Clicked -= new MenuItemClickEventDelegate(doMaximizeApplications);

            if (TileApplicationsHorizontalMenuItem != null)
                TileApplicationsHorizontalMenuItem.Clicked -= new MenuItemClickEventDelegate(doTileApplicationsHorizontal);

            if (TileApplicationsVerticalMenuItem != null)
                TileApplicationsVerticalMenuItem.Clicked -= new MenuItemClickEventDelegate(doTileApplicationsVertical);

            if (ExitApplicationMenuItem != null)
                ExitApplicationMenuItem.Clicked -= new MenuItemClickEventDelegate(doExit);

            if (CloseApplicationsMenuItem != null)
                CloseApplicationsMenuItem.Clicked -= new MenuItemClickEventDelegate(doCloseApplications);

            if (KeepOpenMenuItem != null)
                KeepOpenMenuItem.Clicked -= new MenuItemClickEventDelegate(doToggleKeepOpen);

            if (KeepOnTopMenuItem != null)
                KeepOnTopMenuItem.Clicked -= new MenuItemClickEventDelegate(doToggleKeepOnTop);

            if (DockMenuItem != null)
                DockMenuItem.Clicked -= new MenuItemClickEventDelegate(doDock);

            if (FloatMenuItem != null)
                FloatMenuItem.Clicked -= new MenuItemClickEventDelegate(doFloat);

            if (CloseFloatingPaneMenuItem != null)
                CloseFloatingPaneMenuItem.Clicked -= new MenuItemClickEventDelegate(doClose);

            if (RestoreFullWorkbenchModeMenuItem != null)
                RestoreFullWorkbenchModeMenuItem.Clicked -= new MenuItemClickEventDelegate(doRestoreFullWorkbenchMode);

            if (ShowMenuMenuItem != null)
                ShowMenuMenuItem.Clicked -= new MenuItemClickEventDelegate(doShowMenu);

            if (ShowToolbarsMenuItem != null)
                ShowToolbarsMenuItem.Clicked -= new MenuItemClickEventDelegate(doShowToolbars);

            if (ShowStatusBarMenuItem != null)
                ShowStatusBarMenuItem.Clicked -= new MenuItemClickEventDelegate(doShowStatusBar);

            if (_contextMenu != null)
            {
                _contextMenu.Closed -= new EventDelegate(_contextMenu_Closed);
                _contextMenu.Dispose();
            }

            if (_auxContextMenu != null)
            {
                _auxContextMenu.Closed -= new EventDelegate(_auxContextMenu_Closed);
                _auxContextMenu.Dispose();
            }

            if (_header != null)
            {
                _header.DropDownButtonClicked -= new EventDelegate(_header_DropDownButtonClicked);
                _header.AuxDropDownButtonClicked -= new EventDelegate(_header_AuxDropDownButtonClicked);
                _header.ArrangeButtonClicked -= new EventDelegate(_header_ArrangeButtonClicked);
                _header.PinButtonClicked -= new EventDelegate(_header_PinButtonClicked);
                _header.MinimizeButtonClicked -= new EventDelegate(_header_MinimizeButtonClicked);
                _header.CloseButtonClicked -= new EventDelegate(_header_CloseButtonClicked);
                _header.GotFocus -= new EventDelegate(_header_GotFocus);

                _header.MouseDoubleClick -= new MouseEventDelegate(_header_MouseDoubleClick);
                _header.MouseDown -= new MouseEventDelegate(_header_MouseDown);
                _header.MouseMove -= new MouseEventDelegate(_header_MouseMove);
                _header.MouseUp -= new MouseEventDelegate(_header_MouseUp);
                _header.MouseEnter -= new EventDelegate(_header_MouseEnter);
                _header.MouseLeave -= new EventDelegate(_header_MouseLeave);

                _header.DragEnter -= new DragEventDelegate(_header_DragEnter);

                // Removing the header from the shared list keeps focus handlers in other panes
                // from setting Active on a disposed header.
                if (_headers.Contains(_header))
                {
                    _headers.Remove(_header);
                }

                _header.Dispose();
            }

            // After this, the static lookups no longer return the pane.
            if (_allPanes.Contains(this))
                _allPanes.Remove(this);
        }

        #endregion

        #region Data
        private string _name;
        /// <summary>
        /// The last rectangle accepted by the Bounds setter. AddControl, RemoveControl,
        /// ActivateControl and HideControl reassign it to rerun layout with the new set of
        /// controls.
        /// </summary>
        private Rectangle _bounds;

        private WindowManager _winMgr;

        private WindowHeader _header;

        /// <summary>
        /// Null means DisplayText falls back to the header's text.
        /// </summary>
        private string _displayText = null;

        private bool _showHeader = true;
        private bool _allowFloating = true;
        private bool _allowDocking = true;
        private bool _allowMinizing = true;
        private bool _acceptFocus = true;

        private bool _verticalScaleOnResize = true;
        private bool _horizontalScaleOnResize = true;

        /// <summary>
        /// Created by ActivateControl when a second control is shown. It is dropped by
        /// RemoveControl or HideControl when one tab remains, and by ActivateControls when hiding
        /// existing controls.
        /// </summary>
        private TabControl2 _tabControl = null;
        /// <summary>
        /// The control placed directly in the content area: the single shown control, or the tab
        /// control when tabs exist. Null when nothing is shown.
        /// </summary>
        private Control _activeControl = null;
        private bool _sharevisibilityAcrossLayouts = false;
        private bool _maintainSizePerSubLayout = false;

        // key - control, Value - [display text(pair.First), already set text on main window (pair.Second)]
        private Dictionary<Control, Pair<string, string>> _controls = new Dictionary<Control, Pair<string, string>>();

        // The context menu shown on the header for the dropdown action.
        ContextMenu _contextMenu;

        /// <summary>
        /// Separators and items are internal fields so other classes in the assembly can reach
        /// individual entries, for example to change Enabled or IsChecked.
        /// </summary>
        internal MenuSeparator Separator1MenuItem;
        internal MenuSeparator Separator2MenuItem;
        internal MenuSeparator Separator3MenuItem;
        internal MenuSeparator Separator4MenuItem;

        internal MenuItem RestoreFloatingPaneMenuItem;
        internal MenuItem RestoreNavigatorMenuItem;
        internal MenuItem RestoreApplicationsMenuItem;
        internal MenuItem MinimizeFloatingPaneMenuItem;
        internal MenuItem MinimizeNavigatorMenuItem;
        internal MenuItem MinimizeApplicationsMenuItem;
        internal MenuItem MaximizeFloatingPaneMenuItem;
        internal MenuItem MaximizeNavigatorMenuItem;
        internal MenuItem MaximizeApplicationsMenuItem;
        internal MenuItem TileApplicationsHorizontalMenuItem;
        internal MenuItem TileApplicationsVerticalMenuItem;
        internal MenuItem ExitApplicationMenuItem;
        internal MenuItem CloseApplicationsMenuItem;
        internal MenuItem KeepOpenMenuItem;
        internal MenuItem KeepOnTopMenuItem;
        internal MenuItem DockMenuItem;
        internal MenuItem FloatMenuItem;
        internal MenuItem CloseFloatingPaneMenuItem;
        internal MenuItem RestoreFullWorkbenchModeMenuItem;
        internal MenuItem ShowMenuMenuItem;
        internal MenuItem ShowToolbarsMenuItem;
        internal MenuItem ShowStatusBarMenuItem;

        // The context menu shown on the header for the aux dropdown action.
        ContextMenu _auxContextMenu;

        /// <summary>
        /// Set when either menu is shown and cleared by that menu's Closed handler. Read by
        /// UpdateSizeBasedOnCursor.
        /// </summary>
        private bool _contextMenuOpen = false;
        private bool _auxContextMenuOpen = false;

        DockedPaneState _dockedState;
        FloatingPaneState _floatedState;
        NavigatorState _navigatorState;

        /// <summary>
        /// Receives all forwarded header events and menu actions. Starts as _dockedState and
        /// changes through the ActiveState setter.
        /// </summary>
        PaneState _activeState;

        /// <summary>
        /// Defaults used until the pane is first floated or the properties are set.
        /// </summary>
        Point _floatingLocation = new Point(0, 0);
        Size _floatingSize = new Size(0, 0);
        bool _autohide = false;
        bool _alwaysOnTop = false;
        bool _stateDisabled = false;

        /// <summary>
        /// If true, then skip saving and loading the <see cref="Pane"/> in the gui persistence.
        /// </summary>
        bool _skipInLayoutPersistence = false;

        private WindowState _floatingWindowState = WindowState.Normal;

        /// <summary>
        /// Non-null while an auto-hide animation runs. While it exists, OnWindowActivationChange
        /// does nothing and FullSize is not recaptured.
        /// </summary>
        ControlAnimator _animator;
        /// <summary>
        /// Flips when an animation starts, not when it ends, so during a shrink it is already true.
        /// </summary>
        bool _shrunk = false;
        /// <summary>
        /// Status bar visibility saved before a shrink and restored after the next grow completes.
        /// </summary>
        bool _statusBarVisibleBeforeAnimator;
        /// <summary>
        /// Full size of the pane's control, when shrunk.
        /// </summary>
        Size _fullSize;

        // For Window List
        internal static int HeaderHeight = Theme.ControlFont.Height + 5;
        /// <summary>
        /// Shared by every Pane instance. Entries are added in the constructor and removed in
        /// Dispose.
        /// </summary>
        private static List<Pane> _allPanes = new List<Pane>();
        private static List<WindowHeader> _headers = new List<WindowHeader>();

        [Obsolete("All methods that use this are deprecated")]
        public delegate string ControlActivatedDelegate(Control control);
        
        #endregion
    }
}
