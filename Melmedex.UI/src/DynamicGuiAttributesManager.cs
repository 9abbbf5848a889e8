/*
 * Keeps a table that maps an attribute type to four context-menu callbacks and drives those
 * callbacks for GUI operations. DetermineAttributes finds the first registered attribute type
 * present on an operation's type and calls its register callback. UnregisterContextMenu does the
 * same lookup, but only for dynamic operations. PopulateDynamicMenus and UnpopulateDynamicMenus
 * call the populate or unpopulate callback of every registered entry, whatever the operation. The
 * table is static and shared by the lazily created single instance, and registering the same
 * attribute type again replaces its callbacks.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

using Melmedex.Core.Events;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Commands;
using Melmedex.Utilities.Collections;
using Melmedex.UI.Standard;
using Melmedex.UI.Views;


namespace Melmedex.UI
{
    public class DynamicGuiAttributesManager
    {
        /// <summary>
        /// Created and initialized on first access; later accesses return the same instance.
        /// </summary>
        public static DynamicGuiAttributesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DynamicGuiAttributesManager();
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs the recently-used-files setup once, when the instance is first created.
        /// </summary>
        private void Initialize()
        {
            RecentlyUsedFilesOperation.Initialize();
        }

        /// <summary>
        /// Register an attribute for context menu processing.
        /// </summary>
        /// <param name="attrType">Type of the attribute.</param>
        /// <param name="registerContextMenu">This will be invoked when this attribute is found.</param>
        /// <param name="populateContextMenu">This will be invoked populate the menu.</param>
        /// <param name="unpopulateContextMenu">This will be invoked unpopulate the menu.</param>
        /// <param name="unregisterContextMenu">This will be invoked unregister the context menu.</param>
        public void RegisterAttribute(Type attrType, RegisterContextMenuDelegate registerContextMenu, PopulateContextMenuDelegate populateContextMenu, UnpopulateContextMenuDelegate unpopulateContextMenu, UnRegisterContextMenuDelegate unregisterContextMenu)
        {
            // Assigning by key overwrites any earlier registration for the same attribute type
            // rather than throwing.
            _dynamicAttributes[attrType] = new ContextMenuDelegates(registerContextMenu, populateContextMenu, unpopulateContextMenu, unregisterContextMenu);
        }

        /// <summary>
        /// Register an attribute for context menu processing.
        /// </summary>
        /// <param name="attrType">Type of the attribute.</param>
        /// <param name="registerContextMenu">This will be invoked when this attribute is found.</param>
        /// <param name="populateContextMenu">This will be invoked populate the menu</param>
        /// <param name="unregisterContextMenu">This will be invoked unregister the context menu</param>
        public void RegisterAttribute(Type attrType, RegisterContextMenuDelegate registerContextMenu, PopulateContextMenuDelegate populateContextMenu, UnRegisterContextMenuDelegate unregisterContextMenu)
        {
            // Overload for callers with no unpopulate step. An empty method fills that slot, so
            // UnpopulateDynamicMenus can invoke every entry without a null check.
            RegisterAttribute(attrType, registerContextMenu, populateContextMenu, NoOpUnpopulate, unregisterContextMenu);
        }

        /// <summary>
        /// Every registered handler gets this menu name and source; each handler decides whether
        /// anything of its own applies.
        /// </summary>
        internal void PopulateDynamicMenus(string contextMenu, object source, Views.View view)
        {
            foreach (var kvp in _dynamicAttributes)
            {
                ContextMenuDelegates contextMenuDelegates = kvp.Value;
                contextMenuDelegates.PopulateContextMenu.Invoke(view, contextMenu, source);
            }
        }

        internal void UnpopulateDynamicMenus()
        {
            foreach (var kvp in _dynamicAttributes)
            {
                ContextMenuDelegates contextMenuDelegates = kvp.Value;
                contextMenuDelegates.UnpopulateContextMenu.Invoke();
            }
        }

        /// <summary>
        /// Only operations shown on context menus are considered. The first registered attribute
        /// type, in dictionary order, that is declared directly on the operation type wins, since
        /// base types are not searched. Its register callback receives the metadata itself for
        /// dynamic operations or the operation Type otherwise, plus the first matching attribute
        /// instance.
        /// </summary>
        internal void DetermineAttributes(GuiOperationMetaData guiOpMetaData)
        {
            if (guiOpMetaData.DisplayOnContextMenu)
            {
                Type opType = guiOpMetaData.OpType;

                foreach (var kvp in _dynamicAttributes)
                {
                    object[] objs = opType.GetCustomAttributes(kvp.Key, false);
                    if (objs.Length > 0)
                    {
                        string guiName = guiOpMetaData.Name;
                        List<string> menuLocation = guiOpMetaData.ContextMenuLocation;

                        if (guiOpMetaData.IsDynamicOperation)
                        {
                            kvp.Value.RegisterContextMenu.Invoke(guiOpMetaData, guiName, menuLocation, objs[0]);
                        }
                        else
                        {
                            kvp.Value.RegisterContextMenu.Invoke(opType, guiName, menuLocation, objs[0]);
                        }
                        // Returning here means an operation is registered under at most one
                        // attribute type, even if it carries several.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of DetermineAttributes for dynamic operations only. The same first-match lookup
        /// finds the handler, and its unregister callback gets the inner operation rather than the
        /// metadata.
        /// </summary>
        internal void UnregisterContextMenu(GuiOperationMetaData guiOpMetaData)
        {
            if (guiOpMetaData.DisplayOnContextMenu && guiOpMetaData.IsDynamicOperation)
            {
                Type opType = guiOpMetaData.OpType;

                foreach (var kvp in _dynamicAttributes)
                {
                    object[] objs = opType.GetCustomAttributes(kvp.Key, false);
                    if (objs.Length > 0)
                    {
                        var guiName = guiOpMetaData.Name;
                        var menuLocation = guiOpMetaData.ContextMenuLocation;
                        kvp.Value.UnregisterContextMenu.Invoke(guiOpMetaData.InnerOperation, guiName, menuLocation);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the way to obtain the manager.
        /// </summary>
        private DynamicGuiAttributesManager()
        {
        }

        /// <summary>
        /// Default unpopulate step for registrations made without one.
        /// </summary>
        private static void NoOpUnpopulate()
        {
        }

        public delegate void PopulateContextMenuDelegate(Views.View view, string contextMenu, object source);
        /// <summary>
        /// The first argument is either the GuiOperationMetaData or a Type, depending on whether
        /// the operation is dynamic.
        /// </summary>
        public delegate void RegisterContextMenuDelegate(object guiOpOrMetaData, string guiOpName, List<string> menuLocation, object attribute);
        public delegate void UnpopulateContextMenuDelegate();
        public delegate void UnRegisterContextMenuDelegate(object guiOp, string guiOpName, List<string> menuLocation);

        /// <summary>
        /// Holder for one attribute type's four callbacks; the fields are set only by the public
        /// constructor and read through getters.
        /// </summary>
        private class ContextMenuDelegates
        {
            public ContextMenuDelegates(RegisterContextMenuDelegate registerContextMenu, PopulateContextMenuDelegate populateContextMenu, UnpopulateContextMenuDelegate unpopulateContextMenu, UnRegisterContextMenuDelegate unregisterContextMenu)
            {
                _registerContextMenu = registerContextMenu;
                _populateContextMenu = populateContextMenu;
                _unpopulateContextMenu = unpopulateContextMenu;
                _unregisteryContextmenu = unregisterContextMenu;
            }

            private ContextMenuDelegates()
            {
            }

            internal RegisterContextMenuDelegate RegisterContextMenu
            {
                get
                {
                    return _registerContextMenu;
                }
            }

            internal PopulateContextMenuDelegate PopulateContextMenu
            {
                get
                {
                    return _populateContextMenu;
                }
            }

            internal UnpopulateContextMenuDelegate UnpopulateContextMenu
            {
                get
                {
                    return _unpopulateContextMenu;
                }
            }
            internal UnRegisterContextMenuDelegate UnregisterContextMenu
            {
                get
                {
                    return _unregisteryContextmenu;
                }
            }

            private RegisterContextMenuDelegate _registerContextMenu;
            private PopulateContextMenuDelegate _populateContextMenu;
            private UnpopulateContextMenuDelegate _unpopulateContextMenu;
            private UnRegisterContextMenuDelegate _unregisteryContextmenu;
        }


        /// <summary>
        /// Static and keyed by attribute type. Its enumeration order decides which handler wins
        /// when an operation carries several registered attributes.
        /// </summary>
        private static Dictionary<Type, ContextMenuDelegates> _dynamicAttributes = new Dictionary<Type, ContextMenuDelegates>();

        static private DynamicGuiAttributesManager _instance = null;
    }
}
