#pragma warning disable 1591

namespace Melmedex.UI.Views
{
    using System;
    using System.Collections.Generic;
    using Melmedex.UI.Toolkit.WindowManager;
    using Melmedex.Utilities;

    /// <summary>
    /// This class is to manage Page (Layout in WindowManager) in the workspace
    /// </summary>
    public class PageManager
    {
        #region Private Fields

        /// <summary>
        /// Associated workspace
        /// </summary>
        private Workspaces.Workspace _workspace;

        /// <summary>
        /// Tab view
        /// </summary>
        private TabContextView _tabView;

        /// <summary>
        /// layoutManager
        /// </summary>
        private WindowManager _layoutManager;

        /// <summary>
        /// Top pane
        /// </summary>
        private Pane _topPane;

        /// <summary>
        /// Bottom pane
        /// </summary>
        private Pane _BottomPane;

        /// <summary>
        /// Left pane
        /// </summary>
        private Pane _leftPane;

        /// <summary>
        /// Right pane
        /// </summary>
        private Pane _rightPane;

        /// <summary>
        /// Start pane
        /// </summary>
        private Pane _startPane;

        /// <summary>
        /// Project pane
        /// </summary>
        private Pane _projectPane;

        /// <summary>
        /// Outline pane
        /// </summary>
        private Pane _outlinePane;

        /// <summary>
        /// Property pane
        /// </summary>
        private Pane _propertyPane;

        /// <summary>
        /// Toolbox pane
        /// </summary>
        private Pane _toolboxPane;

        /// <summary>
        /// Toolbox customization pane
        /// </summary>
        private Pane _toolboxCustomizationPane;

        /// <summary>
        /// Help pane
        /// </summary>
        private Pane _helpPane;

        /// <summary>
        /// Files pane
        /// </summary>
        private Pane _filesPane;

        /// <summary>
        /// Table pane
        /// </summary>
        private Pane _tablePane;

        /// <summary>
        /// Chart pane
        /// </summary>
        private Pane _chartPane;

        /// <summary>
        /// Scene graph pane for charting
        /// </summary>
        private Pane _sceneForChartingPane;

        /// <summary>
        /// Scene graph pane for WebUI
        /// </summary>
        private Pane _sceneForGeometryPane;

        /// <summary>
        /// Messages pane
        /// </summary>
        private Pane _messagesPane;

        /// <summary>
        /// Progress pane
        /// </summary>
        private Pane _progressPane;

        /// <summary>
        /// Development pane
        /// </summary>
        private Pane _developerPane;

        /// <summary>
        /// Tab window
        /// </summary>
        private Pane _tabPane;

        /// <summary>
        /// Customer pane 1
        /// </summary>
        private Pane _customerPane1;

        /// <summary>
        /// Customer pane 2
        /// </summary>
        private Pane _customerPane2;

        /// <summary>
        /// Predefined panes
        /// </summary>
        private Dictionary<string, Pane> _predefinedPanes;

        /// <summary>
        /// Customer panes
        /// </summary>
        private Dictionary<string, Pane> _customerPanes;

        /// <summary>
        /// TabPaneSplitter
        /// </summary>
        public const float TabPaneSplitterFactor = 0.945f;


        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wkspace">Super class</param>
        public PageManager(Melmedex.UI.Workspaces.Workspace wkspace)
        {
            _workspace = wkspace;
            // The cast gives null if the frame control is not a WindowManager. Every member that
            // uses LayoutManager would then fail with a NullReferenceException.
            _layoutManager = _workspace.GetFrameControl() as WindowManager;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get the layout manager.
        /// </summary>
        internal WindowManager LayoutManager
        {
            get
            {
                return _layoutManager;
            }
        }

        /// <summary>
        /// Get the tab view control.
        /// </summary>
        internal TabContextView TabView
        {
            get
            {
                // This is resolved lazily on first use, because the TabContext view exists only
                // after CreateTabPane has run. A null result is not cached, so the lookup is tried
                // again on the next access.
                if (_tabView == null)
                {
                    _tabView = _workspace.GetView("TabContext") as TabContextView;
                }

                return _tabView;
            }
        }

        #region Page
        /// <summary>
        /// To check if certain page exist
        /// </summary>
        /// <param name="name">name of the given page</param>
        /// <returns></returns>
        internal bool PageExists(string name)
        {
            return LayoutManager.FindLayout(name) != null;
        }

        /// <summary>
        /// To create a certain page
        /// </summary>
        /// <param name="name">name of the given page</param>
        /// <param name="viewList">view list user defined</param>
        internal void CreatePage(string name, List<string> viewList)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Duplicate names are rejected here. CreateLayout itself does not check for them.
            if (PageExists(name))
            {
                throw new InvalidOperationException(Core.Locale.SystemMessage.Format("The named workpage {0} already exists in the workspace.", name));
            }

            CreateLayout(name, viewList);
        }

        /// <summary>
        /// Activate page.
        /// </summary>
        /// <param name="name">Page name that you want to activate</param>
        /// <param name="source">object that that you want to activate</param>
        /// <param name="owner">owner that you want to activate</param>
        internal void ActivatePage(string name, object source, object owner)
        {
            // A tab is found or created for the exact (name, source, owner) triple, so the same
            // page name can have several tabs, one for each source and owner.
            TabContext tabAgent = TabView.FindTabAgent(name, source, owner);
            if (tabAgent == null)
            {
                tabAgent = TabView.CreateTabAgent(name, source, owner);
            }

            // This does not check for a null tab, unlike the four-argument overload.
            TabView.SelectTabAgent(tabAgent, false);
        }

        /// <summary>
        ///  Activate page
        /// </summary>
        /// <param name="name">Page name that you want to activate</param>
        /// <param name="source">object that that you want to activate</param>
        /// <param name="owner">owner that you want to activate</param>
        /// <param name="viewList">view list user defined</param>
        internal void ActivatePage(string name, object source, object owner, List<string> viewList)
        {
            // The layout is created only when it is missing, and a new view list is ignored for a
            // page that already exists. viewList must have at least one entry when the page is
            // new, or CreateLayout throws.
            if (LayoutManager.FindLayout(name) == null)
            {
                CreateLayout(name, viewList);
            }

            TabContext tabAgent = TabView.FindTabAgent(name, source, owner);
            if (tabAgent == null)
            {
                tabAgent = TabView.CreateTabAgent(name, source, owner);
            }

            if (tabAgent != null)
            {
                TabView.SelectTabAgent(tabAgent, false);
            }
        }

        #endregion

        #region Pane

        /// <summary>
        /// Gets a pane for Top,Bottom.
        /// </summary>
        internal Pane TopPane
        {
            get { return _topPane; }
        }

        /// <summary>
        /// Gets a pane for Top,Bottom.
        /// </summary>
        internal Pane BottomPane
        {
            get { return _BottomPane; }
        }

        /// <summary>
        /// Gets a pane for left part.
        /// </summary>
        internal Pane LeftPane
        {
            get { return _leftPane; }
        }

        /// <summary>
        /// Gets a pane for right part.
        /// </summary>
        internal Pane RightPane
        {
            get { return _rightPane; }
        }

        /// <summary>
        /// Gets a pane for Start page.
        /// </summary>
        internal Pane StartPane
        {
            get { return _startPane; }
        }

        /// <summary>
        /// Gets a pane for project schematic.
        /// </summary>
        internal Pane ProjectPane
        {
            get { return _projectPane; }
        }

        /// <summary>
        /// Gets a pane for outline.
        /// </summary>
        internal Pane OutlinePane
        {
            get { return _outlinePane; }
        }

        /// <summary>
        /// Gets a pane for property.
        /// </summary>
        internal Pane PropertyPane
        {
            get { return _propertyPane; }
        }

        /// <summary>
        /// Gets a pane for toolbox.
        /// </summary>
        internal Pane ToolboxPane
        {
            get { return _toolboxPane; }
        }

        /// <summary>
        /// Gets a pane for toolbox customization.
        /// </summary>
        internal Pane ToolboxCustomizationPane
        {
            get { return _toolboxCustomizationPane; }
        }

        /// <summary>
        /// Gets a pane for help.
        /// </summary>
        internal Pane HelpPane
        {
            get { return _helpPane; }
        }

        /// <summary>
        /// Gets a pane for files.
        /// </summary>
        internal Pane FilesPane
        {
            get { return _filesPane; }
        }

        /// <summary>
        /// Gets a pane for tabular data.
        /// </summary>
        internal Pane TablePane
        {
            get { return _tablePane; }
        }

        /// <summary>
        /// Gets a pane for chart.
        /// </summary>
        internal Pane ChartPane
        {
            get { return _chartPane; }
        }

        /// <summary>
        /// Gets a pane for scene graph view for charting.
        /// </summary>
        internal Pane SceneForChartingPane
        {
            get { return _sceneForChartingPane; }
        }

        /// <summary>
        /// Gets a pane for scene graph view for geometry.
        /// </summary>
        internal Pane SceneForGeometryPane
        {
            get { return _sceneForGeometryPane; }
        }

        /// <summary>
        /// Gets a pane for messages
        /// </summary>
        internal Pane MessagesPane
        {
            get { return _messagesPane; }
        }

        /// <summary>
        /// Gets a pane for progress monitors.
        /// </summary>
        internal Pane ProgressPane
        {
            get { return _progressPane; }
        }

        /// <summary>
        /// Gets a pane for developers.
        /// </summary>
        internal Pane DeveloperPane
        {
            get { return _developerPane; }
        }

        /// <summary>
        /// Gets a pane for tab window.
        /// </summary>
        internal Pane TabPane
        {
            get { return _tabPane; }
        }

        /// <summary>
        /// Gets a pane for customer before data.
        /// </summary>
        internal Pane CustomerPane1
        {
            get { return _customerPane1; }
        }

        /// <summary>
        /// Gets a pane for customer after chart.
        /// </summary>
        internal Pane CustomerPane2
        {
            get { return _customerPane2; }
        }

        /// <summary>
        /// Create a new predefined pane.
        /// </summary>
        /// <param name="paneName">The name of the new pane.</param>
        /// <param name="viewName">The name of the view to be hosted by the pane.</param>
        /// <returns>The newly created predefined pane</returns>
        internal Pane CreatePredefinedPane(string paneName, string viewName)
        {
            if (string.IsNullOrEmpty(paneName))
            {
                throw new ArgumentNullException("paneName");
            }

            if (string.IsNullOrEmpty(viewName))
            {
                throw new ArgumentNullException("viewName");
            }

            // A pane that already has this name is reused, so several views can share one
            // predefined pane. AddPredefinedPane uses Dictionary.Add, which would throw if the
            // same name were added twice, and this lookup keeps that from happening.
            Pane newPane = GetPredefinedPane(paneName);
            if (newPane == null)
            {
                newPane = new Pane(paneName, LayoutManager);
                newPane.MaintainSizePerSubLayout = true;

                AddPredefinedPane(paneName, newPane);
            }

            // The view is created and added to the pane only when it does not exist yet. A view
            // that already exists is left in whatever pane it is in now, and the returned pane
            // does not host it.
            View view = _workspace.GetView(viewName);
            if (view == null)
            {
                view = _workspace.Create(viewName, -100f);
                if (view != null)
                {
                    _workspace.AddViewToPane(newPane, view);
                    _workspace.CreateViewOperation(view, 200f);
                }
            }

            return newPane;
        }

        /// <summary>
        /// Returns the predefined pane with the specified name.
        /// </summary>
        /// <param name="name">The name of the panels</param>
        /// <returns>The predefined pane with the specified name.</returns>
        internal Pane GetPredefinedPane(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            Pane pane;

            // The dictionary is created lazily, so a null dictionary means that no predefined pane
            // has been added yet.
            if (_predefinedPanes != null && _predefinedPanes.TryGetValue(name, out pane))
            {
                return pane;
            }

            return null;
        }

        /// <summary>
        /// Add a predefined pane.
        /// </summary>
        /// <param name="name">Name of the pane to be added.</param>
        /// <param name="pane">The pane to be added.</param>
        internal void AddPredefinedPane(string name, Pane pane)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (pane == null)
            {
                throw new ArgumentNullException("pane");
            }

            if (_predefinedPanes == null)
            {
                _predefinedPanes = new Dictionary<string, Pane>();
            }

            _predefinedPanes.Add(name, pane);
        }

        /// <summary>
        /// Create a new customer pane
        /// </summary>
        /// <param name="name">The name of the new pane</param>
        /// <returns>The newly created pane</returns>
        public Pane CreateCustomerPane(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (_customerPanes == null)
            {
                _customerPanes = new Dictionary<string, Pane>();
            }

            // Names are unique only among customer panes. Predefined panes and the fixed panes are
            // not checked.
            if (_customerPanes.ContainsKey(name))
            {
                throw new InvalidOperationException(string.Format("The named pane {0} already exists.", name));
            }

            Pane pane = new Pane(name, LayoutManager);
            _customerPanes.Add(name, pane);

            return pane;
        }

        /// <summary>
        /// Returns the pane with the specified name.
        /// </summary>
        /// <param name="name">The name of the panel</param>
        /// <returns>The customer pane with the specified name.</returns>
        public Pane GetCustomerPane(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            Pane pane;

            if (_customerPanes != null && _customerPanes.TryGetValue(name, out pane))
            {
                return pane;
            }

            return null;
        }

        #region Pane Create Operation

        /// <summary>
        /// Create all panes
        /// </summary>
        internal void CreateAllPanes()
        {
            // The tab pane must be created first, because CreateWindowLayout docks every other
            // pane against TabPane in the ASim and test manager workspaces.
            CreateTabPane();

            _workspace.ToolboxView = CreateToolboxPane();
            CreateToolboxCustomizationPane();
            CreateProjectPane();
            CreateHelpPane();
            CreateFilesPane();
            CreateMessagesPane();
            CreateProgressPane();
            CreateCustomerPanes();
            CreateOutlinePane();
            CreatePropertyPane();
            CreateTabularPane();
            CreateChartPane();
            CreateSceneGraphForChartingPane();
            CreateDeveloperPane();

            // The Start and Geometry panes exist only under these options. Building the Startpage
            // or WebUI layout without them passes a null first pane to CreateWindowLayout, which
            // throws.
            if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
            {
                CreateStartPane();
            }

            if (OptionsHelper.IsWebUILoaded)
            {
                CreateSceneGraphForGeometryPane();
            }
        }

        /// <summary>
        /// Create Start pane
        /// </summary>
        /// <returns>Start view</returns>
        internal View CreateStartPane()
        {
            _startPane = new Pane("StartPage", LayoutManager);

            _startPane.ShowHeader = false;

            _startPane.HorizontalScaleOnResize = true;
            _startPane.VerticalScaleOnResize = true;

            // The second argument to Create is kept as given. Each pane's view gets a distinct
            // value near -100 or -90.
            View view = _workspace.Create("Start", -100.97f);
            if (view != null)
            {
                view.MetaData.MenuLocation = null;
                _workspace.AddViewToPane(_startPane, view);
            }

            return view;
        }

        /// <summary>
        /// Create toolbox pane
        /// </summary>
        /// <returns>toolbox view</returns>
        internal ToolboxView CreateToolboxPane()
        {
            _toolboxPane = new Pane("ToolboxPane", LayoutManager);
            _toolboxPane.MaintainSizePerSubLayout = true;
            _toolboxPane.HorizontalScaleOnResize = false;

            ToolboxView toolboxView = _workspace.Create("Toolbox", -100.999f) as ToolboxView;
            if (toolboxView != null)
            {
                _workspace.AddViewToPane(_toolboxPane, toolboxView);
            }

            return toolboxView;
        }

        /// <summary>
        /// Create project pane
        /// </summary>
        /// <returns>project view</returns>
        internal View CreateProjectPane()
        {
            _projectPane = new Pane("ProjectPane", LayoutManager);
            _projectPane.MaintainSizePerSubLayout = false;
            _projectPane.AlwaysOnTop = true;
            _projectPane.Autohide = true;

            _workspace.PanesBuilder.Panes.Project = _projectPane;

            View view = _workspace.Create("ProjectSchematic", -100.997f);
            if (view != null)
            {
                _workspace.AddViewToPane(_projectPane, view);
            }

            return view;
        }

        /// <summary>
        /// Create the scene pane
        /// </summary>
        internal void CreateSceneGraphForGeometryPane()
        {
            _sceneForGeometryPane = new Pane("Geometry", LayoutManager);
            _sceneForGeometryPane.AlwaysOnTop = true;
            _sceneForGeometryPane.Autohide = false;
            _sceneForGeometryPane.ShowHeader = false;
            _sceneForGeometryPane.HorizontalScaleOnResize = true;
            _sceneForGeometryPane.VerticalScaleOnResize = true;
        }

        /// <summary>
        ///Create the scene pane for charting
        /// </summary>
        /// <returns>scene view</returns>
        internal View CreateSceneGraphForChartingPane()
        {
            _sceneForChartingPane = new Pane("Graphics", LayoutManager);
            _sceneForChartingPane.MaintainSizePerSubLayout = true;

            ViewMetaData viewMetaData;
            // The pane is always created. A view is created only when GraphScene is registered, so
            // the pane can stay empty and the method returns null.
            if (UIManager.Instance.ViewRegistry.TryGetView("GraphScene", out viewMetaData) == true)
            {
                View view = _workspace.Create("GraphScene", -95.015f);
                if (view != null)
                {
                    _workspace.AddViewToPane(_sceneForChartingPane, view);
                }

                return view;
            }

            return null;
        }

        /// <summary>
        /// Create the tab pane
        /// </summary>
        /// <returns>return the tab view</returns>
        internal View CreateTabPane()
        {
            _tabPane = new Pane("Tab", LayoutManager);
            _tabPane.IsNonClientPane = true;
            _tabPane.ShowHeader = false;
            _tabPane.AcceptFocus = false;  // Current focus should not be in tab view
            _tabPane.HorizontalScaleOnResize = false; // need to be set false for proper scaling 
            _tabPane.VerticalScaleOnResize = false;   // need to be set false for proper scaling 
            _tabPane.MaintainSizePerSubLayout = false;
            _tabPane.MaintainVisibilityForAllLayouts = true;
            _workspace.PanesBuilder.Panes.TabContext = _tabPane;

            // GetView is used here without a null check, so a TabContext view must be registered
            // before this runs.
            UIManager.Instance.ViewRegistry.GetView("TabContext").MenuLocation = null;
            View view = _workspace.Create("TabContext", -102f);
            // The view is added to the pane without a null check, unlike the other panes.
            _workspace.AddViewToPane(_tabPane, view);

            return view;
        }

        /// <summary>
        /// Create development view 
        /// </summary>
        /// <returns>always null</returns>
        internal View CreateDeveloperPane()
        {
            _developerPane = new Pane("DeveloperToolsPane", LayoutManager);
            _developerPane.VerticalScaleOnResize = false; // need to be set false for proper scaling 
            _developerPane.MaintainSizePerSubLayout = false;
            _developerPane.MaintainVisibilityForAllLayouts = true;

            // Every view in the Development category is put into one pane. The method returns null
            // even when views were created.
            IEnumerable<View> views = _workspace.Create(ViewCategory.Development, -90.01f);

            foreach (View view in views)
            {
                if (view != null)
                {
                    _workspace.AddViewToPane(_developerPane, view);
                }
            }

            return null;
        }

        /// <summary>
        /// Create toolbox customization pane
        /// </summary>
        /// <returns>toolbox customization view</returns>
        internal View CreateToolboxCustomizationPane()
        {
            _toolboxCustomizationPane = new Pane("AllToolboxFunctionalityPane", LayoutManager);
            _toolboxCustomizationPane.MaintainSizePerSubLayout = false;
            _toolboxCustomizationPane.MaintainVisibilityForAllLayouts = true;

            View toolboxCustomizationView = _workspace.Create("AllToolboxFunctionality", -100.998f);

            if (toolboxCustomizationView != null)
            {
                _workspace.AddViewToPane(_toolboxCustomizationPane, toolboxCustomizationView);
            }

            return toolboxCustomizationView;
        }

        /// <summary>
        /// Create help pane
        /// </summary>
        /// <returns>help view</returns>
        internal View CreateHelpPane()
        {
            _helpPane = new Pane("HelpPane", LayoutManager);

            _helpPane.MaintainVisibilityForAllLayouts = true;
            _helpPane.MaintainSizePerSubLayout = false;
            View helpView = _workspace.Create("SidebarHelp", -91.01f);
            if (helpView != null)
            {
                _workspace.AddViewToPane(_helpPane, helpView);
            }

            return helpView;
        }

        /// <summary>
        /// Create files pane
        /// </summary>
        /// <returns>files view</returns>
        internal View CreateFilesPane()
        {
            _filesPane = new Pane("FilesPane", LayoutManager);

            _filesPane.MaintainSizePerSubLayout = true;
            View filesView = _workspace.Create("Files", -100.996f);

            if (filesView != null)
            {
                _workspace.AddViewToPane(_filesPane, filesView);
            }

            return filesView;
        }

        /// <summary>
        /// Create messages pane
        /// </summary>
        /// <returns>messages view</returns>
        internal View CreateMessagesPane()
        {
            _messagesPane = new Pane("MessagesPane", LayoutManager);

            _messagesPane.VerticalScaleOnResize = false; //// need to be set false for proper scaling 
            _messagesPane.MaintainSizePerSubLayout = false;
            _messagesPane.MaintainVisibilityForAllLayouts = true;
            _workspace.PanesBuilder.Panes.Messages = _messagesPane;

            View messagesView = _workspace.Create("Messages", -91.03f);

            if (messagesView != null)
            {
                _workspace.AddViewToPane(_messagesPane, messagesView);
            }

            return messagesView;
        }

        /// <summary>
        /// Create Progress monitors pane
        /// </summary>
        /// <returns>progress monitor view</returns>
        internal View CreateProgressPane()
        {
            _progressPane = new Pane("ProgressPane", LayoutManager);

            _progressPane.VerticalScaleOnResize = false; //// need to be set false for proper scaling 
            _progressPane.MaintainSizePerSubLayout = false;
            _progressPane.MaintainVisibilityForAllLayouts = true;
            _workspace.PanesBuilder.Panes.Progress = _progressPane;
            View progressView = _workspace.Create("Progress Monitors", -91.02f);

            if (progressView != null)
            {
                _workspace.AddViewToPane(_progressPane, progressView);
            }

            return progressView;
        }

        /// <summary>
        /// Create the customer panes
        /// </summary>
        internal void CreateCustomerPanes()
        {
            _customerPane1 = new Pane("CustomerPane1", LayoutManager);
            _customerPane1.MaintainSizePerSubLayout = true;
            _customerPane2 = new Pane("CustomerPane2", LayoutManager);
            _customerPane2.MaintainSizePerSubLayout = true;
        }

        /// <summary>
        /// Create Outline pane
        /// </summary>
        /// <returns>outline view</returns>
        internal View CreateOutlinePane()
        {
            _outlinePane = new Pane("OutlinePane", LayoutManager);

            _outlinePane.MaintainSizePerSubLayout = true;

            ViewMetaData viewMetaData = null;

            // The outline pane hosts a different view type in the test manager workspace. Both
            // types are registered under the name "Data", which is the name CreateLayout looks
            // for.
            if (_workspace is Workspaces.TestManagerWorkspace)
            {
                viewMetaData = UIManager.Instance.ViewRegistry.RegisterView(typeof(TestManagerOutlineView));
            }
            else
            {
                viewMetaData = UIManager.Instance.ViewRegistry.RegisterView(typeof(DataView));
            }

            viewMetaData.ViewCategory = ViewCategory.Data;
            viewMetaData.Name = "Data";
            viewMetaData.Icon = "melmedex";
            viewMetaData.MenuLocation = new List<string> { "View" };

            View outlineView = _workspace.CreateView(viewMetaData, -92.04f);

            if (outlineView != null)
            {
                _workspace.AddViewToPane(_outlinePane, outlineView);
            }

            return outlineView;
        }

        /// <summary>
        /// Create property pane
        /// </summary>
        /// <returns>property view</returns>
        internal View CreatePropertyPane()
        {
            _propertyPane = new Pane("DetailsPane", LayoutManager);

            _propertyPane.MaintainSizePerSubLayout = true;

            // GetView is used without a null check, so a "Property" view must be registered.
            ViewMetaData viewMetaData = UIManager.Instance.ViewRegistry.GetView("Property");
            viewMetaData.Icon = "melmedex";
            View propertyView = _workspace.CreateView(viewMetaData, -92.034f);

            if (propertyView != null)
            {
                _workspace.AddViewToPane(_propertyPane, propertyView);
                // The data reference table sends its output to the property view that was just
                // created, and only when that view exists.
                DataReferenceTableModel.GetInstance(_workspace).TargetView = propertyView;
            }

            return propertyView;
        }

        /// <summary>
        /// Create chart pane
        /// </summary>
        internal void CreateChartPane()
        {
            _chartPane = new Pane("GraphPane", LayoutManager);

            _chartPane.MaintainSizePerSubLayout = true;
            IEnumerable<View> chartViews = _workspace.Create(ViewCategory.ChartData, -92.01f);
            foreach (View chartView in chartViews)
            {
                if (chartView != null)
                {
                    _workspace.AddViewToPane(_chartPane, chartView);
                }
            }

            // After all chart views are added, the "Charts" view, if there is one, becomes the
            // active tab in the pane. GetView is called with false, which presumably leaves out
            // side effects such as creating the view.
            View chartsView = _workspace.GetView("Charts", false);
            if (chartsView != null)
            {
                _chartPane.ActivateControl(chartsView.Control);
            }
        }

        /// <summary>
        /// Create tabular pane
        /// </summary>
        internal void CreateTabularPane()
        {
            _tablePane = new Pane("TabularPane", LayoutManager);
            _tablePane.MaintainSizePerSubLayout = true;
            IEnumerable<View> tableViews = _workspace.Create(ViewCategory.TabularData, -92.02f);
            foreach (View tableView in tableViews)
            {
                if (tableView != null)
                {
                    _workspace.AddViewToPane(_tablePane, tableView);
                }
            }

            View tabularDataView = _workspace.GetView("TabularDataView", false);
            if (tabularDataView != null)
            {
                _tablePane.ActivateControl(tabularDataView.Control);
            }
        }
        #endregion

        /// <summary>
        /// Gets the layout.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>layout with any name</returns>
        public Layout GetLayout(string name)
        {
            // An unknown name falls back to the "Components" layout. The result can still be null
            // if that layout does not exist either.
            Layout layout = LayoutManager.FindLayout(name);
            if (layout == null)
            {
                layout = LayoutManager.FindLayout("Components");
            }

            return layout;
        }

        #endregion

        /// <summary>
        /// Select the layout for the active tab context.
        /// </summary>
        /// <param name="tab">tab that has to be selected .</param>
        public void SelectLayout(TabContext tab)
        {
            if (tab == null)
            {
                throw new ArgumentNullException("tab");
            }

            string associatedPage = tab.AssociatedLayout;
            string associatedLayoutName = tab.AssociatedSubLayout;
            string layoutName = _workspace.Layout;
            // This reads ActiveLayout.SubLayout with no null check, so there must already be an
            // active layout when this method is called.
            string oldLayoutName = LayoutManager.ActiveLayout.SubLayout;

            // The about-to-change event carries the old page and sub-layout together with the new
            // ones. It is published before anything is switched, so handlers still see the old
            // layout as active.
            UIManager.Instance.EventManager.Publish(new ActiveLayoutAboutToChangeEvent(
                layoutName,
                oldLayoutName,
                associatedPage,
                associatedLayoutName));

            // Remember all visible views before switching the layout. Necessary to detect
            // if some unexpected views of the deactivated layout are visible during the 
            // activating of the next layout. The code after the try/finally block will
            // cleanup this mess.
            List<string> visibleViewNames = new List<string>();
            // The visibility snapshot is keyed by view name, so two views with the same name count
            // as one entry.
            foreach (View view in _workspace.Views)
            {
                if (view.Visible)
                {
                    visibleViewNames.Add(view.Name);
                }
            }

            // The workspace's Layout is set to the new page before ActivateLayout runs. It stays
            // set to the new page even if the activation below fails.
            _workspace.Layout = associatedPage;

            #region Set the layout manager overall to active the layout

            // The try/finally turns _enableFocusHandling off only while ActivateLayout runs, and
            // the finally always turns it back on, even when ActivateLayout throws. Any exception
            // from ActivateLayout is swallowed, so the visibility check and the
            // ActiveLayoutChangedEvent below still run after a failed switch.
            try
            {
                // prevent automatic focus setting which might be wrong after 
                // activating a new layout and now easily search processes can 
                // create white areas in the views after activating a new layout.
                _workspace._enableFocusHandling = false;

                LayoutManager.ActivateLayout(associatedPage, tab.AssociatedSubLayout, tab.ContextId, true);
            }
            catch
            {
            }
            finally
            {
                _workspace._enableFocusHandling = true;
            }

            // After switching the layout do some checks to make sure no
            // unexpected views are visible
            if (!_activatedLayouts.Contains(associatedPage))
            {
                foreach (View view in _workspace.Views)
                {
                    // A view whose visibility differs from the snapshot was shown or hidden by the
                    // layout switch. Only views that became visible are hidden here, and only when
                    // their registry entry does not ask to restore visibility from a prior
                    // session. Views with no registry entry are left as they are.
                    if (view.Visible != visibleViewNames.Contains(view.Name))
                    {
                        ViewMetaData data = null;

                        // GetView may throw for names it does not know. The exception is swallowed
                        // so that one unknown view does not stop the cleanup of the other views.
                        try
                        {
                            data = UIManager.Instance.ViewRegistry.GetView(view.Name);
                        }
                        catch
                        {
                        }

                        if (data != null)
                        {
                            if (!data.RestoreVisibilityFromPriorSession)
                            {
                                // Close the view, so the panel will be removed from
                                // the layout.
                                if (view.Visible)
                                {
                                    _workspace.HideView(view.Name);
                                }
                            }
                        }
                    }
                }

                _activatedLayouts.Add(associatedPage);
            }

            // Fire the visibility events for all changed views
            foreach (View view in _workspace.Views)
            {
                if (view.Visible != visibleViewNames.Contains(view.Name))
                {
                    view.OnVisibilityChange(!visibleViewNames.Contains(view.Name));
                }
            }

            #endregion

            UIManager.Instance.EventManager.Publish(
                new ActiveLayoutChangedEvent(
                layoutName, 
                oldLayoutName,
                associatedPage, 
                associatedLayoutName));
        }

        /// <summary>
        /// List of layout names that were initially loaded.
        /// </summary>
        private static List<string> _activatedLayouts = new List<string>();

        #region Layout Create Operation

        /// <summary>
        /// Create a window layout.
        /// </summary>
        /// <param name="name">Layout name.</param>
        /// <param name="firstPane">The pane to be added to the layout first.</param>
        /// <returns>new layout</returns>
        internal Layout CreateWindowLayout(string name, Pane firstPane)
        {
            if (firstPane == null)
            {
                throw new ArgumentNullException("firstPane");
            }

            Layout layout = LayoutManager.CreateNewLayout(name);

            // The kind of workspace is read from UIManager's active workspace, not from
            // _workspace. This decides whether the layout gets a tab strip.
            if (UIManager.Instance.GetActiveWorkspace() is Workspaces.ASimWorkspace ||
                UIManager.Instance.GetActiveWorkspace() is Workspaces.TestManagerWorkspace)
            {
                // The tab pane is docked first at size factor 1 and fills the layout. firstPane is
                // then split off above it with factor 0.945, which gives the tab strip about 5.5%
                // of the height.
                layout.Add(TabPane, null, WindowDockLocation.Left, 1);
                // This needs TabPane to exist already. CreateAllPanes builds the tab pane first
                // for this reason.
                layout.Add(firstPane, TabPane, WindowDockLocation.Top, TabPaneSplitterFactor);
                // Index 0 is taken to be the splitter made by the second Add above. It is disabled
                // so the user cannot drag it, and it gets a name unique to this layout.
                layout.WindowList._splitList[0].Enabled = false;
                layout.WindowList._splitList[0].Name = "TabViewSplitterFor" + name;
            }
            else
            {
                layout.Add(firstPane, null, WindowDockLocation.Right, 1f);
            }

            return layout;
        }

        /// <summary>
        /// Create home page layout
        /// </summary>
        /// <returns>Home layout</returns>
        internal Layout CreateHomeLayout()
        {
            return CreateWindowLayout("Startpage", StartPane);
        }

        /// <summary>
        /// Create WebUI layout
        /// </summary>
        /// <returns>WebUI layout</returns>
        internal Layout CreateWebUILayout()
        {
            Layout layout = CreateWindowLayout("WebUI", SceneForGeometryPane);

            layout.Add(DeveloperPane, SceneForGeometryPane, WindowDockLocation.Top, 0.3f);

            return layout;
        }

        /// <summary>
        /// Create the component layout.
        /// </summary>
        /// <returns>layout.</returns>
        internal Layout CreateComponentLayout()
        {
            // Every later pane is docked relative to an earlier one, so the order of these Add
            // calls matters. A pane used as a target has to be added before it.
            Layout layout = CreateWindowLayout("Components", ToolboxPane);

            layout.Add(ToolboxCustomizationPane, ToolboxPane, WindowDockLocation.Bottom, 0.75f);

            layout.Add(CustomerPane1, ToolboxCustomizationPane, WindowDockLocation.Bottom, 0.75f);

            layout.Add(HelpPane, CustomerPane1, WindowDockLocation.Bottom, 0.3f);

            layout.Add(MessagesPane, CustomerPane1, WindowDockLocation.Top, 0.3f);

            layout.Add(DeveloperPane, MessagesPane, WindowDockLocation.Bottom, 0.5f);

            layout.Add(ProgressPane, MessagesPane, WindowDockLocation.Top, 0.5f);

            layout.Add(CustomerPane2, CustomerPane1, WindowDockLocation.Bottom, 0.5f);

            layout.Add(OutlinePane, CustomerPane1, WindowDockLocation.Top, 0.75f);

            layout.Add(PropertyPane, OutlinePane, WindowDockLocation.Top, 0.4f);

            layout.Add(TablePane, CustomerPane2, WindowDockLocation.Left, 0.75f);

            layout.Add(SceneForChartingPane, TablePane, WindowDockLocation.Top, 0.5f);

            // The charting scene is hidden before the chart pane is docked against it, so the
            // chart pane takes its place while the scene stays in the tree.
            layout.Hide(SceneForChartingPane);

            layout.Add(ChartPane, SceneForChartingPane, WindowDockLocation.Top, 0.4f);

            layout.Hide(CustomerPane1);  // Hide empty customer pane
            layout.Hide(CustomerPane2);  // Hide empty customer pane

            return layout;
        }

        /// <summary>
        /// Create the schematic layout.
        /// </summary>
        /// <returns>layout.</returns>
        internal Layout CreateSchematicLayout()
        {
            Layout layout = CreateWindowLayout("Schematic", ToolboxPane);

            layout.Add(ToolboxCustomizationPane, ToolboxPane, WindowDockLocation.Bottom, 0.75f);

            layout.Add(ProjectPane, ToolboxCustomizationPane, WindowDockLocation.Bottom, 0.75f);

            layout.Add(HelpPane, ProjectPane, WindowDockLocation.Bottom, 0.3f);

            layout.Add(FilesPane, ProjectPane, WindowDockLocation.Top, 0.5f);
            layout.Hide(FilesPane);

            // Outline and property are docked and then hidden, so the schematic layout starts with
            // the project view in their place.
            layout.Add(OutlinePane, ProjectPane, WindowDockLocation.Bottom, 0.25f);

            layout.Add(PropertyPane, OutlinePane, WindowDockLocation.Top, 0.5f);

            layout.Add(MessagesPane, ProjectPane, WindowDockLocation.Top, 0.5f);

            layout.Add(ProgressPane, MessagesPane, WindowDockLocation.Top, 0.65f);

            layout.Add(DeveloperPane, MessagesPane, WindowDockLocation.Bottom, 0.5f);

            layout.Hide(OutlinePane);
            layout.Hide(PropertyPane);

            return layout;
        }

        /// <summary>
        /// Create a customized layout.
        /// </summary>
        /// <param name="layoutName">Name of the layout.</param>
        /// <param name="viewList">List of view names to use in the layout if they exist.</param>
        /// <returns>new layout</returns>
        internal Layout CreateLayout(string layoutName, List<string> viewList)
        {
            if (string.IsNullOrEmpty(layoutName))
            {
                throw new ArgumentNullException("LayoutName");
            }

            // An empty list is rejected just like a null list. Both throw ArgumentNullException.
            if (viewList == null || viewList.Count < 1)
            {
                throw new ArgumentNullException("viewList");
            }

            // The Top, Bottom, Right and Left panes are created once and then shared by every
            // custom layout. Each call adds the same Pane instances to its own new layout.
            if (_topPane == null)
            {
                _topPane = new Pane("TopPane", LayoutManager);
            }

            // TopPane becomes the anchor of the layout. Help, toolbox customization and toolbox
            // are docked under it, each at a small factor, and only when the view list names them.
            Layout layout = CreateWindowLayout(layoutName, TopPane);

            if (viewList.Contains("SidebarHelp"))
            {
                layout.Add(HelpPane, TopPane, WindowDockLocation.Bottom, 0.3f);
            }

            if (_BottomPane == null)
            {
                _BottomPane = new Pane("BottomPane", LayoutManager);
            }

            // BottomPane is always added, and it anchors progress, messages and the right and left
            // pane tree. It is hidden later by HideAuxillaryPanes.
            layout.Add(BottomPane, TopPane, WindowDockLocation.Bottom, 0.3f);

            if (viewList.Contains("AllToolboxFunctionality"))
            {
                layout.Add(ToolboxCustomizationPane, TopPane, WindowDockLocation.Bottom, 0.2f);
            }

            if (viewList.Contains("Toolbox"))
            {
                layout.Add(ToolboxPane, TopPane, WindowDockLocation.Bottom, 0.2f);
            }

            // Progress and messages are both docked on top of BottomPane at factor 0.2. Messages
            // is added second, so it takes the later split.
            layout.Add(ProgressPane, BottomPane, WindowDockLocation.Top, 0.2f);
            layout.Add(MessagesPane, BottomPane, WindowDockLocation.Top, 0.2f);

            bool hasCustomerPane1 = false;
            bool hasCustomerPane2 = false;

            // The first pass only finds out whether any listed view is already hosted in
            // CustomerPane1 or CustomerPane2. Names with no existing view are skipped without
            // error.
            foreach (string viewName in viewList)
            {
                View view = _workspace.GetView(viewName);
                if (view != null)
                {
                    Pane viewPane = _workspace.GetPane(view);
                    if (viewPane != null)
                    {
                        if (viewPane == CustomerPane1)
                        {
                            hasCustomerPane1 = true;
                        }
                        else if (viewPane == CustomerPane2)
                        {
                            hasCustomerPane2 = true;
                        }
                    }
                }
            }

            Pane beforeDataPane = null;
            Pane afterChartPane = null;

            List<string> viewsBeforeData = new List<string>();
            List<string> viewsAfterChart = new List<string>();

            // The second pass sorts registered views into the before-data and after-chart customer
            // categories. Names the registry does not know are skipped. For each category,
            // beforeDataPane or afterChartPane takes the pane of the first view found there, even
            // when that pane is null.
            foreach (string viewName in viewList)
            {
                ViewMetaData viewMetaData = null;

                try
                {
                    viewMetaData = UIManager.Instance.ViewRegistry.GetView(viewName);
                }
                catch
                {
                }

                if (viewMetaData != null)
                {
                    View view = _workspace.GetView(viewName);
                    if (viewMetaData.ViewCategory == ViewCategory.CustomerBeforeData)
                    {
                        viewsBeforeData.Add(viewName);

                        if (beforeDataPane == null)
                        {
                            // This runs when the view does not exist yet: GetView gave null and
                            // GetPane is called with null. If it gives no pane, a predefined pane
                            // is created further down.
                            beforeDataPane = _workspace.GetPane(view);
                        }
                    }
                    else if (viewMetaData.ViewCategory == ViewCategory.CustomerAfterChart)
                    {
                        viewsAfterChart.Add(viewName);

                        if (afterChartPane == null)
                        {
                            afterChartPane = _workspace.GetPane(view);
                        }
                    }
                }
            }

            // These checks are exact, case-sensitive name matches against the caller's list.
            bool hasOutline = viewList.Contains("Data");
            bool hasProperty = viewList.Contains("Property");
            bool hasTabularData = viewList.Contains("TabularDataView");
            bool hasCharts = viewList.Contains("Charts");
            bool hasScene = viewList.Contains("GraphScene");

            if (_rightPane == null)
            {
                _rightPane = new Pane("RightPane", LayoutManager);
            }

            layout.Add(RightPane, BottomPane, WindowDockLocation.Top, 0.5f);

            if (_leftPane == null)
            {
                _leftPane = new Pane("LeftPane", LayoutManager);
            }

            layout.Add(LeftPane, RightPane, WindowDockLocation.Bottom, 0.4f);

            // With no existing pane, each before-data view goes into the same pane named
            // layoutName + "BeforeDataPane". CreatePredefinedPane reuses that pane after the first
            // call, so the loop leaves beforeDataPane set to the one shared pane.
            if (viewsBeforeData.Count > 0)
            {
                if (beforeDataPane == null)
                {
                    foreach (string viewName in viewsBeforeData)
                    {
                        beforeDataPane = CreatePredefinedPane(layoutName + "BeforeDataPane", viewName);
                    }
                }

                layout.Add(beforeDataPane, RightPane, WindowDockLocation.Left, 0.3f);
                // The pane is added and hidden straight away. It becomes visible only when one of
                // its views is shown or when registry values show it.
                layout.Hide(beforeDataPane);
            }

            if (hasOutline)
            {
                layout.Add(OutlinePane, RightPane, WindowDockLocation.Left, 0.3f);
            }

            if (hasProperty)
            {
                layout.Add(PropertyPane, RightPane, WindowDockLocation.Left, 0.3f);
            }

            if (hasTabularData)
            {
                layout.Add(TablePane, LeftPane, WindowDockLocation.Left, 0.2f);
            }

            if (hasCustomerPane1)
            {
                layout.Add(CustomerPane1, LeftPane, WindowDockLocation.Left, 0.1f);
            }

            if (hasCharts)
            {
                layout.Add(ChartPane, LeftPane, WindowDockLocation.Left, 0.2f);
            }

            if (hasScene)
            {
                layout.Add(SceneForChartingPane, LeftPane, WindowDockLocation.Left, 0.2f);
            }

            if (hasCustomerPane2)
            {
                layout.Add(CustomerPane2, LeftPane, WindowDockLocation.Left, 0.1f);
            }

            if (viewsAfterChart.Count > 0)
            {
                if (afterChartPane == null)
                {
                    foreach (string viewName in viewsAfterChart)
                    {
                        afterChartPane = CreatePredefinedPane(layoutName + "AfterChartPane", viewName);
                    }
                }

                layout.Add(afterChartPane, LeftPane, WindowDockLocation.Left, 0.2f);
                layout.Hide(afterChartPane);
            }

            // The auxiliary and uncommon panes are hidden before the registry load, so saved
            // visibility can show them again. Without saved data they stay hidden.
            HideAuxillaryPanes(layout);
            HideUncommonPanes(layout);

            #region Initialize from current registry (registry from File > Open)

            // Initialize working layout with previously serialized values, 
            // but only for main panes which are related to views
            try
            {
                LayoutManager.InitFromRegistry(UIRegistry.CustomerLayoutKeyName, layoutName);

                // If all panes are invisible, show all of them with default size. This all panes
                // invisible state may be created by user operation
                if (LayoutManager.InvalidWindowState == true)
                {
                    // An invalid window state means every pane ended up hidden. The workspace is
                    // told about it instead of the state being fixed here.
                    _workspace.PublishInvalidWindowStateMessageEvent();
                }
            }
            catch
            {
            } ////  Ignore problems in case of OptionsHelper.IgnoreCorruptedWindowLayoutData

            try
            {
                LayoutManager.InitFromRegistryForNewWorkpage(UIRegistry.RootKeyName, layoutName);

                // If all panes are invisible, show all of them with default size. This all panes
                // invisible state may be created by user operation
                if (LayoutManager.InvalidWindowState == true)
                {
                    _workspace.PublishInvalidWindowStateMessageEvent();
                }
            }
            catch
            {
            } ////  Ignore problems in case of OptionsHelper.IgnoreCorruptedWindowLayoutData
            #endregion

            return layout;
        }

        /// <summary>
        ///  Hide auxiliary panes.
        /// </summary>
        /// <param name="layout">layout used from where panes are hided.</param>
        internal void HideAuxillaryPanes(Layout layout)
        {
            #region Argument Validation

            // Layout can be null.
            if (layout == null)
            {
                return;
            }

            #endregion

            if (TopPane != null && layout.HasPane(TopPane))
            {
                layout.Hide(TopPane); /// Hide empty Top pane
            }

            if (BottomPane != null && layout.HasPane(BottomPane))
            {
                layout.Hide(BottomPane); ////Hide empty Bottom pane
            }

            if (RightPane != null && layout.HasPane(RightPane))
            {
                layout.Hide(RightPane);  ///Hide empty right pane
            }

            if (LeftPane != null && layout.HasPane(LeftPane))
            {
                layout.Hide(LeftPane);  ///Hide empty left pane
            }
        }

        /// <summary>
        /// Hide uncommon panes.
        /// </summary>
        /// <param name="layout">layout that where panes are hided.</param>
        internal void HideUncommonPanes(Layout layout)
        {
            #region Argument Validation
            // Layout can be null.
            if (layout == null)
            {
                return;
            }

            #endregion

            if (layout.HasPane(HelpPane))
            {
                layout.Hide(HelpPane);  // Hide empty help pane
            }

            if (layout.HasPane(ToolboxCustomizationPane))
            {
                layout.Hide(ToolboxCustomizationPane); // Hide empty toolbox customization pane
            }

            if (layout.HasPane(MessagesPane))
            {
                layout.Hide(MessagesPane); // Hide empty messages pane
            }

            if (layout.HasPane(ProgressPane))
            {
                layout.Hide(ProgressPane); // Hide empty progress pane
            }

            if (!OptionsHelper.AlwaysShowTabContext)
            {
                TabContextView tabView = _workspace.GetView("TabContext") as TabContextView;
                // The tab strip is hidden when at most one tab exists, or when the TabContext view
                // cannot be found, unless the option asks for it to always be shown.
                if (tabView == null || tabView.TabCount == 1)
                {
                    layout.Hide(TabPane); // Hide empty tab pane
                }
            }
        }

        /// <summary>
        /// Hides uncommon panes in all regular layouts.
        /// </summary>
        internal void HideUncommonPanesFromAllLayouts()
        {
            // This hides across every layout the manager holds, not only the layout currently in
            // use.
            LayoutManager.HideInAllLayouts(HelpPane);  // Hide empty help pane
            LayoutManager.HideInAllLayouts(ToolboxCustomizationPane); // Hide empty toolbox customization pane
            LayoutManager.HideInAllLayouts(MessagesPane); // Hide empty messages pane
            LayoutManager.HideInAllLayouts(ProgressPane); // Hide empty progress pane
            LayoutManager.HideInAllLayouts(CustomerPane1);
            LayoutManager.HideInAllLayouts(CustomerPane2);

            if (!OptionsHelper.AlwaysShowTabContext)
            {
                TabContextView tabView = _workspace.GetView("TabContext") as TabContextView;
                if (tabView == null || tabView.TabCount == 1)
                {
                    LayoutManager.HideInAllLayouts(TabPane); // Hide empty tab pane
                }
            }
        }

        #endregion

        #endregion
    }
}
