/*
 * Root entity for the application MenuBar. It keeps its top-level menus in _entityList, aligned
 * with MenuBar.Items, and a refresh forwards the call to every child. Top-level menus are placed
 * by priority with no separators; nested menus for a location are created with priority 50, and
 * their names are used as written. Menu items must go under at least one menu. Removal follows a
 * location path and delegates to the submenu there.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;
using Image = Melmedex.UI.Toolkit.Image;
using Melmedex.Core.Locale;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    internal class GuiEntity_MenuBar : GuiEntity
    {
        #region Constructors
        internal GuiEntity_MenuBar()
            : base(null)
        {
        }
        #endregion

        #region Fields
        /// <summary>
        /// The constructor never sets this field; it has to be assigned through the MenuBar
        /// property before menus are inserted or enabling is applied.
        /// </summary>
        MenuBar _uiObject;
        #endregion

        #region Refresh
        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            foreach (GuiEntity guiEntity in this.GuiEntityList)
            {
                guiEntity.RefreshEntity(source, invokingControl, invokingView, selectionMetaData);
            }
        }
        #endregion

        #region Add Menu
        internal Menu DoInsertMenuAt(int index)
        {
            Menu theMenu = new Menu();
            MenuBar.Items.Insert(index, theMenu);

            return theMenu;
        }

        internal GuiEntity_Menu AddMenu(string entityName, int priority)
        {
            // Idempotent by name, like the menu version. A new top-level menu is hidden on the
            // widget at once, as well as on its entity.
            int index = GetIndexInEntityList<GuiEntity_Menu>(entityName);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_Menu;
            }

            int insertIndex = FindPriorityInsertionPoint(priority);
            Menu childMenu = DoInsertMenuAt(insertIndex);
            childMenu.Visible = false;
            GuiEntity_Menu guiMenu = new GuiEntity_Menu(this, childMenu, entityName, priority);
            _entityList.Insert(insertIndex, guiMenu);

            return guiMenu;
        }

        internal GuiEntity_Menu AddMenu(GuiOperationMetaData metaData, List<string> location)
        {
            // The duplicate check runs before the location is considered. If a top-level menu with
            // the metadata's name exists, it is returned even when the location points somewhere
            // else.
            int index = GetIndexInEntityList<GuiEntity_Menu>(metaData.IsMenu ? GuiEntity_Menu.RemoveAccessKeys(metaData.Name) : metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_Menu;
            }

            if (location == null || location.Count == 0)
            {
                float priority = GetPriority(metaData);
                int insertIndex = FindPriorityInsertionPoint(priority);
                Menu childMenu = DoInsertMenuAt(insertIndex);
                GuiEntity_Menu guiMenu = new GuiEntity_Menu(this, childMenu, metaData);
                _entityList.Insert(insertIndex, guiMenu);

                return guiMenu;
            }


            // Builds the path, then adds the metadata menu under the deepest menu, where the
            // menu's own duplicate check applies.
            return CreateSubMenus(location, this).AddMenu(metaData);
        }

        private GuiEntity_Menu CreateSubMenus(List<string> location, GuiEntity_MenuBar menubar)
        {
            // Needs at least one segment; the public callers here check that first. Segments are
            // not parsed for "$$", so "Tools$$80" becomes a top-level menu with that literal name
            // and priority 50.
            GuiEntity_Menu menu = menubar.AddMenu(location[0], 50);
            for (int i = 1; i < location.Count; i++)
            {
                menu = menu.AddMenu(location[i], 50);
            }

            return menu;
        }
        #endregion

        #region Add MenuItem

        internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData, List<string> location)
        {
            // An empty or null location is rejected with an ArgumentException, because items only
            // live inside menus.
            if (location == null || location.Count == 0)
                throw new ArgumentException(SystemMessage.Format("Should never get here. Cannot directly add a menu item to a menu bar."));

            return CreateSubMenus(location, this).AddMenuItem(metaData);
        }

        #endregion

        #region Remove MenuItem

        internal GuiEntity RemoveMenuItem(GuiOperationMetaData metaData, List<string> location)
        {
            // Nothing at the top level is removed through this method: without a location it
            // returns null.
            if (location == null || location.Count == 0)
            {
                return null;
            }

            GuiEntity_Menu subMenu = GetSubMenuAtLocation(location, this, 0);
            if (null != subMenu)
            {
                return subMenu.RemoveMenuOrMenuItem(metaData, null);
            }

            return null;
        }

        private GuiEntity_Menu GetSubMenuAtLocation(List<string> location, GuiEntity thisLevel, int index)
        {
            if (index == location.Count)
            {
                return thisLevel as GuiEntity_Menu;
            }

            GuiEntity returnValue = null;

            foreach (GuiEntity entity in thisLevel.GuiEntityList)
            {
                // Exact name comparison, without the "$$" stripping that the menu version does.
                if (entity.EntityName == location[index] && entity is GuiEntity_Menu)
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
        #endregion

        #region Getters / Setters
        internal MenuBar MenuBar
        {
            get { return _uiObject; }
            set { _uiObject = value; }
        }
        internal override void SetUiEntityVisibleValue(bool value)
        {
            // A Menu Bar should never be set to be either hidden or shown in the GUI.
        }

        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        internal override void SetUiEntityCheckableValue(bool value)
        {
            // A Menu Bar can't be checked.
        }

        internal override void SetUiEntityCheckedValue(bool value)
        {
            // A Menu Bar can't be checked.
        }

        internal override void SetUiEntityDefaultValue(bool value)
        {
            // A Menu Bar can't be default.
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // The widget is disposed first, unless it is missing or already disposed, and then the
            // base entity.
            if (null != _uiObject && !_uiObject.IsDisposed)
                _uiObject.Dispose();

            base.Dispose();
        }

        #endregion
    }
}
