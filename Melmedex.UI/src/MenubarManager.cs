/*
 * Builds and maintains one window's menu bar from a registry of GUI operations. PopulateMenus
 * first adds the menu containers sorted by path depth, then the menu items, dropping repeated
 * shortcut keys and collecting selection metadata that Refresh later matches against the active
 * view. Entries added at run time are kept under generated unique keys so they can be removed one
 * by one or all together. The bar refreshes itself when it becomes visible, and in license timeout
 * read-only mode Refresh disables every entry whose operation type lacks the permitting attribute.
 * Dispose detaches the visibility handler and the menu bar entity.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI;
using Melmedex.UI.Toolkit;
using System.Runtime.InteropServices;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Attributes;

namespace Melmedex.UI
{
	public class MenubarManager : IDisposable
	{
		/// <summary>
		/// Orders operations by the length of their menu path, shorter first, with a null path
		/// before any non-null one; paths of 2 and 1 elements sort as 1 then 2. List.Sort is not
		/// stable, so equal-depth entries keep no particular order.
		/// </summary>
		private class menuCountComparer : IComparer<GuiOperationMetaData>
		{
			public int Compare(GuiOperationMetaData x, GuiOperationMetaData y)
			{
                if (x.MenuLocation != null)
				{
                    if (y.MenuLocation != null)
					{
                        if (x.MenuLocation.Count > y.MenuLocation.Count)
						{
							return 1;
						}
                        if (x.MenuLocation.Count < y.MenuLocation.Count)
						{
							return -1;
						}

						return 0;
					}
					return 1;
				}
                if (y.MenuLocation != null)
				{
					return -1;
				}

				return 0;
			}

		}

		public delegate void ErrorEncounteredDelegate(Melmedex.Core.Events.IEvent error);
		public event ErrorEncounteredDelegate ErrorEncountered;

		private Melmedex.UI.Toolkit.Window _owner;
		private GuiEntity_MenuBar _menubarEntity = new GuiEntity_MenuBar();
		/// <summary>
		/// Accumulates the selection metadata of every menu and item added by LoadMenus and
		/// PopulateMenus; it is never reset here.
		/// </summary>
		private SelectionMetaData _selectionMetaData = new SelectionMetaData();
		/// <summary>
		/// Shortcut keys already claimed by an item; used only to detect duplicates during
		/// PopulateMenus.
		/// </summary>
		private List<Melmedex.UI.Toolkit.Keys> _registeredShortcutKeys = new List<Keys>();
		/// <summary>
		/// Dynamic entries keyed by the unique name AddDynamicEntity returns to callers.
		/// </summary>
		private Dictionary<string, GuiEntity> _dynamicEntries = new Dictionary<string, GuiEntity>();

		internal MenubarManager(Melmedex.UI.Toolkit.Window owner)
		{
			this._owner = owner;
			_menubarEntity.MenuBar = _owner.CreateMenuBar();

			this.MenuBar.VisibilityChanged += MenuBar_VisibilityChanged;
			_menubarEntity.EntityName = "Standard";
		}

		// Refreshes the menu bar for the active view once it becomes visible.
		private void MenuBar_VisibilityChanged(object sender, Melmedex.UI.Toolkit.EventArgs args)
		{
			GuiEntity_MenuBar menu = this._menubarEntity;

			if (menu == null || menu.MenuBar == null || !menu.MenuBar.Visible)
			{
				return;
			}

			// The refresh is skipped when the UI is not running interactively.
			if (!UIManager.IsRunningInteractively)
			{
				return;
			}

			if (UIManager.Instance.GetWorkspace(this._owner) != null)
			{
				this.Refresh(UIManager.Instance.GetWorkspace(this._owner).ActiveView);
			}
		}

		internal Melmedex.UI.Toolkit.MenuBar MenuBar
		{
			get { return this._menubarEntity.MenuBar; }
		}
        internal bool Enabled
        {
            set { _menubarEntity.Enabled = value; }
        }

		internal void LoadMenus(GuiOperationRegistry guiOperationSource)
		{
			List<GuiOperationMetaData> menuList = new List<GuiOperationMetaData>();
			foreach (GuiOperationMetaData gopData in guiOperationSource)
			{
				if (gopData.IsMenu && gopData.DisplayOnMenuBar)
				{
					menuList.Add(gopData);
				}
			}
			// Sorting adds shallower menus before deeper ones, e.g. a one-level path before a
			// two-level path.
			menuList.Sort(new menuCountComparer());
            foreach (GuiOperationMetaData data in menuList)
			{
				this._selectionMetaData.AccumulateMetaData(data.SelectionMetaData);
				this._menubarEntity.AddMenu(data, data.MenuLocation);
			}
		}

		public string AddDynamicEntity(MenuEntityType type, string name, string imageName, ImageLibrary imageLib, 
			float priority, List<string> location, Melmedex.UI.Interfaces.IGuiOperation op)
		{
			// The shorter overloads chain down with defaults: not nested, not nestable, name
			// translated, no state ID.
			return this.AddDynamicEntity (type, name, imageName, imageLib, priority, location, op, false, false);
		}

		public string AddDynamicEntity(MenuEntityType type, string name, string imageName, ImageLibrary imageLib,
			float priority, List<string> location, Melmedex.UI.Interfaces.IGuiOperation op, bool allowNested, bool isNestable)
		{
			return this.AddDynamicEntity(type, name, imageName, imageLib, priority, location, op, allowNested, isNestable, true);
		}

		public string AddDynamicEntity(MenuEntityType type, string name, string imageName, ImageLibrary imageLib,
			float priority, List<string> location, Melmedex.UI.Interfaces.IGuiOperation op, bool allowNested, bool isNestable, bool translateName)
		{
			return this.AddDynamicEntity(type, name, imageName, imageLib, priority, location, op, allowNested, isNestable, translateName, null);
		}

		public string AddDynamicEntity(MenuEntityType type, string name, string imageName, ImageLibrary imageLib,
			float priority, List<string> location, Melmedex.UI.Interfaces.IGuiOperation op, bool allowNested, bool isNestable, bool translateName, string stateID)
		{

			// Use the state operation class when a state ID is given.
			OpClass opClass = String.IsNullOrEmpty(stateID) ? OpClass.GOP : OpClass.STATE_GOP;
			GuiOperationMetaData metaData = GuiOperationMetaData.BuildMenuEntry(name, imageName, imageLib, priority, location,
				new GuiOperationContext(), op, allowNested, isNestable, opClass);
			metaData.TranslateName = translateName;
			GuiEntity entry;
			if (type == MenuEntityType.Menu)
			{
				entry = this._menubarEntity.AddMenu(metaData, location);
			}
			else
			{
				entry = this._menubarEntity.AddMenuItem(metaData, location);
			}

			if (entry != null)
			{
				// build a dynamic menu unique entry name
				string entryName = "DynamicEntity:Menu:" + entry.MetaData.MenuLocation + ":" + entry.EntityName;

				// make sure the name doesn't already exist, if so add a number
				string testName = entryName;
				// With the base name and base_1 already taken, the loop tries base, base_1, then
				// settles on base_2.
				int index = 1;
				while (this._dynamicEntries.ContainsKey(testName))
				{
					testName = entryName + "_" + index;
					index++;
				}

				// add it to the dynamic entry dictionary
				this._dynamicEntries.Add(testName, entry);

				// return the dictionary key
				return testName;
			}

			// An empty key means no entity was added; RemoveDynamicEntity ignores empty keys, so
			// such a call has nothing to undo.
			return String.Empty;
		}

		internal void ClearDynamicEntries()
		{
			// remove all the dynamic entries
			List<GuiEntity> dynamicEntries = new List<GuiEntity>(this._dynamicEntries.Values);
			// Each entry is removed using the metadata and location stored on the entity itself,
			// iterating a copy of the values before the dictionary is cleared.
			foreach (GuiEntity entry in dynamicEntries)
			{
				this._menubarEntity.RemoveMenuItem(entry.MetaData, entry.MetaData.MenuLocation);
			}

			// clear the dictionary
			this._dynamicEntries.Clear();
		}

		public void RemoveDynamicEntity(string entry)
		{
			// check for null or empty entries, or nonexistant entry keys
			if (!String.IsNullOrEmpty(entry) && this._dynamicEntries.ContainsKey(entry))
			{
				GuiOperationMetaData metaData = this._dynamicEntries[entry].MetaData;
				this._menubarEntity.RemoveMenuItem(metaData, metaData.MenuLocation);
				this._dynamicEntries.Remove(entry);
			}
		}

		internal void PopulateMenus(GuiOperationRegistry guiOperationSource)
		{
			LoadMenus(guiOperationSource);
            // Containers were added by LoadMenus first; this pass adds only the non-menu items
            // shown on the menu bar.
            foreach (GuiOperationMetaData gopData in guiOperationSource)
			{
				if (gopData.DisplayOnMenuBar && !gopData.IsMenu)
				{
					this._selectionMetaData.AccumulateMetaData(gopData.SelectionMetaData);
					// evaluate the shortcut keys
					if (this._registeredShortcutKeys.Contains(gopData.ShortcutKeys))
					{
						// Which operation keeps a contested key depends on registry iteration
						// order: the first one keeps it and every later one loses its shortcut.
						System.Console.WriteLine("Duplicate shortcut key assignment for " + gopData.ShortcutKeys + " by " + gopData.Name + " detected.  this key assignment will be ignored");
						gopData.ShortcutKeys = Keys.None;
					}
					else
					{
						// Keys.None is never registered, so items without a shortcut never count
						// as duplicates of each other.
						if (gopData.ShortcutKeys != Keys.None)
						{
							this._registeredShortcutKeys.Add(gopData.ShortcutKeys);
						}
					}
					// add the gop to the menu bar
					this._menubarEntity.AddMenuItem(gopData, gopData.MenuLocation);
				}
			}

			// Styling is applied once, after all menus and items are in place.
			ColorScheme.SetMenuBarStyle(this._menubarEntity.MenuBar);
		}

		internal void UnpopulateMenus(GuiOperationRegistry guiOperationSource)
		{
            // Uses the same filter as PopulateMenus but leaves the containers, registered shortcut
            // keys and accumulated selection metadata in place.
            foreach (GuiOperationMetaData gopData in guiOperationSource)
			{
				if (gopData.DisplayOnMenuBar && !gopData.IsMenu)
				{
					List<string> menuPath = gopData.MenuLocation;
					GuiEntity entity = this._menubarEntity.RemoveMenuItem(gopData, menuPath);
					if (entity == null)
					{
						System.Console.WriteLine("Error Removing UI Item " + gopData.Name + ", No Entity Found");
					}
					// Preference cleanup needs the removed entity, so it is skipped when removal
					// found nothing.
					if (gopData.HasPreferences && entity != null)
					{
						GuiPreference.RemoveEntityFromPreference(entity.PreferenceID, entity);
					}
				}
			}
		}

		public void Refresh(Melmedex.UI.Views.View activeView)
		{
			// The active view is matched against the selection metadata collected when the menus
			// were populated, and the result drives each entity's refresh.
			SelectionMetaData types = _selectionMetaData.MatchTypes(activeView);
			this._menubarEntity.RefreshEntity(null, null, activeView, types);
			// Runs after RefreshEntity, so the read-only disabling is applied last and overrides
			// whatever state the refresh set.
			if(UIManager.Instance.IsLicenseTimeoutReadOnlyMode)
				SetMenuVisibilitiesForLicenseTimeoutReadOnlyMode(_menubarEntity.GuiEntityList);
		}
		/// <summary>
		/// This will disable not-enabled menus for 'License timeout - Read Only mode'
		/// </summary>
		private void SetMenuVisibilitiesForLicenseTimeoutReadOnlyMode(List<GuiEntity> guiEntityList)
		{
			if (guiEntityList == null)
				return;

			foreach (GuiEntity entity in guiEntityList)
			{
				if (entity == null)
				{
					continue;
				}
				// An entity without metadata is disabled and its children are not visited.
				if (entity.MetaData == null)
				{
					entity.Enabled = false;
					continue;
				}
				// Inheritance is not searched, so the attribute must sit on the operation type
				// itself. Entities lacking it are disabled but their children are still walked;
				// nothing here ever re-enables an entity.
				object[] customAttributes = entity.MetaData.OpType.GetCustomAttributes(typeof(EnabledInLicenseTimeoutReadOnlyMode), false);
				if (customAttributes == null || customAttributes.Length == 0)
				{
					entity.Enabled = false;
				}
				SetMenuVisibilitiesForLicenseTimeoutReadOnlyMode(entity.GuiEntityList);
			}
		}

		public List<GuiEntityWrappedForPython> GetMenuEntitiesWrappedForPython()
		{
			// Only the top-level entities are wrapped; their nested entities are not added to the
			// returned list.
			return _menubarEntity.GuiEntityList.ConvertAll<GuiEntityWrappedForPython>(e => new GuiEntityWrappedForPython(e));
		}

		public void Dispose()
		{
			// Setting the entity to null afterwards makes a repeated Dispose do nothing.
			if (this._menubarEntity != null)
			{
				_menubarEntity.MenuBar.VisibilityChanged -= MenuBar_VisibilityChanged;
				_menubarEntity.Dispose();
				this._menubarEntity = null;
			}
		}
	}
}
