/*
 * A menu entity that owns a Menu widget and keeps _entityList aligned index-for-index with
 * Menu.Items. Each priority-based insert puts the widget and the entity at the same index from
 * FindPriorityInsertionPoint, then calls AddAnyRequiredSeparators. A location list names a chain
 * of submenus: CreateSubMenus finds or creates them, parsing an optional "$$priority" suffix, and
 * GetSubMenuAtLocation only finds them, for removal. Removal disposes the children of a removed
 * submenu, drops its widget and entity, cleans separators, and removes this menu from a parent
 * menu once it is empty. Refresh applies the UpdateUIState results to the text, image and state,
 * then lets the children decide visibility.
 */
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit;
using Melmedex.Core.Locale;
using Melmedex.UI.Views;

using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI
{
    internal class GuiEntity_Menu : GuiEntity
    {
        #region Constructors
        internal GuiEntity_Menu(GuiEntity parent, Menu theMenu, string entityName, float priority) : base(parent)
        {
            // A menu created by name starts hidden and disabled even in unit-testing mode, unlike
            // the metadata constructor below.
            theMenu.Text = Message.Format(entityName);
            Menu = theMenu;
            Priority = priority;
            EntityName = entityName;
            Visible = false;
            Enabled = false;
        }
        internal GuiEntity_Menu(GuiEntity parent, Menu theMenu, GuiOperationMetaData metaData)
                        : base(parent)
        {
            theMenu.Text = metaData.DisplayText;
            Menu = theMenu;
            Visible = UnitTesting ? metaData.DefaultVisibility : false;
            Enabled = UnitTesting ? metaData.DefaultEnabling : false;
            Priority = GetPriority(metaData);

            MetaData = metaData;
            // Menus store their name without the first '&', so "&File" is stored as "File" and
            // later lookups by plain name match.
            EntityName = metaData.IsMenu ? RemoveAccessKeys(metaData.Name) : metaData.Name;
        }
        #endregion

        #region Fields

        protected Menu _uiObject = null;

        #endregion

        #region Refresh
        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // A menu with metadata checks its own restrictions first; if that leaves it hidden or
            // disabled, its children are not refreshed. A menu without metadata only re-applies
            // its name as text, and its visibility then comes from its children.
            if (MetaData != null)
            {
                CheckMenuRestrictions(invokingControl, invokingView, selectionMetaData);
                if (!Visible || !Enabled)
                {
                    CheckLastSeparatorVisibility();
                    return;
                }
            }
            else
            {
                Menu.Text = AdjustUIEntityText(EntityName);
            }

            SetVisibilityAndEnablingBasedOnChildren(source, invokingControl, invokingView, selectionMetaData);

            CheckLastSeparatorVisibility();
        }

        #endregion

        #region Add Menu / Menu Item

        internal GuiEntity_Menu AddMenu(string entityName, float priority)
        {
            // Idempotent: if a submenu of that name exists, it is returned unchanged, and the
            // priority argument is ignored.
            int index = GetIndexInEntityList<GuiEntity_Menu>(entityName);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_Menu;
            }

            int insertIndex = FindPriorityInsertionPoint(priority);
            Menu childMenu = new Menu();
            // The widget and the entity are inserted at the same index; every index-based method
            // here relies on the two lists staying aligned.
            Menu.Items.Insert(insertIndex, childMenu);

            GuiEntity_Menu guiMenu = new GuiEntity_Menu(this, childMenu, entityName, priority);
            _entityList.Insert(insertIndex, guiMenu);

            // Separators are added only after both inserts, so the index refers to the new entry
            // in both lists.
            AddAnyRequiredSeparators(insertIndex, priority);
            return guiMenu;
        }
        internal GuiEntity_Menu AddMenu(GuiOperationMetaData metaData, List<string> location)
        {
            // A null or empty location adds at this level. Otherwise the path is built first, and
            // the null passed to the inner call routes it to the single-argument overload.
            if (location == null || location.Count == 0)
                return AddMenu(metaData);

            return CreateSubMenus(location, this).AddMenu(metaData, null);
        }

        internal GuiEntity_Menu AddMenu(GuiOperationMetaData metaData)
        {
            // Uses the same '&'-stripping rule as the constructor, so the name compared matches
            // the EntityName a previous call stored.
            int index = GetIndexInEntityList<GuiEntity_Menu>(metaData.IsMenu ? RemoveAccessKeys(metaData.Name) : metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_Menu;
            }

            float priority = GetPriority(metaData);
            int insertIndex = FindPriorityInsertionPoint(priority);
            Menu childMenu = new Menu();
            Menu.Items.Insert(insertIndex, childMenu);

            GuiEntity_Menu guiMenu = new GuiEntity_Menu(this, childMenu, metaData);
            _entityList.Insert(insertIndex, guiMenu);

            AddAnyRequiredSeparators(insertIndex, priority);
            return guiMenu;
        }

        internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData, List<string> location)
        {
            return GetOrCreateMenuAtLocation(location).AddMenuItem(metaData);
        }

        /// <summary>
        /// No duplicate check is made here: each call inserts a new item at its priority position,
        /// even if an item of that name exists.
        /// </summary>
        internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData)
        {
            float priority = GetPriority(metaData);
            int insertIndex = FindPriorityInsertionPoint(priority);
            MenuItem menuItem = new MenuItem();
            Menu.Items.Insert(insertIndex, menuItem);

            GuiEntity_MenuItem guiMenuItem = new GuiEntity_MenuItem(this, menuItem, metaData);
            _entityList.Insert(insertIndex, guiMenuItem);

            AddAnyRequiredSeparators(insertIndex, priority);

            return guiMenuItem;
        }

        internal List<GuiEntity> AddMenuItems(List<GuiOperationMetaData> metaDatas, List<string> location)
        {
            return GetOrCreateMenuAtLocation(location).AddMenuItems(metaDatas);
        }
        /// <summary>
        /// Unlike AddMenuItem, this appends every item at the end with AddRange, with no priority
        /// ordering and no separators. Empty input adds nothing and returns an empty list.
        /// </summary>
        internal List<GuiEntity> AddMenuItems(List<GuiOperationMetaData> metaDatas)
        {
            List<MenuItem> menuItems = new List<MenuItem>();
            List<GuiEntity> guiMenuItems = new List<GuiEntity>();
            foreach (GuiOperationMetaData metaData in metaDatas)
            {
                MenuItem item = new MenuItem();
                menuItems.Add(item);
                guiMenuItems.Add(new GuiEntity_MenuItem(this, item, metaData));
            }

            Menu.Items.AddRange(menuItems);
            _entityList.AddRange(guiMenuItems);

            return guiMenuItems;
        }

        private GuiEntity_Menu GetOrCreateMenuAtLocation(List<string> location)
        {
            if (location == null || location.Count == 0)
                return this;

            return CreateSubMenus(location, this);
        }

        private GuiEntity_Menu CreateSubMenus(List<string> location, GuiEntity_Menu parent)
        {
            GuiEntity_Menu currentMenu = parent;

            // Each segment finds or creates one level and becomes the parent of the next. Example:
            // ["Tools$$80", "Export"] gives Tools at priority 80, then Export under it at priority
            // 50. The deepest menu is returned.
            for (int i = 0; i < location.Count; i++)
            {
                string strippedName = string.Empty;
                float priority = 50;
                ParseLocationWithPriority(location[i], out strippedName, out priority);

                currentMenu = currentMenu.AddMenu(strippedName, priority);
            }

            return currentMenu;
        }

        /// <summary>
        /// In console mode, the desired default menu priority will be embedded into the menu location string, in the format:
        /// Tools$$80 for example, means create or find menu called Tools with priority of 80.
        /// </summary>
        /// <param name="locationWithPriority"></param>
        /// <param name="menuLocation"></param>
        /// <param name="priority"></param>
        private void ParseLocationWithPriority(string locationWithPriority, out string menuLocation, out float priority)
        {
            menuLocation = locationWithPriority;
            priority = 50;
            // "Tools$$80" splits at index 5 into "Tools" and 80. A string with no "$$", or one
            // that starts with "$$", keeps its full text and priority 50. float.Parse uses the
            // current culture and throws if the suffix is not a number.
            int i = locationWithPriority.IndexOf("$$");
            if (i > 0)
            {
                priority = float.Parse(locationWithPriority.Substring(i + 2));
                menuLocation = locationWithPriority.Substring(0, i);
            }
        }

        protected void RemoveMenuItem(MenuEntity item)
        {
            Menu.Items.Remove(item);
        }

        internal GuiEntity RemoveMenuOrMenuItem(GuiOperationMetaData metaData, List<string> location)
        {
            // The name is compared as given, against names that, for menus, were stored with the
            // first '&' removed.
            string entityName = metaData.Name;
            GuiEntity removedEntity = null;
            if (location == null)
            {
                // Counts positions alongside the foreach for RemoveAt. The loop breaks straight
                // after the removal, so the list is not enumerated again after it changes.
                int index = 0;
                foreach (GuiEntity guiEntity in _entityList)
                {
                    if (guiEntity.EntityName == entityName)
                    {
                        GuiEntity_MenuItem guiMenuItem = guiEntity as GuiEntity_MenuItem;
                        if (guiMenuItem == null)
                        {
                            GuiEntity_Menu guiMenu = guiEntity as GuiEntity_Menu;
                            if (guiMenu == null)
                                continue;

                            //We should dispose of the entire menu, but also its entity list.
                            //Must also dispose of any child Menus or MenuItems
                            foreach (GuiEntity child in guiMenu.GuiEntityList)
                            {
                                // The children of a removed submenu are disposed before its widget
                                // is taken out of this menu.
                                child.Dispose();
                            }
                            RemoveMenuItem(guiMenu.Menu);
                        }
                        else
                        {
                            RemoveMenuItem(guiMenuItem.MenuItem);
                        }

                        removedEntity = _entityList[index];
                        _entityList.RemoveAt(index);
                        // The separator cleanup uses the position the entry held, now that it is
                        // gone from _entityList.
                        RemoveUnusedSeparatorAt(index);

                        break;
                    }
                    index++;
                }
            }
            else
            {
                // With a location, the submenu is only looked up, never created; an unresolved
                // path removes nothing and returns null. An empty list resolves to this menu
                // itself.
                GuiEntity_Menu subMenu = GetSubMenuAtLocation(location, this, 0);
                if (subMenu != null)
                {
                    removedEntity = subMenu.RemoveMenuOrMenuItem(metaData, null);
                }
            }

            // Runs after either branch, even when nothing was removed. An empty menu whose parent
            // is a menu removes itself from that parent; the parent index is read before the
            // removal so that separators at that spot can be cleaned. A parent menu bar does not
            // trigger this.
            if (_entityList.Count == 0 && Parent is GuiEntity_Menu)
            {
                // If the menu we removed from doesn't contain anything anymore, remove it from its parent.
                // Note that if we are removing an entire sub-menu from its parent, its parent will also need to
                // be removed since we would never use the parent without it having any Actions.
                int parentIndex = (Parent as GuiEntity_Menu).IndexOf(this);
                (Parent as GuiEntity_Menu).RemoveMenuItem(this.Menu);
                Parent.GuiEntityList.Remove(this);
                (Parent as GuiEntity_Menu).RemoveUnusedSeparatorAt(parentIndex);
            }

            return removedEntity;
        }

        private GuiEntity_Menu GetSubMenuAtLocation(List<string> location, GuiEntity thisLevel, int index)
        {
            // Depth is given by index; reaching the end of the location returns the current level.
            // If any segment has no matching submenu, the result is null.
            if (index == location.Count)
            {
                return thisLevel as GuiEntity_Menu;
            }

            GuiEntity returnValue = null;

            foreach (GuiEntity entity in thisLevel.GuiEntityList)
            {
                // Parse name of Menu. This is for the situation where in console mode the menu name contains priority embedded into the name
                // e.g In console mode in JSON MenuItems definition, path may be Tools$$50
                string strippedName = string.Empty;
                float priority = 0;
                ParseLocationWithPriority(location[index],out strippedName, out priority);

                // In console mode, user may specify menu path with different priority. e.g MenuItems/Add/Tools$$50 vs MenuItems/Add/Tools$$20,  
                // in this case, both will get Tools menu.
                if (entity.EntityName == strippedName && entity is GuiEntity_Menu)
                {
                    returnValue = entity;
                    break;
                }
            }

            if (returnValue != null)
            {
                return GetSubMenuAtLocation(location, returnValue, index + 1);
            }

            return null;
        }

        /// <summary>
        /// Identical to CheckMenuRestrictionsForSource except that null is passed as the source.
        /// Returns the visibility reported by UpdateUIState.
        /// </summary>
        internal bool CheckMenuRestrictions(Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext guiInfo;
            bool visible;

            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out guiInfo, out visible);

            // Text is replaced only when the context supplies some; otherwise the current text
            // stays.
            if (guiInfo.Text != null)
                _uiObject.Text = AdjustUIEntityText(guiInfo.Text);

            if ((!String.IsNullOrEmpty(guiInfo.Image)) &&
                    (UIManager.Instance.ImageLibrary.Contains(guiInfo.Image)))
            {
                // A named image found in the library takes precedence, and failures are only
                // logged. The metadata image is the fallback.
                try
                {
                    Image im = UIManager.Instance.ImageLibrary[guiInfo.Image];
                    if (im != null)
                        this.Menu.Image = im;
                }
                catch
                {
                    Console.WriteLine("Problem getting image {0} from image library", guiInfo.Image);
                }
            }
            else if (MetaData != null && MetaData.Image != null)
            {
                this.Menu.Image = MetaData.Image;
            }

            SetUIStateFromInfo(guiInfo);
            return visible;
        }

        internal bool CheckMenuRestrictionsForSource(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext guiInfo;
            bool visible;

            // Forwards the real source, so the restrictions are evaluated against it; the context
            // menu's refresh-for-target passes its target here.
            UpdateUIState(source, invokingControl, invokingView, selectionMetaData, out guiInfo, out visible);

            if (guiInfo.Text != null)
                _uiObject.Text = AdjustUIEntityText(guiInfo.Text);

            if ((!String.IsNullOrEmpty(guiInfo.Image)) &&
                    (UIManager.Instance.ImageLibrary.Contains(guiInfo.Image)))
            {
                try
                {
                    Image im = UIManager.Instance.ImageLibrary[guiInfo.Image];
                    if (im != null)
                        this.Menu.Image = im;
                }
                catch
                {
                    Console.WriteLine("Problem getting image {0} from image library", guiInfo.Image);
                }
            }
            else if (MetaData != null && MetaData.Image != null)
            {
                this.Menu.Image = MetaData.Image;
            }

            SetUIStateFromInfo(guiInfo);
            return visible;
        }
        #endregion

        #region Getters / Setters
        internal Menu Menu
        {
            get { return _uiObject; }
            set { _uiObject = value; }
        }

        internal override void SetUiEntityVisibleValue(bool value)
        {
            _uiObject.Visible = value;
        }

        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        internal override void SetUiEntityCheckableValue(bool value)
        {
            // Menus can't be checked.
        }

        internal override void SetUiEntityCheckedValue(bool value)
        {
            // Menus can't be checked.
        }

        internal override void SetUiEntityDefaultValue(bool value)
        {
            // Menus can't be default.
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Only the first '&amp;' is removed: "Save &amp;As" becomes "Save As", and "R&amp;&amp;D"
        /// becomes "R&amp;D". A null name throws.
        /// </summary>
        internal static string RemoveAccessKeys(string name)
        {
            if (name.Contains("&"))
                {
                    return name.Remove(name.IndexOf("&"), 1);
                }

            return name;
        }

	    public override void Dispose()
	    {
            base.Dispose();
	    }
        #endregion
    }
}
