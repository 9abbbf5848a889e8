using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// Represents a tool bar combo box.
    /// </summary>
    internal class GuiEntity_ToolBarComboBox : GuiEntity
    {
        /// <summary>
        /// The tool bar combo box
        /// </summary>
        private ToolBarComboBox _uiObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="GuiEntity_ToolBarComboBox" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="theComboBox">The menu item.</param>
        /// <param name="metaData">The meta data.</param>
        internal GuiEntity_ToolBarComboBox(GuiEntity parent, ToolBarComboBox theComboBox, GuiOperationMetaData metaData) : base(parent)
        {
            // Must come first because the tooltip and item setters below use _uiObject.
            ToolBarComboBox = theComboBox;
            // we're assuming all Tool Bars start out 
            // invisible
            Visible = UnitTesting ? metaData.DefaultVisibility : false;

            Priority = GetPriority(metaData);
            MetaData = metaData;
            EntityName = metaData.Name;
            PreferenceID = metaData.PreferenceID;

            GuiPreferences = metaData.GuiPreferences;
            if (!string.IsNullOrEmpty(metaData.ToolBarToolTip))
            {
                _uiObject.ToolTipText = metaData.ToolBarToolTip;
            }
            if (metaData.HasPreferences)
            {
                string settingValue = null;
                foreach (GuiPreference pref in GuiPreferences.Values)
                {
                    pref.AddEntity(this);
                    // Items are loaded before the selection is applied, since a selection must
                    // match an existing item.
                    if (pref.IsStringListValue)
                    {
                        // assume that only one of the secondary preferences is a 
                        // string list.
                        ComboBoxItems = pref.StringListValue;
                    }
                    else if (pref.IsStringValue)
                    {
                        // assume that only one secondary preference is a string type
                        settingValue = pref.StringValue;
                    }
                }
                // The selection is applied after the loop so it sees the items of any string-list
                // preference, whatever the order of the preferences.
                if (settingValue != null)
                {
                    ComboBoxSelectedItem = settingValue;
                }
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (MetaData.HasPreferences)
            {
                foreach (GuiPreference pref in GuiPreferences.Values)
                {
                    pref.RemoveEntity(this);
                }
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
            CheckToolBarComboBoxRestrictions(invokingControl, invokingView, selectionMetaData);
        }

        /// <summary>
        /// Adds to comboBox.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void AddToComboBox(String value)
        {
            ToolBarComboBox.AddItem(value);
            // The UI items and _comboBoxItems must stay in the same order, because selection and
            // deletion use indices from this list.
            _comboBoxItems.Add(value);
        }

        /// <summary>
        /// Adds to comboBox.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        internal void InsertToComboBox(int index, String value)
        {
            ToolBarComboBox.InsertItem(index, value);
            _comboBoxItems.Insert(index, value);
        }

        /// <summary>
        /// Removes from comboBox.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void RemoveFromComboBox(String value)
        {
            if (_comboBoxItems.Contains(value))
            {
                // Only the first occurrence of a duplicate value is removed, in both lists.
                ToolBarComboBox.DeleteItemAt(_comboBoxItems.IndexOf(value));
                _comboBoxItems.Remove(value);
            }
        }

        /// <summary>
        /// Clears the comboBox.
        /// </summary>
        internal void ClearComboBox()
        {
            // Deletes index 0 once per tracked item, so an empty list deletes nothing and both
            // lists end empty.
            foreach (String item in _comboBoxItems)
            {
                ToolBarComboBox.DeleteItemAt(0);
            }
            _comboBoxItems.Clear();
        }

        /// <summary>
        /// Fires whenever the Gui Entity has a value change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Melmedex.UI.GuiEntityChangedEventArgs"/> instance containing the event data.</param>
        internal override void GuiEntityChangedEvent(object sender, GuiEntityChangedEventArgs args)
        {
            if (args.IsStringValue)
            {
                ComboBoxSelectedItem = args.StringValue;
            }
            else if (args.IsStringListValue)
            {
                // Replaces the existing items with the new ones.
                ClearComboBox();
                ComboBoxItems = args.StringListValue;
            }
        }

        #region Properties

        /// <summary>
        /// All of the items in the comboBox.
        /// </summary>
        internal List<String> ComboBoxItems
        {
            get { return _comboBoxItems; }
            set
            {
                // A null value throws NullReferenceException here.
                foreach (String item in value)
                {
                    AddToComboBox(item);
                }
            }
        }

        private List<String> _comboBoxItems = new List<String>();

        /// <summary>
        /// The selected item in the comboBox.
        /// </summary>
        internal String ComboBoxSelectedItem
        {
            get { return _comboBoxSelectedItem; }
            set
            {
                if (_comboBoxItems != null)
                {
                    // A value not in the items is ignored, leaving the previous selection.
                    if (_comboBoxItems.Contains(value))
                    {
                        // Index into _comboBoxItems matches the UI index only while both lists are
                        // kept in step.
                        ToolBarComboBox.SelectedIndex = _comboBoxItems.IndexOf(value);
                        _comboBoxSelectedItem = value;
                    }
                }
                else
                {
                    throw new InvalidOperationException(SystemMessage.Format("ComboBoxItem's equals null"));
                }
            }
        }

        private String _comboBoxSelectedItem;

        /// <summary>
        /// Activates the request change.
        /// </summary>
        internal bool CheckToolBarComboBoxRestrictions(Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext context;
            bool interestedInCurrentWorkspace;
            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out context, out interestedInCurrentWorkspace);
            SetUIStateFromInfo(context);
            return interestedInCurrentWorkspace;
        }

        /// <summary>
        /// Gets the tool bar combo _box.
        /// </summary>
        internal ToolBarComboBox ToolBarComboBox
        {
            get { return _uiObject; }
            set
            {
                _uiObject = value;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Visible"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Visible"/></param>
        internal override void SetUiEntityVisibleValue(bool value)
        {
            _uiObject.Visible = value;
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
        internal override void SetUiEntityDefaultValue(bool value) { }
        #endregion
    }
}
