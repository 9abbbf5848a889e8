/*
 * Binds a MenuItem widget to a GuiOperationMetaData. The constructor copies the state, text,
 * image, shortcut and default flag, registers with the preferences and hooks Clicked to
 * ItemClickedCallback; Dispose removes the registrations and the handler. A refresh runs
 * CheckMenuItemRestrictions, which passes the real source to UpdateUIState and then applies the
 * text, image and SetUIStateFromInfo. The setters push state to the widget: default is shown as a
 * bold font, and preference change events set Checked.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.Core.Locale;
using Melmedex.UI.Views;
using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI
{
    internal class GuiEntity_MenuItem : GuiEntity
    {
        #region Constructors
        /// <summary>
        /// Create a new menu item entity
        /// </summary>
        internal GuiEntity_MenuItem(GuiEntity parent, MenuItem theMenuItem, GuiOperationMetaData metaData)
                        : base(parent)
        {
            MenuItem = theMenuItem;

            // Outside unit-testing mode the item starts disabled and hidden, and only takes its
            // real state when it is refreshed.
            Enabled = UnitTesting ? metaData.DefaultEnabling : false;
            Visible = UnitTesting ? metaData.DefaultVisibility : false;
            Priority = GetPriority(metaData);

            MetaData = metaData;
            EntityName = metaData.Name;
            PreferenceID = metaData.PreferenceID;
            Checkable = metaData.Checkable;
            Checked = metaData.Checked;
            GuiPreferences = metaData.GuiPreferences;
            IsDefault = metaData.IsDefault;

            theMenuItem.Text = metaData.DisplayText;

            if (metaData.Image != null)
            {
                try
                {
                    theMenuItem.Image = metaData.Image;
                }
                catch (ArgumentException)
                {
                    // do nothing, because in this case, we don't have
                    // anywhere to set button style to TEXT if the theMenuItem.Image fails.
                }
            }

            // A keyboard shortcut is assigned only when the entity is not flagged as on a context
            // menu and the configuration is not in sim mode.
            if (!_isOnContextMenu && !Utilities.ApplicationConfiguration.DefaultConfiguration.IsASimMode)
            {
                theMenuItem.SetShortcut(metaData.ShortcutKeys);
            }

            if (metaData.HasPreferences == true)
            {
                foreach (GuiPreference p in GuiPreferences.Values)
                {
                    p.AddEntity(this);
                }
            }

            theMenuItem.Clicked += new MenuItemClickEventDelegate(ItemClickedCallback);
        }

	    public override void Dispose()
	    {
	        base.Dispose();

            if (MetaData.HasPreferences == true)
            {
                foreach (GuiPreference p in GuiPreferences.Values)
                {
                    p.RemoveEntity(this);
                }
            }

            // A new delegate over the same method and target compares equal to the one added in
            // the constructor, so this removes it.
            MenuItem.Clicked -= new MenuItemClickEventDelegate(ItemClickedCallback);
	    }
        #endregion

        #region Fields

        private MenuItem _uiObject = null;

        #endregion

        #region Refresh
        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            CheckMenuItemRestrictions(source, invokingControl, invokingView, selectionMetaData);
        }

        internal bool CheckMenuItemRestrictions(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext guiInfo;
            bool visible;

            // Unlike the menu entity, the item forwards the actual source to UpdateUIState.
            UpdateUIState(source, invokingControl, invokingView, selectionMetaData, out guiInfo, out visible);
                        
            // Adjust UI Entity Text based on GuiInformationContext
            if (guiInfo.Text != null)
            {
                string entityToUse = AdjustUIEntityText(guiInfo.Text);
                MenuItem.Text = entityToUse;
            }

            // A named image found in the library takes precedence, and lookup failures are only
            // logged. The metadata image is the fallback.
            if ((!String.IsNullOrEmpty(guiInfo.Image)) &&
                (UIManager.Instance.ImageLibrary.Contains(guiInfo.Image)))
            {
                try
                {
                    Image im = UIManager.Instance.ImageLibrary[guiInfo.Image];
                    if (im != null)
                        MenuItem.Image = im;
                }
                catch
                {
                    Console.WriteLine("Problem getting image {0} from image library", guiInfo.Image);
                }
            }
            else if (MetaData != null && MetaData.Image != null)
            {
                MenuItem.Image = MetaData.Image;
            }

            SetUIStateFromInfo(guiInfo);
            return visible;
        }

        #endregion

        #region Getters / Setters
        
        internal MenuItem MenuItem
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
            _uiObject.IsCheckable = value;
        }

        internal override void SetUiEntityCheckedValue(bool value)
        {
            // The checked state reaches the widget only when the widget is already checkable, so
            // checkability has to be applied first.
            if (_uiObject.IsCheckable)
            {
                _uiObject.IsChecked = value;
            }
        }

        internal override void SetUiEntityDefaultValue(bool value)
        {
            // Default is shown only through the font: bold for the default item, the normal theme
            // menu font otherwise.
            _uiObject.Font = (value == true) ? Theme.MenuFontBold : Theme.MenuFont;
        }

        internal override bool Checkable
        {
            // The getter reads the widget, not the value stored by the base setter, so it reflects
            // checkability only once that value has reached the widget.
            get { return _uiObject.IsCheckable; }
            set { base.Checkable = value; }
        }

        internal override void GuiEntityChangedEvent(object sender, GuiEntityChangedEventArgs args)
        {
            // Only boolean change events are handled, and they set Checked; all other events are
            // ignored.
            if (args.IsBoolValue)
            {
                Checked = args.BoolValue;
            }
        }
        #endregion
    }
}
