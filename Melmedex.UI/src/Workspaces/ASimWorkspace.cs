using System;

using Melmedex.Utilities;

using Palette = Melmedex.Utilities.Palette;

using Melmedex.UI.Selection;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Views;

namespace Melmedex.UI.Workspaces
{
    /// <summary>
    /// The ASimWorkspace.
    /// </summary>
    [Obsolete("Use ASimWorkspace")]
    internal class ASimHTMLWorkspace : ASimWorkspace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ASimHTMLWorkspace" /> class.        
        /// </summary>
        /// <param name="name">The workspace name.</param>
        /// <param name="frameWindow">The frame window.</param>
        public ASimHTMLWorkspace(string name, FrameWindow frameWindow) : base(name, frameWindow) { }
    }

    /// <summary>
    /// Workspace used for the simulation mode; it builds the startup layouts and applies the mode's
    /// styling.
    /// </summary>
    internal class ASimWorkspace : Workspace
    {
        #region Constants

        internal const string ASimWorkspaceName = "ASim";
        internal const string ASimHTMLWorkspaceName = "ASimHTML";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ASimWorkspace" /> class.        
        /// </summary>
        /// <param name="name">The workspace name.</param>
        /// <param name="frameWindow">The frame window.</param>
        internal ASimWorkspace(string name, FrameWindow frameWindow)
            : base(name, frameWindow)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This function registers all the views, ribbon contents.
        /// </summary>
        protected override void RegisterViewsAndContents() { }

        /// <summary>
        /// Creates the panes, the layout and specifies the pane layout.
        /// </summary>
        /// <returns>
        /// The UI layout that has to be used as start up layout by the framework specific to the workspace.
        /// </returns>
        protected override Layout InitializeLayout()
        {
            // The page manager must exist before any pane or layout is created below.
            _pageManager = new PageManager(this);

            OptionsHelper.StartWithHomeLayout = false;

            if (OptionsHelper.IsWebUILoaded)
            {
                OptionsHelper.EmbedDataReferencePropertyInDetailView = true;
                OptionsHelper.EnableHtmlProtoType = true;
            }

            // The explore operation needs both the simulation mode and the developer-actions
            // feature flag.
            OptionsHelper.ShowExploreOperation = ApplicationConfiguration.DefaultConfiguration.IsASimMode 
            && Features.Current.GetFeatureState("ASim.UI.DeveloperActionsMenu").IsEnabled;

            OptionsHelper.EnableStartPage = false;
            OptionsHelper.OpenLayouInNewTab = true;
            OptionsHelper.ReuseTabForLayout = true;  // it will allow the same tab to be reused like a MDI window.

            // All panes must exist before any layout is built, because the layouts dock these
            // panes.
            PageManager.CreateAllPanes();


            // The home layout is created only in simulation mode; StartWithHomeLayout is still
            // false, so it is not the start layout.
            if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                PageManager.CreateHomeLayout();

            // Create WebUI only layout
            if (OptionsHelper.IsWebUILoaded)
            {
                // This layout should be created first, so that the project pane will be displayed by default
                PageManager.CreateWebUILayout();
            }

            // Layout creation order decides tab order; the schematic layout is created last and is
            // the one returned as the startup layout.
            PageManager.CreateComponentLayout();
            Layout startLayout = PageManager.CreateSchematicLayout();

            // Runs after every layout exists so that each one is covered.
            PageManager.HideUncommonPanesFromAllLayouts();

            return startLayout;
        }

        protected override void SetupInitialVisibilities()
        {
            // The status bar follows the active tab's setting and is hidden when no tab exists
            // yet.
            if (CurrentTab != null)
            {
                FrameWindow.Window.StatusBar.Visible = CurrentTab.EnableStatusBar;
            }
            else
            {
                FrameWindow.Window.StatusBar.Visible = false;
            }

            // Only at first setup in simulation mode: every toolbar is hidden, and all but
            // "Project" are flagged as user-overridden so they are not shown again automatically.
            if (CurrentTab == null && ApplicationConfiguration.DefaultConfiguration.IsASimMode)
            {
                // Hide all toolbars; all except "Project" are marked as overridden by the user
                foreach (GuiEntity_ToolBar toolbar in FrameWindow.ToolbarManager.ToolBarEntities)
                {
                    toolbar.Visible = false;
                    if (toolbar.EntityName != "Project")
                        toolbar.UserOverriden = true;
                }
            }

            // The first menu bar is shown only outside simulation mode.
            FrameWindow.Window.MenuBars[0].Visible = !ApplicationConfiguration.DefaultConfiguration.IsASimMode;
            
            // Created once; later calls reuse the existing mediator.
            if (_outlineSelectionMediator == null)
            {
                _outlineSelectionMediator = new OutlineSelectionMediator(this);
            }
        }

        protected override void RefreshViews()
        {
            base.RefreshViews();
            
            if (OptionsHelper.IsWebUILoaded)
            {
                // With the web UI loaded, project units are turned back on at every refresh.
                OptionsHelper.UseProjectUnit = true;
            }

        }

        /// <summary>
        /// Sets the simulation-mode options and paints the main panes' active controls white. Panes
        /// that are missing, or that have no active control, are skipped.
        /// </summary>
        protected void ApplyASimStyle()
        {
            // hide the headers when ASim is enabled
            OptionsHelper.ShowHeaderRowInPropertyView = false;
            OptionsHelper.ShowTableHeaders = false;
            OptionsHelper.ShowTableOperations = true;
            OptionsHelper.ShowToggleGraphicsFullScreenOperation = true;

            // turn on new look and feel only if it isn't already overriden by the user.  
            if (!OptionsHelper.NewLookAndFeelOverridenByUser)
                OptionsHelper.NewLookAndFeel = true;

            OptionsHelper.UseProjectUnit = true;

            Color backgroundColor = Palette.White;

            // white control background on hidden panes
            Pane pane = Pane.GetPaneByName("Project");
            if (pane != null && pane.ActiveControl != null)
            {
                pane.ActiveControl.BackColor = backgroundColor;
            }

            pane = Pane.GetPaneByName("OutlinePane");
            if (pane != null && pane.ActiveControl != null)
            {
                pane.ActiveControl.BackColor = backgroundColor;
            }

            pane = Pane.GetPaneByName("DetailsPane");
            if (pane != null && pane.ActiveControl != null)
            {
                pane.ActiveControl.BackColor = backgroundColor;
            }

            pane = Pane.GetPaneByName("ToolboxPane");
            if (pane != null && pane.ActiveControl != null)
            {
                pane.ActiveControl.BackColor = backgroundColor;
            }

            pane = Pane.GetPaneByName("TabularPane");
            if (pane != null && pane.ActiveControl != null)
            {
                pane.ActiveControl.BackColor = backgroundColor;
            }
        }

        #endregion        
    }
}
