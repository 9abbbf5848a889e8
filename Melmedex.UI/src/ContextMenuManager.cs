/*
 * Builds named context menus from operation metadata in a GuiOperationRegistry, shows them, and
 * tracks "dynamic" entries that callers add and remove around each show. The registry is handed in
 * through PopulateContextMenus and consumed lazily on first need. Submenus are laid out first,
 * ordered by location depth, then items, ordered by descending priority. After that the registry
 * reference is dropped. Each show raises the cancellable BeforeContextMenuShow, clears non-session
 * dynamic entries, and publishes a BeforeShown event while MenuToPopup names the target menu so
 * listeners can add entries. It then refreshes the menu against the sending view and displays it
 * if it is still visible.
 */
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using UIControl = Melmedex.UI.Toolkit.Control;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;
using Melmedex.Core.Events;

namespace Melmedex.UI
{
    [Published(SupportLevel.External)]
    public sealed class ContextMenuManager
    {
        /// <summary>
        /// The "Standard" menu. It is also stored in _namedContextMenus under that name, so the
        /// property, the indexer and the name lookup all reach the same object.
        /// </summary>
        private GuiEntity_ContextMenu _defaultContextMenu;
        /// <summary>
        /// Menus keyed by name. The indexer creates a missing entry on first lookup, so any name
        /// that is ever used ends up here.
        /// </summary>
        private Dictionary<string, GuiEntity_ContextMenu> _namedContextMenus = new Dictionary<string, GuiEntity_ContextMenu>();
        /// <summary>
        /// Union of the selection metadata of every submenu and item placed on a context menu.
        /// MatchTypes later narrows it to what applies to a given sending view before a refresh.
        /// </summary>
        private SelectionMetaData _selectionMetaData = new SelectionMetaData();
        /// <summary>
        /// Set once population has run. From then on PopulateContextMenus returns at once, and
        /// UnpopulateContextMenus only does anything while this is set.
        /// </summary>
        private bool _isPopulated;
        /// <summary>
        /// Registry waiting to be consumed. It is set to null after population.
        /// </summary>
        private GuiOperationRegistry _registry;
        /// <summary>
        /// One context shared by every submenu loaded by LoadMenus and by every item shown only on
        /// context menus (not on menu bar or tool bar).
        /// </summary>
        private GuiOperationContext _uiContextForContextMenuOnly;
        /// <summary>
        /// Name of the menu being built while BeforeShown listeners run. The AddDynamicEntity
        /// overloads without a menu name, and AddDynamicEntities, add to this menu. A null value
        /// resolves to the default menu through the indexer.
        /// </summary>
        internal string MenuToPopup = null;
        /// <summary>
        /// Reentrancy guard for Show. A nested Show call made while one is in progress, for example
        /// from a BeforeContextMenuShow handler, returns without doing anything.
        /// </summary>
        private bool _isAboutToShowContextMenu;
        /// <summary>
        /// Dynamic entities keyed by the unique names that AddToDynamicEntryList returns to
        /// callers. These keys are what RemoveDynamicEntity expects.
        /// </summary>
        private Dictionary<string, GuiEntity> _dynamicEntries = new Dictionary<string, GuiEntity>();
        /// <summary>
        /// Keys of dynamic entries that survive the clear done before every show. Only
        /// RemoveDynamicEntity drops them from this set.
        /// </summary>
        private Set<string> _dynamicEntriesForSession = new Set<string>();
        /// <summary>
        /// Arguments for BeforeContextMenuShow. Handlers may set Canceled to stop the menu from
        /// being shown.
        /// </summary>
        public class ContextMenuEventArgs : System.EventArgs
        {
            private string _name;
            private Melmedex.UI.Views.View _sender = null;
            private object _source = null;
            private Melmedex.UI.Toolkit.Drawing.Point _pt;
            private bool _cancelled = false;

            internal ContextMenuEventArgs(string name, Melmedex.UI.Views.View sendingView, object source, Melmedex.UI.Toolkit.Drawing.Point pt)
            {
                _name = name;
                _sender = sendingView;
                _source = source;
                _pt = pt;
            }

            public string ContextMenuName
            {
                get { return _name; }
            }

            public object Source
            {
                get { return _source; }
            }

            public Melmedex.UI.Views.View View
            {
                // Returns View.NullView rather than null when no sending view was given, so
                // handlers need no null check.
                get
                {
                    if (_sender != null)
                    {
                        return _sender;
                    }

                    return Melmedex.UI.Views.View.NullView;
                }
            }

            public Melmedex.UI.Toolkit.Drawing.Point Position
            {
                get { return _pt; }
            }

            /// <summary>
            /// Read by ShowContextMenu right after the handlers run. When true, the show stops
            /// before any dynamic entries are cleared.
            /// </summary>
            public bool Canceled
            {
                get { return _cancelled; }
                set { _cancelled = value; }
            }
        }

        public delegate void BeforeContextMenuShowEventDelegate(object sender, ContextMenuEventArgs args);
        /// <summary>
        /// Raised first in every show, before the sending view is checked for null, so handlers can
        /// receive View.NullView.
        /// </summary>
        public event BeforeContextMenuShowEventDelegate BeforeContextMenuShow;

        public delegate void ErrorEncounteredDelegate(IEvent error);
        public event ErrorEncounteredDelegate ErrorEncountered;

        /// <summary>
        /// Used wherever a menu name is null or empty, and for metadata that names no context menu.
        /// </summary>
        public const string DefaultContextMenuName = "Standard";
        public const string QuickAccessBar = "QuickAccessBar";

        internal const string HomeMenu = "Home";

        /// <summary>
        /// This is a special prefix, reserved for internal use only.
        /// </summary>
        internal const string ReservedMenuPrefix = "Reserved_";

        /// <summary>
        /// Separates several target menus in one ContextMenuName. For example, "Standard;Home"
        /// places the entry on both menus.
        /// </summary>
        private const char MenuNameSeparator = ';';
        /// <summary>
        /// Registers the default menu under its name and hooks its Closed event, so closing it
        /// publishes an AfterClosed event.
        /// </summary>
        internal ContextMenuManager()
        {
            ContextMenu contextMenu = new ContextMenu();
            _defaultContextMenu = new GuiEntity_ContextMenu(contextMenu, DefaultContextMenuName);
            _defaultContextMenu.ContextMenu.Closed += _contextMenu_Closed;
            _uiContextForContextMenuOnly = new GuiOperationContext();
            _namedContextMenus.Add(_defaultContextMenu.EntityName, _defaultContextMenu);
        }

        internal Melmedex.UI.Toolkit.ContextMenu ContextMenu
        {
            get { return _defaultContextMenu.ContextMenu; }
        }

        internal GuiEntity_ContextMenu DefaultContextMenu
        {
            get { return _defaultContextMenu; }
        }

        /// <summary>
        /// Null or empty returns the default menu. An unknown name creates and stores a new empty
        /// menu, so a lookup never throws and always returns a menu.
        /// </summary>
        internal GuiEntity_ContextMenu this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return DefaultContextMenu;
                }

                if (!_namedContextMenus.ContainsKey(name))
                {
                    AddContextMenu(name);
                }

                return _namedContextMenus[name];
            }
        }

        /// <summary>
        /// Replaces any menu already stored under the same name. The new menu's Closed event is
        /// hooked the same way as the default menu's.
        /// </summary>
        internal void AddContextMenu(string name)
        {
            ContextMenu contextMenu = new ContextMenu();
            GuiEntity_ContextMenu menu = new GuiEntity_ContextMenu(contextMenu, name);
            menu.ContextMenu.Closed += _contextMenu_Closed;
            _namedContextMenus[name] = menu;
        }

        /// <summary>
        /// Stores the registry and populates at once. If menus are already populated, the registry
        /// is stored but not used.
        /// </summary>
        internal void PopulateContextMenus(GuiOperationRegistry guiOperationSource)
        {
            _registry = guiOperationSource;
            PopulateContextMenus();
        }

        /// <summary>
        /// Returns early if already populated or if no registry has been given. It is called at the
        /// start of most public paths, so it must stay cheap on repeat calls.
        /// </summary>
        private void PopulateContextMenus()
        {
            if (_isPopulated)
            {
                return;
            }

            if (_registry == null)
            {
                return;
            }

            // Adds every context-menu submenu before any item is placed at a location.
            LoadMenus(_registry);

            List<GuiOperationMetaData> menuItemList = new List<GuiOperationMetaData>();
            // Skips submenus, which LoadMenus has already handled, and operations not meant for
            // context menus.
            foreach (GuiOperationMetaData metaData in _registry)
            {
                if (!metaData.DisplayOnContextMenu || metaData.IsMenu)
                {
                    continue;
                }

                _selectionMetaData.AccumulateMetaData(metaData.SelectionMetaData);

                menuItemList.Add(metaData);
            }

            // Sorts ascending by MenuPriorityValue and then reverses, so items are added highest
            // priority first. For example, priorities 1, 5 and 3 are added in the order 5, 3, 1.
            menuItemList.Sort(new menuPriorityComparer());
            menuItemList.Reverse();

            foreach (GuiOperationMetaData metaData in menuItemList)
            {
                List<string> location = null;
                if (metaData.ContextMenuLocation != null)
                {
                    // Passes a new list holding the same path, not the metadata's own list.
                    location = new List<string>(metaData.ContextMenuLocation);
                }

                string[] contextMenuNames;
                if (string.IsNullOrEmpty(metaData.ContextMenuName))
                {
                    contextMenuNames = new string[] { DefaultContextMenuName };
                }
                else
                {
                    // Each split name goes through the indexer, which creates menus as needed. An
                    // empty segment maps to the default menu: "Home;" splits into "Home" and "",
                    // so the item lands on Home and on Standard.
                    contextMenuNames = metaData.ContextMenuName.Split(MenuNameSeparator);
                }

                foreach (string contextMenuName in contextMenuNames)
                {
                    this[contextMenuName].AddMenuItem(metaData, location);
                }

                // Only operations that appear on no menu bar and no tool bar get the shared
                // context. Other operations keep their own UiContext.
                if (metaData.DisplayOnContextMenu && !metaData.DisplayOnMenuBar && !metaData.DisplayOnToolBar)
                {
                    metaData.UiContext = _uiContextForContextMenuOnly;
                }
            }

            // Together with _isPopulated, clearing the registry makes later PopulateContextMenus
            // calls do nothing.
            _registry = null;

            _isPopulated = true;
        }

        /// <summary>
        /// Removes, disposes and drops preference registration for each context-menu item of the
        /// given registry, on every menu it names. Submenus are skipped, just as they are during
        /// item population. It leaves _isPopulated set.
        /// </summary>
        internal void UnpopulateContextMenus(GuiOperationRegistry guiOperationSource)
        {
            if (!_isPopulated)
            {
                return;
            }

            foreach (GuiOperationMetaData metaData in guiOperationSource)
            {
                if (!metaData.DisplayOnContextMenu || metaData.IsMenu)
                {
                    continue;
                }

                // Passes the metadata's own location list, unlike population, which passes a copy.
                List<string> location = metaData.ContextMenuLocation;

                string[] contextMenuNames;
                if (string.IsNullOrEmpty(metaData.ContextMenuName))
                {
                    contextMenuNames = new string[] { DefaultContextMenuName };
                }
                else
                {
                    contextMenuNames = metaData.ContextMenuName.Split(MenuNameSeparator);
                }

                foreach (string contextMenuName in contextMenuNames)
                {
                    GuiEntity removedEntity = this[contextMenuName].RemoveMenuOrMenuItem(metaData, location);

                    // When a menu has no matching entity, the miss is written to the console and
                    // the other menus are still processed.
                    if (removedEntity == null)
                    {
                        System.Console.WriteLine("Error Removing UI Item " + metaData.Name + ", No Entity Found");
                        continue;
                    }

                    if (metaData.HasPreferences)
                    {
                        GuiPreference.RemoveEntityFromPreference(removedEntity.PreferenceID, removedEntity);
                    }
                    
                    removedEntity.Dispose();
                }
            }
        }

        /// <summary>
        /// The Show overloads fill in defaults and chain to the five-argument form. A missing
        /// position becomes Cursor.Position, a missing source becomes null, and a missing menu name
        /// becomes an empty string, which later resolves to Standard.
        /// </summary>
        internal void Show(Melmedex.UI.Toolkit.Control sendingcontrol, Melmedex.UI.Views.View sendingview)
        {
            Melmedex.UI.Toolkit.Drawing.Point screenCursorPosition = Cursor.Position;

            Show(sendingcontrol, sendingview, screenCursorPosition);
        }

        internal void Show(Melmedex.UI.Toolkit.Control sendingcontrol, Melmedex.UI.Views.View sendingview, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            Show(null, sendingcontrol, sendingview, pt);
        }

        internal void Show(object source, Melmedex.UI.Toolkit.Control sendingControl, Melmedex.UI.Views.View sendingView)
        {
            Melmedex.UI.Toolkit.Drawing.Point pt = Cursor.Position;

            Show(source, sendingControl, sendingView, pt);
        }

        internal void Show(object source, Melmedex.UI.Toolkit.Control sendingControl, Melmedex.UI.Views.View sendingView, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            Show(string.Empty, source, sendingControl, sendingView, pt);
        }

        internal void Show(string contextMenu, object source, Melmedex.UI.Toolkit.Control sendingControl, Melmedex.UI.Views.View sendingView, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            // The guard resets in finally, so an exception in ShowContextMenu still leaves later
            // shows possible.
            if (this._isAboutToShowContextMenu)
            {
                return;
            }
            this._isAboutToShowContextMenu = true;
            try
            {
                ShowContextMenu(contextMenu, source, sendingControl, sendingView, pt);
            }
            finally
            {
                this._isAboutToShowContextMenu = false;
            }
        }

        private void ShowContextMenu(string contextMenu, object source, Melmedex.UI.Toolkit.Control sendingControl, Melmedex.UI.Views.View sendingView, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            // Normalized here so the event args, the clear and every indexer lookup below use the
            // same name.
            if (string.IsNullOrEmpty(contextMenu))
            {
                contextMenu = DefaultContextMenuName;
            }

            ContextMenuEventArgs args = new ContextMenuEventArgs(contextMenu, sendingView, source, pt);
            DoBeforeContextMenu(args);

            if (args.Canceled)
            {
                return;
            }

            // Clear out dynamic entries (session entries are kept).
            ClearDynamicEntries(contextMenu, true);

            if (sendingView == null)
            {
                return;
            }

            // Needed before the BeforeShown event, so listeners adding dynamic entries find the
            // static menus already built.
            PopulateContextMenus();

            // This call sets MenuToPopup to contextMenu, so listeners calling the AddDynamicEntity
            // overloads without a menu name add to this menu.
            FireContextMenuEvent(contextMenu, source, sendingView, UIContextMenuManagerEvent.ContextMenuManagerEventType.BeforeShown);

            DynamicGuiAttributesManager.Instance.PopulateDynamicMenus(contextMenu, source, sendingView);

            MenuToPopup = null; // reset after we fire the context menu event above since may have been set from the custom attibutes
            // Narrows the accumulated selection metadata to the sending view. The refresh receives
            // only what applies to it.
            SelectionMetaData sendingViewData = _selectionMetaData.MatchTypes(sendingView);

            try
            {
                // BeginRefresh and EndRefresh bracket the refresh. The finally block makes sure
                // EndRefresh runs even if RefreshEntity throws.
                GuiEntity.BeginRefresh();
                this[contextMenu].RefreshEntity(source, sendingControl, sendingView, sendingViewData);
            }
            finally
            {
                GuiEntity.EndRefresh();
            }

            // The refresh sets Visible; a menu it leaves hidden is not shown.
            if (this[contextMenu].Visible)
            {
                this[contextMenu].ContextMenu.Show(pt);
            }
        }

        /// <summary>
        /// Sets MenuToPopup to the given name before publishing, so dynamic entries added by
        /// subscribers target that menu. The Closed handler passes null, which clears it.
        /// isQueryOnly marks the event as a state query rather than a real show.
        /// </summary>
        internal void FireContextMenuEvent(string contextMenu, object source, Melmedex.UI.Views.View sendingView, UIContextMenuManagerEvent.ContextMenuManagerEventType eventType, GuiOperationArgs args = null, bool isQueryOnly = false)
        {
            UIContextMenuManagerEvent contextMenuEvent = new UIContextMenuManagerEvent(contextMenu, source, sendingView, eventType, args);

            if (isQueryOnly)
            {
              contextMenuEvent.ForStateQueryOnly = true;;
            }
            MenuToPopup = contextMenu;
            UIManager.Instance.EventManager.Publish(contextMenuEvent, true);
        }

        /// <summary>
        /// Copies nothing and checks for subscribers first. A handler that sets Canceled affects
        /// the args that ShowContextMenu reads next.
        /// </summary>
        private void DoBeforeContextMenu(ContextMenuEventArgs args)
        {
            if (BeforeContextMenuShow != null)
            {
                BeforeContextMenuShow(this, args);
            }
        }

        /// <summary>
        /// Shorthand overloads chain toward the full form. Their defaults are: name translated, no
        /// nesting, enabled, no state ID, target MenuToPopup, not a session entry, no callback.
        /// </summary>
        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation)
        {
            return AddDynamicEntity(type, name, true, imageName, imageLibrary, priority, location, operation);
        }

        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation)
        {
            return AddDynamicEntity(type, name, translateName, imageName, imageLibrary, priority, location, operation, false, false);
        }

        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool enabled)
        {
            return AddDynamicEntity(type, name, translateName, imageName, imageLibrary, priority, location, operation, false, false, null, enabled);
        }

        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestedOperations, bool isNestableOperation)
        {
            return AddDynamicEntity(type, name, translateName, imageName, imageLibrary, priority, location, operation,
                allowNestedOperations, isNestableOperation, null);
        }

        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestedOperations, bool isNestableOperation, string stateID)
        {
            return AddDynamicEntity(type, name, translateName, imageName, imageLibrary, priority, location, operation,
                allowNestedOperations, isNestableOperation, stateID, true);
        }

        [Published(SupportLevel.External)]
        public string AddDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestedOperations, bool isNestableOperation, string stateID, bool enabled)
        {
            // Only whether stateID is empty matters here. Any non-empty value makes the entry
            // OpClass.Toggle; otherwise it is OpClass.None.
            OpClass opClass = string.IsNullOrEmpty(stateID) ? OpClass.None : OpClass.Toggle;

            return AddDynamicEntity(MenuToPopup, type, name, translateName, imageName, imageLibrary, priority, location, operation,
                allowNestedOperations, isNestableOperation, opClass, enabled, false, false);
        }

        /// <summary>
        /// Same as AddDynamicEntity but with explicit display text. The private overload it calls
        /// always passes translateName false.
        /// </summary>
        [Published(SupportLevel.External)]
        public string AddDynamicEntityWithDisplayText(MenuEntityType type, string name, string displayText, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestedOperations = false, bool isNestableOperation = false, string stateID = null, bool enabled = true)
        {
            return AddDynamicEntity(MenuToPopup, type, name, displayText, imageName, imageLibrary, priority, location, operation,
                allowNestedOperations, isNestableOperation, stateID, enabled, false, false);
        }

        /// <summary>
        /// Session entries survive the clear done before each show and stay until
        /// RemoveDynamicEntity. A null menu name resolves to Standard through the indexer. Callback
        /// use is always turned on.
        /// </summary>
        public string AddSessionDynamicEntity(MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLib,
            float priority, List<string> location, IGuiOperation op, bool allowNested, bool isNestable, string stateID, bool enabled)
        {
            return AddSessionDynamicEntity(null, type, name, translateName, imageName, imageLib, priority, location, op, allowNested, isNestable, stateID, enabled);
        }

        public string AddSessionDynamicEntity(string contextMenu, MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLib,
            float priority, List<string> location, IGuiOperation op, bool allowNested, bool isNestable, string stateID, bool enabled)
        {
            OpClass opClass = string.IsNullOrEmpty(stateID) ? OpClass.None : OpClass.Toggle;

            return AddDynamicEntity(contextMenu, type, name, translateName, imageName, imageLib, priority, location, op,
                allowNested, isNestable, opClass, enabled, true, true);
        }

        public string AddDynamicEntity(string contextMenu, MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestableOperations, bool isNestableOperation, OpClass opClass, bool enabled, bool isSessionEntry, bool useCallback)
        {
            return AddDynamicEntity(contextMenu, type, name, translateName, imageName, imageLibrary, priority, location, operation, allowNestableOperations, isNestableOperation, opClass, enabled, isSessionEntry, useCallback, null);
        }

        private string AddDynamicEntity(string contextMenu, MenuEntityType type, string name, string displayText, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestableOperations, bool isNestableOperation, string stateID, bool enabled, bool isSessionEntry, bool useCallback)
        {
            OpClass opClass = string.IsNullOrEmpty(stateID) ? OpClass.None : OpClass.Toggle;

            return AddDynamicEntity(contextMenu, type, name, false, imageName, imageLibrary, priority, location, operation, allowNestableOperations, isNestableOperation, opClass, enabled, isSessionEntry, useCallback, displayText);
        }

        /// <summary>
        /// Populates first so the entry joins fully built menus. It builds context-menu metadata
        /// with a fresh GuiOperationContext, then adds a submenu or item and registers it under a
        /// unique key. An empty string is returned if no entity was created.
        /// </summary>
        public string AddDynamicEntity(string contextMenu, MenuEntityType type, string name, bool translateName, string imageName, ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, IGuiOperation operation, bool allowNestableOperations, bool isNestableOperation, OpClass opClass, bool enabled, bool isSessionEntry, bool useCallback, string displayText)
        {
            PopulateContextMenus();

            List<string> locationList = null;
            if (location != null)
            {
                locationList = location.Capture();
            }

            GuiOperationMetaData metaData = GuiOperationMetaData.BuildContextMenuEntry(name, translateName, displayText, imageName, imageLibrary, contextMenu, priority, locationList, 
                new GuiOperationContext(), operation, allowNestableOperations, isNestableOperation, 
                opClass, enabled, useCallback);

            return AddEntityToContextMenu(contextMenu, type, isSessionEntry, locationList, metaData);
        }

        /// <summary>
        /// Per-operation input to AddDynamicEntities: the operation, its label and its image.
        /// </summary>
        public class GuiOperationDisplayInfo
        {
            public GuiOperation GuiOperation { get; set; }
            public string Name { get; set; }
            public string ImageName { get; set; }
        }

        /// <summary>
        /// Batch form of AddDynamicEntity. All entries go to MenuToPopup with the same library,
        /// priority, location and enabling. Names are not translated, no state is used, and none
        /// are session entries. Returns one key per entity that AddMenuItems yields.
        /// </summary>
        public List<string> AddDynamicEntities(ImageLibrary imageLibrary, float priority,
            IEnumerable<string> location, List<GuiOperationDisplayInfo> operationInfos, bool enabled)
        {
            string contextMenu = MenuToPopup;

            var opClass = OpClass.None;

            PopulateContextMenus();

            List<string> locationList = null;
            if (location != null)
            {
                locationList = location.Capture();
            }

            List<GuiOperationMetaData> metaDatas = new List<GuiOperationMetaData>();
            foreach (GuiOperationDisplayInfo operationInfo in operationInfos)
            {
                GuiOperationMetaData metaData = GuiOperationMetaData.BuildContextMenuEntry(operationInfo.Name, false, null, operationInfo.ImageName, imageLibrary, contextMenu, priority, locationList,
                    new GuiOperationContext(), operationInfo.GuiOperation, false, false, opClass, enabled, false);

                metaDatas.Add(metaData);
            }
            return AddEntitiesToContextMenu(contextMenu, false, locationList, metaDatas);
        }

        private List<string> AddEntitiesToContextMenu(string contextMenu, bool isSessionEntry,
            List<string> locationList, List<GuiOperationMetaData> metaDatas)
        {
            List<string> entryNames = new List<string>();

            IEnumerable<GuiEntity> entities = this[contextMenu].AddMenuItems(metaDatas, locationList);

            foreach(GuiEntity entity in entities)
            {
                entryNames.Add(AddToDynamicEntryList(isSessionEntry, entity));
            }

            return entryNames;
        }

        /// <summary>
        /// Registers an entity and returns its key; a null entity returns an empty string and is
        /// not tracked. Keys are made unique with a counter: the first entity named "Copy" gets
        /// "DynamicEntity:ContextMenu:Copy", later ones get "..._1", then "..._2".
        /// </summary>
        private string AddToDynamicEntryList(bool isSessionEntry, GuiEntity entity)
        {
            if (entity == null)
            {
                return string.Empty;
            }

            string identifier = "DynamicEntity:ContextMenu:" + entity.EntityName;

            string uniqueName = identifier;

            int count = 1;

            while (_dynamicEntries.ContainsKey(uniqueName))
            {
                uniqueName = identifier + "_" + count;
                count++;
            }

            _dynamicEntries.Add(uniqueName, entity);

            // Session entries keep whatever state the menu gave them. One-time entries are shown
            // at once, with enabling taken from DefaultEnabling.
            if (isSessionEntry)
            {
                _dynamicEntriesForSession.Add(uniqueName);
            }
            else
            {
                entity.Visible = true;
                entity.Enabled = entity.MetaData.DefaultEnabling;
            }

            return uniqueName;
        }

        /// <summary>
        /// MenuEntityType.Menu adds a submenu; every other type adds an item.
        /// </summary>
        private string AddEntityToContextMenu(string contextMenu, MenuEntityType type, bool isSessionEntry, List<string> locationList, GuiOperationMetaData metaData)
        {
            GuiEntity entity;
            if (type == MenuEntityType.Menu)
            {
                entity = this[contextMenu].AddMenu(metaData, locationList);
            }
            else
            {
                entity = this[contextMenu].AddMenuItem(metaData, locationList);
            }

            return AddToDynamicEntryList(isSessionEntry, entity);
        }

        /// <summary>
        /// Removes tracked dynamic entries belonging to one menu. With onetimeEntitiesOnly set,
        /// session entries are skipped. Items are removed in a first pass and submenus in a second.
        /// Keys are collected and deleted afterwards because the dictionary cannot change while its
        /// keys are enumerated.
        /// </summary>
        private void ClearDynamicEntries(string contextMenu, bool onetimeEntitiesOnly)
        {
            if (string.IsNullOrEmpty(contextMenu))
            {
                contextMenu = DefaultContextMenuName;
            }

            PopulateContextMenus();

            // Each clear also tells DynamicGuiAttributesManager to remove the menus it populated.
            DynamicGuiAttributesManager.Instance.UnpopulateDynamicMenus();

            List<string> removalList = new List<string>();

            foreach (string key in this._dynamicEntries.Keys)
            {
                if (onetimeEntitiesOnly && this._dynamicEntriesForSession.Contains(key))
                {
                    continue;
                }

                GuiEntity entity = _dynamicEntries[key];
                // Items only in this pass; entries without metadata are never removed by either
                // pass.
                if (!(entity is GuiEntity_MenuItem) || entity.MetaData == null)
                {
                    continue;
                }

                try
                {
                    bool contextMenuMatch = false;

                    // An entry with no ContextMenuName matches only the default menu. Otherwise
                    // the test is a substring check, so a list "Standard;Home" matches both
                    // "Standard" and "Home".
                    if (string.IsNullOrEmpty(entity.MetaData.ContextMenuName))
                    {
                        contextMenuMatch = (contextMenu == DefaultContextMenuName);
                    }
                    else
                    {
                        contextMenuMatch = entity.MetaData.ContextMenuName.Contains(contextMenu);
                    }

                    if (contextMenuMatch)
                    {
                        this[contextMenu].RemoveMenuOrMenuItem(entity.MetaData, entity.MetaData.ContextMenuLocation);

                        removalList.Add(key);
                    }
                }
                catch
                {
                }
            }

            foreach (string key in this._dynamicEntries.Keys)
            {
                if (onetimeEntitiesOnly && this._dynamicEntriesForSession.Contains(key))
                {
                    continue;
                }

                GuiEntity entity = _dynamicEntries[key];
                // Second pass: submenus only. They are removed after the items, by the same
                // matching rules.
                if (!(entity is GuiEntity_Menu) || entity.MetaData == null)
                {
                    continue;
                }

                try
                {
                    bool contextMenuMatch = false;

                    if (string.IsNullOrEmpty(entity.MetaData.ContextMenuName))
                    {
                        contextMenuMatch = (contextMenu == DefaultContextMenuName);
                    }
                    else
                    {
                        contextMenuMatch = entity.MetaData.ContextMenuName.Contains(contextMenu);
                    }

                    if (contextMenuMatch)
                    {
                        this[contextMenu].RemoveMenuOrMenuItem(entity.MetaData, entity.MetaData.ContextMenuLocation);
                        removalList.Add(key);
                    }
                }
                catch
                {
                }
            }

            // For each matched key: unregister its metadata with DynamicGuiAttributesManager,
            // dispose the entity, then drop the key.
            foreach (string entry in removalList)
            {
                if (_dynamicEntries[entry].MetaData != null)
                {
                    DynamicGuiAttributesManager.Instance.UnregisterContextMenu(_dynamicEntries[entry].MetaData);
                }
                _dynamicEntries[entry].Dispose();
                _dynamicEntries.Remove(entry);
            }
        }

        /// <summary>
        /// An empty or unknown key does nothing. The entry is removed from every menu its metadata
        /// names. If it names none, the entry is removed from MenuToPopup when that is set,
        /// otherwise from the default menu. It is then disposed and dropped from both tracking
        /// collections.
        /// </summary>
        public void RemoveDynamicEntity(string entry)
        {
            if (string.IsNullOrEmpty(entry) || !_dynamicEntries.ContainsKey(entry))
            {
                return;
            }

            PopulateContextMenus();

            GuiOperationMetaData entityMetaData = _dynamicEntries[entry].MetaData;

            string[] contextMenuNames;
            if (string.IsNullOrEmpty(entityMetaData.ContextMenuName))
            {
                if (string.IsNullOrEmpty(MenuToPopup))
                {
                    contextMenuNames = new string[] { DefaultContextMenuName };
                }
                else
                {
                    contextMenuNames = new string[] { MenuToPopup };
                }
            }
            else
            {
                contextMenuNames = entityMetaData.ContextMenuName.Split(MenuNameSeparator);
            }

            foreach (string contextMenuName in contextMenuNames)
            {
                this[contextMenuName].RemoveMenuOrMenuItem(entityMetaData, entityMetaData.ContextMenuLocation);
            }

            _dynamicEntries[entry].Dispose();
            _dynamicEntries.Remove(entry);

            if (_dynamicEntriesForSession.Contains(entry))
            {
                _dynamicEntriesForSession.Remove(entry);
            }
        }

        /// <summary>
        /// Works on the default menu only, after populating and narrowing selection metadata to the
        /// view, as a show does.
        /// </summary>
        public void InvokeDefault(Melmedex.UI.Toolkit.Control sendingcontrol, Melmedex.UI.Views.View sendingview)
        {
            PopulateContextMenus();

            SelectionMetaData sendingViewData = _selectionMetaData.MatchTypes(sendingview);

            _defaultContextMenu.InvokeDefault(sendingcontrol, sendingview, sendingViewData);
        }

        /// <summary>
        /// Adds every context-menu submenu, ordered by location depth, so shallower submenus are
        /// added before deeper ones. For example, locations null, ["A"] and ["A","B"] are added in
        /// that order. Each loaded submenu's selection metadata is accumulated, and each gets the
        /// shared context.
        /// </summary>
        private void LoadMenus(GuiOperationRegistry guiOperationSource)
        {
            List<GuiOperationMetaData> menuList = new List<GuiOperationMetaData>();
            foreach (GuiOperationMetaData metaData in guiOperationSource)
            {
                if (!metaData.IsMenu || !metaData.DisplayOnContextMenu)
                {
                    continue;
                }

                menuList.Add(metaData);
            }

            menuList.Sort(new menuCountComparer());

            foreach (GuiOperationMetaData metaData in menuList)
            {
                _selectionMetaData.AccumulateMetaData(metaData.SelectionMetaData);

                List<string> location = metaData.ContextMenuLocation;

                string[] contextMenuNames;
                if (string.IsNullOrEmpty(metaData.ContextMenuName))
                {
                    contextMenuNames = new string[] { DefaultContextMenuName };
                }
                else
                {
                    contextMenuNames = metaData.ContextMenuName.Split(MenuNameSeparator);
                }

                foreach (string contextMenuName in contextMenuNames)
                {
                    this[contextMenuName].AddMenu(metaData, location);
                }

                metaData.UiContext = _uiContextForContextMenuOnly;
            }
        }

        /// <summary>
        /// The default menu is also in _namedContextMenus, so the loop reaches it as well.
        /// </summary>
        public void Dispose()
        {
            _defaultContextMenu.ContextMenu.Dispose();

            foreach (GuiEntity_ContextMenu menu in _namedContextMenus.Values)
            {
                menu.ContextMenu.Dispose();
            }
        }

        #region Menu Sorting

        /// <summary>
        /// Orders by location depth: a null location comes before any non-null one, and two
        /// non-null locations compare by Count.
        /// </summary>
        private class menuCountComparer : IComparer<GuiOperationMetaData>
        {
            public int Compare(GuiOperationMetaData x, GuiOperationMetaData y)
            {
                if (x.ContextMenuLocation != null)
                {
                    if (y.ContextMenuLocation != null)
                    {
                        if (x.ContextMenuLocation.Count > y.ContextMenuLocation.Count)
                        {
                            return 1;
                        }
                        else if (x.ContextMenuLocation.Count < y.ContextMenuLocation.Count)
                        {
                            return -1;
                        }

                        return 0;
                    }

                    return 1;
                }

                if (y.ContextMenuLocation != null)
                {
                    return -1;
                }

                return 0;
            }
        }

        private class menuPriorityComparer : IComparer<GuiOperationMetaData>
        {

            /// <summary>
            /// Ascending by MenuPriorityValue; PopulateContextMenus reverses the result afterwards.
            /// </summary>
            public int Compare(GuiOperationMetaData x, GuiOperationMetaData y)
            {
                return x.MenuPriorityValue.CompareTo(y.MenuPriorityValue);
            }
        }

        #endregion // Menu Sorting
        /// <summary>
        /// Hooked on every menu created by this class. Publishes AfterClosed with no menu, source
        /// or view, which also sets MenuToPopup to null.
        /// </summary>
        void _contextMenu_Closed(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            this.FireContextMenuEvent(null, null, null, UIContextMenuManagerEvent.ContextMenuManagerEventType.AfterClosed);
        }

        [Published(Level = SupportLevel.External)]
        internal IEnumerable<GuiEntity> GetApplicableGuiEntities(object target, View sendingView,
            string contextMenu, GuiOperationArgs args = null)
        {
            SetupMenuForQuery(target, sendingView, contextMenu, args);

            foreach (GuiEntity entity in this[contextMenu].GuiEntityList.Where(e => e.Visible))
            {
                yield return entity;
            }
        }

        /// <summary>
        /// Lazily wraps each applicable entity. The query setup runs on first enumeration of the
        /// result.
        /// </summary>
        public IEnumerable<GuiEntityWrappedForPython> GetApplicableGuiEntitiesWrappedForPython(object target,
            View sendingView, string contextMenu, GuiOperationArgs args = null)
        {
            return GetApplicableGuiEntities(target, sendingView, contextMenu, args)
                .Select(e => new GuiEntityWrappedForPython(e));
        }

        /// <summary>
        /// Does what a show does without showing anything. It skips BeforeContextMenuShow, flags
        /// the event as query-only, and passes args to the refresh. A null menu name resolves to
        /// Standard in the clear, the event and the indexer.
        /// </summary>
        private void SetupMenuForQuery(object target, View sendingView, string contextMenu, GuiOperationArgs args = null)
        {
            ClearDynamicEntries(contextMenu, true);

            PopulateContextMenus();

            MenuToPopup = contextMenu;
            FireContextMenuEvent(contextMenu ?? DefaultContextMenuName, target, sendingView, UIContextMenuManagerEvent.ContextMenuManagerEventType.BeforeShown, args,
                true);

            DynamicGuiAttributesManager.Instance.PopulateDynamicMenus(contextMenu, target, sendingView);

            // Reset after dynamic population so later calls to the parameterless-menu overloads do
            // not target this query's menu.
            MenuToPopup = null;

            try
            {
                GuiEntity.BeginRefresh();
                this[contextMenu ?? DefaultContextMenuName].RefreshEntityForTarget(target, null, sendingView, null, args);
            }
            finally
            {
                GuiEntity.EndRefresh();
            }
        }
    }
}
