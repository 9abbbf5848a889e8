using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// Represents a tool bar.
    /// </summary>
    internal class GuiEntity_ToolBar : GuiEntity
    {
        /// <summary>
        /// The tool bar
        /// </summary>
        private ToolBar _uiObject;

        /// <summary>
        /// The user overriden
        /// </summary>
        private bool _userOverriden;

        /// <summary>
        /// The show in tool bars menu
        /// </summary>
        private bool _showInToolBarsMenu;
        /// <summary>
        /// Counts visible transitions: 0 never shown, 1 shown exactly once, 2 shown more than once.
        /// IsFirstTimeVisible relies on this.
        /// </summary>
        byte _firstTimeVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="GuiEntity_ToolBar"/> class.
        /// </summary>
        internal GuiEntity_ToolBar() : base(null)
        {
            // New toolbars are listed in the toolbars menu unless a caller turns it off.
            ShowInToolBarsMenu = true;
            IsOnToolBar = true;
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
            // A user override skips the natural visibility check; the toolbar's own Visible
            // decides and children are forced to match.
            if (_userOverriden)
            {
                // if the user overrode everything, then just inherit all 
                // parent states directly.
                Enabled = Visible;
                // After the assignment above Enabled equals Visible, so this returns exactly when
                // the toolbar is hidden; no children are touched then.
                if (!Visible || !Enabled)
                {
                    // toolbar won't be used
                    return;
                }
                foreach (var guiEntity in GuiEntityList)
                {
                    // force any disabled/hidden items.
                    SetChildVisibilityAndEnabling(guiEntity, source, invokingControl, invokingView, selectionMetaData);
                }
                // If forcing left every child hidden, all children are shown but disabled so the
                // user-chosen toolbar is never empty.
                if (!HasVisibleChild && Visible)
                {
                    // no children are visible, so make them all visible
                    // at least they'll be grayed out then.
                    foreach (var guiEntity in GuiEntityList)
                    {
                        guiEntity.Visible = true;
                        guiEntity.Enabled = false;
                    }
                }
            }
            else
            {
                // check if toolbar is naturally visible
                Visible = Enabled = NaturalVisibility(source, invokingControl, invokingView, selectionMetaData);
            }
            // Runs on both paths so a trailing separator is hidden whenever its following items
            // disappear.
            CheckLastSeparatorVisibility();
        }

        /// <summary>
        /// Naturals the visibility.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="invokingControl">The invoking control.</param>
        /// <param name="invokingView">The invoking view.</param>
        /// <param name="selectionMetaData">The selection meta data.</param>
        /// <returns></returns>
        internal bool NaturalVisibility(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // Visible and Enabled are saved here and restored below, so this only computes the
            // natural state; callers decide whether to apply it.
            var visible = Visible;
            var enabled = Enabled;

            if (MetaData != null)
            {
                // some toolbars can't be controlled because of context
                // changes not initiated in the workspace.
                CheckToolBarRestrictions(invokingControl, invokingView, selectionMetaData);
                // Children are only consulted when the restrictions left the toolbar usable; a
                // restricted toolbar stays hidden regardless of its children.
                if (Visible && Enabled)
                {
                    //this may change the state of it's children
                    SetVisibilityAndEnablingBasedOnChildren(source, invokingControl, invokingView, selectionMetaData);
                }
            }
            else
            {
                SetVisibilityAndEnablingBasedOnChildren(source, invokingControl, invokingView, selectionMetaData);
            }

            // return naturally visible
            var naturalVisibility = Visible;
            // Restoring here undoes the temporary changes made by the checks above, and must
            // happen after naturalVisibility is read.
            Visible = visible;
            Enabled = enabled;
            return naturalVisibility;
        }

        /// <summary>
        /// Adds the menu.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        internal GuiEntity_Menu AddMenu(string entityName, int priority)
        {
            // Only drop-down buttons can host menus, so the name must match one of them.
            var index = this.GetIndexInEntityList<GuiEntity_ToolBarDropDownButton>(entityName);
            if (index >= 0)
            {
                return ((GuiEntity_ToolBarDropDownButton)_entityList[index]).AddMenu(entityName, priority);
            }

            // Reached when no drop-down button with this name exists on the toolbar.
            throw new InvalidOperationException(SystemMessage.Format("Shouldn't get here"));
        }

        /// <summary>
        /// Adds the menu.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        internal GuiEntity_Menu AddMenu(GuiOperationMetaData metaData, List<string> location)
        {
            // For a menu, location[0] must name a drop-down button on this toolbar; otherwise an
            // exception is thrown below.
            if (metaData.IsMenu && location != null)
            {
                // I was looking for a matching tool bar 
                bool foundTBButton = false;

                // first see if this is a tool bar menu
                foreach (GuiEntity guiEntity in _entityList)
                {
                    // If it is found the toolbar item must be a drop down button
                    if (guiEntity.EntityName == location[0] && guiEntity is GuiEntity_ToolBarDropDownButton)
                    {
                        var guiEnityAsTbDropDown = guiEntity as GuiEntity_ToolBarDropDownButton;
                        if (guiEnityAsTbDropDown != null)
                        {
                            // The consumed first element is removed from the caller's list, so the
                            // list is modified by this call.
                            location.RemoveAt(0);
                            return guiEnityAsTbDropDown.AddMenu(metaData, location);
                        }
                    }
                }

                // foundTBButton is never set, so every loop that does not return reaches the
                // throw.
                if (!foundTBButton)
                {
                    throw new InvalidOperationException(SystemMessage.Format("Failed to find Button in ToolBar Group : " + metaData.ToolBarGroup));
                }
            }

            // An existing menu with this name is reused rather than duplicated.
            var index = this.GetIndexInEntityList<GuiEntity_Menu>(metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_Menu;
            }

            // A non-menu operation with no location path cannot be placed, so it is rejected.
            if (location == null || location.Count == 0)
            {
                throw new InvalidOperationException(SystemMessage.Format("Illegel Action: Tried to add a menu to a menu item"));
            }

            // Builds or reuses the chain of menus named by location, then adds this menu under the
            // last one.
            var menu = CreateSubMenus(location, this);
            return menu.AddMenu(metaData.Name, GetPriority(metaData));
        }

        /// <summary>
        /// Creates the sub menus.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="toolbar">The toolbar.</param>
        /// <returns></returns>
        private GuiEntity_Menu CreateSubMenus(List<string> location, GuiEntity_ToolBar toolbar)
        {
            // Intermediate menus get a fixed priority of 50; e.g. location ["A","B"] yields menu A
            // at 50 holding menu B at 50.
            var result = toolbar.AddMenu(location[0], 50);
            for (var locationIndex = 1; locationIndex < location.Count; locationIndex++)
            {
                result = result.AddMenu(location[locationIndex], 50f);
            }
            return result;
        }

        /// <summary>
        /// Gets the tool bar.
        /// </summary>
        internal ToolBar ToolBar
        {
            get { return _uiObject; }
            set
            {
                // Assigning the UI toolbar also marks the entity as toolbar-hosted.
                _isOnToolBar = true;
                _uiObject = value;
            }
        }

        /// <summary>
        /// Whether or not this ToolBar shows up in the main ToolBar list.
        /// </summary>
        internal bool ShowInToolBarsMenu
        {
            get { return _showInToolBarsMenu; }
            set { _showInToolBarsMenu = value; }

        }

        /// <summary>
        /// The role user can choose which tool bars and tool bar buttons
        /// to show.
        /// </summary>
        internal bool UserOverriden
        {
            get { return _userOverriden; }
            set { _userOverriden = value; }
        }

        /// <summary>
        /// Adds the menu item.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        internal GuiEntity_MenuItem AddMenuItem(GuiOperationMetaData metaData, List<string> location)
        {
            // first see if this is a tool bar menu
            foreach (var guiEntity in _entityList)
            {
                // If it is found the toolbar item must be a drop down button
                if (guiEntity.EntityName != location[0] || !(guiEntity is GuiEntity_ToolBarDropDownButton))
                {
                    // Skips entries that have another name or are not drop-down buttons; only a
                    // drop-down button can hold menu items.
                    continue;
                }
                var guiEnityAsTbDropDown = guiEntity as GuiEntity_ToolBarDropDownButton;
                if (guiEnityAsTbDropDown != null)
                {
                    // Consumes location[0] in the caller's list before descending into the
                    // drop-down button.
                    location.RemoveAt(0);
                    return guiEnityAsTbDropDown.AddMenuItem(metaData, location);
                }
            }

            // location must be non-empty; an empty list throws ArgumentOutOfRangeException on
            // location[0] before this point.
            throw new InvalidOperationException(SystemMessage.Format("Failed to find Button in ToolBar Group : " + metaData.ToolBarGroup));
        }

        /// <summary>
        /// Adds the tool bar button.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <returns></returns>
        internal GuiEntity_ToolBarButton AddToolBarButton(GuiOperationMetaData metaData)
        {
            // Existing buttons with the same name are returned unchanged, so metadata changes are
            // not applied on re-add.
            var index = this.GetIndexInEntityList<GuiEntity_ToolBarButton>(metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_ToolBarButton;
            }
            // get the priority
            var priority = GetPriority(metaData);
            return AddToolBarButton(metaData, priority);
        }

        /// <summary>
        /// Adds the tool bar button.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        private GuiEntity_ToolBarButton AddToolBarButton(GuiOperationMetaData metaData, float priority)
        {
            // figure out where the button fits based on it's priority.
            var indexPriorityAt = FindPriorityInsertionPoint(priority);
            // add the item to the tool bar
            ToolBarButton tbb = new ToolBarButton();
            // The same index is used for ToolBar.Items and _entityList, so both lists must stay in
            // the same order; any insertion into one needs the same insertion into the other.
            ToolBar.Items.Insert(indexPriorityAt, tbb);

            // Create the new entity.
            GuiEntity_ToolBarButton newButton = new GuiEntity_ToolBarButton(this, tbb, metaData);

            //adjust the entity list so it's in correct order, based upon how
            //we're going to add it to the menu.
            _entityList.Insert(indexPriorityAt, newButton);

            //Add any upstream separator that we need.
            AddAnyRequiredSeparators(indexPriorityAt, priority);
            // Separator insertion runs after the button is placed so it can look at the button's
            // neighbours by index.
            return newButton;
        }

        /// <summary>
        /// Adds the tool bar drop down button.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <returns></returns>
        internal GuiEntity_ToolBarDropDownButton AddToolBarDropDownButton(GuiOperationMetaData metaData)
        {
            var index = this.GetIndexInEntityList<GuiEntity_ToolBarDropDownButton>(metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_ToolBarDropDownButton;
            }

            // get the priority
            var priority = GetPriority(metaData);

            // figure out where the button fits based on it's priority.
            var indexPriorityAt = FindPriorityInsertionPoint(priority);
            // add the item to the tool bar
            var tbb = new ToolBarDropDownButton();
            // Must use the same index as the entity list insertion below to keep the UI items and
            // entities aligned.
            ToolBar.Items.Insert(indexPriorityAt, tbb);
            // Create the new entity.
            var newDdb = new GuiEntity_ToolBarDropDownButton(this,  tbb, metaData);

            //adjust the entity list so it's in correct order, based upon how
            //we're going to add it to the menu.
            _entityList.Insert(indexPriorityAt, newDdb);

            //Add any upstream separator that we need.
            AddAnyRequiredSeparators(indexPriorityAt, priority);
            // The drop-down button starts without menus; AddMenu and AddMenuItem fill it later by
            // name.
            return newDdb;
        }

        /// <summary>
        /// Adds the tool bar combo box.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <returns></returns>
        internal GuiEntity_ToolBarComboBox AddToolBarComboBox(GuiOperationMetaData metaData)
        {
            var index = this.GetIndexInEntityList<GuiEntity_ToolBarComboBox>(metaData.Name);
            if (index >= 0)
            {
                return _entityList[index] as GuiEntity_ToolBarComboBox;
            }

            // get the priority
            var priority = GetPriority(metaData);

            // figure out where the button fits based on it's priority.
            var indexPriorityAt = FindPriorityInsertionPoint(priority);
            // add the item to the tool bar
            var tbcb = new ToolBarComboBox();
            // Inserted at the same index as the entity below, keeping ToolBar.Items and
            // _entityList parallel.
            ToolBar.Items.Insert(indexPriorityAt, tbcb);

            // Create the new entity.
            GuiEntity_ToolBarComboBox newCb = new GuiEntity_ToolBarComboBox(this, tbcb, metaData);
            // Subscribed after the entity is built, so selections made while it loads its
            // preference do not reach this handler.
            tbcb.SelectionChanged += ComboBox_CurrentSelectionChanged;

            //adjust the entity list so it's in correct order, based upon how
            //we're going to add it to the menu.
            _entityList.Insert(indexPriorityAt, newCb);

            //Add any upstream separator that we need.
            AddAnyRequiredSeparators(indexPriorityAt, priority);
            // The handler is never detached in this class, so the toolbar stays subscribed as long
            // as the combo box lives.
            return newCb;
        }

        /// <summary>
        /// Handles the CurrentSelectionChanged event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ComboBoxSelectionChangedEventArgs" /> instance containing the event data.</param>
        private void ComboBox_CurrentSelectionChanged(object sender, ComboBoxSelectionChangedEventArgs args)
        {
            // See if this ComboBox is attached to a string preference.
            foreach (var pref in _guiPreferences.Values)
            {
                // Every string preference held by this toolbar receives the selected text, not
                // only the one tied to the sending combo box.
                if (pref.IsStringValue)
                {
                    // The sender is assumed to be a ToolBarComboBox; any other sender makes the
                    // cast null and the access throws.
                    pref.StringValue = (sender as ToolBarComboBox).SelectedText;
                }
            }
        }

        /// <summary>
        /// Removes the tool bar button.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        internal GuiEntity RemoveToolBarButton(string entityName)
        {
            // search the entity list for the toolbar button
            var idx = 0;
            // The list is not modified during the loop; removal happens only right before
            // returning, so the enumerator is never reused afterwards.
            foreach (var guiEntity in _entityList)
            {
                if (guiEntity.EntityName == entityName)
                {
                    var guiButton = guiEntity as GuiEntity_ToolBarButton;
                    if (guiButton == null)
                    {
                        // A same-named entity of another type is skipped, and idx still advances
                        // to stay in step with the loop.
                        idx++;
                        continue;
                    }
                    // The UI item is removed first, then the entity at the same index, keeping
                    // both lists parallel.
                    ToolBar.Items.Remove(guiButton.ToolBarButton);
                    var result = _entityList[idx];
                    _entityList.RemoveAt(idx);
                    // After removal idx points at the following item, so a separator left with
                    // nothing to separate can be dropped there.
                    RemoveUnusedSeparatorAt(idx);
                    return result;
                }
                idx++;
            }
            // Returns null when no button of this type has the name.
            return null;
        }

        /// <summary>
        /// Removes the tool bar drop down button.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        internal GuiEntity RemoveToolBarDropDownButton(string entityName)
        {
            // search the entity list for the drop down button
            var idx = 0;
            foreach (var guiEntity in _entityList)
            {
                if (guiEntity.EntityName == entityName)
                {
                    var guiDropDownButton = guiEntity as GuiEntity_ToolBarDropDownButton;
                    if (guiDropDownButton == null)
                    {
                        idx++;
                        continue;
                    }
                    // UI item and entity are removed together to keep both lists aligned.
                    ToolBar.Items.Remove(guiDropDownButton.ToolBarDropDownButton);
                    var result = _entityList[idx];
                    _entityList.RemoveAt(idx);
                    // Cleans up a separator that the removal left orphaned at this position.
                    RemoveUnusedSeparatorAt(idx);
                    return result;
                }
                idx++;
            }
            return null;
        }

        /// <summary>
        /// Removes the tool bar combo box.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        internal GuiEntity RemoveToolBarComboBox(string entityName)
        {
            // search the entity list for the combo box
            var idx = 0;
            foreach (var guiEntity in _entityList)
            {
                if (guiEntity.EntityName == entityName)
                {
                    var guiComboBox = guiEntity as GuiEntity_ToolBarComboBox;
                    if (guiComboBox == null)
                    {
                        idx++;
                        continue;
                    }
                    // Removes the UI item; the SelectionChanged handler added when creating it
                    // stays attached.
                    ToolBar.Items.Remove(guiComboBox.ToolBarComboBox);
                    var result = _entityList[idx];
                    _entityList.RemoveAt(idx);
                    // Drops a separator left orphaned by this removal.
                    RemoveUnusedSeparatorAt(idx);
                    return result;
                }
                idx++;
            }
            return null;
        }

        /// <summary>
        /// Inserts the separator at.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        protected override GuiEntity InsertSeparatorAt(int index)
        {
            // The separator is inserted into both the UI items and the entity list at the same
            // index so the two stay parallel.
            var guiEntitySeparator = new GuiEntity_ToolBarSeparator(this);
            ToolBarSeparator uiEntitySeparator = new ToolBarSeparator();
            ToolBar.Items.Insert(index, uiEntitySeparator);
            if (uiEntitySeparator == null)
            {
                return null;
            }
            guiEntitySeparator.ToolBarSeparator = uiEntitySeparator;
            // add entity to entity list, so we can track it for later show/hide actions
            _entityList.Insert(index, guiEntitySeparator);
            return guiEntitySeparator;
        }

        /// <summary>
        /// Checks the tool bar restrictions.
        /// </summary>
        /// <param name="invokingControl">The control.</param>
        /// <param name="invokingView">The view.</param>
        /// <param name="selectionMetaData">The selection MetaData.</param>
        /// <returns></returns>
        private bool CheckToolBarRestrictions(Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // Context restrictions set this toolbar's state directly; the interested flag is
            // returned even though NaturalVisibility ignores it.
            GuiInformationContext context;
            bool interestedInCurrentWorkspace;
            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out context, out interestedInCurrentWorkspace);
            SetUIStateFromInfo(context);
            return interestedInCurrentWorkspace;
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Visible"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Visible"/></param>
        internal override void SetUiEntityVisibleValue(bool value)
        {
            // Any exception while checking NavMode, such as a missing main window, is swallowed
            // and the visibility change proceeds.
            try
            {
                // While the main window is in NavMode, visibility changes are ignored and the
                // toolbar keeps its current state.
                if(UIManager.Instance != null && UIManager.Instance.MainWindow.Window.NavMode)
                {
                    return;
                }
            }
            catch { }
            if (value)
            {
                // Only true values advance the counter; hiding never resets it, so the first-time
                // flag holds only between the first and second show.
                if (_firstTimeVisible == 0)
                {
                    _firstTimeVisible = 1;
                }
                else
                {
                    _firstTimeVisible = 2;
                }
            }
            _uiObject.Visible = value;
        }

        internal bool IsFirstTimeVisible
        {
            get
            {
                // True only after the toolbar has been shown exactly once.
                return _firstTimeVisible == 1;
            }
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Enabled"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Enabled"/></param>
        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Checkable"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Checkable"/></param>
        internal override void SetUiEntityCheckableValue(bool value)
        {

        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Checked"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Checked"/></param>
        internal override void SetUiEntityCheckedValue(bool value)
        {

        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Default"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Default"/></param>
        internal override void SetUiEntityDefaultValue(bool value)
        {


        }

        /// <summary>
        /// Disposes the tool bar.
        /// </summary>
        public override void Dispose()
        {
            // Guards against disposing the UI toolbar twice or when none was assigned.
            if (_uiObject != null && !_uiObject.IsDisposed)
            {
                _uiObject.Dispose();
            }
            base.Dispose();
        }
    }
}
