/*
 * Root menu entity for a ContextMenu: it has no parent, priority 0, and is flagged as being on a
 * context menu. Each refresh, refresh-for-target and InvokeDefault first rebuilds a
 * GuiInformationContext from the invoking view's workspace, the view and the control, and exposes
 * it through InvokingContext. After the base menu refresh, a visible context menu lets at most one
 * visible child display as default. InvokeDefault refreshes the non-menu children in list order
 * and clicks the first one that is visible, enabled and default.
 */
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI
{
    internal class GuiEntity_ContextMenu : GuiEntity_Menu
    {
        #region Constructors
        /// <summary>
        /// The base constructor formats the name into the menu text and starts the entity hidden
        /// and disabled.
        /// </summary>
        internal GuiEntity_ContextMenu(ContextMenu theMenu, string entityName) : base(null, theMenu, entityName, 0)
        {
            this.IsOnContextMenu = true;
        }
        #endregion

        #region Fields
        protected GuiInformationContext _invokingContext = null;
        #endregion

        #region Properties
        internal GuiInformationContext InvokingContext
        {
            get { return _invokingContext; }
        }
#endregion
        #region Refresh

        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // Workspace is read only when a view is given; otherwise the context gets a null
            // workspace. Source is recorded here but not in the refresh-for-target path.
            _invokingContext = new GuiInformationContext(invokingView == null ? null : invokingView.Workspace, invokingView);
            _invokingContext.Source = source;
            _invokingContext.Control = invokingControl;

            base.DoRefreshEntity(source, invokingControl, invokingView, selectionMetaData);

            // Only the first visible default child can be shown as default, and only if it is
            // enabled; every later visible default child is explicitly set to non-default.
            // Example: A (default, disabled) then B (default, enabled): A takes the slot but gets
            // no call, and B is set to false.
            if (this.Visible)
            {
                bool defaultSet = false;
                foreach (GuiEntity e in this.GuiEntityList)
                {
                    if (e.Visible && e.IsDefault)
                    {
                        if (defaultSet)
                            e.SetUiEntityDefaultValue(false);
                        else
                        {
                            defaultSet = true;
                            if (e.Enabled)
                                e.SetUiEntityDefaultValue(true);
                        }
                    }
                }
            }
        }

        #endregion

        #region Refresh For Target

        internal override void DoRefreshEntityForTarget(object target, Control invokingControl, View invokingView, GuiOperationArgs args)
        {
            _invokingContext = new GuiInformationContext(invokingView == null ? null : invokingView.Workspace, invokingView);
            _invokingContext.Control = invokingControl;

            // With metadata, the menu's own restrictions are checked first, using the target as
            // the source. A hidden or disabled menu stops there and leaves its children
            // unrefreshed.
            if (MetaData != null)
            {
                CheckMenuRestrictionsForSource(target, invokingControl, invokingView, null);
                if (!this.Visible || !this.Enabled)
                {
                    CheckLastSeparatorVisibility();
                    return;
                }
            }

            SetVisibilityAndEnablingBasedOnChildren(target, invokingControl, invokingView, null);
            CheckLastSeparatorVisibility();
        }

        #endregion

        #region Invoke
        internal void InvokeDefault(Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            _invokingContext = new GuiInformationContext(invokingView == null ? null : invokingView.Workspace, invokingView);
            _invokingContext.Control = invokingControl;

            GuiEntity defaultEntity = null;

            // The child refreshes are bracketed by BeginRefresh and EndRefresh, and the click
            // happens only after the bracket closes.
            GuiEntity.BeginRefresh();
            foreach (GuiEntity entity in this.GuiEntityList)
            {
                // Submenus and entities without metadata are skipped; only action entries can be
                // invoked as default.
                if (entity.MetaData != null && !entity.MetaData.IsMenu)
                {
                    entity.RefreshEntity(null, invokingControl, invokingView, selectionMetaData);
                    if (entity.Visible == true && entity.Enabled == true)
                    {
                        if (entity.MetaData != null && entity.IsDefault)
                        {
                            defaultEntity = entity;
                            break;
                        }
                    }
                }
            }
            GuiEntity.EndRefresh();

            if (defaultEntity != null)
            {
                // The context menu itself is passed as the sender, with fresh empty click
                // arguments.
                defaultEntity.ItemClickedCallback(this, new MenuItemClickEventArgs());
            }
        }
        #endregion
        #region Getters / Setters

        /// <summary>
        /// Stores into the inherited Menu-typed field. The getter returns null if that field does
        /// not hold a ContextMenu.
        /// </summary>
        internal ContextMenu ContextMenu
        {
            get { return _uiObject as ContextMenu; }
            set
            {
                _isOnContextMenu = true;
                _uiObject = value;
            }
        }

        internal override void SetUiEntityVisibleValue(bool value)
        {
            // Context Menu should never be have its visibility set.
        }

        #endregion
    }
}
