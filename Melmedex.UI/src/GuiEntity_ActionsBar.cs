using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI
{
    /// <summary>
    /// Represents ACT generated tool bar.
    /// </summary>
    internal class GuiEntity_ActionsBar : GuiEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GuiEntity_ActionsBar"/> class.
        /// </summary>
        public GuiEntity_ActionsBar() : base(null)
        {
            // The bar itself has no UI object of its own, so it only marks itself as
            // toolbar-hosted; the Set*Value overrides below are empty for the same reason.
            IsOnToolBar = true;
        }

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        internal virtual void AddAction(GuiOperationMetaData metaData)
        {
            // The returned entity is dropped here; subclasses that need it override DoAddAction
            // instead.
            DoAddAction(metaData);
        }

        /// <summary>
        /// Does the add action.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <returns>The <see cref="GuiEntity"/> to add.</returns>
        protected virtual GuiEntity DoAddAction(GuiOperationMetaData metaData)
        {
            // Is the action already in the action bar? If yes then return.
            int index = GetIndexInEntityList(metaData.Name);
            // Adding the same name twice returns the existing entity, so repeated registration
            // never creates a duplicate button.
            if (index >= 0)
            {
                return _entityList[index];
            }
            // The button is only tracked in the entity list; nothing here inserts it into a
            // toolbar control, unlike GuiEntity_ToolBar which inserts into ToolBar.Items.
            Melmedex.UI.Toolkit.Button uiButton = new Melmedex.UI.Toolkit.Button();
            GuiEntity_ActionButton guiActionButton = new GuiEntity_ActionButton(this, uiButton, metaData);
            // adjust the entity list so it's in correct order, based upon the priority.
            int entityInsertionPoint = FindPriorityInsertionPoint(metaData.ToolBarPriorityValue);

            // add entity to entity list, so we can track it for later show/hide actions
            _entityList.Insert(entityInsertionPoint, guiActionButton);
            return guiActionButton;
        }

        /// <summary>
        /// Removes the action.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        internal void RemoveAction(GuiOperationMetaData metaData)
        {
            // Lookup is by name only, so any entity with this name is removed; a name that is not
            // present is ignored.
            int removalIndex = GetIndexInEntityList(metaData.Name);
            if (removalIndex >= 0)
            {
                _entityList.RemoveAt(removalIndex);
            }
        }

        /// <summary>
        /// Does the refresh entity.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="invokingControl">The invoking control.</param>
        /// <param name="invokingView">The invoking view.</param>
        /// <param name="selectionMetaData">The selection meta data.</param>
        internal override void DoRefreshEntity(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // Each child refreshes its own state; the bar keeps no visibility of its own to
            // combine with them.
            foreach (GuiEntity guiEntity in GuiEntityList)
            {
                guiEntity.RefreshEntity(source, invokingControl, invokingView, selectionMetaData);
            }
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Visible"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Visible"/></param>
        internal override void SetUiEntityVisibleValue(bool value) { }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Enabled"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Enabled"/></param>
        internal override void SetUiEntityEnabledValue(bool value) { }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Checkable"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Checkable"/></param>
        internal override void SetUiEntityCheckableValue(bool value) { }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Checked"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Checked"/></param>
        internal override void SetUiEntityCheckedValue(bool value) { }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Default"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Default"/></param>
        internal override void SetUiEntityDefaultValue(bool value) { }
    }
}
