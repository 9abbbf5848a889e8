using System.Collections.Generic;

using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Views;

namespace Melmedex.UI.Workspaces
{
    /// <summary>
    /// Builds the panes of a workspace and creates new layouts.
    /// </summary>
    public class PaneBuilder
    {
        /// <summary>
        /// Used only to create new layouts.
        /// </summary>
        private WindowManager _winMgr;

        /// <summary>
        /// The splitter factor between the tab pane and the first pane of a layout.
        /// </summary>
        public const float TabPaneSplitterFactor = 0.945f;

        /// <summary>
        /// The panes available in the PaneBuilder.
        /// </summary>
        protected PanesCollection _availablePanes;

        /// <summary>
        /// Gets the panes, that are available, in the PaneBuilder.
        /// </summary>
        /// <value>
        /// The panes.
        /// </value>
        public PanesCollection Panes
        {
            get { return _availablePanes; }
        }

        /// <summary>
        /// Starts with an empty pane collection; each Create*Pane call fills one slot of it.
        /// </summary>
        internal PaneBuilder(WindowManager winMgr)
        {
            _winMgr = winMgr;
            _availablePanes = new PanesCollection();
        }

        /// <summary>
        /// Create start pane.
        /// </summary>
        /// <param name="workspace">
        /// workspace using which these panes are
        /// created. All views are added to
        /// there respective panes.
        /// </param>
        internal View CreateStartPane(Workspace workspace)
        {
            // Every Create*Pane method stores its pane in _availablePanes before creating the
            // view, so the pane is registered even when Create returns null and the view is left
            // out.
            Pane pane = new Pane("StartPage", workspace.FrameWindow.WindowManager);
            pane.ShowHeader = false;
            pane.HorizontalScaleOnResize = true;
            pane.VerticalScaleOnResize = true;
            _availablePanes.Start = pane;

            // The negative float passed to Create is a per-view ordering value; each pane uses a
            // different one.
            View startPage = workspace.Create("Start", -100.97f);
            if (startPage != null)
            {
                // A null MenuLocation keeps the start page out of the menus.
                startPage.MetaData.MenuLocation = null;
                workspace.AddViewToPane(pane, startPage);
            }

            return startPage;
        }

        /// <summary>
        /// Create controls of toolbox pane.
        /// </summary>
        internal ToolboxView CreateToolboxPane(Workspace workspace)
        {
            Pane pane = new Pane("ToolboxPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            pane.HorizontalScaleOnResize = false;
            _availablePanes.Toolbox = pane;

            // Add palette
            ToolboxView toolbox = workspace.Create("Toolbox", -100.999f) as ToolboxView;
            if (toolbox != null)
            {
                workspace.AddViewToPane(pane, toolbox);
            }
            return toolbox;
        }

        /// <summary>
        /// Create Project schematic pane.
        /// </summary>
        internal View CreateProjectPane(Workspace workspace)
        {
            Pane pane = new Pane("ProjectPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = false;
            // AlwaysOnTop keeps the autohidden Project pane able to pop out on hover when autohide
            // is toggled.
            pane.AlwaysOnTop = true; //required to allow Project to be hovered-in autohide mode always when toggling on/off autohide
            pane.Autohide = true;
            _availablePanes.Project = pane;

            View projectSchViews = workspace.Create("ProjectSchematic", -100.997f);
            if (projectSchViews != null)
            {
                workspace.AddViewToPane(pane, projectSchViews);
            }
            return projectSchViews;
        }

        /// <summary>
        /// Create Scene graph panes.
        /// </summary>
        internal void CreateSceneGraphForGeometryPane(Workspace workspace)
        {
            // Only the pane is created and stored here; no view is added to it.
            Pane pane = new Pane("Geometry", workspace.FrameWindow.WindowManager);
            pane.AlwaysOnTop = true;
            pane.Autohide = false;
            pane.ShowHeader = false;
            pane.HorizontalScaleOnResize = true;
            pane.VerticalScaleOnResize = true;
            _availablePanes.SceneGraphForGeometry = pane;

        }

        /// <summary>
        /// Create tab pane.
        /// </summary>
        internal View CreateTabPane(Workspace workspace)
        {
            Pane pane = new Pane("Tab", workspace.FrameWindow.WindowManager);
            pane.IsNonClientPane = true;
            pane.ShowHeader = false;
            pane.AcceptFocus = false;
            pane.HorizontalScaleOnResize = false;
            pane.VerticalScaleOnResize = false;
            pane.MaintainSizePerSubLayout = false;
            pane.MaintainVisibilityForAllLayouts = true;
            _availablePanes.TabContext = pane;
            // The view's metadata is edited before Create so that the created view is already
            // hidden from the menu. GetView's result is used without a null check, so "TabContext"
            // must already be registered.
            UIManager.Instance.ViewRegistry.GetView("TabContext").MenuLocation = null; // This is used as an internal view. It will not be shown in the menu.
            View tabContext = workspace.Create("TabContext", -102f);
            // Unlike the other panes, the view is added without checking for null.
            workspace.AddViewToPane(pane, tabContext);

            return tabContext;
        }

        /// <summary>
        /// Creates the developer tools pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns>Always null.</returns>
        internal View CreateDeveloperPane(Workspace workspace)
        {
            Pane pane = new Pane("DeveloperToolsPane", workspace.FrameWindow.WindowManager);
            pane.VerticalScaleOnResize = false;
            pane.MaintainSizePerSubLayout = false;
            pane.MaintainVisibilityForAllLayouts = true;
            _availablePanes.Developer = pane;

            // Every view in the development category goes into this one pane; null entries are
            // skipped.
            foreach (View developerView in workspace.Create(ViewCategory.Development, -90.01f))
            {
                if (developerView != null)
                {
                    workspace.AddViewToPane(pane, developerView);
                }
            }

            // The return value is always null, even when views were added.
            return null;
        }

        /// <summary>
        /// Creates the all toolbox functionality pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns>The created view.</returns>
        internal View CreateAllToolboxFunctionality(Workspace workspace)
        {
            Pane pane = new Pane("AllToolboxFunctionalityPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = false;
            pane.MaintainVisibilityForAllLayouts = true;
            _availablePanes.AllToolboxFunctionality = pane;

            View view = workspace.Create("AllToolboxFunctionality", -100.998f);
            if (view != null)
            {
                workspace.AddViewToPane(pane, view);
            }

            return view;
        }

        /// <summary>
        /// Create help view pane.
        /// </summary>
        internal View CreateHelpPane(Workspace workspace)
        {
            Pane pane = new Pane("HelpPane", workspace.FrameWindow.WindowManager);
            pane.MaintainVisibilityForAllLayouts = true;
            pane.MaintainSizePerSubLayout = false;
            _availablePanes.Help = pane;

            View help = workspace.Create("SidebarHelp", -91.01f);
            if (help != null)
            {
                workspace.AddViewToPane(pane, help);
            }

            return help;
        }

        /// <summary>
        /// Create files pane.
        /// </summary>
        internal View CreateFilesPane(Workspace workspace)
        {
            Pane pane = new Pane("FilesPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = false;
            _availablePanes.Files = pane;

            View files = workspace.Create("Files", -100.996f);
            if (files != null)
            {
                workspace.AddViewToPane(pane, files);
            }
            return files;
        }

        /// <summary>
        /// Creates messages pane.
        /// </summary>
        internal View CreateMessagesPane(Workspace workspace)
        {
            Pane pane = new Pane("MessagesPane", workspace.FrameWindow.WindowManager);
            pane.VerticalScaleOnResize = false;
            pane.MaintainSizePerSubLayout = false;
            pane.MaintainVisibilityForAllLayouts = true;
            _availablePanes.Messages = pane;

            View messages = workspace.Create("Messages", -91.03f);
            if (messages != null)
            {
                workspace.AddViewToPane(pane, messages);
            }
            return messages;
        }

        /// <summary>
        /// Creates the progress monitor pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns>The created view.</returns>
        internal View CreateProgressPane(Workspace workspace)
        {
            Pane pane = new Pane("ProgressPane", workspace.FrameWindow.WindowManager);
            pane.VerticalScaleOnResize = false;
            pane.MaintainSizePerSubLayout = false;
            pane.MaintainVisibilityForAllLayouts = true;
            _availablePanes.Progress = pane;

            View progress = workspace.Create("Progress Monitors", -91.02f);
            if (progress != null)
            {
                workspace.AddViewToPane(pane, progress);
            }
            return progress;
        }

        /// <summary>
        /// Create customer pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        internal void CreateCustomerPanes(Workspace workspace)
        {
            // Views from the two customer categories go into two separate panes with fixed names.
            Pane pane = new Pane("CustomerPane1", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Customer1 = pane;
            foreach (View view in workspace.Create(ViewCategory.CustomerBeforeData, -100f))
            {
                if (view != null)
                {
                    workspace.AddViewToPane(pane, view);
                }
            }

            pane = new Pane("CustomerPane2", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Customer2 = pane;
            foreach (View view in workspace.Create(ViewCategory.CustomerAfterChart, -101f))
            {
                if (view != null)
                {
                    workspace.AddViewToPane(pane, view);
                }
            }
        }

        /// <summary>
        /// Creates a customer Pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="name">The name of the pane.</param>
        /// <returns>The created pane.</returns>
        public Pane CreateCustomerPane(Workspace workspace, string name)
        {
            // Delegates to the workspace's page manager; the workspace argument is used only for
            // that.
            return workspace.PageManager.CreateCustomerPane(name);
        }

        /// <summary>
        /// Create data view pane.
        /// </summary>
        internal View CreateDataPane(Workspace workspace)
        {
            Pane pane = new Pane("OutlinePane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Data = pane;

            ViewMetaData viewMetaData = null;
            
            // The test-manager workspace registers its own outline view type. Every other
            // workspace registers DataView, under the same name, icon and menu entry.
            if (workspace is TestManagerWorkspace)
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
            // MenuLocation takes a list of menu path segments; here it is the single entry "View".
            viewMetaData.MenuLocation = new List<string>(new string[] { "View" });

            View data = workspace.CreateView(viewMetaData, -92.04f);
            if (data != null)
            {
                workspace.AddViewToPane(pane, data);
            }
            return data;
        }

        /// <summary>
        /// Creates the property pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns>The created view.</returns>
        internal View CreatePropertyPane(Workspace workspace)
        {
            Pane pane = new Pane("DetailsPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Property = pane;

            ViewMetaData viewMetaData = UIManager.Instance.ViewRegistry.GetView("Property");
            viewMetaData.Icon = "melmedex";
            View property = workspace.CreateView(viewMetaData, -92.034f);
            if (property != null)
            {
                workspace.AddViewToPane(pane, property);
                // The data-reference table model targets the property view only when the view was
                // actually created.
                DataReferenceTableModel.GetInstance(workspace).TargetView = property;
            }
            return property;
        }

        /// <summary>
        /// Create chart view pane.
        /// </summary>
        internal void CreateChartPane(Workspace workspace)
        {
            Pane pane = new Pane("GraphPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Chart = pane;
            foreach (View view in workspace.Create(ViewCategory.ChartData, -92.01f))
            {
                if (view != null)
                {
                    workspace.AddViewToPane(pane, view);
                }
            }
            // When a "Charts" view exists, it becomes the active control, whatever order the
            // category views were added in.
            View charts = workspace.GetView("Charts", false);
            if (charts != null)
            {
                pane.ActivateControl(charts.Control);
            }
        }

        /// <summary>
        /// Creates the tabular pane.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        internal void CreateTabularPane(Workspace workspace)
        {
            Pane pane = new Pane("TabularPane", workspace.FrameWindow.WindowManager);
            pane.MaintainSizePerSubLayout = true;
            _availablePanes.Table = pane;
            foreach (View view in workspace.Create(ViewCategory.TabularData, -92.02f))
            {
                if (view != null)
                {
                    workspace.AddViewToPane(pane, view);
                }
            }

            // The "TabularDataView" view, when present, is made the active control.
            View tabularView = workspace.GetView("TabularDataView", false);
            if (tabularView != null)
            {
                pane.ActivateControl(tabularView.Control);
            }
        }
                
        /// <summary>
        /// Creates a new layout that starts with the given pane.
        /// </summary>
        /// <param name="name">The layout name.</param>
        /// <param name="firstPane">The first pane of the layout.</param>
        /// <returns>The new layout.</returns>
        public Layout CreateNewLayout(string name, Pane firstPane)
        {
            // A null first pane is rejected before any layout is created, so no empty layout is
            // left behind.
            if (firstPane == null)
            {
                throw new System.ArgumentNullException("firstPane");
            }

            Layout newLayout = _winMgr.CreateNewLayout(name);

            // hack to set TabContext pane min height because it is a collapsed toolbar
            if ((UIManager.Instance.GetActiveWorkspace() is ASimWorkspace || UIManager.Instance.GetActiveWorkspace() is TestManagerWorkspace))
            {
                newLayout.Add(Panes.TabContext, null, WindowDockLocation.Top, 1.0f);
                newLayout.Add(firstPane, Panes.TabContext, WindowDockLocation.Bottom, TabPaneSplitterFactor);
                newLayout.WindowList._splitList[0].Enabled = false;
            }
            else
            {
                // Other workspaces dock the pane as the whole document area, with no tab strip.
                newLayout.Add(firstPane, null, WindowDockLocation.Fill, 1.0f);
            }
           
            return newLayout;
        }

        /// <summary>
        /// The collection of the predefined and customer panes.
        /// </summary>
        public class PanesCollection
        {
            protected List<Pane> _customerPanes = new List<Pane>();

            #region Constructors

            internal PanesCollection() { }

            #endregion

            #region Indexers

            /// <summary>
            /// Indexer to access the pane by name. Can be
            /// used for all pre defined View panes as well
            /// as the custom panes.
            /// </summary>
            /// <param name="name">Name of pane.</param>
            public Pane this[string name]
            {
                // Public parameterless Pane properties are looked up first by reflection, so
                // "Project" or "Chart" return the predefined panes. Any other name falls back to
                // the customer list.
                get
                {
                    System.Reflection.PropertyInfo property = GetType().GetProperty(name);
                    // The index-parameter check makes sure the indexer itself can never match as a
                    // pane property.
                    if (property != null && property.PropertyType == typeof(Pane) && property.GetIndexParameters().Length == 0)
                    {
                        return property.GetValue(this, null) as Pane;
                    }
                    return GetCustomerPane(name);
                }
            }

            #endregion

            #region Properties

            protected Pane _start;
            /// <summary>
            /// Get the start page pane.
            /// </summary>
            public Pane Start
            {
                get { return _start; }
                internal set { _start = value; }
            }

            protected Pane _project;

            /// <summary>
            /// Get the project schematic pane.
            /// </summary>
            public Pane Project
            {
                get { return _project; }
                internal set { _project = value; }
            }

            protected Pane _data;

            /// <summary>
            /// Get the data view pane.
            /// </summary>
            public Pane Data
            {
                get { return _data; }
                internal set { _data = value; }
            }

            protected Pane _property;

            /// <summary>
            /// Get the property view pane.
            /// </summary>
            public Pane Property
            {
                get { return _property; }
                internal set { _property = value; }
            }

            protected Pane _toolbox;

            /// <summary>
            /// Get the toolbox pane.
            /// </summary>
            public Pane Toolbox
            {
                get { return _toolbox; }
                internal set { _toolbox = value; }
            }

            protected Pane _toolboxCustomization;

            /// <summary>
            /// Get the toolbox cust pane.
            /// </summary>
            public Pane AllToolboxFunctionality
            {
                get { return _toolboxCustomization; }
                internal set { _toolboxCustomization = value; }
            }

            protected Pane _help;

            /// <summary>
            /// Get the help pane.
            /// </summary>
            public Pane Help
            {
                get { return _help; }
                internal set { _help = value; }
            }

            protected Pane _files;

            /// <summary>
            /// Get the files view pane.
            /// </summary>
            public Pane Files
            {
                get { return _files; }
                internal set { _files = value; }
            }

            protected Pane _table;

            /// <summary>
            /// Get the tabular data pane.
            /// </summary>
            public Pane Table
            {
                get { return _table; }
                internal set { _table = value; }
            }

            protected Pane _chart;

            /// <summary>
            /// Get the chart pane.
            /// </summary>
            public Pane Chart
            {
                get { return _chart; }
                internal set { _chart = value; }
            }

            protected Pane _sceneForCharting;

            /// <summary>
            /// Get the scene graph pane for charting.
            /// </summary>
            public Pane SceneGraphForCharting
            {
                get { return _sceneForCharting; }
                internal set { _sceneForCharting = value; }
            }

            protected Pane _sceneForGeometry;

            /// <summary>
            /// Get the scene graph pane for geometry.
            /// </summary>
            public Pane SceneGraphForGeometry
            {
                get { return _sceneForGeometry; }
                internal set { _sceneForGeometry = value; }
            }

            protected Pane _messages;

            /// <summary>
            /// Get the messages view pane.
            /// </summary>
            public Pane Messages
            {
                get { return _messages; }
                internal set { _messages = value; }
            }

            protected Pane _progress;

            /// <summary>
            /// Get the progress pane.
            /// </summary>
            public Pane Progress
            {
                get { return _progress; }
                internal set { _progress = value; }
            }

            protected Pane _developer;

            /// <summary>
            /// Get the developer tools pane.
            /// </summary>
            /// <value>The developer.</value>
            public Pane Developer
            {
                get { return _developer; }
                internal set { _developer = value; }
            }

            protected Pane _customer1;

            /// <summary>
            /// Get the first customer pane.
            /// </summary>
            public Pane Customer1
            {
                get { return _customer1; }
                internal set { _customer1 = value; }
            }

            protected Pane _customer2;

            /// <summary>
            /// Get the second customer pane.
            /// </summary>
            public Pane Customer2
            {
                get { return _customer2; }
                internal set { _customer2 = value; }
            }

            protected Pane _tab;

            /// <summary>
            /// TabContext pane.
            /// </summary>
            public Pane TabContext
            {
                get { return _tab; }
                internal set { _tab = value; }
            }

            #endregion

            internal void AddCustomerPane(Pane pane)
            {
                // Names are unique across predefined and customer panes. A name that already
                // resolves through the indexer throws, even for a predefined pane whose property
                // name matches.
                if (this[pane.Name] != null)
                {
                    throw new System.ArgumentException(string.Format("The specific pane name {0} is already used.", pane.Name));
                }
                _customerPanes.Add(pane);
            }

            /// <summary>
            /// Gets the customer pane.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <returns>The pane, or null if there is none with this name.</returns>
            public Pane GetCustomerPane(string name)
            {
                // Linear, case-sensitive search; the first match wins, and null is returned when
                // nothing matches.
                foreach (Pane p in this._customerPanes)
                {
                    if (p.Name == name)
                    {
                        return p;
                    }
                }
                return null;
            }
        }
    }
}
