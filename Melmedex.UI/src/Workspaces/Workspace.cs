/*
 * Holds the views, panes and layouts of one frame window and switches between named layouts such
 * as Schematic and Components, with a sub layout for Components. Views are created from registry
 * metadata, attached to window-manager panes through AddViewToPane, and tracked in _views,
 * _customerViews and _viewPaneMap; the static ActivateView, DeactivateView, ActivateLayout and
 * ActivateWorkpage use ActiveWorkspace whenever they are given a null workspace. Create builds the
 * status bar, panes and default layouts, restores saved state from the registry and only then
 * hooks pane events, while AboutToShutDown and Dispose undo that wiring. Some static state is
 * shared by every instance: the active and main workspace, the status stack, the custom data keyed
 * by workspace name plus window appendix, and the set of layouts already activated once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.Utilities.MelvirenTiming;
using Melmedex.Utilities.Registry;
using TWM = Melmedex.UI.Toolkit.WindowManager;

namespace Melmedex.UI.Workspaces
{
    /// <summary>
    /// A class that represents a set of UI construts that belong together in the DesignSpace WorkflowModel.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class Workspace: IDisposable
    {
        /// <summary>
        /// The workbench workspace name. The name always be "Workbench" even under Aim 
        /// application mode.
        /// </summary>
        internal const string WorkBenchWorkspaceName = "Workbench";

        /// <summary>
        /// The Aim workspace name.
        /// </summary>
        internal const string AimWorkspaceName = "Discovery AIM";

        #region Layouts

        /// <summary>
        /// A constant used to represent the schematic workspace.
        /// </summary>
        public const string SchematicLayout = "Schematic";

        /// <summary>
        /// The workspace name for components
        /// </summary>
        public const string ComponentsLayout = "Components";

        /// <summary>
        /// A constant used to represent the WebUI workspace.
        /// </summary>
        public const string WebUILayout = "WebUI";

        /// <summary>
        /// The home layout
        /// </summary>
        public const string HomeLayout = "Startpage";

        #endregion

        /// <summary>
        /// The default sub layout name
        /// </summary>
        public const string DefaultSubLayoutName = "Default";

        /// <summary>
        /// The default components layout state
        /// </summary>
        public const string DefaultComponentsLayoutState = "Default";

        /// <summary>
        /// The default sub layout for component view
        /// </summary>
        protected string _componentsSubLayout = DefaultSubLayoutName;

        /// <summary>
        /// The candidate sub layout for components
        /// </summary>
        protected string _candidateSubLayout = DefaultSubLayoutName;

        /// <summary>
        /// Outside a system workpage, as judged by OptionsHelper, the component becomes the active
        /// Components sub layout at once, which can switch the visible layout. On a system workpage
        /// it is only stored as the candidate that ActivateWorkspace applies later.
        /// </summary>
        internal void SetActiveComponentFromProjectSchematic(string component)
        {
            if (!OptionsHelper.IsOnSystemWorkpage(Layout))
            {
                ActiveComponentsLayout = component;
            }
            else
            {
                // ActivateWorkspace reads this candidate when it is asked for the Components
                // layout with an empty sub layout, so the choice takes effect on the next
                // activation instead of now.
                _candidateSubLayout = component;
            }
        }

        /// <summary>
        /// Get/set the sub layout for component view
        /// </summary>
        public string ActiveComponentsLayout
        {
            get { return _componentsSubLayout; }
            set
            {
                // The previous value is kept so the events below can report both the old and the
                // new sub layout, and so nothing is switched when the value does not change.
                string oldLayout = _componentsSubLayout;

                // Since HasPrivateLayout returns true, only a null or empty value falls back to
                // DefaultSubLayoutName; any other text is taken as given. Example: setting ""
                // while sub layout "X" is active yields "Default".
                if (!HasPrivateLayout(value) || string.IsNullOrEmpty(value))
                {
                    _componentsSubLayout = DefaultSubLayoutName;
                }
                else
                {
                    _componentsSubLayout = value;
                }

                // The window manager is switched only while Components is the layout on screen.
                // Otherwise the new sub layout is just remembered, and SetLayout reads it through
                // ActiveComponentsLayout the next time Components is activated.
                if (this.Layout == Workspace.ComponentsLayout && oldLayout != _componentsSubLayout)
                {
                    //Called explicitly here because this event happens outside 
                    ActiveLayoutAboutToChangeEvent aboutToChangeEvent = new ActiveLayoutAboutToChangeEvent(
                        Workspace.ComponentsLayout, oldLayout, Workspace.ComponentsLayout, _componentsSubLayout);
                    // The about-to-change event goes out before ActivateLayout, so listeners
                    // receive it while the old sub layout is still the active one.
                    UIManager.Instance.EventManager.Publish(aboutToChangeEvent);

                    // The full layout name combines layout, sub layout and the current tab context
                    // id, so the same sub layout requested under different tab ids resolves to
                    // different layout names.
                    TWM.Layout theLayout = this.FrameWindow.WindowManager.ActivateLayout(TWM.LayoutName.BuildFullLayoutName(
                        Workspace.ComponentsLayout, _componentsSubLayout, this.TabContextId));
                    // The window manager can return a layout whose sub layout differs from the one
                    // requested. The user is then told which one was restored, but
                    // _componentsSubLayout keeps the requested name.
                    if (theLayout.SubLayout != _componentsSubLayout)
                    {
                        Toolkit.MessageBox.Show(FrameWindow.Window, 
                            Message.Format("Workbench failed to load layout information for {0}. {1} layout is restored instead.", _componentsSubLayout, theLayout.SubLayout),
                            Message.Format("Melmedex Workbench"), Toolkit.MessageBoxType.Information, Toolkit.MessageBoxButtons.OK);
                    }

                    // This repeats the outer check, so a changed event is published exactly when
                    // an about-to-change event was, and the two always come as a pair.
                    if (oldLayout != _componentsSubLayout)
                    {
                        //Called explicitly here because this event happens outside 
                        ActiveLayoutChangedEvent changedEvent = new ActiveLayoutChangedEvent(
                            Workspace.ComponentsLayout, oldLayout, Workspace.ComponentsLayout, _componentsSubLayout);
                        UIManager.Instance.EventManager.Publish(changedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Check for creating private layout
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        protected bool HasPrivateLayout(string appName)
        {
            return true;
        }

        #region Customer view extensions

        /// <summary>
        /// Creates a customer view within a workpage. The customer view is created through a predefined pane, 
        /// which means the view is docked or tabbed with other predefined views if there are any. The name of 
        /// the pane is defined as "WorkpageNameBeforeDataPane" or "WorkpageNameAfterChartPane". The type of 
        /// customer view is determined by the view category in view metadata.
        /// </summary>
        /// <param name="workpageName">The layout that this view belongs to.</param>
        /// <param name="viewName">The view name to create.</param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public void CreateCustomerView(string workpageName, string viewName)
        {
            // An empty name is rejected just like null, both with ArgumentNullException, because
            // the pane name below is built by appending a suffix to workpageName.
            if (String.IsNullOrEmpty(workpageName))
            {
                throw new System.ArgumentNullException("workpageName");
            }
            if (String.IsNullOrEmpty(viewName))
            {
                throw new System.ArgumentNullException("viewName");
            }

            // Any exception from the registry lookup, and a null result further down, both make
            // the call a silent no-op instead of an error for the caller.
            ViewMetaData metaData = null;

            //Get the view meta data by view name from registry
            try
            {
                metaData = UIManager.Instance.ViewRegistry.GetView(viewName);
            }
            catch
            {
                return;
            }

            //If the view meta data doesn't exist, return immediately
            if (metaData == null)
            {
                return;
            }

            // The pane name is the workpage name plus a suffix chosen by category.
            // CustomerBeforeData gives "BeforeDataPane", and every other category, including
            // non-customer ones, gives "AfterChartPane". Example: workpage "Page1" with a
            // CustomerBeforeData view targets "Page1BeforeDataPane".
            string predefinedPaneName = workpageName;

            //Determine the type of the customer view
            if (metaData.ViewCategory == ViewCategory.CustomerBeforeData)
            {
                predefinedPaneName += "BeforeDataPane";
            }
            else
            {
                predefinedPaneName += "AfterChartPane";
            }

            //Create customer view within the pane
            PageManager.CreatePredefinedPane(predefinedPaneName, viewName);
        }


        /// <summary>
        /// Registers an external view and associates it with a viewCategory state
        /// A category of null will be treated as if the view passed in is a floating 
        /// view. That is, it will create a stand alone pane for the view to use when
        /// it is displayed, and that pane will be added to the default layout.
        /// </summary>
        /// <param name="viewCategory"></param>
        /// <param name="view"></param>
        /// <param name="defaultPoint"></param>
        /// <param name="defaultSize"></param>
        /// <param name="show"></param>
        [Melmedex.Utilities.Sdk.Published(Level=Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public void RegisterCustomerView(string viewCategory, View view, Toolkit.Drawing.Point defaultPoint, Toolkit.Drawing.Size defaultSize, bool show)
        {
            // Records whether the view gets a pane of its own; at the end this decides between
            // ShowFloatingPane and ActivateView.
            bool floatingCategory = false;

            // For a null or empty category, the view's own name becomes the pane name and the view
            // is treated as floating.
            if (String.IsNullOrEmpty(viewCategory))
            {
                //assume the caller is giving us a view that wants a floating view, which means it's own pane
                viewCategory = view.Name;
                floatingCategory = true;
            }
            else if (Enum.IsDefined(typeof(ViewCategory), viewCategory))
            {
                // Each category that has a predefined pane is mapped to that pane's name. Floating
                // and the categories without a dedicated pane get a stand-alone pane named after
                // the view instead.
                ViewCategory category = (ViewCategory)Enum.Parse(typeof(ViewCategory), viewCategory);
                switch (category)
                {
                    case ViewCategory.Data:
                        viewCategory = "OutlinePane";
                        break;
                    case ViewCategory.Details:
                        viewCategory = "DetailsPane";
                        break;
                    case ViewCategory.TabularData:
                        viewCategory = "TabularPane";
                        break;
                    case ViewCategory.Palette:
                        viewCategory = "ToolboxPane";
                        break;
                    case ViewCategory.Project:
                        viewCategory = "ProjectPane";
                        break;
                    case ViewCategory.ChartData:
                        viewCategory = "GraphPane";
                        break;
                    case ViewCategory.CustomerAfterChart:
                        viewCategory = "CustomerPane2";
                        break;
                    case ViewCategory.CustomerBeforeData:
                        viewCategory = "CustomerPane1";
                        break;
                    case ViewCategory.Development:
                        viewCategory = "DeveloperToolsPane";
                        break;
                    case ViewCategory.SceneGraph:
                        viewCategory = "Graphics";
                        break;
                    case ViewCategory.Geometry:
                        viewCategory = "Geometry";
                        break;
                    // None leaves viewCategory as the text "None". That text is matched further
                    // down, and the view is then registered without any pane.
                    case ViewCategory.None:
                        break;
                    case ViewCategory.Floating:
                        viewCategory = view.Name;
                        floatingCategory = true;
                        break;
                    case ViewCategory.Visualization:
                    case ViewCategory.SidebarHelp:
                    case ViewCategory.Console:
                    case ViewCategory.CustomerAfterDetail:
                    case ViewCategory.CustomerBeforeTabularData:
                    case ViewCategory.Other:
                    default:
                        viewCategory = view.Name;
                        floatingCategory = true;
                        break;
                }
            }
            else
            {
                // Any other text is taken as a pane name. An existing pane of that name means the
                // view is docked into it, while a name with no pane yet produces a new floating
                // pane with that name.
                floatingCategory = (TWM.Pane.GetPaneByName(viewCategory) == null);
            }

            // A view name already in _views stops the registration before any collection or event
            // subscription is changed.
            if (_views.ContainsKey(view.Name))
            {
                throw new System.InvalidOperationException(Message.Format("A pane with name {0} already exists.", viewCategory));
            }
            _customerViews.Add(view.Name, view);
            // The handler recomputes the pane's tab text through ModifyViewTabText;
            // UnregisterCustomerView removes it again.
            view.TabTextChanged += new Toolkit.EventDelegate(view_TabTextChanged);

            TWM.Pane pane = null;
            
            // By this point viewCategory is a string, so the None case from the switch is
            // recognised by comparing against the enum member's name.
            if (viewCategory != ViewCategory.None.ToString())
            {
                // GetPaneByName is a static lookup on the pane type, so a pane of that name
                // created anywhere is reused here rather than duplicated.
                pane = TWM.Pane.GetPaneByName(viewCategory);
                if (pane == null)
                {
                    // A new pane is set up to float only: docking and minimizing are turned off
                    // and the header drop-down is hidden, and it is placed at defaultPoint.
                    pane = new TWM.Pane(viewCategory, _winMgr);
                    AddViewToPane(pane, view);
                    pane.AllowDocking = false;
                    pane.AllowMinimized = false;
                    pane.Header.AuxDropDownVisible = false;
                    pane.FloatingLocation = defaultPoint;
                    // An empty defaultSize lets the view size its floating pane itself, instead of
                    // the pane using a fixed size.
                    if (defaultSize.IsEmpty)
                    {
                        view.AutoSizeMode = View.ViewHostAutoSizeMode.InFloatingPane;
                    }
                    pane.FloatingSize = defaultSize;

                    // The pane is initialised with the registry root key only after its view,
                    // flags and floating geometry are in place.
                    _winMgr.InitPane(pane, UIRegistry.RootKeyName);
                }
                else
                {
                    AddViewToPane(pane, view);
                }
            }
            else
            {
                // A view without a pane is kept only in _views and _customerViews and never enters
                // _viewPaneMap. DeactivateView therefore hides its control directly, and
                // ActivateView only focuses it when it is already visible.
                _views.Add(view.Name, view);

                view.InitializeForWorkspace();
            }

            // Saved view state is applied from the registry before the view is shown, so the
            // restored state is in place when it first appears.
            UIRegistry.InitViewStateFromRegistry(view);
            // In the None case pane stays null and nothing is shown. Floating panes are shown
            // directly, while docked views go through the static ActivateView, which acts on
            // ActiveWorkspace and also focuses the view.
            if (pane != null && show)
            {
                if (floatingCategory)
                {
                    _winMgr.ShowFloatingPane(pane);
                }
                else
                {
                    ActivateView(view.Name);
                }
            }
        }

        /// <summary>
        /// Unregisters a view from the workspace.
        /// </summary>
        /// <param name="viewName">The view to remove.</param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public void UnregisterCustomerView(string viewName)
        {
            // Names never registered as customer views are ignored, and that includes views the
            // workspace created itself.
            if (!_customerViews.ContainsKey(viewName))
            {
                return;
            }
            
            View view = _customerViews[viewName];
            // The pane is looked up before any removal, because this view's entry in _viewPaneMap
            // is deleted further down.
            TWM.Pane pane = GetPane(view);
            
            //save to registry
            UIRegistry.SaveViewStateToRegistry(view);
            //deactivate
            if (view.Visible)
            {
                // DeactivateView finds the view by name through GetView, so hiding has to happen
                // while the view is still in _views, before the removals below.
                DeactivateView(viewName);
            }
            //shutdown
            view.AboutToShutDown();

            // A new delegate over the same target and method compares equal to the one added at
            // registration, so this removes that subscription.
            view.TabTextChanged -= new Toolkit.EventDelegate(view_TabTextChanged);

            _customerViews.Remove(viewName);
            // Removing the view from _views as well stops GetView, Views and ContainsView from
            // returning it.
            _views.Remove(viewName);

            //remove pane
            if (pane != null)
            {
                // Only views that were given a pane have a map entry and a hosted control to take
                // out of that pane.
                _viewPaneMap.Remove(view);
                pane.RemoveControl(view.Control);
            }
        }
        #endregion

        #region Internal members
        /// <summary>
        /// The first workspace constructed becomes MainWorkspace. Every workspace starts on the
        /// Schematic layout, and all of them share one static StatusStack that is created on first
        /// construction.
        /// </summary>
        internal Workspace(string name, FrameWindow frameWindow)
        {
            if (MainWorkspace == null)
            {
                MainWorkspace = this;
            }
            _frameWindow = frameWindow;
            _wsName = name;
            _layoutName = Workspace.SchematicLayout;
            _activeView.Workspace = this;
            if (_statusRecords == null)
                _statusRecords = new StatusStack();
        }

        /// <summary>
        /// Being private, this constructor leaves only the internal one, which takes a name and
        /// frame window, for other classes to call.
        /// </summary>
        private Workspace()
        {}
        #endregion
        
        #region Fields
        /// <summary>
        /// Workspace name; together with _windowTitleAppendix it forms the key into the static
        /// custom data dictionary.
        /// </summary>
        protected string _wsName;
        /// <summary>
        /// Name of the current top-level layout. SetLayout assigns it before the window manager
        /// switches.
        /// </summary>
        protected string _layoutName;
        /// <summary>
        /// View.NullView stands for no active view, and the ActiveView getter falls back to it once
        /// the held view is disposed.
        /// </summary>
        protected View _activeView = View.NullView;
        protected FrameWindow _frameWindow;
        /// <summary>
        /// When false, Refresh and UpdateWindowTextFromProject return at once; it is set through
        /// the Enabled property.
        /// </summary>
        protected bool _enabled = true;
        /// <summary>
        /// Views placed in a pane, and customer views registered without one, keyed by view name.
        /// GetView reads only this dictionary.
        /// </summary>
        protected Dictionary<string, View> _views = new Dictionary<string, View>();
        /// <summary>
        /// Views added through RegisterCustomerView; only these can be removed by
        /// UnregisterCustomerView.
        /// </summary>
        protected Dictionary<string, View> _customerViews = new Dictionary<string, View>();
        /// <summary>
        /// Links each pane-hosted view to its pane. Showing, hiding, visibility checks, menu
        /// operations and pane-event handling all use it.
        /// </summary>
        private Dictionary<View, TWM.Pane> _viewPaneMap = new Dictionary<View, TWM.Pane>();
        /// <summary>
        /// Cleared while layouts are switched, reset or shown, so that focus events fired by the
        /// window manager neither change the active view nor trigger FindViewToActivate.
        /// </summary>
        internal bool _enableFocusHandling = true;
        private Toolkit.StatusBarLabel _statusLabel;
        private Toolkit.StatusBarLabel _statusLabelBgTaskInfo;
        private ShowMessagesButton _statusBarMessagesButton;
        private ShowProgressButton _statusBarProgressButton;
        /// <summary>
        /// Starts at 1. Values above 1 add a window number to the title, and they also give
        /// same-named workspaces separate custom data.
        /// </summary>
        private int _windowTitleAppendix = 1;
        /// <summary>
        /// Assigned in InitializeLayout from the toolbox pane. RefreshViews skips it in the general
        /// pass and refreshes it last, and only while it is visible.
        /// </summary>
        protected ToolboxView _toolboxView;
        protected TWM.WindowManager _winMgr;
        protected PageManager _pageManager;
        internal Selection.OutlineSelectionMediator _outlineSelectionMediator;
        /// <summary>
        /// Created in Create before InitializeLayout, and exposed as PanesBuilder.
        /// </summary>
        protected PaneBuilder _builder;
        /// <summary>
        /// Makes a second Dispose call return at once, and makes OnDeactive a no-op after disposal.
        /// </summary>
        private bool _disposed;
        #endregion

        /// <summary>
        /// Releases the views, the window manager and the data of this workspace.
        /// </summary>
        public void Dispose()
        {
            // A repeated call returns here, so the views and the window manager are disposed only
            // once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The progress handler is detached first, so progress events no longer set status
            // records through this workspace.
            ProgressManager.Instance.Changed -= ProgressUpdated;
            // Distroy created data.
            if (_data.ContainsKey(Name + WindowTitleAppendix))
            {
                // Only this workspace's custom data bucket is dropped. Buckets of other workspaces
                // and the "NullWorkspace" bucket stay.
                _data.Remove(Name + WindowTitleAppendix);
            }
            foreach (View view in Views)
            {
                // An exception from one view is swallowed, so the remaining views and the window
                // manager are still disposed.
                try
                {
                    view.Dispose();
                }
                catch
                {}
            }
            if (_winMgr != null)
            {
                _winMgr.Dispose();
            }
            //Dispose window when it is neccesary.
            if (!IsMainWorkspace)
            {
                // The main workspace leaves its frame window in place; every other workspace
                // disposes its own.
                FrameWindow.Dispose();
            }
        }

        /// <summary>
        /// Whether this is the main workspace.
        /// </summary>
        public bool IsMainWorkspace
        {
            get
            {
                // Reference comparison with the static MainWorkspace, which holds the first
                // workspace constructed.
                return this == MainWorkspace;
            }
        }

        /// <summary>
        /// The active view of the workspace.
        /// </summary>
        public View ActiveView
        {
            get
            {
                // A disposed view is replaced by View.NullView when read, so callers get a live
                // view or NullView. A null passed to SetActiveView is still returned as null.
                if (_activeView != null && _activeView.IsDisposed)
                {
                    _activeView = View.NullView;
                }
                return _activeView;
            }
            set
            {
                // Routed through SetActiveView, which publishes ActiveViewChangedEvent only when
                // the view actually changes.
                SetActiveView(value);
            }
        }

        /// <summary>
        /// Registers the views and contents of the workspace.
        /// </summary>
        protected virtual void RegisterViewsAndContents()
        {
        }

        #region Public virtual events
        /// <summary>
        /// Event handler for when the workspace is deactivated
        /// </summary>
        protected internal virtual void OnDeactive()
        {
            // dont do this while changing layouts or in shutdown
            if (UIManager.Instance.InRefresh)
            {
                // Skipped while the UI manager is in a refresh, which the comment above ties to
                // layout changes and shutdown, and also after disposal.
                return;
            }
            if (_disposed)
            {
                return;
            }

            // Only the current tab of the TabContext view is told about deactivation; a workspace
            // without that view does nothing.
            TabContextView tabContext = GetView("TabContext") as TabContextView;
            if (tabContext != null && tabContext.CurrentTab != null)
            {
                tabContext.CurrentTab.OnDeactivated();
            }
        }

        /// <summary>
        /// Event handler for when the workspace is activated
        /// </summary>
        protected internal virtual void OnActive()
        {
        }
        #endregion

        #region Public members
        /// <summary>
        /// Called when a view's control gains focus. It makes that view the active one, and when
        /// the previous view sits in a window and the new one inside a dialog, it runs the toolbar
        /// focus step below.
        /// </summary>
        internal void ViewControlFocussed(View view)
        {
            // Focus changes raised while layouts are switched or reset are ignored; those paths
            // turn _enableFocusHandling off.
            if (!_enableFocusHandling ) return;

            // The parent window of the previously active view is captured before SetActiveView
            // replaces it.
            Toolkit.Window currentWindow = null;
            if( (ActiveView != null) && (ActiveView.Control != null))
                currentWindow = ActiveView.Control.FindParentWindow();

            Toolkit.Dialog currentDialog = null;
            if ((view != null) && (view.Control != null))
                currentDialog = view.Control.FindParentDialog();


            SetActiveView(view);

            // Both conditions must hold: the previous view's control has a parent window, and the
            // newly focused control has a parent dialog.
            if ((currentWindow != null) && (currentDialog != null) ){
                // Check whether any floating toolbar is potentially
                // window that has captured mouse (if mouse focus
                // has not already set for this window)
                // If a toolbar found then temporarily give it the focus to
                // clear the mouse capture from the window and then give it
                // same child directly this focus - this check must be combined
                // with within toolbar itself on mouse leave to clear the
                // activate state
                int iPos = 0;
                // The loop body runs at most once. It either stops at the first toolbar because
                // that toolbar is hidden, or it focuses that toolbar, queues the refocus and
                // returns.
                while (iPos < this.FrameWindow.ToolbarManager.ToolBarCount)
                {
                    if (!this.FrameWindow.ToolbarManager.ToolBars[iPos].Visible) break;                        
                    
                    // Focus the toolbar and then allow safely focus to window's child
                    this.FrameWindow.ToolbarManager.ToolBars[iPos].Focus(); 
                    // BeginInvoke defers the refocus until the current message is handled, so the
                    // toolbar takes focus first and the view control gets it back afterwards. The
                    // two-element array supplies the sender and args, both null.
                    this.FrameWindow.Window.BeginInvoke(new Toolkit.EventDelegate((o, args) => 
                        { 
                            if (view.Control != null) view.Control.Focus();}), 
                            new object[2]);
                    return;
                }                
            }
        }
        
        [Melmedex.Utilities.Sdk.Published]
        public string Name
        {
            get
            {
                return _wsName;
            }
            // Renaming changes the custom data key as well, so data attached under the old name is
            // no longer found by this workspace.
            internal set
            {
                _wsName = value;
            }
        }

        /// <summary>
        /// Window title appendix count.
        /// </summary>
        internal int WindowTitleAppendix
        {
            get
            {
                return _windowTitleAppendix;
            }
            // Changing the appendix moves this workspace to another custom data key, just like
            // renaming, and also changes the title suffix.
            set
            {
                _windowTitleAppendix = value;
            }
        }

        [Obsolete("Use Name")]
        internal string WorkspaceName
        {
            get
            {
                return Name;
            }
        }

        #region Layouts
        /// <summary>
        /// The name of the layout that should be shown when this workspace is activated.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public string Layout
        {
            get
            {
                return this._layoutName;
            }
            // Only records the name. Switching the window manager is done by SetLayout, which
            // writes _layoutName itself.
            internal set
            {
                this._layoutName = value;
            }
        }
        #endregion


        /// <summary>
        /// The current tab in the tab context view
        /// </summary>
        public TabContext CurrentTab
        {
            get
            {
                // Asks for TabContext in the current layout only, but GetView drops that
                // restriction for the Workbench workspace, so there the tab is found regardless of
                // layout.
                TabContextView context = this.GetView("TabContext", true) as TabContextView;
                if (context != null && context.CurrentTab != null)
                {
                    return context.CurrentTab;
                }
                return null;
            }
        }

        /// <summary>
        /// The id of the active tab context
        /// </summary>
        protected string TabContextId
        {
            get
            {
                TabContextView context = this.GetView("TabContext", true) as TabContextView;
                if (context != null && context.CurrentTab != null)
                {
                    return context.CurrentTab.ContextId;
                }
                // Without a tab context view or a current tab the id is empty, and that empty id
                // is passed on to BuildFullLayoutName unchanged.
                return string.Empty;
            }
        }

        /// <summary>
        /// The object that the current tab is showing
        /// </summary>
        protected object TabContextSource
        {
            get
            {
                TabContextView context = this.GetView("TabContext", true) as TabContextView;
                if (context != null && context.CurrentTab != null)
                {
                    return context.CurrentTab.Source;
                }
                return null;
            }
        }

        /// <summary>
        /// Check whether the workspace contains a view with the given name.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        internal bool ContainsView(string viewName)
        {
            // Walks Views, so explorer views count too, whereas GetView consults only _views.
            foreach (View view in Views)
            {
                if (view.Name == viewName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All views of the workspace, including the explorer views.
        /// </summary>
        public IEnumerable<View> Views
        {
            get
            {
                // Deferred iterator: views from _views first, then explorer views from
                // UIExplorerManager, fetched again on each enumeration.
                foreach (View view in _views.Values)
                {
                    yield return view;
                }
                foreach (View view in UIExplorerManager.GetViewsForWorkspace(this))
                {
                    yield return view;
                }
            }
        }

        /// <summary>
        /// The views of the current layout, including the explorer views.
        /// </summary>
        public IEnumerable<View> ViewsInCurrentLayout
        {
            get
            {
                foreach (View view in _views.Values)
                {
                    // Only workspace views are filtered by InCurrentLayout; every explorer view is
                    // returned regardless of layout.
                    if (view.InCurrentLayout)
                    {
                        yield return view;
                    }
                }
                foreach (View view in UIExplorerManager.GetViewsForWorkspace(this))
                {
                    yield return view;
                }
            }
        }

        /// <summary>
        /// The frame window of the workspace.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public FrameWindow FrameWindow
        {
            get
            {
                return _frameWindow;
            }
        }

        /// <summary>
        /// Restores the current layout from the default and customer registry keys while keeping
        /// the active sub layout. Focus handling is off and window updates are batched until
        /// EndUpdate.
        /// </summary>
        internal void ResetCurrentWorkspaceLayout()
        {
            string subLayout = _winMgr.ActiveLayout.SubLayout;
            _enableFocusHandling = false;
            _winMgr.BeginUpdate();
            _winMgr.RestoringLayoutFromRegistry = true;
            // Every pane is docked back and, unless it is a non-client pane, hidden in this layout
            // before the stored settings are applied.
            foreach (KeyValuePair<View, TWM.Pane> content in _viewPaneMap)
            {
                _winMgr.Unfloat(content.Value);
                if (!content.Value.IsNonClientPane)
                {
                    _winMgr.Hide(content.Value);
                }
            }
            // The default settings are read first, and the customer layouts for the same layout
            // name are applied after them.
            _winMgr.InitFromRegistry(UIRegistry.DefaultSettingKeyName, Layout);
            _winMgr.InitFromRegistry(UIRegistry.CustomerLayoutKeyName, Layout);
            _winMgr.RestoringLayoutFromRegistry = false;
            // The layout is reactivated with the sub layout captured at the start and the current
            // tab id.
            _winMgr.ActivateLayout(Layout, subLayout, TabContextId, true);
            _winMgr.EndUpdate();
            _winMgr.UpdateAll();
            _enableFocusHandling = true;
            // SetupInitialVisibilities runs after EndUpdate with focus handling back on, so
            // overriding subclasses can reapply their own visibility rules to the reset layout.
            SetupInitialVisibilities();
        }

        /// <summary>
        /// Like ResetCurrentWorkspaceLayout but for every layout: panes are hidden in all layouts
        /// and the registry keys are read without a layout name. Focus handling is left on
        /// throughout.
        /// </summary>
        internal void ResetAllWorkspaceLayouts()
        {
            string subLayout = _winMgr.ActiveLayout.SubLayout;
            _winMgr.BeginUpdate();
            foreach (KeyValuePair<View, TWM.Pane> content in _viewPaneMap)
            {
                _winMgr.Unfloat(content.Value);
                if (!content.Value.IsNonClientPane)
                {
                    _winMgr.HideInAllLayouts(content.Value);
                }
            }
            _winMgr.InitFromRegistry(UIRegistry.DefaultSettingKeyName);
            _winMgr.InitFromRegistry(UIRegistry.CustomerLayoutKeyName);
            _winMgr.ActivateLayout(Layout, subLayout, TabContextId, false);
            _winMgr.EndUpdate();
            _winMgr.UpdateAll();
            SetupInitialVisibilities();
        }

        internal void PublishInvalidWindowStateMessageEvent()
        {
            // Non-interactive runs publish nothing; interactive ones get a warning that names the
            // application data folder.
            if (UIManager.IsRunningInteractively)
            {
                UIManager.Instance.EventManager.Publish(new StandardMessageEvent(MessageType.Warning, "InvalidLayout", Name,
                    Message.Format("An invalid stored window layout was detected. This layout was probably created by an older version of Workbench. It will be ignored.\n\nThis problem can be avoided by clearing the application data folder after each install. The folder is located at {0}.",
                        ApplicationConfiguration.DefaultConfiguration.MelmedexApplicationDataDirectoryPath), null));
            }
        }

        #region View management methods
        /// <summary>
        /// Create short cut in tool menu for the view.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="priority"></param>
        internal void CreateViewOperation(View view, float priority)
        {
            // Views without a MenuLocation get no menu entry. The entry id is the view's hash code
            // as text, which AboutToShutDown uses to remove it, and the priority is the base value
            // plus the view's own priority.
            ViewMetaData meta = view.MetaData;
            if (meta.MenuLocation != null)
            {
                // Create calls this only for views taken from _viewPaneMap, so the pane lookup in
                // the ViewOp argument finds an entry.
                FrameWindow.Menubar.AddDynamicEntity(
                    MenuEntityType.MenuEntry,
                    view.GetHashCode().ToString(),
                    string.Empty,
                    null,
                    priority + view.Priority,
                    meta.MenuLocation,
                    new ViewOp(view, _viewPaneMap[view], false),
                    false, true, false);
            }
        }

        /// <summary>
        /// Attach custom data to the current workspace. 
        /// Data is associated with the workspace title and window appendix
        /// </summary>
        /// <param name="key">
        ///     A data identifier.  This could be a string name, or the full name of a type if the data might be converted
        ///     to a strongly typed object on retrieval.
        /// </param>
        /// <param name="value">The value that corresponds to the data.</param>
        public static void AttachCustomDataToCurrentWorkspace(string key, object value)
        {
            // The bucket key is the active workspace's name followed by its window appendix, or
            // "NullWorkspace" when no workspace is active. Example: workspace "Workbench" with
            // appendix 2 stores under "Workbench2".
            string name = null;
            if (ActiveWorkspace == null)
            {
                name = "NullWorkspace";
            }
            else
            {
                name = ActiveWorkspace.Name + ActiveWorkspace.WindowTitleAppendix;
            }

            // A bucket is created on first use, and a later value for the same key overwrites the
            // earlier one.
            if (!_data.ContainsKey(name))
            {
                _data[name] = new Dictionary<string, object>();
            }
            _data[name][key] = value;
        }

        /// <summary>
        /// Attach custom data to the current workspace. 
        /// Data is associated with the identifier of the workspace.
        /// </summary>
        /// <typeparam name="T">The type that is to be used as the key.</typeparam>
        /// <param name="value">The value that corresponds to the data.</param>
        public static void AttachCustomDataToCurrentWorkspace<T>(T value)
        {
            string name = null;
            if (ActiveWorkspace == null)
            {
                name = "NullWorkspace";
            }
            else
            {
                name = ActiveWorkspace.Name + ActiveWorkspace.WindowTitleAppendix;
            }

            if (!_data.ContainsKey(name))
            {
                _data[name] = new Dictionary<string, object>();
            }

            Dictionary<string, object> thedata = _data[name];
            // The key is the full type name of T, so a value stored this way can be read back with
            // GetCurrentCustomData<T> and a null key.
            string keyStr = typeof(T).FullName;
            if (thedata.ContainsKey(keyStr))
            {
                object existingValue = thedata[keyStr];
                // A null existing value, or one already of type T, may be replaced; any other
                // object under that name throws. Example: a string stored with the string overload
                // under "System.Int32" makes AttachCustomDataToCurrentWorkspace<int>(5) throw.
                if (!(existingValue is T) && (existingValue != null))
                {
                    throw new System.InvalidOperationException(
                        string.Format("The requested keyword \"{0}\" is already used by another type of object.", keyStr));
                }
            }
            thedata[keyStr] = value;
        }

        /// <summary>
        /// Retrieves the data value stored within the current top workspace.
        /// </summary>
        /// <param name="key">
        ///     A data identifier.  This could be a string name, or the full name of a type if the data might be converted
        ///     to a strongly typed object on retrieval.
        /// </param>
        /// <returns>The value that corresponds to the given key.</returns>
        public static T GetCurrentCustomData<T>(string key)
        {
            string name = null;
            Dictionary<string, object> thedata = null;

            if (ActiveWorkspace == null)
            {
                name = "NullWorkspace";
            }
            else
            {
                name = ActiveWorkspace.Name + ActiveWorkspace.WindowTitleAppendix;
            }

            if (!_data.ContainsKey(name))
            {
                return default(T);
            }
            thedata = _data[name];

            // A null or empty key switches to type mode, where the full name of T is the key and a
            // value of another type throws.
            bool useType = string.IsNullOrEmpty(key);
            if (useType)
            {
                key = typeof(T).FullName;
            }

            if (!thedata.ContainsKey(key))
            {
                return default(T);
            }

            object value = thedata[key];
            // In name mode a value of the wrong type just yields default(T), so it reads like a
            // missing entry; in type mode the same mismatch throws.
            if (value is T)
            {
                return (T)value;
            }
            else if (useType)
            {
                throw new System.InvalidOperationException(
                    string.Format("The requested data \"{0}\" is inconsistent with the requested type.", key));
            }
            return default(T);
        }

        /// <summary>
        /// Attach custom data to the workspace. Data is associated with the window title and appendix.
        /// </summary>
        /// <param name="key">
        ///     A data identifier.  This could be a string name, or the full name of a type if the data might 
        ///     be converted to a strongly typed object on retrieval.
        /// </param>
        /// <param name="value">The value that corresponds to the data.</param>
        public void AttachCustomData(string key, object value)
        {
            // Same bucket scheme as the static version, but keyed by this workspace's name and
            // appendix instead of the active workspace's, so it also works while this workspace is
            // inactive.
            if (!_data.ContainsKey(Name + WindowTitleAppendix))
            {
                _data[Name + WindowTitleAppendix] = new Dictionary<string, object>();
            }
            _data[Name + WindowTitleAppendix][key] = value;
        }

        /// <summary>
        /// Attach custom data to the workspace. Data is associated with the window title and appendix.
        /// </summary>
        /// <typeparam name="T">The type that is to be used as the key.</typeparam>
        /// <param name="value">The value that corresponds to the data.</param>
        public void AttachCustomData<T>(T value)
        {
            if (!_data.ContainsKey(Name + WindowTitleAppendix))
            {
                _data[Name + WindowTitleAppendix] = new Dictionary<string, object>();
            }

            Dictionary<string, object> thedata = _data[Name + WindowTitleAppendix];
            string keyStr = typeof(T).FullName;
            if (thedata.ContainsKey(keyStr))
            {
                object existingValue = thedata[keyStr];
                if (!(existingValue is T) && (existingValue != null))
                {
                    throw new System.InvalidOperationException(
                        string.Format("The requested keyword \"{0}\" is already used by another type of object.", keyStr));
                }
            }
            thedata[keyStr] = value;
        }

        /// <summary>
        /// Retrieves the data associated with the current workspace by examining window title and appendix.
        /// </summary>
        /// <param name="key">
        ///     A data identifier.  This could be a string name, or the full name of a type if the data might be converted
        ///     to a strongly typed object on retrieval.
        /// </param>
        /// <returns>The value that corresponds to the given key.</returns>
        public T GetCustomData<T>(string key)
        {
            if (!_data.ContainsKey(Name + WindowTitleAppendix))
            {
                return default(T);
            }

            // Mirrors GetCurrentCustomData: an empty key means lookup by T's full type name and a
            // throw on mismatch, while a named key returns default(T) on mismatch.
            bool useType = string.IsNullOrEmpty(key);
            if (useType)
            {
                key = typeof(T).FullName;
            }

            Dictionary<string, object> thedata = _data[Name + WindowTitleAppendix];

            if (!thedata.ContainsKey(key))
            {
                return default(T);
            }

            object value = thedata[key];
            if (value is T)
            {
                return (T)value;
            }
            else if (useType)
            {
                throw new System.InvalidOperationException(
                    string.Format("The requested data \"{0}\" is inconsistent with the requested type.", key));
            }
            return default(T);
        }

        /// <summary>
        /// Remove custom data associated with the active workspace.
        /// </summary>
        /// <param name="key">The key to identify what data to remove in the workspace.</param>
        public static void RemoveCustomDataFromCurrentWorkspace(string key)
        {
            string name = null;
            if (ActiveWorkspace == null)
            {
                name = "NullWorkspace";
            }
            else
            {
                name = ActiveWorkspace.Name + ActiveWorkspace.WindowTitleAppendix;
            }


            // A missing bucket or key is ignored without error.
            if (!_data.ContainsKey(name))
            {
                return;
            }

            Dictionary<string, object> thedata = _data[name];
            if (thedata.ContainsKey(key))
            {
                thedata.Remove(key);
            }
        }

        /// <summary>
        /// Remove custom data associated with the active workspace.
        /// </summary>
        public static void RemoveCustomDataFromCurrentWorkspace<T>()
        {
            string name = null;
            if (ActiveWorkspace == null)
            {
                name = "NullWorkspace";
            }
            else
            {
                name = ActiveWorkspace.Name + ActiveWorkspace.WindowTitleAppendix;
            }


            if (!_data.ContainsKey(name))
            {
                return;
            }

            Dictionary<string, object> thedata = _data[name];
            string keyStr = typeof(T).FullName;

            if (thedata.ContainsKey(keyStr))
            {
                object existingValue = thedata[keyStr];
                // The type check from the attach methods applies here too: an entry under T's name
                // holding a non-null value of another type is not removed, and the call throws
                // instead.
                if (!(existingValue is T) && (existingValue != null))
                {
                    throw new System.InvalidOperationException(
                        string.Format("The requested keyword \"{0}\" is already used by another type of object.", keyStr));
                }
                thedata.Remove(keyStr);
            }
            
        }

        /// <summary>
        /// Remove custom data associated with the current workspace.
        /// </summary>
        /// <param name="key">The key to identify what data to remove in the workspace.</param>
        public void RemoveCustomData(string key)
        {
            if (!_data.ContainsKey(Name + WindowTitleAppendix))
            {
                return;
            }

            Dictionary<string, object> thedata = _data[Name + WindowTitleAppendix];

            if (thedata.ContainsKey(key))
            {
                thedata.Remove(key);
            }
        }

        /// <summary>
        /// Remove custom data associated with the workspace.
        /// </summary>
        public void RemoveCustomData<T>()
        {
            // Nothing is removed when this workspace has no bucket under its current name and
            // appendix.
            if (!_data.ContainsKey(Name + WindowTitleAppendix))
            {
                return;
            }

            Dictionary<string, object> thedata = _data[Name + WindowTitleAppendix];
            string keyStr = typeof(T).FullName;

            if (thedata.ContainsKey(keyStr))
            {
                object existingValue = thedata[keyStr];
                if (!(existingValue is T) && (existingValue != null))
                {
                    throw new System.InvalidOperationException(
                        string.Format("The requested keyword \"{0}\" is already used by another type of object.", keyStr));
                }
                thedata.Remove(keyStr);
            }
        }
        #endregion

        /// <summary>
        /// Create the panes and the default layouts of the workspace.
        /// </summary>
        /// <returns>The schematic layout.</returns>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        protected virtual TWM.Layout InitializeLayout()
        {
            // The page manager is created first because every pane below is made through it; the
            // toolbox pane call also returns the toolbox view that is kept in _toolboxView.
            _pageManager = new PageManager(this);
            _toolboxView = PageManager.CreateToolboxPane();
            PageManager.CreateProjectPane();
            PageManager.CreateHelpPane();
            PageManager.CreateFilesPane();
            PageManager.CreateCustomerPanes();
            PageManager.CreateOutlinePane();
            PageManager.CreatePropertyPane();
            PageManager.CreateChartPane();
            PageManager.CreateSceneGraphForChartingPane();
            PageManager.CreateTabularPane();
            PageManager.CreateDeveloperPane();
            PageManager.CreateMessagesPane();
            PageManager.CreateProgressPane();
            PageManager.CreateToolboxCustomizationPane();
            PageManager.CreateTabPane();

            // Each Add docks its first pane against the second, already placed pane on the given
            // side, so a pane must be added before any later call uses it as an anchor.
            TWM.Layout componentsLayout = PageManager.CreateWindowLayout(ComponentsLayout, PageManager.ToolboxPane);
            componentsLayout.Add(PageManager.ToolboxCustomizationPane, PageManager.ToolboxPane, TWM.WindowDockLocation.Right, 0.75f);
            componentsLayout.Add(PageManager.CustomerPane1, PageManager.ToolboxCustomizationPane, TWM.WindowDockLocation.Right, 0.75f);
            componentsLayout.Add(PageManager.HelpPane, PageManager.CustomerPane1, TWM.WindowDockLocation.Right, 0.3f);
            componentsLayout.Add(PageManager.ProjectPane, PageManager.CustomerPane1, TWM.WindowDockLocation.Top, 0.25f);
            componentsLayout.Add(PageManager.MessagesPane, PageManager.CustomerPane1, TWM.WindowDockLocation.Bottom, 0.3f);
            // Hiding right after adding keeps the pane part of the Components layout, so it can be
            // shown later, while it starts out invisible.
            componentsLayout.Hide(PageManager.ProjectPane);
            componentsLayout.Add(PageManager.DeveloperPane, PageManager.MessagesPane, TWM.WindowDockLocation.Right, 0.5f);
            componentsLayout.Add(PageManager.ProgressPane, PageManager.MessagesPane, TWM.WindowDockLocation.Bottom, 0.5f);
            componentsLayout.Add(PageManager.CustomerPane2, PageManager.CustomerPane1, TWM.WindowDockLocation.Right, 0.5f);
            componentsLayout.Add(PageManager.OutlinePane, PageManager.CustomerPane1, TWM.WindowDockLocation.Bottom, 0.75f);
            componentsLayout.Add(PageManager.PropertyPane, PageManager.OutlinePane, TWM.WindowDockLocation.Bottom, 0.4f);
            componentsLayout.Add(PageManager.TablePane, PageManager.CustomerPane2, TWM.WindowDockLocation.Top, 0.75f);
            componentsLayout.Add(PageManager.SceneForChartingPane, PageManager.TablePane, TWM.WindowDockLocation.Bottom, 0.5f);
            componentsLayout.Hide(PageManager.SceneForChartingPane);
            componentsLayout.Add(PageManager.ChartPane, PageManager.TablePane, TWM.WindowDockLocation.Bottom, 0.4f);
            // Both customer panes are placed in the Components layout and then hidden. These are
            // the panes that RegisterCustomerView maps the two customer categories to.
            componentsLayout.Hide(PageManager.CustomerPane1);
            componentsLayout.Hide(PageManager.CustomerPane2);

            // The Schematic layout uses fewer panes: it has no customer, table, chart or scene
            // panes, and its files, outline and property panes start hidden.
            TWM.Layout schematicLayout = PageManager.CreateWindowLayout(SchematicLayout, PageManager.ToolboxPane);
            schematicLayout.Add(PageManager.ToolboxCustomizationPane, PageManager.ToolboxPane, TWM.WindowDockLocation.Right, 0.75f);
            schematicLayout.Add(PageManager.ProjectPane, PageManager.ToolboxCustomizationPane, TWM.WindowDockLocation.Right, 0.75f);
            schematicLayout.Add(PageManager.HelpPane, PageManager.ProjectPane, TWM.WindowDockLocation.Right, 0.3f);
            schematicLayout.Add(PageManager.FilesPane, PageManager.ProjectPane, TWM.WindowDockLocation.Bottom, 0.5f);
            schematicLayout.Hide(PageManager.FilesPane);
            schematicLayout.Add(PageManager.OutlinePane, PageManager.ProjectPane, TWM.WindowDockLocation.Right, 0.25f);
            schematicLayout.Add(PageManager.PropertyPane, PageManager.OutlinePane, TWM.WindowDockLocation.Bottom, 0.5f);
            schematicLayout.Add(PageManager.MessagesPane, PageManager.ProjectPane, TWM.WindowDockLocation.Bottom, 0.5f);
            schematicLayout.Add(PageManager.ProgressPane, PageManager.MessagesPane, TWM.WindowDockLocation.Bottom, 0.65f);
            schematicLayout.Add(PageManager.DeveloperPane, PageManager.MessagesPane, TWM.WindowDockLocation.Right, 0.5f);
            schematicLayout.Hide(PageManager.OutlinePane);
            schematicLayout.Hide(PageManager.PropertyPane);

            // These panes are hidden in every layout, so they appear only when shown explicitly,
            // as the status bar buttons do for messages and progress.
            _winMgr.HideInAllLayouts(PageManager.HelpPane);
            _winMgr.HideInAllLayouts(PageManager.ToolboxCustomizationPane);
            _winMgr.HideInAllLayouts(PageManager.MessagesPane);
            _winMgr.HideInAllLayouts(PageManager.ProgressPane);
            _winMgr.HideInAllLayouts(PageManager.DeveloperPane);
            _winMgr.HideInAllLayouts(PageManager.TabPane);
            // The outline selection mediator is created only after all panes exist;
            // AboutToShutDown disposes it.
            _outlineSelectionMediator = new Selection.OutlineSelectionMediator(this);
            // Only the Schematic layout is returned, and Create ignores the returned value.
            return schematicLayout;
        }

        /// <summary>
        /// Add a view to a pane and register it with the workspace.
        /// </summary>
        /// <param name="pane"></param>
        /// <param name="view"></param>
        protected internal void AddViewToPane(TWM.Pane pane, View view)
        {
            // A null pane or view is ignored without error.
            if (pane == null || view == null)
            {
                return;
            }
            pane.AddControl(view.Control, view.ChildControls, view.Name);
            pane.SetControlText(view.Control, view.ViewMenuText);
            // Focus on the pane header is routed to the view's own focus handler;
            // SaveWindowingState removes this subscription.
            pane.Header.GotFocus += new Toolkit.EventDelegate(view._control_GotFocus);
            // The view is registered in _views and _viewPaneMap before InitializeForWorkspace, so
            // it can already be found by name and pane while it initialises.
            _views.Add(view.Name, view);
            _viewPaneMap.Add(view, pane);
            view.InitializeForWorkspace();
        }

        internal void SaveWindowStateBeforeShutdown()
        {
            // Focus handling is switched off and not restored, so activating the Schematic layout
            // here does not move focus. The window state is therefore saved with Schematic as the
            // active layout.
            _enableFocusHandling = false;

            this.FrameWindow.WindowManager.ActivateLayout(SchematicLayout);

            SaveWindowingState();
        }

        /// <summary>
        /// Called before the workspace is closed.
        /// </summary>
        internal virtual void AboutToShutDown()
        {
            // Status bar items are removed first. The pane event handler is then detached, so
            // hiding panes during shutdown no longer marks the UI for refresh.
            UnhookStatusBar();
            if (_outlineSelectionMediator != null)
            {
                _outlineSelectionMediator.Dispose();
            }
            if (_winMgr != null)
            {
                _winMgr.OnPaneEvent -= new TWM.PaneEventDelegate(_winMgr_OnPaneEvent);
            }
            foreach (View view in Views)
            {
                // The menu entry added by CreateViewOperation is removed by the same hash-code id;
                // the call is made for every view, whether or not it had an entry.
                FrameWindow.Menubar.RemoveDynamicEntity(view.GetHashCode().ToString());
                view.AboutToShutDown();
            }
            // Create added toolbar entries to the View > Toolbars menu only for the ASim
            // workspace, so only that workspace removes them, again by hash-code id.
            if (this is ASimWorkspace)
            {
                foreach (GuiEntity_ToolBar item in FrameWindow.ToolbarManager.ToolBarEntities)
                {
                    if (item.ShowInToolBarsMenu)
                    {
                        FrameWindow.Menubar.RemoveDynamicEntity(item.GetHashCode().ToString());
                    }
                }
            }
            // NeedRefresh is cleared before the close event is published.
            GetUI().NeedRefresh = false;
            StandardEvent evt = new StandardEvent("WorkspaceAboutToClose", "Workspace", Name);
            evt.AddData("Workspace", this);
            UIManager.Instance.EventManager.Publish(evt);
        }

        /// <summary>
        /// Status bar toggle for the progress view. It tracks the number of root progresses and
        /// changes its back colour through AlterBackColor when that number grows or drops back.
        /// </summary>
        private class ShowProgressButton : Toolkit.StatusBarButton
        {
            private bool _isChecked = false;
            private int _rowCount = 0;
            private Workspace _workspace;
            private ProgressView _view;

            internal ShowProgressButton(Workspace workspace)
                : base(Message.Format("Show Progress"))
            {
                _workspace = workspace;
                _view = _workspace.GetView(
                    "Progress Monitors", false) as ProgressView;
                // The starting count is raised to at least 1, so a first single task after an idle
                // start does not count as growth. Example: 0 at start becomes 1, and a later count
                // of 1 changes nothing.
                _rowCount = ProgressManager.Instance.RootProgresses.Count;
                if (_rowCount < 1)
                {
                    _rowCount = 1;
                }
                Image = UIManager.Instance.ImageLibrary["progressIcon_16x16"];
                if (_rowCount > 1)
                {
                    AlterBackColor(true, true);
                }
                else
                {
                    AlterBackColor(false, false);
                }
            }

            private void SetText(bool isChecked)
            {
                _isChecked = isChecked;
                Text = _isChecked ? Message.Format("Hide Progress") : Message.Format("Show Progress");
            }

            internal void UpdateState()
            {
                if (_view != null)
                {
                    // When the progress view's visibility differs from the button's last known
                    // state, the button flips to match, so hiding the view by other means also
                    // unchecks the button.
                    if (_isChecked != _view.Visible)
                    {
                        // IsChecked is flipped first; SetText then copies it into _isChecked and
                        // sets the caption to match.
                        IsChecked = !_isChecked;
                        SetText(IsChecked);
                        if (IsChecked)
                        {
                            AlterBackColor(false, false);
                        }
                    }
                    viewUpdated();
                }
            }

            // Called when the number of the selection is changed.
            private void viewUpdated()
            {
                // A rise in the root progress count recolours the button, with a different state
                // depending on whether the button is checked; dropping to 1 or 0 resets the
                // colour. Example: 2 then 3 recolours, 3 then 1 resets, 1 then 1 does nothing.
                int oldRowCount = _rowCount;
                _rowCount = ProgressManager.Instance.RootProgresses.Count;
                if (_rowCount > oldRowCount)
                {
                    if (IsChecked)
                    {
                        AlterBackColor(false, true);
                    }
                    else
                    {
                        AlterBackColor(true, true);
                    }

                }
                else if ((_rowCount <= 1) && (_rowCount != oldRowCount))
                {
                    AlterBackColor(false, false);
                }
            }
        }

        /// <summary>
        /// Status bar toggle for the Messages view. Its caption carries the message count, and its
        /// icon, colour and automatic opening follow the message handler's counters.
        /// </summary>
        private class ShowMessagesButton : Toolkit.StatusBarButton
        {
            private bool _isChecked = false;
            private int _rowCount = 0;
            private int _msgCount = 0; //latest messages
            private int _flashMsgCount = 0; //latest flash messages
            private int _alertMsgCount = 0; //latest alert messages
            private Workspace _workspace;
            private MessageView _view;

            internal ShowMessagesButton(Workspace workspace)
                : base(Message.Format("Show {0} Messages", 0))
            {
                _workspace = workspace;
                _view = _workspace.GetView("Messages", false) as MessageView;
                // The counters are seeded only when a Messages view exists; otherwise they stay 0,
                // and UpdateState never reaches the comparison logic.
                if (_view != null)
                {
                    _msgCount = MessageHandler.Instance.MessageCount;
                    _rowCount = _msgCount;
                    _flashMsgCount = MessageHandler.Instance.FlashMessageCount;
                    _alertMsgCount = MessageHandler.Instance.AlertMessageCount;
                }
                Text = Message.Format("Show {0} Messages", _rowCount);
                Image = UIManager.Instance.ImageLibrary["message0Icon_16x16"];
            }

            internal void UpdateState()
            {
                if (_view != null)
                {
                    if (_isChecked != _view.Visible)
                    {
                        _isChecked = !_isChecked;
                        IsChecked = _isChecked;
                        Text = _isChecked ? Message.Format("Hide {0} Messages", _rowCount) : Message.Format("Show {0} Messages", _rowCount);
                        AlterBackColor(false, false);
                    }
                    messagesView_ViewUpdated();
                }
            }

            private void messagesView_ViewUpdated()
            {
                // The current counters are read once here and compared with the values stored from
                // the previous call.
                int newMsgCount = MessageHandler.Instance.MessageCount;
                int oldRowCount = _rowCount;
                int newrowCount = newMsgCount;
                int newFlashMsgCount = MessageHandler.Instance.FlashMessageCount;
                int newAlertMsgCount = MessageHandler.Instance.AlertMessageCount;

                // Caption and icon change only when the message count changes, and the icon
                // depends on whether any priority messages exist. Example: going from 0 to 3
                // messages with no priority ones shows the balloon icon.
                if (_rowCount != newrowCount)
                {
                    _rowCount = newrowCount;
                    Text = _isChecked ? Message.Format("Hide {0} Messages", _rowCount) : Message.Format("Show {0} Messages", _rowCount);
                    if (_rowCount > 0)
                    {
                        if (MessageHandler.Instance.PriorityMessageCount > 0)
                        {
                            Image = UIManager.Instance.ImageLibrary["messagesIcon_16x16"];
                        }
                        else
                        {
                            Image = UIManager.Instance.ImageLibrary["messageBalloon_16x16"];
                        }
                    }
                    else
                    {
                        Image = UIManager.Instance.ImageLibrary["message0Icon_16x16"];
                    }
                }

                if (_msgCount != newMsgCount)
                {
                    _msgCount = newMsgCount;
                    // A rise in the alert count since the last call counts as a new alert, which
                    // can bring up the Messages view further down.
                    bool isNewAlertMessage = (_alertMsgCount < newAlertMsgCount);
                    _alertMsgCount = newAlertMsgCount;
                    // New flash messages colour the button one way when it is checked or an alert
                    // arrived, and another way otherwise. A flash count of zero resets the colour.
                    if (_flashMsgCount < newFlashMsgCount)
                    {
                        if ((IsChecked) || (isNewAlertMessage))
                        {
                            AlterBackColor(false, true);
                        }
                        else
                        {
                            AlterBackColor(true, true);
                        }
                    }
                    else if (newFlashMsgCount == 0)
                    {
                        AlterBackColor(false, false);
                    }
                    _flashMsgCount = newFlashMsgCount;

                    // A new alert while the Messages view is in the current layout flashes the
                    // main window if that window is not in the foreground. If the button is
                    // unchecked, it also checks the button and shows the view through
                    // OnMessageButtonClicked.
                    if (isNewAlertMessage && _view.InCurrentLayout)
                    {
                        System.IntPtr hWnd = UIManager.Instance.MainWindow.Window.Handle;
                        if (hWnd != Toolkit.GlobalAPI.GetForegroundWindowHandle())
                        {
                            Toolkit.GlobalAPI.FlashWindow(hWnd);
                        }
                        if (!IsChecked)
                        {
                            IsChecked = true;
                            _isChecked = true;
                            Text = Message.Format("Hide {0} Messages", _rowCount);
                            // While the main window is minimized, a refresh is flagged for after
                            // it is restored.
                            if (UIManager.Instance.MainWindow.Window.WindowState == Melmedex.UI.Toolkit.WindowState.Minimized)
                            {
                                UIManager.Instance.NeedRefreshAfterMinimized = true;
                            }
                            _workspace.OnMessageButtonClicked(this, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Make sure we save our current window configuration where appropriate
        /// </summary>
        internal void SaveWindowingState()
        {
            // The frame window's state, bounds, navigator mode and navigator bounds go to the
            // registry, then the window manager writes its panes under the root key that Create
            // reads back.
            UIRegistry.SaveApplicationWindowState(FrameWindow.Window.WindowState, FrameWindow.WindowBounds, FrameWindow.Window.NavMode, FrameWindow.NavigatorBounds);
            _winMgr.SaveToRegistry(UIRegistry.RootKeyName);
            // Removes the header focus subscriptions made in AddViewToPane, so after this call a
            // header gaining focus no longer reaches its view.
            foreach (View view in Views)
            {
                if (_viewPaneMap.ContainsKey(view))
                {
                    TWM.Pane pane = _viewPaneMap[view];
                    if (pane != null && pane.Header != null)
                    {
                        pane.Header.GotFocus -= new Toolkit.EventDelegate(view._control_GotFocus);
                    }
                }
            }
        }

        /// <summary>
        /// Handles every pane event from the window manager. It is hooked only after Create has
        /// finished restoring and setting up visibility.
        /// </summary>
        private void _winMgr_OnPaneEvent(object sender, TWM.PaneEventArgs args)
        {
            // Any pane event, whatever its kind, marks the UI for refresh.
            UIManager.Instance.NeedRefresh = true;

            if (args.Pane != null && args.VisibleChanged)
            {
                List<View> views = new List<View>();
                // Several views can share one pane, so every view mapped to the changed pane is
                // collected and told its current visibility.
                foreach (View view in _viewPaneMap.Keys)
                {
                    if (_viewPaneMap[view] == args.Pane)
                    {
                        views.Add(view);
                    }
                }
                foreach (View view in views)
                {
                    view.OnVisibilityChange(view.Visible);
                }

                // When the active view's pane changed visibility, another view is chosen to take
                // focus, unless focus handling is switched off.
                if (_enableFocusHandling && views.Contains(ActiveView))
                {
                    FindViewToActivate();
                }
            }
        }

        internal void UpdateStatusBarButtonStates()
        {
            // The buttons are created together in SetupStatusBar, so a null progress button means
            // neither exists yet and nothing is updated.
            if (_statusBarProgressButton == null)
            {
                return;
            }

            _statusBarProgressButton.UpdateState();
            _statusBarMessagesButton.UpdateState();
        }

        /// <summary>
        /// Change between layouts within the workspace
        /// </summary>
        /// <param name="name">One of Workspace Layout</param>
        /// <param name="appName"></param>
        protected internal void SetLayout(string name, string appName)
        {
            SetLayout(name, appName, null, null);
        }

        /// <summary>
        /// Change between layouts within the workspace
        /// </summary>
        /// <param name="name"></param>
        /// <param name="appName"></param>
        /// <param name="optionalSource"></param>
        protected internal void SetLayout(string name, string appName, object optionalSource, object ownerKey)
        {
            // The old layout and sub layout are captured first for the about-to-change and changed
            // events.
            string old = _layoutName;
            string oldAppName = _frameWindow.WindowManager.ActiveLayout.SubLayout;

            // implement reuse as is currently done in the webUI
            TabContextView tabContextView = this.GetView("TabContext") as TabContextView;
            // With a tab context view, the request can be served by a tab instead: a matching tab
            // is activated, or a new tab is opened when the current one is locked. In both cases
            // the method returns without switching the layout here.
            if (tabContextView != null)
            {
                // Only in this branch does an empty sub layout become Default; a workspace without
                // a tab context passes the empty value on.
                if (string.IsNullOrEmpty(appName))
                {
                    appName = DefaultSubLayoutName;
                }
                // Nothing is redirected when the current tab already shows this layout, sub layout
                // and source; the switch then continues below.
                if (tabContextView.CurrentTab.AssociatedLayout != name ||
                    tabContextView.CurrentTab.AssociatedSubLayout != appName ||
                    tabContextView.CurrentTab.Source != optionalSource)
                {
                    // With tab reuse enabled in the options, a tab matching layout, sub layout,
                    // source and owner is activated instead of switching here.
                    if (OptionsHelper.ReuseTabForLayout)
                    {
                        TabContext tab = tabContextView.FindTabContextForLayout(name, appName, optionalSource, ownerKey);
                        if (tab != null)
                        {
                            tab.Source = optionalSource;
                            // important to do this before activating layout since tabs will change
                            // the intra-layout when set current
                            tabContextView.ActivateTab(tab.Name);
                            return;
                        }
                    }

                    // We create a new tab if the current tab is locked.
                    if (tabContextView.CurrentTab != null && tabContextView.CurrentTab.IsLayoutLocked)
                    {
                        // A locked current tab is left unchanged. A new tab carries the layout,
                        // sub layout, source and owner, is labelled with the source text or
                        // "Project", and is added only after those values are set.
                        TabContext tab = new TabContext(
                            tabContextView, 
                            null);
                        tab.Owner = ownerKey;
                        tab.Source = optionalSource;
                        if (optionalSource != null)
                        {
                            tab.Label = optionalSource.ToString();
                        }
                        else
                        {
                            tab.Label = Message.Format("Project");
                        }
                        tab.AssociatedLayout = name;
                        tab.AssociatedSubLayout = appName;

                        // important to add the tab only when the associated laayout info are set in the tab.
                        // Essentially this will force a refresh.
                        tabContextView.Add(tab);
                        return;
                    }
                }
            }

            // Called here because event happens outside actually activating layout
            ActiveLayoutAboutToChangeEvent aboutToChangeEvent = new ActiveLayoutAboutToChangeEvent(old, oldAppName, name, appName);
            UIManager.Instance.EventManager.Publish(aboutToChangeEvent);
            // The names of visible views are recorded before the switch, so visibility changes can
            // be found by comparing afterwards.
            List<string> oldLayoutVisibilityList = new List<string>();
            foreach (View view in Views)
            {
                if (view.Visible)
                {
                    oldLayoutVisibilityList.Add(view.Name);
                }
            }

            // _layoutName changes before the window manager switches, so code reacting to the
            // switch already sees the new name in Layout.
            _layoutName = name;
            // Any exception from activation is swallowed; the method still runs the visibility
            // steps and publishes the changed event.
            try
            {
                // Focus events fired by the window manager during the switch are ignored, and the
                // finally block turns handling back on even when activation throws.
                _enableFocusHandling = false;
                
                // For Components, a non-empty appName is written straight into
                // _componentsSubLayout, bypassing the ActiveComponentsLayout setter and its
                // events; an empty one reuses the current sub layout.
                if (name == ComponentsLayout)
                {
                    if (string.IsNullOrEmpty(appName))
                    {
                        _frameWindow.WindowManager.ActivateLayout
                            (TWM.LayoutName.BuildFullLayoutName(name, ActiveComponentsLayout, TabContextId));
                    }
                    else
                    {
                        _componentsSubLayout = appName;
                        _frameWindow.WindowManager.ActivateLayout
                            (TWM.LayoutName.BuildFullLayoutName(name, ActiveComponentsLayout, TabContextId));
                    }
                }
                else
                {
                    _frameWindow.WindowManager.ActivateLayout
                        (TWM.LayoutName.BuildFullLayoutName(name, appName, TabContextId));
                }
            }
            catch
            {
            }
            finally
            {
                _enableFocusHandling = true;
            }

            // On the first activation of a layout name in this run, tracked in a list shared by
            // all workspaces, views that became visible through the switch are hidden again unless
            // their metadata asks to restore visibility from the prior session.
            if (!_firstTimeActivatedLayouts.Contains(name))
            {
                //Hide all the views that are visible and should not be 
                foreach (View view in Views)
                {
                    if (view.Visible != oldLayoutVisibilityList.Contains(view.Name))
                    {
                        ViewMetaData md = null;
                        try
                        {
                            md = UIManager.Instance.ViewRegistry.GetView(view.Name);
                        }
                        catch
                        {
                        }
                        if (md != null && !md.RestoreVisibilityFromPriorSession && view.Visible)
                        {
                            HideView(view.Name);
                        }
                    }
                }
                _firstTimeActivatedLayouts.Add(name);
            }

            // Every view whose visibility differs from before gets OnVisibilityChange with its new
            // state. Views hidden again above match their old state and get no call. Example: a
            // view visible before and hidden after receives false.
            foreach (View view in Views)
            {
                if (view.Visible != oldLayoutVisibilityList.Contains(view.Name))
                {
                    view.OnVisibilityChange(!oldLayoutVisibilityList.Contains(view.Name));
                }
            }
            
            ActiveLayoutChangedEvent changedEvent = new ActiveLayoutChangedEvent(old, oldAppName, name, appName);
            UIManager.Instance.EventManager.Publish(changedEvent);
        }

        internal bool IsViewVisible(string viewName)
        {
            // A name not found in _views is treated as an explorer view, which counts as visible
            // only if it exists and its explorer is visible.
            if (!_views.ContainsKey(viewName))
            {
                return ((UIExplorerManager.GetView(viewName) != null) && 
                    (UIExplorerManager.GetExplorer(UIExplorerManager.GetView(viewName)).Visible));
            }
            View view = _views[viewName];
            if (view == null)
            {
                return false;
            }
            // Walks up the chain of embedded view hosts. A hidden control anywhere along the chain
            // makes the view invisible, and the walk stops at the outermost host.
            for ( ; view != null; )
            {
                if ((view.Control != null) && (!view.Control.Visible))
                {
                    return false;
                }
                if ((view is IEmbeddedView) && ((view as IEmbeddedView).Host != null))
                {
                    view = (view as IEmbeddedView).Host;
                }
                else
                {
                    break;
                }
            }
            // From here on view is the outermost host. Without a pane, only a customer view can
            // count as visible, judged by its control's own Visible flag.
            if (!_viewPaneMap.ContainsKey(view))
            {
                return (_customerViews.ContainsKey(view.Name) && (view.Control != null) && view.Control.Visible);
            }
            if (view.Control == null)
            {
                return false;
            }
            // For a pane-hosted view, the pane itself reports whether that control is visible.
            return _viewPaneMap[view].IsControlVisible(view.Control);
        }

        /// <summary>
        /// Set up initial visibility
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        protected virtual void SetupInitialVisibilities()
        {
        }

        /// <summary>
        /// Get the view by view name
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        [Melmedex.Utilities.Sdk.Published]
        public View GetView(string viewName)
        {
            return GetView(viewName, false);
        }

        /// <summary>
        /// Get the view by view name
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="currentLayoutOnly"></param>
        /// <returns></returns>
        [Melmedex.Utilities.Sdk.Published]
        public View GetView(string viewName, bool currentLayoutOnly)
        {
            // ProjectSchematic is always looked up regardless of layout, and so is TabContext in
            // the Workbench workspace, even when the caller asks for the current layout only.
            if (currentLayoutOnly && viewName == "ProjectSchematic")
            {
                currentLayoutOnly = false;
            }

            if (Name == Workspace.WorkBenchWorkspaceName &&
                currentLayoutOnly &&
                viewName == "TabContext")
            {
                currentLayoutOnly = false;
            }

            View view;
            // Only _views is searched, so explorer views returned by Views are not found here.
            if (_views.TryGetValue(viewName, out view))
            {
                if (currentLayoutOnly && !view.InCurrentLayout)
                {
                    return null;
                }
                return view;
            }
            return null;
        }

        /// <summary>
        /// Get the pane who contains the view
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public TWM.Pane GetPane(View view)
        {
            TWM.Pane pane;
            // A null view and a view without a pane both give null.
            if (view != null && _viewPaneMap.TryGetValue(view, out pane))
            {
                return pane;
            }
            return null;
        }

        /// <summary>
        /// Hide the view specified by view name in the workspace
        /// </summary>
        /// <param name="viewName"></param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public void HideView(string viewName)
        {
            // Hides the view in every layout of this workspace, not only the active one.
            Workspace.DeactivateView(this, viewName, true);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Convinence method for getting the ui manager
        /// </summary>
        /// <returns></returns>
        protected internal UIManager GetUI()
        {
            return UIManager.Instance;
        }

        /// <summary>
        /// Update the ui and status bar.
        /// </summary>
        /// <param name="refreshViews"></param>
        internal void Refresh(bool refreshViews)
        {
            // A disabled workspace skips the whole refresh, including title and icon.
            if (!_enabled)
            {
                return;
            }
            UpdateWindowTextFromProject();
            UpdateWindowIcon();

            // ActiveWorkspace points at this workspace while refreshing, so static helpers called
            // meanwhile act on it, and the previous value is put back at the end.
            Workspace origWorkspace = ActiveWorkspace;
            ActiveWorkspace = this;
            // BeginRefresh and EndRefresh bracket the view, menu, toolbar and status bar updates.
            GuiEntity.BeginRefresh();
            // update menu/toolbar state.
            if (refreshViews)
            {
                //refresh views
                RefreshViews();
            }
            using (TimerScope timer = new TimerScope("refresh menu and toolbar"))
            {
                // Errors while refreshing the frame window or the explorers are published as
                // events and do not stop the status bar update.
                try
                {
                    _frameWindow.Refresh(ActiveView);
                    UIExplorerManager.Instance.Refresh();
                }
                catch (Exception ex)
                {
                    EventManager.FrameworkInstance.PublishAndWait(
                        MessageExtractor.GetEventForException(ex, Message.Format("Unexpected error while refreshing framewindow")));
                }
            }
            using (TimerScope timer = new TimerScope("Update status bar"))
            {
                UpdateStatusBar();
                UpdateStatusBarButtonStates();
            }
            GuiEntity.EndRefresh();
            ActiveWorkspace = origWorkspace;
        }

        /// <summary>
        /// Refresh all views in the workspace
        /// </summary>
        protected virtual void RefreshViews()
        {
            // The active view is refreshed before the others. The toolbox view is skipped in both
            // of the first two passes and refreshed last.
            if ((ActiveView != null) && (ActiveView != _toolboxView))
            {
                using (TimerScope timer = new TimerScope("View " + ActiveView.Name + " Refresh"))
                {
                    ActiveView.RefreshInternal();
                }
            }

            foreach (View view in Views)
            {
                if (view != _toolboxView)
                {
                    using (TimerScope timer = new TimerScope("View " + view.Name + " Refresh"))
                    {
                        view.RefreshInternal();
                    }
                }
            }

            // The toolbox is refreshed only while visible, and its errors are published as events
            // instead of being thrown.
            if ((_toolboxView != null) && (_toolboxView.Visible))
            {
                try
                {
                    using (TimerScope timer = new TimerScope("View " + _toolboxView.Name + " Refresh"))
                    {
                        _toolboxView.RefreshInternal();
                    }
                }
                catch (Exception ex)
                {
                    EventManager.FrameworkInstance.PublishAndWait(
                        MessageExtractor.GetEventForException(ex, Message.Format("Unexpected error while refreshing toolbox")));
                }

            }
        }


        /// <summary>
        /// Get all of the visible views in the workspace
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public IEnumerable<View> GetVisibleViews()
        {
            // A deferred filter over Views on each view's Visible flag.
            foreach (View view in Views)
            {
                if (view.Visible)
                {
                    yield return view;
                }
            }
        }
        #endregion

        #region Page management functions

        /// <summary>
        /// Creates a Workpage with the requested view list. Views not currently loaded will be reported.
        /// Call into PageManager.CreatePage.
        /// </summary>
        /// <param name="name">The name for the new Workpage.</param>
        /// <param name="viewList">The workpage's corresponding list of views.</param>
        public static void CreateWorkpage(string name, List<string> viewList)
        {
            CreateWorkpage((Workspace)null, name, viewList);
        }

        /// <summary>
        /// Creates a Workpage with the requested view list. Views not currently loaded will be reported.
        /// Call into PageManager.CreatePage.
        /// </summary>
        /// <param name="workspace">The workspace to create the Workpage in.</param>
        /// <param name="name">The name for the new Workpage.</param>
        /// <param name="viewList">The workpage's corresponding list of views.</param>
        public static void CreateWorkpage(Workspace workspace, string name, List<string> viewList)
        {
            // A null workspace means the active one; with no active workspace the call does
            // nothing.
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            if (workspace == null)
            {
                return;
            }

            workspace.PageManager.CreatePage(name, viewList);
        }

        /// <summary>
        /// Check whether the given workpage exists.
        /// </summary>
        /// <param name="name">The name of the workpage in question.</param>
        /// <returns>Whether the workpage exists.</returns>
        public static bool WorkpageExists(string name)
        {
            return WorkpageExists((Workspace)null, name);
        }

        /// <summary>
        /// Check whether the given workpage exists.
        /// </summary>
        /// <param name="workspace">The workspace to create the Workpage in.</param>
        /// <param name="name">The name of the workpage in question.</param>
        /// <returns>Whether the workpage exists.</returns>
        public static bool WorkpageExists(Workspace workspace, string name)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            if (workspace == null)
            {
                // With no workspace to ask, the answer is false.
                return false;
            }
            return workspace.PageManager.PageExists(name);
        }

        /// <summary>
        /// Show the workpage in the active workspace.
        /// Call into PageManager.ActivatePage.
        /// </summary>
        /// <param name="name">The name of the workpage to activate.</param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateWorkpage(string name)
        {
            ActivateWorkpage((Workspace)null, name, null, null);
        }

        /// <summary>
        /// Show the workpage in the active workspace.
        /// Call into PageManager.ActivatePage.
        /// </summary>
        /// <param name="name">The name of the workpage to activate.</param>
        /// <param name="source">The object source of the page.</param>
        /// <param name="owner">The owner of the page.</param>
        public static void ActivateWorkpage(string name, object source, object owner)
        {
            ActivateWorkpage((Workspace)null, name, source, owner);
        }

        /// <summary>
        /// Show the workpage in a specified workspace.
        /// </summary>
        /// <param name="workspace">The workspace that contains the workpage.</param>
        /// <param name="name">The name of the workpage to activate.</param>
        /// <param name="source">The object source of the page.</param>
        /// <param name="owner">The owner of the page.</param>
        public static void ActivateWorkpage(Workspace workspace, string name, object source, object owner)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            if (workspace == null)
            {
                return;
            }
            // A workspace other than the active one has its window brought to the front before the
            // page is activated.
            if (workspace != ActiveWorkspace)
            {
                workspace.FrameWindow.Window.BringToFront();
            }
            workspace.PageManager.ActivatePage(name, source, owner);
            // After the page switch, focus moves to a suitable visible view.
            workspace.FindViewToActivate();
        }

        /// <summary>
        /// Show the workpage in a specified workspace. In the event the workpage doesn't exist, create a new workpage with the given view list.
        /// </summary>
        /// <param name="name">The name of the workpage to activate.</param>
        /// <param name="source">The object source of the page.</param>
        /// <param name="owner">The owner of the page.</param>
        /// <param name="viewList">The list of workpages to be included when creating the workpage.</param>
        public static void ActivateWorkpage(string name, object source, object owner, List<string> viewList)
        {
            ActivateWorkpage((Workspace)null, name, source, owner, viewList);
        }

        /// <summary>
        /// Show the workpage in the specified workspace. In the event the workpage doesn't 
        /// exist, create a new workpage with the given view list.
        /// </summary>
        /// <param name="workspace">The workspace that contains the workpage.</param>
        /// <param name="name">The name of the workpage to activate.</param>
        /// <param name="source">The object source of the page.</param>
        /// <param name="owner">The owner of the page.</param>
        /// <param name="viewList">The list of views to be included when creating the workpage.</param>
        internal static void ActivateWorkpage(Workspace workspace, string name, object source, object owner, List<string> viewList)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            if (workspace == null)
            {
                return;
            }
            if (workspace != ActiveWorkspace)
            {
                workspace.FrameWindow.Window.BringToFront();
            }
            // A missing page is first created from viewList, so the page exists by the time it is
            // activated.
            if (!workspace.PageManager.PageExists(name))
            {
                workspace.PageManager.CreateLayout(name, viewList);
            }
            workspace.PageManager.ActivatePage(name, source, owner);
            workspace.FindViewToActivate();
        }

        /// <summary>
        /// Activate the layout with the given name in the active workspace.
        /// </summary>
        /// <param name="name">The layout name; "Project" stands for the schematic layout.</param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateWorkspace(string name)
        {
            // "Project" is an alias for the Schematic layout; any other name passes through with
            // an empty sub layout.
            name = name == "Project" ? SchematicLayout : name;
            ActivateLayout(name, string.Empty);
        }

        [Melmedex.Utilities.Sdk.Published]
        [Obsolete("Use ActivateLayout")]
        public static void ActivateWorkspace(string layoutName, string subLayout)
        {
            ActivateLayout(layoutName, subLayout);
        }

        /// <summary>
        /// Activate a layout in the active workspace.
        /// </summary>
        /// <param name="layoutName"></param>
        /// <param name="subLayout"></param>
        [Melmedex.Utilities.Sdk.Published]
        public static void ActivateLayout(string layoutName, string subLayout)
        {
            ActivateLayout((Workspace)null, layoutName, subLayout, null, null);
        }

        /// <summary>
        /// Activate a layout in the active workspace.
        /// </summary>
        public static void ActivateLayout(string layoutName, string subLayout, object source, object owner)
        {
            ActivateLayout((Workspace)null, layoutName, subLayout, source, owner);
        }

        /// <summary>
        /// Activate a layout in the given workspace.
        /// </summary>
        public static void ActivateLayout(Workspace workspace, string layoutName, string subLayout, object source, object owner)
        {
            ActivateWorkspace(workspace, layoutName, subLayout, source, owner);
        }

        [Obsolete]
        internal static void ActivateWorkspace(Workspace workspace, string layoutName, string subLayout)
        {
            ActivateWorkspace(workspace, layoutName, subLayout, null, null);
        }

        internal static void ActivateWorkspace(Workspace workspace, string layoutName, string subLayout, object source, object owner)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            if (workspace == null)
            {
                return;
            }
            // For Components without a sub layout, the candidate stored by
            // SetActiveComponentFromProjectSchematic is used, and any remaining empty sub layout
            // becomes Default. Example: ("Components", "") with candidate "X" activates sub layout
            // "X".
            if (layoutName == ComponentsLayout && string.IsNullOrEmpty(subLayout))
            {
                subLayout = workspace._candidateSubLayout;
            }
            if (string.IsNullOrEmpty(subLayout))
            {
                subLayout = DefaultSubLayoutName;
            }
            if (workspace != ActiveWorkspace)
            {
                workspace.FrameWindow.Window.BringToFront();
            }
            // The page is activated without a sub layout. For Components the sub layout is then
            // applied through ActiveComponentsLayout, which switches the window layout and
            // publishes its own events.
            workspace._pageManager.ActivatePage(layoutName, source, owner, null);
            // The Components sub layout worked out above is applied through ActiveComponentsLayout.
            if (layoutName == ComponentsLayout)
            {
                workspace.ActiveComponentsLayout = subLayout;
            }
            workspace.FindViewToActivate();
        }

        /// <summary>
        /// Check whether the layout is shown in a tab of this workspace.
        /// </summary>
        public bool HasLiveLayout(string layoutName, string subLayout)
        {
            // With a tab context view, any tab associated with this layout and sub layout counts,
            // current or not; without one, only the window manager's active layout is compared.
            TabContextView tabContextView = GetView("TabContext", false) as TabContextView;
            if (tabContextView != null)
            {
                foreach (TabContext tab in tabContextView.Tabs)
                {
                    if (tab.AssociatedLayout == layoutName && tab.AssociatedSubLayout == subLayout)
                    {
                        return true;
                    }
                }
            }
            else if (FrameWindow.WindowManager.ActiveLayout.Name == layoutName && FrameWindow.WindowManager.ActiveLayout.SubLayout == subLayout)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the layout is shown in any workspace.
        /// </summary>
        public static bool HasLiveLayoutInAnyWindow(string layoutName, string subLayout)
        {
            // Applies the HasLiveLayout test to every workspace. The continue stops a workspace
            // that has a tab context from also being tested against its active layout.
            foreach (Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                TabContextView tabContextView = workspace.GetView("TabContext", false) as TabContextView;
                if (tabContextView != null)
                {
                    foreach (TabContext tab in tabContextView.Tabs)
                    {
                        if (tab.AssociatedLayout == layoutName && tab.AssociatedSubLayout == subLayout)
                        {
                            return true;
                        }
                    }
                    continue;
                }
                if (workspace.FrameWindow.WindowManager.ActiveLayout.Name == layoutName && workspace.FrameWindow.WindowManager.ActiveLayout.SubLayout == subLayout)
                {
                    return true;
                }
            }
            return false;
        }

        internal object ExportLayoutState()
        {
            // The returned state comes from the active layout; ImportLayoutState hands such a
            // state to the window manager under a full layout name.
            return _winMgr.ActiveLayout.GetCurrentLayoutState();
        }

        internal void ImportLayoutState(string fullLayoutName, object state)
        {
            _winMgr.ImportLayoutState(fullLayoutName, state);
        }

        internal void FindViewToActivate()
        {
            // The active view is kept if it is visible and its pane exists and accepts focus.
            // Otherwise the layout's default view is tried, and after that the first visible view
            // that has a control.
            View view = ActiveView;
            TWM.Pane pane = GetPane(view);
            if (view == null || !view.Visible || pane == null || !pane.AcceptFocus)
            {
                view = GetDefaultViewToFocus(Layout);
                if (view == null || !view.Visible)
                {
                    foreach (View visibleView in GetVisibleViews())
                    {
                        if (visibleView.Control != null)
                        {
                            view = visibleView;
                            break;
                        }
                    }
                }
            }
            if (view != null)
            {
                if (view != ActiveView)
                {
                    ActivateView(view.Name, true);
                }
                // The pane is looked up again because view may have been replaced above. Its
                // control is activated and focused if needed, and the pane header is marked
                // active.
                pane = GetPane(view);
                if (pane != null)
                {
                    pane.ActivateControl(view.Control);
                    if (view.Control != null && !view.Control.Focused)
                    {
                        view.Control.Focus();
                    }
                    if (pane.ShowHeader && !pane.Header.Active)
                    {
                        pane.Header.Active = true;
                    }
                }
            }
        }

        /// <summary>
        /// The view that gets the focus by default in the given layout.
        /// </summary>
        /// <param name="layoutName"></param>
        /// <returns></returns>
        protected virtual View GetDefaultViewToFocus(string layoutName)
        {
            View view;
            // Schematic, Startpage and WebUI each name their own view, and every other layout,
            // Components included, uses Data. GetView returns null for a missing view, which sends
            // FindViewToActivate to its fallback.
            switch (layoutName)
            {
                case SchematicLayout:
                    view = GetView("ProjectSchematic");
                    break;
                case HomeLayout:
                    view = GetView("Start");
                    break;
                case WebUILayout:
                    view = GetView("GraphScene");
                    break;
                default:
                    view = GetView("Data");
                    break;
            }
            return view;
        }

        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateView(string name)
        {
            ActivateView(name, true);
        }

        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateView(string name, bool focused)
        {
            ActivateView(name, focused, true);
        }

        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateView(string name, bool focused, bool inAllLayouts)
        {
            ActivateView(ActiveWorkspace, name, focused, inAllLayouts);
        }

        /// <summary>
        /// Show a view of the workspace and optionally give it the focus.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Unsupported)]
        public static void ActivateView(Workspace workspace, string name, bool focused, bool inAllLayouts)
        {
            // A null workspace means the active one.
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            View view = workspace.GetView(name);
            if (view == null)
            {
                return;
            }
            TWM.Pane pane;
            // Views without a pane are not shown here; they are only focused when already visible.
            if (workspace._viewPaneMap.TryGetValue(view, out pane))
            {
                bool paneVisible = workspace.FrameWindow.WindowManager.ActiveLayout.IsPaneVisible(pane);
                if (!view.Visible)
                {
                    // A dirty view is refreshed before it becomes visible.
                    if (view.Dirty)
                    {
                        view.RefreshInternal();
                    }
                    // Focus handling is off while the pane is shown, so focus events from the
                    // window manager do not reselect the active view.
                    workspace._enableFocusHandling = false;
                    // A pane already visible in the active layout only needs the view's control
                    // brought forward; otherwise the pane's controls are activated by view name
                    // before the pane is shown.
                    if (paneVisible)
                    {
                        pane.ActivateControl(view.Control);
                    }
                    else
                    {
                        pane.ActivateControls(view.Name, true, null);
                    }
                    // inAllLayouts shows the pane in every layout; otherwise it is shown only in
                    // the current one.
                    if (inAllLayouts)
                    {
                        workspace._winMgr.ShowInAllLayouts(pane);
                    }
                    else
                    {
                        workspace._winMgr.Show(pane);
                    }
                    workspace._enableFocusHandling = true;
                }
            }
            // Focus is given only when requested, and only if the view actually ended up visible.
            if (focused && view.Visible)
            {
                view.Control.Focus();
            }
        }

        public static void DeactivateView(string name)
        {
            DeactivateView(name, true);
        }

        public static void DeactivateView(string name, bool inAllLayouts)
        {
            DeactivateView(ActiveWorkspace, name, inAllLayouts);
        }

        /// <summary>
        /// Hide a view of the workspace.
        /// </summary>
        public static void DeactivateView(Workspace workspace, string name, bool inAllLayouts)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspace;
            }
            View view = workspace.GetView(name);
            if (view == null)
            {
                return;
            }
            TWM.Pane pane;
            if (workspace._viewPaneMap.TryGetValue(view, out pane))
            {
                // When the pane's active control is a tab control, only this view's control is
                // hidden and the pane stays open.
                if (view.Visible)
                {
                    if (pane.ActiveControl is Toolkit.TabControl2)
                    {
                        pane.HideControl(view.Control);
                    }
                    else if (inAllLayouts)
                    {
                        // In a pane holding several controls, the view's control is hidden first
                        // when it is the one shown, and then the pane is hidden.
                        if (pane.ControlCount > 1 && pane.ActiveControl == view.Control)
                        {
                            pane.HideControl(view.Control);
                        }
                        workspace._winMgr.HideInAllLayouts(pane);
                    }
                    else
                    {
                        if (pane.ControlCount > 1 && pane.ActiveControl == view.Control)
                        {
                            pane.HideControl(view.Control);
                        }
                        workspace._winMgr.Hide(pane);
                    }
                }
            }
            else if (view.Control != null)
            {
                // A view with no pane is hidden by making its control invisible.
                view.Control.Visible = false;
            }
            // Focus then moves elsewhere if the hidden view was the active one.
            workspace.FindViewToActivate();
        }
        #endregion

        /// <summary>
        /// Set to false to block UI updates for banner version
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // The menu bar follows the value both ways, but this setter only ever disables the
                // toolbar manager and never re-enables it.
                _frameWindow.Menubar.Enabled = value;
                if (!value)
                {
                    _frameWindow.ToolbarManager.Enabled = value;
                }
                TabContextView tabContextView = this.GetView("TabContext") as TabContextView;
                if (tabContextView != null && tabContextView.Control != null)
                {
                    tabContextView.Control.Enabled = value;

                    // In ASim mode the tab context view reapplies its default colour theme after
                    // the change.
                    if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                    {
                        tabContextView.ApplyDefaultColorTheme();
                    }
                }
                _enabled = value;
            }
        }

        /// <summary>
        /// Create a view by view meta data's item
        /// </summary>
        /// <param name="view">a view name</param>
        /// <param name="priority">View priority</param>
        /// <returns></returns>
        public View Create(string view, float priority)
        {
            // Any failure, including a name unknown to the view registry, yields null.
            try
            {
                return CreateView(UIManager.Instance.ViewRegistry.GetView(view), priority);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Create all views defined by category.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public IEnumerable<View> Create(ViewCategory category, float priority)
        {
            return Create(category, priority, new string[0]);
        }

        /// <summary>
        /// Create all views defined by category, uncreate excludes.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="priority"></param>
        /// <param name="excludes"></param>
        /// <returns></returns>
        public IEnumerable<View> Create(ViewCategory category, float priority, string[] excludes)
        {
            // Every registry entry of the given category whose name is not in excludes is created;
            // a failed creation shows up as a null entry in the returned list.
            List<View> views = new List<View>();
            //Create views by view meta data
            foreach (ViewMetaData viewData in UIManager.Instance.ViewRegistry)
            {
                if ((category == viewData.ViewCategory) && (Array.IndexOf(excludes, viewData.Name) == -1))
                {
                    views.Add(CreateView(viewData, priority));
                }
            }
            return views;
        }

        internal View CreateView(ViewMetaData viewData, float priority)
        {
            using (TimerScope timer = new TimerScope("Create View: " + viewData.Name))
            {
                try
                {
                    // The view class is registered with the factory under the view name and then
                    // instantiated by that name.
                    Factory<View>.RegisterType(viewData.ViewClass, viewData.Name);
                    View view = Factory<View>.CreateInstance(viewData.Name, viewData.Name);
                    if (view == null)
                    {
                        throw new InvalidOperationException(SystemMessage.Format("Unknown error creating pane"));
                    }
                    view.Workspace = this;
                    // Each view gets its own copy of the metadata.
                    view.MetaData = viewData.Clone();
                    view.TabTextChanged += new Toolkit.EventDelegate(view_TabTextChanged);
                    // An explicit priority wins. With PositiveInfinity the view keeps its own
                    // priority, unless that is infinite or negative, in which case its category's
                    // numeric value is used. Example: infinity passed, view priority -1, category
                    // value 5 gives 5.
                    if (priority != float.PositiveInfinity)
                    {
                        view.Priority = priority;
                    }
                    else if ((view.Priority == float.PositiveInfinity) || (view.Priority < 0.0))
                    {
                        view.Priority = (int)viewData.ViewCategory;
                    }
                    return view;
                }
                catch (Exception ex)
                {
                    // Errors are written to the console and published as events, and the caller
                    // receives null.
                    System.Console.WriteLine("Error creating pane {0}: {1}", viewData.Name, Diagnostics.FullExceptionTrace(ex));
                    EventManager.FrameworkInstance.PublishAndWait(
                        MessageExtractor.GetEventForException(ex, Message.Format("Error creating pane {0}", viewData.Name)));
                    return null;
                }
            }
        }

        private void view_TabTextChanged(object sender, Toolkit.EventArgs args)
        {
            View view = sender as View;
            if (view == null)
            {
                return;
            }

            // The pane is found from the control rather than from _viewPaneMap, so the tab text is
            // set on whichever pane currently hosts the control.
            TWM.Pane pane = TWM.Pane.GetPaneContainingControl(view.Control);
            string tabText = ModifyViewTabText(view);
            if (pane != null)
            {
                pane.SetControlText(view.Control, tabText);
            }
        }

        internal string ModifyViewTabText(View view)
        {
            string tabText = view.TabText;
            // When the tab text equals View.NoData, the menu text and ": " are put in front of it;
            // any other tab text is used unchanged.
            if (tabText == View.NoData)
            {
                tabText = view.ViewMenuText + ": " + tabText;
            }
            return tabText;
        }

        /// <summary>
        /// Create and initialize the workspace instance.
        /// </summary>
        internal virtual void Create()
        {
            // The status label, and with development options a second label for transaction and
            // layout details, are added before the first status is set.
            _statusLabel = new Toolkit.StatusBarLabel();
	        _statusLabel.Spring = true;
            _statusLabel.Width = 400;
            _frameWindow.Window.StatusBar.ShowGrip = true;
            _frameWindow.Window.StatusBar.Items.Add(_statusLabel);

            if (OptionsHelper.ShowDevelopmentOptions)
            {
                _statusLabelBgTaskInfo = new Toolkit.StatusBarLabel();
                _statusLabelBgTaskInfo.Spring = false;
                _statusLabelBgTaskInfo.Width = 400;
                _frameWindow.Window.StatusBar.Items.Add(_statusLabelBgTaskInfo);
            }

	        // "Initializing" stays in the status bar until ClearStatus at the end of Create.
	        SetStatus("Initializing", Message.Format("Initializing"), null);
            // The window manager must be assigned before GetFrameControl, whose default
            // implementation returns it.
            _winMgr = _frameWindow.WindowManager;
            Toolkit.Control frameControl = GetFrameControl();
            _frameWindow.Window.Add(frameControl);
            // The window manager stays hidden while panes and layouts are built and restored; it
            // is made visible only after the frame control.
            _winMgr.Visible = false;
            _builder = new PaneBuilder(_winMgr);
            // Order matters: panes and default layouts first, then the subclass views, then hiding
            // the controls of layouts that are not active.
            InitializeLayout();
            RegisterViewsAndContents();
            _winMgr.HideControlsFromNonActiveLayouts();

            // Only the main workspace writes the freshly built layout as default settings, and
            // only when no such key exists yet. The reset methods read that key back.
            if (IsMainWorkspace)
            {
                Melmedex.Utilities.Registry.RegistryKey key = Melmedex.Utilities.Registry.Registry.TryOpenKey(UIRegistry.DefaultSettingKeyName);
                if (key == null)
                {
                    _winMgr.SaveToRegistry(UIRegistry.DefaultSettingKeyName);
                }
                else
                {
                    key.Close();
                }
            }
            // Any error while restoring from the registry is swallowed, so the workspace still
            // opens with its built-in layouts.
            try
            {
                TWM.WindowManager.StartFloatingPaneInNormalState = OptionsHelper.StartFloatingPaneInNormalState;
                _winMgr.InitFromRegistry(UIRegistry.RootKeyName);
                // The invalid-state flag is read after each of the two restores, so a problem
                // found by either one leads to the warning.
                bool invalidWindowState = _winMgr.InvalidWindowState;

                _winMgr.InitPredefinedLayout(UIRegistry.CustomerLayoutKeyName, null);
                if (invalidWindowState || _winMgr.InvalidWindowState)
                {
                    PublishInvalidWindowStateMessageEvent();
                }
                UIRegistry.GetViewStates();
            }
            catch
            {}

            SetupStatusBar();
            SetupInitialVisibilities();
            _winMgr.OnPaneEvent += new TWM.PaneEventDelegate(_winMgr_OnPaneEvent);  //Do not add event before setup initialization otherwise things... break
            List<View> allviews = new List<View>();
            foreach (KeyValuePair<View, TWM.Pane> content in _viewPaneMap)
            {
                allviews.Add(content.Key);
            }
            // Views are sorted by ascending priority before their menu entries are created, and
            // 200 is added to each view's priority.
            allviews.Sort(
                delegate(View v1, View v2) 
                { return v1.Priority.CompareTo(v2.Priority); });
            float Priority = 200;
            foreach (View view in allviews)
            {
                CreateViewOperation(view, Priority);
            }
            //
            //Added Aim only toolbars to "Tool Bars" menu for Aim Only application.
            //
            if (this is ASimWorkspace)
            {
                // ASim toolbar entries start at 100, and each one adds 0.01 before use, so the
                // first gets 100.01 and the entries keep their enumeration order.
                Priority = 100;
                foreach (GuiEntity_ToolBar item in UIManager.Instance.ToolbarManager.ToolBarEntities)
                {
                    if (item.ShowInToolBarsMenu)
                    {
                        FrameWindow.Menubar.AddDynamicEntity(
                            MenuEntityType.MenuEntry,
                            item.GetHashCode().ToString(),
                            string.Empty,
                            null,
                            Priority += (float)0.01,
                            new List<string>(new string[] { "View", "Toolbars" }),
                            new ToolBarViewOp(item),
                            false, true, false);
                    }
                }
            }
            MakeFrameControlVisible(frameControl);
            _winMgr.Visible = true;

            // Progress events are subscribed only once the status bar buttons exist; Dispose
            // unsubscribes.
            ProgressManager.Instance.Changed += ProgressUpdated;

            ClearStatus("Initializing");

            // WorkspaceCreated is published last and carries the workspace itself as data.
            StandardEvent evt = new StandardEvent("WorkspaceCreated", "Workspace", Name);
            evt.AddData("Workspace", this);
            UIManager.Instance.EventManager.Publish(evt);
        }

        /// <summary>
        /// Empty here; Create calls it with the frame control just before the window manager is
        /// made visible, so subclasses can act on that control.
        /// </summary>
        internal virtual void MakeFrameControlVisible(Toolkit.Control frameControl)
        {
        }

        internal virtual Toolkit.Control GetFrameControl()
        {
            // By default the window manager itself is the control added to the frame window.
            return _winMgr;
        }

        /// <summary>
        /// One status stack for all workspaces, which is why UpdateStatus refreshes the status bar
        /// of every workspace after any change.
        /// </summary>
        private static StatusStack _statusRecords = null;
        
        /// <summary>
        /// The page manager for this Workspace
        /// </summary>
        internal PageManager PageManager
        {
            get { return _pageManager; }
        }

        /// <summary>
        /// The common views.
        /// </summary>
        public static List<string> CommonViews
        {
            // Returns the shared list itself, so changes made by a caller are seen by every other
            // reader.
            get { return _commonViews; }
        }

        /// <summary>
        /// The major views.
        /// </summary>
        public static List<string> MajorViews
        {
            get { return _majorViews; }
        }

        /// <summary>
        /// The basic views.
        /// </summary>
        public static List<string> BasicViews
        {
            get { return _basicViews; }
        }

        /// <summary>
        /// The toolbox view of the workspace; it can be set only once.
        /// </summary>
        internal ToolboxView ToolboxView
        {
            get { return _toolboxView; }
            set
            {
                // Setting the property while a toolbox view exists throws; InitializeLayout writes
                // the field directly instead.
                if (_toolboxView != null)
                {
                    throw new System.InvalidOperationException("Dupliacte caretion of ToolboxView");
                }
                _toolboxView = value;
            }
        }

        /// <summary>
        /// The pane builder of the workspace.
        /// </summary>
        public PaneBuilder PanesBuilder
        {
            get { return _builder; }
        }

        /// <summary>
        /// Static lists of view names. The common, major and basic lists each take a subset of the
        /// one before: seven, five and three names.
        /// </summary>
        internal static List<string> _allAvailableViews = new List<string>(new string[]
        { 
            "SidebarHelp",
            "Toolbox",
            "AllToolboxFunctionality",
            "Data",
            "Property",
            "TabularDataView",
            "Charts",
            "GraphScene",
            "Preview", 
            "Solution Information", 
            "Solution Information1", 
            "Solution Results",
            "Resource Filter"
        });
        internal static List<string> _commonViews = new List<string>(new string[]
            { 
            "SidebarHelp", 
            "Data", 
            "Property", 
            "TabularDataView",
            "Charts",
            "AllToolboxFunctionality",
            "Toolbox"
            });

         internal static List<string> _majorViews = new List<string>(new string[]
         {
             "SidebarHelp",
             "Data",
             "Property",
             "TabularDataView",
             "Charts",
             });

         internal static List<string> _basicViews = new List<string>(new string[]
         { 
             "SidebarHelp",
             "Data",
             "Property",
         });

        /// <summary>
        /// The workspace that the static helpers use when given none; Refresh points it at the
        /// refreshing workspace for the duration of the refresh.
        /// </summary>
        internal static Workspace ActiveWorkspace = null;
        internal static Workspace MainWorkspace = null;
        /// <summary>
        /// Custom data buckets keyed by workspace name plus window appendix, shared by all
        /// workspaces; Dispose removes only the bucket of the workspace being disposed.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> _data = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Layout names activated at least once in this run. SetLayout runs its first-activation
        /// visibility step only once per name, across all workspaces.
        /// </summary>
        private static List<string> _firstTimeActivatedLayouts = new List<string>();

        #region Workspace internal
        /// <summary>
        /// The feature state is looked up on first use and then cached for the lifetime of the
        /// process.
        /// </summary>
        private static readonly Lazy<FeatureState> _debugLogFeatureState = new Lazy<FeatureState>(() => Features.Current.GetFeatureState("Framework.DebugLog"));
        internal void SetActiveView(View newView)
        {
            // Setting the same view again does nothing, so the event is published only on a real
            // change.
            if (newView == _activeView)
            {
                return;
            }
            View oldView = _activeView;
            _activeView = newView;
            if (_debugLogFeatureState.Value.IsEnabled)
            {
                LogService.Log(Melmedex.Utilities.LogLevel.DEBUG_LEVEL_3, "Publishing ActiveViewChange: from {0} to {1}",
                    oldView == null ? "NULL" : oldView.Name,
                    newView == null ? "NULL" : newView.Name);
                LogService.Log(Melmedex.Utilities.LogLevel.DEBUG_LEVEL_3, "At {0}", Environment.StackTrace);
            }
            // The change event carries both the old and the new view, and a UI refresh is
            // requested after it.
            UIManager.Instance.EventManager.PublishAndWait(new ActiveViewChangedEvent(oldView, newView));
            UIManager.Instance.NeedRefresh = true;
        }
        #endregion

        #region status
        /// <summary>
        /// Sets that a specific layer of the application is working
        /// </summary>
        /// <param name="source">A unique key in the status bar</param>
        /// <param name="message">Message to display in the statusBar</param>
        /// <param name="image">Image to display in the statusBar</param>
        [Melmedex.Utilities.Sdk.Published]
        public void SetStatus(string source, string message, Toolkit.Image image)
        {
            // The message is recorded under its source key in the shared stack, and then every
            // workspace's status bar is refreshed.
            _statusRecords.SetStatusRecord(source, message, image, true);
            UpdateStatus();
        }

        /// <summary>
        /// Sets that a specific layer of the application is working with image name "busy"
        /// </summary>
        /// <param name="source">A unique key in the status bar</param>
        /// <param name="message">Message to display in the statusBar</param>
        public void SetBusyStatus(string source, string message)
        {
            this.SetStatus(source, message, UIManager.Instance.ImageLibrary["busy"]);
        }

        internal void SetStatus(StatusRecord status)
        {
            _statusRecords.SetStatusRecord(status);
            UpdateStatus();
        }
        #region Cursor Management API
        /// <summary>
        /// Sets the specified view's cursor when the status bar is updated for the current statusbar message/
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="cursor"></param>
        public void SetViewCursor(string viewName, Toolkit.Cursor cursor)
        {
            // The cursor is stored on the default status record; UpdateStatusBar applies the
            // cursors of the current status record to views by name.
            _statusRecords.DefaultStatus.SetCursor(viewName, cursor);
            UpdateStatus();
        }
        #endregion

        /// <summary>
        /// Indicates a layer of the application that is no longer working.
        /// </summary>
        /// <param name="source">A unique key in the status bar</param>
        [Melmedex.Utilities.Sdk.Published]
        public void ClearStatus(string source)
        {
            // The source's record is removed, and the displayed status then comes from whichever
            // record the stack reports as current.
            _statusRecords.ClearStatus(source);
            UpdateStatus();
        }

        internal static void UpdateStatus()
        {
            // Walks every workspace, timing each status bar update separately.
            foreach (Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                using (TimerScope timer = new TimerScope("Workspace " + workspace.Name + " UpdateStatusBar"))
                {
                    workspace.UpdateStatusBar();
                }
            }
        }

        /// <summary>
        /// Updates the cursurs for the children
        /// </summary>
        protected void UpdateStatusBar()
        {
            // Text and image come from the current record of the shared stack.
            _statusLabel.Text = _statusRecords.CurrentStatus.StatusText;
            _statusLabel.Image = _statusRecords.CurrentStatus.StatusImage;
            UpdateGlobalCursor();

            // Unless the web UI is loaded, every view cursor is reset first, so only the cursors
            // named in the current status stay set; HTML viewers and disposed controls are
            // skipped.
            if (!OptionsHelper.IsWebUILoaded)
            {
                foreach (View view in Views)
                {
                    if ((view != null) && (view.Control != null) && !(view.Control is Toolkit.HtmlViewer) && (!view.Control.IsDisposed))
                    {
                        view.Control.Cursor = null;
                    }
                }
            }

            foreach (System.Collections.Generic.KeyValuePair<string, Toolkit.Cursor> entry in _statusRecords.CurrentStatus.Cursors)
            {
                View view = GetView(entry.Key);
                if (view != null && view.Control != null && !(view.Control is Toolkit.HtmlViewer) && (!view.Control.IsDisposed))
                {
                    view.Control.Cursor = entry.Value;
                }
            }
            // add application specific info
            if (_statusLabelBgTaskInfo != null)
            {
                // The development label shows the total and background transaction levels, then
                // the layout with its sub layout.
                _statusLabelBgTaskInfo.Text = "Transactions:" +
                    GetUI().Transaction.TotalLevel + "/" +
                    GetUI().Transaction.BackgroundLevels + ". " + "Layout:" +
                    Layout + "." + FrameWindow.WindowManager.ActiveLayout.SubLayout;
            }
            if (FrameWindow.Window != null)
            {
                // The UI manager can adjust the status bar before it is redrawn.
                UIManager.Instance.OnUpdateStatusBar(FrameWindow.Window.StatusBar);
                FrameWindow.Window.StatusBar.Refresh();
            }
        }

        internal void UpdateGlobalCursor()
        {
            // Three states are told apart: no transaction level, some level with foreground
            // levels, and only background levels.
            bool noLevel = GetUI().Transaction.TotalLevel == 0;
            bool hasForegroundLevel = !noLevel && GetUI().Transaction.ForegroundLevels > 0;
            // Under Waiter.CurrentPolicy, only background-only work shows Busy and every other
            // state uses the status cursor. Without the policy, foreground work shows Wait and
            // everything else uses the status cursor. Example: TotalLevel 2 with ForegroundLevels
            // 0 under the policy gives Busy.
            if (Waiter.CurrentPolicy)
            {
                if (hasForegroundLevel)
                {
                    _frameWindow.Window.Cursor = _statusRecords.CurrentStatus.GlobalCursor;
                    return;
                }
                if (noLevel)
                {
                    _frameWindow.Window.Cursor = _statusRecords.CurrentStatus.GlobalCursor;
                    return;
                }
                _frameWindow.Window.Cursor = Toolkit.Cursors.Busy;
            }
            else
            {
                if (hasForegroundLevel)
                {
                    _frameWindow.Window.Cursor = Toolkit.Cursors.Wait;
                    return;
                }
                _frameWindow.Window.Cursor = _statusRecords.CurrentStatus.GlobalCursor;
            }
        }
        #endregion

        internal void UpdateWindowTextFromProject()
        {
            if (!_enabled)
            {
                return;
            }

            // A project in a temporary location is shown as an unsaved project; otherwise the file
            // name without its extension is used.
            string fname = Message.Format("Unsaved Project");
            if (!(UIManager.Instance.Kernel.Project.FileManager.IsProjectLocationTemporary))
            {
                fname = Path.GetFileNameWithoutExtension(UIManager.Instance.Kernel.Project.FileManager.GetProjectFilePath());
            }

            // The title is the file name, a dash, the workspace name for the current mode, and for
            // an appendix above 1 a window number. Example: project file a.x in the second window
            // outside ASim mode gives "a - Workbench [Window 2]".
            StringBuilder title = new StringBuilder();
            
            title.Append(fname);
            title.Append(" - ");
            //
            // Updates workbench title by aim workspace.
            //
            title.Append(ApplicationConfiguration.DefaultConfiguration.IsASimMode ? AimWorkspaceName : WorkBenchWorkspaceName);

            //
            // Appends " [Window n]" for unique workspace title except main workspace.
            //
            if (WindowTitleAppendix > 1)
            {
                title.Append(Message.Format(" [Window {0}]", WindowTitleAppendix));
            }
            _frameWindow.Window.Text = title.ToString();

            // In navigator mode, the header of the ProjectSchematic pane mirrors the window title.
            if (_frameWindow.Window.NavMode)
            {
                TWM.Pane.GetPaneContainingControl(GetView("ProjectSchematic").Control).Header.ProxyText = _frameWindow.Window.Text;
            }
        }

        private void UpdateWindowIcon()
        {
            // The icon key is "AIM" in ASim mode, and the workbench workspace name otherwise.
            _frameWindow.Window.Icon = (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                ? UIManager.Instance.IconLibrary["AIM"]
                : UIManager.Instance.IconLibrary[WorkBenchWorkspaceName];
        }

        #region status bar
        private void SetupStatusBar()
        {
            // The UI manager adds its own items before the progress and messages buttons.
            UIManager.Instance.OnSetupStatusBar(_frameWindow.Window.StatusBar);



            _statusBarProgressButton = new ShowProgressButton(this);
            _statusBarProgressButton.Click += OnProgressButtonClicked;
            _statusBarProgressButton.Width = 128;
            _frameWindow.Window.StatusBar.Items.Add(_statusBarProgressButton);
            // A button that is already checked when created shows its pane at once.
            if (_statusBarProgressButton.IsChecked)
            {
                _winMgr.Show(PanesBuilder.Panes.Progress);
            }

            _statusBarMessagesButton = new ShowMessagesButton(this);
            _statusBarMessagesButton.Click += OnMessageButtonClicked;
            _statusBarMessagesButton.Width = 128;
            _frameWindow.Window.StatusBar.Items.Add(_statusBarMessagesButton);
            if (_statusBarMessagesButton.IsChecked)
            {
                _winMgr.Show(PanesBuilder.Panes.Messages);
            }
        }

        private void UnhookStatusBar()
        {
            // Reverses SetupStatusBar and the label setup in Create: click handlers are detached
            // and the buttons and labels are taken off the status bar, with the UI manager
            // notified in between.
            if (_statusBarMessagesButton != null)
            {
                _statusBarMessagesButton.Click -= OnMessageButtonClicked;
                _frameWindow.Window.StatusBar.Items.Remove(_statusBarMessagesButton);
            }
            if (_statusBarProgressButton != null)
            {
                _statusBarProgressButton.Click -= OnProgressButtonClicked;
                _frameWindow.Window.StatusBar.Items.Remove(_statusBarProgressButton);
            }
            UIManager.Instance.OnUnhookStatusBar(_frameWindow.Window.StatusBar);
            if (_statusLabelBgTaskInfo != null)
            {
                _frameWindow.Window.StatusBar.Items.Remove(_statusLabelBgTaskInfo);
            }
            if (_statusLabel != null)
            {
                _frameWindow.Window.StatusBar.Items.Remove(_statusLabel);
            }
        }
        #endregion

        #region views priority
        public void OnMessageButtonClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            // The button's IsChecked decides whether Messages is shown or hidden through the
            // static view calls, which act on ActiveWorkspace; afterwards every workspace resyncs
            // its buttons with its own views.
            if (_statusBarMessagesButton.IsChecked)
            {
                ActivateView("Messages");
            }
            else
            {
                DeactivateView("Messages");
            }
            foreach (Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                workspace.UpdateStatusBarButtonStates();
            }
        }

        public void OnProgressButtonClicked(object sender, Toolkit.EventArgs args)
        {
            // Showing the progress view also refreshes it when it is dirty; hiding just
            // deactivates it. Every workspace then resyncs its buttons.
            if (_statusBarProgressButton.IsChecked)
            {
                ActivateView("Progress Monitors");

                ProgressView view = GetView("Progress Monitors") as ProgressView;

                if (view.Dirty)
                {
                    view.Refresh();
                }
            }
            else
            {
                DeactivateView("Progress Monitors");
            }

            foreach (Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                workspace.UpdateStatusBarButtonStates();
            }
        }

        protected void ProgressUpdated(ProgressStateObserver observer, ProgressEventType eventType)
        {
            //If event occurs before re-render there can be no information to present.
            switch (eventType)
            {
                // Every subscribed workspace sets the task in the shared status, keyed by monitor
                // id. Only the main workspace pushes updates to the progress views, and on start
                // and status change only when the observer can update.
                case ProgressEventType.ActionTaskStarted:
                    {
                        if (IsMainWorkspace)
                        {
                            if (observer.CanUpdate)
                            {
                                ProgressView.UpdateProgressViews(observer);
                            }
                        }
                        SetStatus(observer.MonitorId, observer.TaskName, UIManager.Instance.ImageLibrary["busy"]);
                        break;
                    }
                // Completion clears the status first; the main workspace then updates the progress
                // views without checking CanUpdate.
                case ProgressEventType.ActionTaskCompleted:
                    {
                        ClearStatus(observer.MonitorId);
                        if (IsMainWorkspace)
                        {
                            ProgressView.UpdateProgressViews(observer);
                        }
                        break;
                    }
                case ProgressEventType.TaskStatusChanged:
                    {
                        SetStatus(observer.MonitorId, observer.TaskStatus, UIManager.Instance.ImageLibrary["busy"]);
                        if (IsMainWorkspace)
                        {
                            if (observer.CanUpdate)
                            {
                                ProgressView.UpdateProgressViews(observer);
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Menu operation that toggles one view: invoking it hides a visible view or shows a hidden
        /// one, in the current layout only and without giving focus.
        /// </summary>
        internal class ViewOp : IGuiOperation, IGuiOperationContainer
        {
            private View _view;
            private bool _isBeta;

            internal ViewOp(View view, TWM.Pane pane, bool isBeta)
            {
                _view = view;
                _isBeta = isBeta;
            }

            public void Invoke(GuiOperationContext context)
            {
                if (_view.Visible)
                {
                    Workspace.DeactivateView(_view.Name, false);
                }
                else
                {
                    Workspace.ActivateView(_view.Name, false, false );
                }
            }

            public void GuiItemCallBack(GuiInformationContext context)
            {
                // Beta entries are hidden unless beta options are shown.
                if (_isBeta)
                {
                    context.Visible = OptionsHelper.ShowBetaOptions;
                    if (context.Visible == false)
                    {
                        return;
                    }
                }

                // The entry is visible and enabled only when the view has a pane and the active
                // layout of the context's workspace contains that pane.
                if (context.Workspace._viewPaneMap.ContainsKey(_view))
                {
                    TWM.Pane pane = _view.Workspace._viewPaneMap[_view];
                    context.Visible = context.Enabled = context.Workspace.FrameWindow.WindowManager.ActiveLayout.HasPane(pane);
                }
                else
                {
                    context.Visible = context.Enabled = false;
                    return;
                }
                if (context.Visible == false)
                {
                    return;
                }
                // Checked reflects current visibility, and the text is the view's menu text.
                context.Checked = _view.Visible;
                context.Text = _view.ViewMenuText;
            }
        }

        internal class ToolBarViewOp : IGuiOperation, IGuiOperationContainer
        {
            private GuiEntity_ToolBar _toolBar;

            internal ToolBarViewOp(GuiEntity_ToolBar toolBar)
            {
                _toolBar = toolBar;
            }

            /// <summary>
            /// Toggles the toolbar and enables it only while visible. UserOverriden records whether
            /// the new visibility differs from what the toolbar would show by itself in the current
            /// context.
            /// </summary>
            public void Invoke(GuiOperationContext context)
            {
                _toolBar.Visible = !_toolBar.Visible;
                _toolBar.Enabled = _toolBar.Visible;
                _toolBar.UserOverriden = !(_toolBar.Visible == _toolBar.NaturalVisibility(
                    context.Source, null, context.View, SelectionMetaData.BuildSelectionMetaDataFromType(this.GetType())));
            }

            public void GuiItemCallBack(GuiInformationContext context)
            {
                // In navigator mode of the active workspace the entry is hidden and disabled;
                // otherwise it shows the toolbar's visibility and name.
                if (ActiveWorkspace.FrameWindow.Window.NavMode)
                {
                    context.Visible = context.Enabled = false;
                }
                else
                {
                    context.Visible = true;
                    context.Checked = _toolBar.Visible;
                    context.Text = _toolBar.EntityName;
                }
            }
        }
    }
}
