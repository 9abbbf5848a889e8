/*
 * Defines the test manager workspace. It sets display options, creates the page manager's panes
 * and arranges them into a components layout and a schematic layout, then hides most panes. It
 * also reports, with a lazily cached lookup, whether an addin whose assembly name contains
 * "TestManagerAddin" is loaded. InitializeLayout has to create the page manager first, then the
 * panes, then build the layouts and hide panes, and only then set background colours. It returns
 * the schematic layout.
 */
using Melmedex.UI.Views;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Utilities;

namespace Melmedex.UI.Workspaces
{
    internal class TestManagerWorkspace : Workspace
    {
        #region Member Fields

        internal const string TestManagerWorkspaceName = "TestManager";
        /// <summary>
        /// Both flags cache the addin lookup, so the addin list is read only on the first access.
        /// </summary>
        bool _addinChecked;

        bool _testManagerAddinLoaded;
        /// <summary>
        /// Matched as a case-sensitive substring of each addin's assembly name, not as an exact
        /// name.
        /// </summary>
        const string TestManagerAddinName = "TestManagerAddin";

        #endregion

        #region Constructor

        internal TestManagerWorkspace(string name, FrameWindow frameWindow) : base(name, frameWindow) { }

        #endregion

        #region Helper Fields

        /// <summary>
        /// Returns true if the TestManagerAddin is loaded in this instance of Workbench.
        /// </summary>
        internal bool IsTestManagerAddinLoaded
        {
            get
            {
                // After the first read, the cached result is returned even if the set of loaded
                // addins changes later.
                if (!this._addinChecked)
                {
                    _addinChecked = true;
                    foreach (AddinInformation addinInformation in CurrentContext.AsQueryContext.AddinManager.GetAddins())
                    {
                        // Entries that are null or have an empty assembly name are skipped; the
                        // first match stops the loop.
                        if (addinInformation != null && !string.IsNullOrEmpty(addinInformation.AddinAssemblyName) && addinInformation.AddinAssemblyName.Contains(TestManagerAddinName))
                        {
                            this._testManagerAddinLoaded = true;
                            break;
                        }
                    }
                }
                return _testManagerAddinLoaded;
            }
        }

        #endregion

        #region Overridden Method

        protected override Layout InitializeLayout()
        {
            // Created before the pane calls below, which all go through this page manager.
            this._pageManager = new PageManager(this);

            OptionsHelper.ShowHeaderRowInPropertyView = false;
            OptionsHelper.ShowTableHeaders = false;
            OptionsHelper.ShowTableOperations = true;
            OptionsHelper.ShowExploreOperation = true;
            OptionsHelper.ShowToggleGraphicsFullScreenOperation = true;
            // Turns the new look on by default but keeps the user's choice if they set it
            // themselves.
            if (!OptionsHelper.NewLookAndFeelOverridenByUser)
            {
                OptionsHelper.NewLookAndFeel = true;
            }

            OptionsHelper.DisableUIWithBackgroundTransaction = false;
            PageManager.CreateToolboxPane();
            PageManager.CreateToolboxCustomizationPane();
            PageManager.CreateProjectPane();
            PageManager.CreateHelpPane();
            PageManager.CreateFilesPane();
            PageManager.CreateCustomerPanes();
            PageManager.CreateOutlinePane();
            PageManager.CreatePropertyPane();
            PageManager.CreateChartPane();
            PageManager.CreateTabularPane();
            PageManager.CreateDeveloperPane();
            PageManager.CreateMessagesPane();
            PageManager.CreateProgressPane();
            PageManager.CreateTabPane();

            // Created here and docked only in the schematic layout, where it stays visible after
            // the hiding below.
            Pane graphicsPane = new Pane("Graphics", this._winMgr);
            graphicsPane.AlwaysOnTop = true;
            graphicsPane.Autohide = false;
            graphicsPane.ShowHeader = true;

            Layout winLayout = null;

            // Builds the components layout from the toolbox pane. Each Add docks a pane beside one
            // already placed in this layout, at the given side and fraction.
            winLayout = PageManager.CreateWindowLayout(ComponentsLayout, PageManager.ToolboxPane);
            winLayout.Add(PageManager.ToolboxCustomizationPane, PageManager.ToolboxPane, WindowDockLocation.Right, 0.75f);
            winLayout.Add(PageManager.CustomerPane1, PageManager.ToolboxCustomizationPane, WindowDockLocation.Right, 0.75f);
            winLayout.Add(PageManager.HelpPane, PageManager.CustomerPane1, WindowDockLocation.Right, 0.3f);
            winLayout.Add(PageManager.ProjectPane, PageManager.CustomerPane1, WindowDockLocation.Left, 0.25f);
            winLayout.Add(PageManager.MessagesPane, PageManager.CustomerPane1, WindowDockLocation.Bottom, 0.3f);
            // The project pane is hidden right after docking, but the panes added later keep using
            // it or its neighbours as anchors.
            winLayout.Hide(PageManager.ProjectPane);
            winLayout.Add(PageManager.DeveloperPane, PageManager.MessagesPane, WindowDockLocation.Right, 0.5f);
            winLayout.Add(PageManager.ProgressPane, PageManager.MessagesPane, WindowDockLocation.Bottom, 0.5f);
            winLayout.Add(PageManager.CustomerPane2, PageManager.CustomerPane1, WindowDockLocation.Right, 0.5f);
            winLayout.Add(PageManager.OutlinePane, PageManager.CustomerPane1, WindowDockLocation.Bottom, 0.75f);
            winLayout.Add(PageManager.PropertyPane, PageManager.OutlinePane, WindowDockLocation.Bottom, 0.4f);
            winLayout.Add(PageManager.TablePane, PageManager.CustomerPane2, WindowDockLocation.Left, 0.75f);
            winLayout.Add(PageManager.ChartPane, PageManager.TablePane, WindowDockLocation.Bottom, 0.4f);

            // The variable is reused, so the schematic layout built from here is the one returned.
            winLayout = PageManager.CreateWindowLayout(SchematicLayout, PageManager.ToolboxPane);
            // The tab pane is hidden here only when the user hasn't asked to always show tab
            // context.
            if (!OptionsHelper.AlwaysShowTabContext)
            {
                winLayout.Hide(PageManager.TabPane);
            }
            winLayout.Add(PageManager.ToolboxCustomizationPane, PageManager.ToolboxPane, WindowDockLocation.Right, 0.75f);
            winLayout.Add(PageManager.ProjectPane, PageManager.ToolboxCustomizationPane, WindowDockLocation.Right, 0.75f);
            winLayout.Add(PageManager.HelpPane, PageManager.ProjectPane, WindowDockLocation.Right, 0.3f);
            winLayout.Add(PageManager.FilesPane, PageManager.ProjectPane, WindowDockLocation.Bottom, 0.3f);
            winLayout.Hide(PageManager.FilesPane);
            winLayout.Add(PageManager.OutlinePane, PageManager.ProjectPane, WindowDockLocation.Right, 0.75f);

            // The graphics pane docks left of the project pane with a 0.5 fraction.
            winLayout.Add(graphicsPane, PageManager.ProjectPane, WindowDockLocation.Left, 0.5f);
            winLayout.Add(PageManager.PropertyPane, PageManager.OutlinePane, WindowDockLocation.Bottom, 0.5f);

            winLayout.Add(PageManager.MessagesPane, PageManager.ProjectPane, WindowDockLocation.Bottom, 0.4f);
            winLayout.Add(PageManager.ProgressPane, PageManager.MessagesPane, WindowDockLocation.Bottom, 0.5f);
            winLayout.Add(PageManager.DeveloperPane, PageManager.MessagesPane, WindowDockLocation.Right, 0.5f);

            // Hidden only after every pane that docks against it has been added.
            winLayout.Hide(PageManager.ProjectPane);
            // Hide the misc panes in all layouts
            _winMgr.HideInAllLayouts(PageManager.HelpPane);
            _winMgr.HideInAllLayouts(PageManager.ToolboxPane);
            _winMgr.HideInAllLayouts(PageManager.ToolboxCustomizationPane);
            _winMgr.HideInAllLayouts(PageManager.DeveloperPane);
            _winMgr.HideInAllLayouts(PageManager.MessagesPane);
            _winMgr.HideInAllLayouts(PageManager.FilesPane);
            _winMgr.HideInAllLayouts(PageManager.CustomerPane1);
            _winMgr.HideInAllLayouts(PageManager.CustomerPane2);
            _winMgr.HideInAllLayouts(PageManager.ChartPane);
            _winMgr.HideInAllLayouts(PageManager.TablePane);
            _winMgr.HideInAllLayouts(PageManager.TabPane);
            _winMgr.HideInAllLayouts(PageManager.ProgressPane);

            Color whiteColor = Palette.White;
            // Each pane is checked for an active control before its background is set, since a
            // pane may not have one.
            if (PageManager.ProjectPane.ActiveControl != null)
            {
                PageManager.ProjectPane.ActiveControl.BackColor = whiteColor;
            }
            if (PageManager.OutlinePane.ActiveControl != null)
            {
                PageManager.OutlinePane.ActiveControl.BackColor = whiteColor;
            }
            if (PageManager.PropertyPane.ActiveControl != null)
            {
                PageManager.PropertyPane.ActiveControl.BackColor = whiteColor;
            }
            if (PageManager.ToolboxPane.ActiveControl != null)
            {
                PageManager.ToolboxPane.ActiveControl.BackColor = whiteColor;
            }
            if (PageManager.TablePane.ActiveControl != null)
            {
                PageManager.TablePane.ActiveControl.BackColor = whiteColor;
            }

            return winLayout;
        }

        /// <summary>
        /// Keeps the base workspace's choice of default view for every layout name.
        /// </summary>
        protected override View GetDefaultViewToFocus(string layoutName)
        {
            return base.GetDefaultViewToFocus(layoutName);
        }

        #endregion
    }
}
