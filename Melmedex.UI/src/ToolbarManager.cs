using System;
using System.Collections.Generic;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// Handles the toolbar area of the UI
    /// </summary>
    public class ToolbarManager : IDisposable
    {
        #region Declarations
        internal delegate void ErrorEncounteredDelegate(IEvent error);
        internal event ErrorEncounteredDelegate ErrorEncountered;

        public const string TOOLBAR_PROJECT = "Project";
        /// <summary>
        /// Both names map to the same toolbar, so a lookup by either reaches the Project toolbar.
        /// </summary>
        public const string TOOLBAR_DEFAULT = "Project";

        /// <summary>
        /// The quick-access bar is never stored in the toolbar dictionary; MakeToolBar skips it by
        /// this name.
        /// </summary>
        public const string TOOLBAR_QUICKACCESS = "Framework.QuickAccessBar";
        #endregion

        #region Members
        private Window _owner;
        private Dictionary<string, GuiEntity_ToolBar> _toolbars = new Dictionary<string, GuiEntity_ToolBar>();
        private SelectionMetaData _selectionMetaData = new SelectionMetaData();
        private Dictionary<string, GuiEntity> _dynamicEntries = new Dictionary<string, GuiEntity>();
        private SpecialToolBars _specialToolbars = new SpecialToolBars();
        #endregion Members

        #region Construction
        internal ToolbarManager(Window owner)
        {
            _owner = owner;
        }
        #endregion Construction

        #region IPublic Implementation
        #region Published API members
        /// <summary>
        /// Gets the names of all the currently loaded toolbars
        /// </summary>
        /// <since>22.1</since>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Public)]
        public IEnumerable<string> ToolbarNames
        {
            // Enumerates the live key collection lazily, so adding or removing a toolbar while a
            // caller is still iterating throws.
            get
            {
                foreach (string s in _toolbars.Keys)
                {
                    yield return s;
                }
            }
        }

        /// <summary>
        /// Given a toolbar name, gets the toolbar, or null if there is none with that name
        /// </summary>
        /// <param name="name">The toolbar name</param>
        /// <since>22.1</since>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Public)]
        public ToolBar GetToolBar(string name)
        {
            GuiEntity_ToolBar toolbarEntity = GetToolBarEntity(name);
            if (toolbarEntity != null) return toolbarEntity.ToolBar;

            return null;
        }
        #endregion

        /// <summary>
        /// Returns a new array each call; its order follows the dictionary's enumeration order.
        /// </summary>
        internal ToolBar[] ToolBars
        {
            get
            {
                ToolBar[] tbs = new ToolBar[_toolbars.Count];
                int i = 0;

                foreach (GuiEntity_ToolBar gebar in _toolbars.Values)
                {
                    tbs[i] = gebar.ToolBar;
                    i++;
                }

                return tbs;
            }
        }

        /// <summary>
        /// Write-only. Items that are not buttons, combo boxes or drop-down buttons keep their
        /// current enabled state, and null toolbars or items are skipped.
        /// </summary>
        internal bool Enabled
        {
            set
            {
                foreach (GuiEntity_ToolBar gebar in _toolbars.Values)
                {
                    ToolBar toolbar = gebar.ToolBar;

                    if (toolbar != null)
                    {
                        for (int i = 0; i < toolbar.Items.Count; i++)
                        {
                            ToolBarItem item = toolbar.Items[i];
                            if (item != null)
                            {
                                ToolBarButton button = item as ToolBarButton;
                                if (button != null)
                                {
                                    button.Enabled = value;
                                }
                                else
                                {
                                    ToolBarComboBox combo = item as ToolBarComboBox;
                                    if (combo != null)
                                    {
                                        combo.Enabled = value;
                                    }
                                    else
                                    {
                                        ToolBarDropDownButton dropButton = item as ToolBarDropDownButton;
                                        if (dropButton != null)
                                        {
                                            dropButton.Enabled = value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        internal GuiEntity[] ToolBarEntities
        {
            get
            {
                GuiEntity[] tbs = new GuiEntity[_toolbars.Count];
                int i = 0;

                foreach (GuiEntity_ToolBar toolbar in _toolbars.Values)
                {
                    tbs[i] = toolbar;
                    i++;
                }

                return tbs;
            }
        }

        internal SpecialToolBars SpecialToolbars
        {
            get { return _specialToolbars; }
        }

        /// <summary>
        /// Given a toolbar name, gets the toolbar, or null if there is none with that name
        /// </summary>
        internal GuiEntity_ToolBar this[String name]
        {
            get
            {
                return GetToolBarEntity(name);
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an unknown name; a null name throws from the
        /// dictionary.
        /// </summary>
        internal GuiEntity_ToolBar GetToolBarEntity(string name)
        {
            if (_toolbars.ContainsKey(name))
            {
                return _toolbars[name];
            }

            return null;
        }

        internal int ToolBarCount
        {
            get { return _toolbars.Count; }
        }

        /// <summary>
        /// Adds a custom toolbar item (button, dropdown button, toolbar, or menu item) to any toolbar.
        /// It cannot be used to save a dynamic UI layout, nor are dynamic UI entities registered with the UIRegistry
        /// or a GuiSection. Each dynamic UI item must be tracked and removed manually by calling the
        /// RemoveDynamicEntity method.
        /// </summary>
        /// <param name="type">The type of UI entity to create (ex: toolbar, menuItem)</param>
        /// <param name="name">The name of the UI entity as it appears in the menu (ex: "Start Loop").</param>
        /// <param name="imageName">The name of the image to use for the UI entity (ex: "AEPostMonLoop"). Empty and null
        ///                     image names will use a default image in the UI.</param>
        /// <param name="imageLib">The image library house the image to use for the UI entity. If an image that does not
        ///                 exist in the library is used a default image will be substituted in the UI.</param>
        /// <param name="priority">The priority order of the UI entity. If a menu, the lower number is placed at the
        ///                    top of the menu (ex: File menu).</param>
        /// <param name="location">List of strings that define the location of the UI entity (ex: Simulation/Post/Loops).</param>
        /// <param name="op">The operation to perform when the UI entity is interacted with.</param>
        /// <param name="allowNested">If toolbar entry, allow the button to be nested inside a dropdown button.</param>
        /// <param name="isNestable">If toolbar entry, the button can be put inside a dropdown button (ie. a button group)</param>
        public string AddDynamicEntity(ToolBarEntityType type, string name, string imageName, ImageLibrary imageLib, float priority,
            List<string> location, IGuiOperation op, bool allowNested, bool isNestable, bool translateName)
        {
            return AddDynamicEntity(type, name, imageName, imageLib, priority, location, op, allowNested, isNestable, translateName, null);
        }

        /// <summary>
        /// Adds a custom toolbar item (button, dropdown button, toolbar, or menu item) to any toolbar.
        /// It cannot be used to save a dynamic UI layout, nor are dynamic UI entities registered with the UIRegistry
        /// or a GuiSection. Each dynamic UI item must be tracked and removed manually by calling the
        /// RemoveDynamicEntity method.
        /// </summary>
        /// <param name="type">The type of UI entity to create (ex: toolbar, menuItem)</param>
        /// <param name="name">The name of the UI entity as it appears in the menu (ex: "Start Loop").</param>
        /// <param name="imageName">The name of the image to use for the UI entity (ex: "AEPostMonLoop"). Empty and null
        ///                     image names will use a default image in the UI.</param>
        /// <param name="imageLib">The image library house the image to use for the UI entity. If an image that does not
        ///                 exist in the library is used a default image will be substituted in the UI.</param>
        /// <param name="priority">The priority order of the UI entity. If a menu, the lower number is placed at the
        ///                    top of the menu (ex: File menu).</param>
        /// <param name="location">List of strings that define the location of the UI entity (ex: Simulation/Post/Loops).</param>
        /// <param name="op">The operation to perform when the UI entity is interacted with.</param>
        /// <param name="allowNested">If toolbar entry, allow the button to be nested inside a dropdown button.</param>
        /// <param name="isNestable">If toolbar entry, the button can be put inside a dropdown button (ie. a button group)</param>
        /// <param name="stateID">If toolbar entry, the id used for keeping track of the button's state</param>
        public string AddDynamicEntity(ToolBarEntityType type, string name, string imageName, ImageLibrary imageLib, float priority,
            List<string> location, IGuiOperation op, bool allowNested, bool isNestable, bool translateName, string stateID)
        {
            // A state ID opts the entry into Multi enabling, so it can stay usable during a
            // background lock that enables Multi. Without one it gets no op class and stays
            // locked.
            OpClass enablingOpClasses = string.IsNullOrEmpty(stateID) ? OpClass.None : OpClass.Multi;
            GuiOperationMetaData entry = GuiOperationMetaData.BuildToolbarEntry(type, name, imageName, imageLib, priority,
                location, new GuiOperationContext(), op, allowNested, isNestable, enablingOpClasses);

            entry.TranslateName = translateName;

            string category = entry.ToolBarGroup;
            // Dynamic entries may name a group that no registered operation created, so the
            // toolbar is built on demand. Built this way, it starts hidden outside unit testing.
            if (!_toolbars.ContainsKey(category))
            {
                MakeToolBar(category);
            }

            string result;
            GuiEntity_ToolBar toolbar = _toolbars[category];
            GuiEntity guiEntity = null;
            if (entry.IsToolBarDropDownButton)
            {
                guiEntity = toolbar.AddToolBarDropDownButton(entry);
            }
            else if (entry.IsToolBarComboBox)
            {
                guiEntity = toolbar.AddToolBarComboBox(entry);
            }
            else if (entry.IsMenu)
            {
                // A menu or menu item without a ButtonMenuLocation is silently skipped, and an
                // empty string is returned.
                if (entry.ButtonMenuLocation != null)
                {
                    guiEntity = toolbar.AddMenu(entry, new List<string>(entry.ButtonMenuLocation));
                }
            }
            else if (entry.IsMenuItem)
            {
                if (entry.ButtonMenuLocation != null)
                {
                    guiEntity = toolbar.AddMenuItem(entry,
                        new List<string>(entry.ButtonMenuLocation));
                }
            }
            else
            {
                guiEntity = toolbar.AddToolBarButton(entry);
            }

            if (guiEntity != null)
            {
                // The key is unique per call. A second entry with the same toolbar and name gets
                // "_1", then "_2", and so on, so each caller can remove its own entry.
                string entryBase = "DynamicEntity:Toolbar:" + category + ":" + guiEntity.EntityName;
                string key = entryBase;
                int dupChecker = 1;
                while (_dynamicEntries.ContainsKey(key))
                {
                    key = entryBase + "_" + dupChecker;
                    dupChecker++;
                }
                _dynamicEntries.Add(key, guiEntity);

                result = key;
            }
            else
            {
                // An empty result means nothing was added; RemoveDynamicEntiry ignores empty keys.
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Removes a custom toolbar item (button, dropdown button, toolbar, or menu item) that was previously
        /// added by calling the AddDynamicEntry method.
        /// </summary>
        /// <param name="entry">The entry value returned by the AddDynamicEntry method.</param>
        public void RemoveDynamicEntiry(string entry)
        {
            // Unknown, empty or already-removed keys are ignored, so removing twice is harmless.
            if (!string.IsNullOrEmpty(entry) && _dynamicEntries.ContainsKey(entry))
            {
                GuiEntity dynamEnt = _dynamicEntries[entry];
                // Removal goes by the metadata's kind and name, not by entity reference. Any menu
                // or menu item that is not a drop-down or combo box is treated as a button.
                RemoveToolbarItem(dynamEnt.MetaData);
                _dynamicEntries.Remove(entry);
            }
        }

        /// <summary>
        /// Create toolbars with members (toolbar items) from the loaded GuiOperation source.
        /// </summary>
        /// <param name="guiOperationSource">The database of available GUI operations.</param>
        internal void LoadToolBars(GuiOperationRegistry guiOperationSource)
        {
            List<GuiOperationMetaData> pending = new List<GuiOperationMetaData>();
            foreach (GuiOperationMetaData metaData in guiOperationSource)
            {
                if (metaData.IsToolBar)
                {
                    pending.Add(metaData);
                }
            }
            // Toolbars are created in ascending ToolBarPriorityValue order, so lower values are
            // created first. List.Sort is not stable, so equal priorities have no fixed order.
            pending.Sort(new toolBarComparer());

            foreach (GuiOperationMetaData metaData in pending)
            {
                // MakeToolBar throws if two toolbar operations share a name, because
                // Dictionary.Add rejects duplicates.
                GuiEntity_ToolBar newBar = MakeToolBar(metaData.Name);
                newBar.MetaData = metaData;
                newBar.Priority = metaData.ToolBarPriorityValue;
                newBar.Visible = metaData.DefaultVisibility;
                newBar.Enabled = metaData.DefaultEnabling;

                if (SpecialToolbars.IsSpecialToolBar(newBar.EntityName))
                {
                    // The Project toolbar is always visible, so don't allow
                    // it to be hidden
                    newBar.ShowInToolBarsMenu = false;
                }
                else
                {
                    newBar.ShowInToolBarsMenu = metaData.ShowInToolBarsMenu;
                }
            }

            _specialToolbars.QuickAccessBar = new GuiEntity_QuickAccessBar();
            // Assumes a Project toolbar exists; if none was registered, Default is null.
            _specialToolbars.Default = this[TOOLBAR_PROJECT];
        }

        /// <summary>
        /// Loads the toolbars and fills them with the items of the GuiOperation source.
        /// </summary>
        internal void PopulateToolBars(GuiOperationRegistry guiOperationSource)
        {
            // Toolbars defined by metadata must exist first so their priority and visibility are
            // set. Categories created afterwards on demand get defaults only.
            LoadToolBars(guiOperationSource);

            // iterate through all GuiOperationMetaDatas and
            // populate the toolbar entries
            List<GuiOperationMetaData> pendingMenus = new List<GuiOperationMetaData>();
            List<GuiOperationMetaData> pendingMenuItems = new List<GuiOperationMetaData>();

            // Menus and menu items are queued instead of added straight away, so every button and
            // drop-down they may attach to already exists.
            foreach (GuiOperationMetaData metaData in guiOperationSource)
            {
                if (metaData.DisplayOnToolBar)
                {
                    //Instead of overwriting, we need to accumulate
                    _selectionMetaData.AccumulateMetaData(metaData.SelectionMetaData);

                    string category = metaData.ToolBarGroup;
                    if (string.IsNullOrEmpty(category))
                    {
                        category = TOOLBAR_PROJECT;
                    }

                    //If there's a new ToolBarCategory that doesn't exist, we will build one in MakeToolBar
                    if (!_toolbars.ContainsKey(category))
                    {
                        MakeToolBar(category);
                    }

                    AddToolbarItem(_toolbars[category], metaData, pendingMenus, pendingMenuItems);
                }

                if (metaData.DisplayOnQuickAccessBar)
                {
                    // In ASim mode, the new, open and save-as project operations stay off the
                    // quick-access bar. In any other mode, every quick-access operation is added.
                    if (!ApplicationConfiguration.DefaultConfiguration.IsASimMode ||
                        (metaData.OpType != typeof(NewProjectOperation) &&
                         metaData.OpType != typeof(OpenProjectOperation) &&
                         metaData.OpType != typeof(SaveProjectAsOperation)
                        )
                        )
                    {
                        SpecialToolbars.QuickAccessBar.AddAction(metaData);
                    }
                }
            }

            // populate additional menu items
            foreach (GuiOperationMetaData metaData in pendingMenus)
            {
                // An empty ToolBarGroup falls back to Project, as in the earlier loop.
                string category = metaData.ToolBarGroup;
                if (string.IsNullOrEmpty(category))
                {
                    category = TOOLBAR_PROJECT;
                }
                GuiEntity_ToolBar toolbar = _toolbars[category];

                if (metaData.ButtonMenuLocation != null)
                {
                    List<string> location = new List<string>(metaData.ButtonMenuLocation);
                    toolbar.AddMenu(metaData, location);
                }
                else
                {
                    throw new InvalidOperationException(SystemMessage.Format(
                        "Required ButtonMenuLocation not found for GuiOperation " + metaData.Name));
                }
            }

            foreach (GuiOperationMetaData metaData in pendingMenuItems)
            {
                string category = metaData.ToolBarGroup;
                if (string.IsNullOrEmpty(category))
                {
                    category = TOOLBAR_PROJECT;
                }
                GuiEntity_ToolBar toolbar = _toolbars[category];

                if (metaData.ButtonMenuLocation != null)
                {
                    List<string> location = new List<string>(metaData.ButtonMenuLocation);
                    toolbar.AddMenuItem(metaData, location);
                }
                else
                {
                    throw new InvalidOperationException(SystemMessage.Format(
                        "Required ButtonMenuLocation not found for GuiOperation " + metaData.Name));
                }
            }
        }

        private static void AddToolbarItem(GuiEntity_ToolBar toolbar, GuiOperationMetaData metaData,
            List<GuiOperationMetaData> menuQueue, List<GuiOperationMetaData> menuItemQueue)
        {
            if (metaData.IsToolBarDropDownButton)
            {
                toolbar.AddToolBarDropDownButton(metaData);
            }
            else if (metaData.IsToolBarComboBox)
            {
                toolbar.AddToolBarComboBox(metaData);
            }
            else if (metaData.IsMenu)
            {
                menuQueue.Add(metaData);
            }
            else if (metaData.IsMenuItem)
            {
                menuItemQueue.Add(metaData);
            }
            else
            {
                toolbar.AddToolBarButton(metaData);
            }
        }

        internal void InitializeToolBars()
        {
            UIRegistry.GetToolBarStates();
        }

        internal void UnpopulateToolBars(GuiOperationRegistry guiOperationSource)
        {
            // iterate through all GuiOperationMetaDatas and
            // remove the toolbar entries
            foreach (GuiOperationMetaData metaData in guiOperationSource)
            {
                // Quick-access-only operations also go through toolbar removal, which only logs
                // when nothing is found.
                if (metaData.DisplayOnToolBar || metaData.DisplayOnQuickAccessBar)
                {
                    RemoveToolbarItem(metaData);
                }
            }
        }

        /// <summary>
        /// Anything not a drop-down or combo box is removed as a button, including menus and menu
        /// items.
        /// </summary>
        private void RemoveToolbarItem(GuiOperationMetaData metaData)
        {
            string category = metaData.ToolBarGroup;
            if (string.IsNullOrEmpty(category) && !_toolbars.ContainsKey(category ?? string.Empty))
            {
                category = TOOLBAR_PROJECT;
            }
            if (_toolbars.ContainsKey(category))
            {
                GuiEntity removedItem = null;
                GuiEntity_ToolBar toolbar = _toolbars[category];
                if (metaData.IsToolBarDropDownButton)
                {
                    removedItem = toolbar.RemoveToolBarDropDownButton(metaData.Name);
                }
                else if (metaData.IsToolBarComboBox)
                {
                    removedItem = toolbar.RemoveToolBarComboBox(metaData.Name);
                }
                else
                {
                    removedItem = toolbar.RemoveToolBarButton(metaData.Name);
                }

                if (removedItem == null)
                {
                    // A missing item is only logged, not thrown, so unload can continue past
                    // entries that were never added.
                    Console.WriteLine("Error Removing item from toolbar " + metaData.Name + ", No Entity Found");
                }

                if (removedItem != null)
                {
                    GuiPreference.RemoveEntityFromPreference(removedItem.PreferenceID, removedItem);
                }
            }
        }

        internal void Refresh(Melmedex.UI.Views.View activeView)
        {
            SelectionMetaData selMeta = _selectionMetaData.MatchTypes(activeView);
            // Throws NullReferenceException if no Project toolbar exists.
            bool projectToolbarVisible = this[TOOLBAR_PROJECT].Visible;

            int newlyVisibleCount = 0;
            // Starts at 200 as an upper bound, so minTop ends as the smallest Top among visible
            // toolbars, capped at 200.
            int minTop = 200;

            foreach (GuiEntity guiEntity in _toolbars.Values)
            {
                // Toolbars the user has hidden are not refreshed. Hidden toolbars the user has not
                // overridden are still refreshed, because refreshing may make them visible.
                if (guiEntity.Visible || !((guiEntity as GuiEntity_ToolBar)).UserOverriden)
                {
                    using (new Melmedex.Utilities.MelvirenTiming.TimerScope("refresh toolbar " + guiEntity.EntityName))
                    {
                        guiEntity.RefreshEntity(null, null, activeView, selMeta);
                    }

                    if (guiEntity.Visible && (guiEntity as GuiEntity_ToolBar).IsFirstTimeVisible)
                    {
                        // Counts toolbars that became visible for the first time in this refresh;
                        // they are placed by the layout below.
                        newlyVisibleCount++;
                    }

                    if(guiEntity.Visible && minTop > (guiEntity as GuiEntity_ToolBar).ToolBar.Top)
                    {
                        minTop = (guiEntity as GuiEntity_ToolBar).ToolBar.Top;
                    }
                }
            }

            Workspace currentWS = UIManager.Instance.GetWorkspace(_owner);

            if (UIManager.Instance.GetWorkspace(_owner) is ASimWorkspace)
            {
                using (new Melmedex.Utilities.MelvirenTiming.TimerScope("refresh toolbar quick-access-bar"))
                {
                    SpecialToolbars.QuickAccessBar.RefreshEntity(SpecialToolbars.QuickAccessBar, null, activeView, selMeta);
                }
            }

            // Layout runs only when a toolbar first appeared, leaving user-arranged positions
            // untouched otherwise.
            if (newlyVisibleCount != 0)
            {
                int columnNumber = 0;
                int rowBeginHeight = minTop;

                // move prev toolbars visible down
                foreach (GuiEntity guiEntity in _toolbars.Values)
                {
                    if (guiEntity.Visible && !(guiEntity as GuiEntity_ToolBar).IsFirstTimeVisible)
                    {
                        ToolBar toolBar = (guiEntity as GuiEntity_ToolBar).ToolBar;
                        if (toolBar.Top > minTop)
                        {
                            // Each newly shown toolbar is assumed to take one row. Example: with 2
                            // new toolbars of height 25, existing bars below minTop move up by 50
                            // before the new ones are placed.
                            toolBar.Top -= toolBar.Height * newlyVisibleCount;
                        }
                    }
                }

                foreach (GuiEntity guiEntity in _toolbars.Values)
                {
                    if (guiEntity.Visible)
                    {
                        ToolBar toolBar = (guiEntity as GuiEntity_ToolBar).ToolBar;

                        if ((guiEntity as GuiEntity_ToolBar).IsFirstTimeVisible)
                        {
                            // Wraps to a new row only when the bar would overflow the parent, is
                            // not at the row start, and is not on the first row.
                            if (columnNumber + toolBar.PreferredSize.Width > toolBar.Parent.Width && columnNumber != 0
                                && rowBeginHeight != minTop)
                            {
                                columnNumber = 0;
                                rowBeginHeight += toolBar.Height;
                            }

                            //set position
                            toolBar.Location = new Melmedex.UI.Toolkit.Drawing.Point(columnNumber, rowBeginHeight);
                        }

                        //adjust
                        columnNumber = toolBar.Left + toolBar.Width;
                        // Placement continues from the last visible bar, whether newly placed or
                        // existing, so new bars flow after it.
                        rowBeginHeight = toolBar.Top;
                        if (columnNumber > toolBar.Parent.Width || toolBar.Width < toolBar.PreferredSize.Width)
                        {
                            columnNumber = 0; //next row
                            rowBeginHeight += toolBar.Height;
                        }
                    }
                }
            }

            if(currentWS != null)
            {
                Melmedex.UI.Views.TabContextView tabView = currentWS.GetView("TabContext") as Melmedex.UI.Views.TabContextView;
                // The tab panel is resized only when the Project toolbar's visibility no longer
                // matches what the tab view last recorded.
                if(tabView != null && this[TOOLBAR_PROJECT].Visible != tabView.IsToolBarVisible)
                {
                    tabView.AdjustPanelSizeForToolbar();
                }
            }
        }

        internal void ResetToolbarStyle()
        {
            foreach (GuiEntity_ToolBar toolBar in _toolbars.Values)
            {
                foreach (GuiEntity guiEntity in toolBar.GuiEntityList)
                {
                    if (guiEntity is GuiEntity_ToolBarButton)
                    {
                        (guiEntity as GuiEntity_ToolBarButton).ResetButtonStyle();
                    }
                }
            }
        }
        #endregion

        #region Shared Code
        /// <summary>
        /// Create a new toolbar in the owner toolbar collection.
        /// </summary>
        /// <param name="category">The name of the toolbar to create.</param>
        private GuiEntity_ToolBar MakeToolBar(string category)
        {
            ToolBar toolbar = _owner.CreateToolBar();
            GuiEntity_ToolBar toolbarEntity = new GuiEntity_ToolBar();
            toolbarEntity.ToolBar = toolbar;
            // Toolbars start hidden, except in unit testing, so a later refresh can decide
            // visibility and mark them first-time visible.
            toolbarEntity.Visible = GuiEntity.UnitTesting ? true : false;
            toolbarEntity.EntityName = category;

            ColorScheme.SetToolbarStyle(toolbar);

            // The quick-access bar is returned but not registered, so it never appears in
            // ToolbarNames or layout.
            if (category != TOOLBAR_QUICKACCESS)
            {
                _toolbars.Add(category, toolbarEntity);
            }

            return toolbarEntity;
        }

        public void Dispose()
        {
            if (_toolbars != null)
            {
                foreach (KeyValuePair<string, GuiEntity_ToolBar> kvp in _toolbars)
                {
                    kvp.Value.Dispose();
                }
                _toolbars.Clear();
            }
        }
        #endregion

        internal class SpecialToolBars
        {
            public SpecialToolBars() {}
            internal GuiEntity_QuickAccessBar QuickAccessBar { get; set; }
            internal GuiEntity_ToolBar Default { get; set; }

            internal bool IsSpecialToolBar(string name)
            {
                // Special toolbars are hidden from the toolbars menu, so the user cannot toggle
                // them.
                return (name == TOOLBAR_PROJECT || name == ToolbarManager.TOOLBAR_QUICKACCESS);
            }
        }

        private class toolBarComparer : IComparer<GuiOperationMetaData>
        {
            public int Compare(GuiOperationMetaData x, GuiOperationMetaData y)
            {
                if (x.ToolBarPriorityValue > y.ToolBarPriorityValue) return 1;
                if (y.ToolBarPriorityValue > x.ToolBarPriorityValue) return -1;
                return 0;
            }
        }
    }
}
