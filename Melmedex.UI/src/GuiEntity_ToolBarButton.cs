using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
    /// <summary>
    /// Represents a tool bar button.
    /// </summary>
    internal class GuiEntity_ToolBarButton : GuiEntity
    {
        /// <summary>
        /// The tool bar button
        /// </summary>
        private ToolBarButton _uiObject;
        /// <summary>
        /// Shared by all buttons and keyed by operation name, so callbacks registered for a name
        /// apply on every toolbar showing that operation.
        /// </summary>
        static private Dictionary<string, List<GuiItemCallBackDelegate>> _toolbarButtonInvisibilityCallbacks = new Dictionary<string, List<GuiItemCallBackDelegate>>();

        /// <summary>
        /// Registering the same callback again adds it a second time; both copies run.
        /// </summary>
        internal static void AddToolbarButtonInvisibilityCallback(List<string> toolbarButtonNames, GuiItemCallBackDelegate callback)
        {
            List<GuiItemCallBackDelegate> callbacks;
            foreach(string toolbarButtonName in toolbarButtonNames)
            {
                if(!_toolbarButtonInvisibilityCallbacks.TryGetValue(toolbarButtonName, out callbacks))
                {
                    callbacks = new List<GuiItemCallBackDelegate>();
                    _toolbarButtonInvisibilityCallbacks[toolbarButtonName] = callbacks;
                }
                callbacks.Add(callback);
            }
        }

        private static void ApplyToolbarButtonInvisibilityCallback(GuiOperationMetaData operationData, GuiInformationContext context)
        {
            // Callbacks can only hide a button; a context that is already hidden is left as it is.
            if(context.Visible)
            {
                string name = operationData.Name;
                List<GuiItemCallBackDelegate> callbacks;
                if(_toolbarButtonInvisibilityCallbacks.TryGetValue(name, out callbacks))
                {
                    GuiInformationContext newContext = new GuiInformationContext(context.Workspace, context.View);
                    foreach(var callback in callbacks)
                    {
                        // Each callback starts from Visible true, so it only sees its own
                        // decision; the first one that hides the button ends the check.
                        newContext.Visible = true;
                        callback(newContext);
                        if(!newContext.Visible)
                        {
                            context.Visible = false;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GuiEntity_ToolBarButton" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="theButton">The button.</param>
        /// <param name="metaData">The meta data.</param>
        internal GuiEntity_ToolBarButton(GuiEntity parent, ToolBarButton theButton, GuiOperationMetaData metaData) : base(parent)
        {
            // Must be set first because the property setters below write through to _uiObject.
            ToolBarButton = theButton;
            // we're assuming all menu items start out 
            // disabled and invisible
            Enabled = UnitTesting ? metaData.DefaultEnabling : false;
            Visible = UnitTesting ? metaData.DefaultVisibility : false;

            Priority = GetPriority(metaData);
            MetaData = metaData;
            EntityName = metaData.Name;
            PreferenceID = metaData.PreferenceID;

            Checkable = metaData.Checkable;
            Checked = metaData.Checked;

            GuiPreferences = metaData.GuiPreferences;

            if (metaData.DisplayToolBarButtonText)
            {
                theButton.Text = metaData.Name;
            }
            // Runs after the text is set so the ImageAndText style has text to show.
            ResetButtonStyle();
            if (!string.IsNullOrEmpty(metaData.ToolBarToolTip))
            {
                theButton.ToolTipText = metaData.ToolBarToolTip;
            }
            else
            {
                // we will still show the title 
                theButton.ToolTipText = theButton.Text;
            }
            if (metaData.HasPreferences)
            {
                // Registering with each preference lets preference changes reach
                // GuiEntityChangedEvent.
                foreach (GuiPreference pref in GuiPreferences.Values)
                {
                    pref.AddEntity(this);
                }
            }
            // and add the event handler
            theButton.ToolBarButtonClick += ItemClickedCallback;
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public override void Dispose()
        {
            // Base disposal runs first; MetaData and GuiPreferences are still read afterwards, so
            // the base must not clear them.
            base.Dispose();
            if (MetaData.HasPreferences)
            {
                foreach (GuiPreference pref in GuiPreferences.Values)
                {
                    pref.RemoveEntity(this);
                }
            }
            ToolBarButton.ToolBarButtonClick -= ItemClickedCallback;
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
            CheckToolBarButtonRestrictions(invokingControl, invokingView, selectionMetaData);
        }

        #region Properties

        /// <summary>
        /// Whether or not this entity is checkable.
        /// </summary>
        internal override bool Checkable
        {
            // Reads the UI control rather than the stored value, so it reflects what the button
            // actually shows.
            get { return _uiObject.IsCheckable; }
            set { base.Checkable = value; }
        }

        /// <summary>
        /// Fires whenever the Gui Entity has a value change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Melmedex.UI.GuiEntityChangedEventArgs"/> instance containing the event data.</param>
        internal override void GuiEntityChangedEvent(object sender, GuiEntityChangedEventArgs args)
        {
            // Only boolean preference changes affect the button, by setting its checked state.
            if (args.IsBoolValue)
            {
                Checked = args.BoolValue;
            }
        }

        /// <summary>
        /// Activates the request change.
        /// </summary>
        internal bool CheckToolBarButtonRestrictions(Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext context;
            bool interestedInCurrentWorkspace;
            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out context, out interestedInCurrentWorkspace);
            // Runs before the context is applied so invisibility callbacks can hide the button.
            ApplyToolbarButtonInvisibilityCallback(MetaData, context);
            if(context.Text != null)
            {
                _uiObject.Text = AdjustUIEntityText(context.Text);
                // A configured tooltip is kept; only the default tooltip tracks the context text.
                if(string.IsNullOrEmpty(MetaData.ToolBarToolTip))
                {
                    _uiObject.ToolTipText = _uiObject.Text;
                }
            }
            // A context image is used only if the image library has it; otherwise the metadata
            // image applies.
            if (!string.IsNullOrEmpty(context.Image) && UIManager.Instance.ImageLibrary.Contains(context.Image))
            {
                try
                {
                    Melmedex.UI.Toolkit.Image image = UIManager.Instance.ImageLibrary[context.Image];
                    if (image != null)
                    {
                        _uiObject.Image = image;
                    }
                }
                catch
                {
                    // An image that fails to load is only logged; the button keeps its previous
                    // image.
                    System.Console.WriteLine("Problem getting image {0} from image library", context.Image);
                }
            }
            else if (MetaData != null)
            {
                if (MetaData.Image != null)
                {
                    _uiObject.Image = MetaData.Image;
                }
            }
            SetUIStateFromInfo(context);
            return interestedInCurrentWorkspace;
        }

        /// <summary>
        /// Gets the tool bar button.
        /// </summary>
        internal ToolBarButton ToolBarButton
        {
            get { return _uiObject; }
            set { _uiObject = value; }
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
            _uiObject.IsCheckable = value;
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Checked"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Checked"/></param>
        internal override void SetUiEntityCheckedValue(bool value)
        {
            // Checked is ignored while the button is not checkable, so set Checkable before
            // Checked.
            if (_uiObject.IsCheckable)
            {
                _uiObject.IsChecked = value;
            }
        }

        /// <summary>
        /// Sets the value of the <see cref="UiEntity.Default"/> property.
        /// </summary>
        /// <param name="value"><see cref="UiEntity.Default"/></param>
        internal override void SetUiEntityDefaultValue(bool value) { }
        #endregion

        /// <summary>
        ///     Resets the button image.
        /// </summary>
        internal void ResetButtonStyle()
        {
            if (MetaData.Image != null)
            {
                try
                {
                    ToolBarButton.Image = MetaData.Image;
                    // Text next to the image needs both the global option and the operation's own
                    // flag.
                    if (OptionsHelper.AllowTextOnToolbarButton && MetaData.DisplayToolBarButtonText)
                    {
                        ToolBarButton.ButtonStyle = ToolBarButtonStyle.ImageAndText;
                    }
                    else
                    {
                        ToolBarButton.ButtonStyle = ToolBarButtonStyle.Standard;
                    }
                }
                catch (ArgumentException)
                {
                    // If the image is rejected the button falls back to text only.
                    ToolBarButton.ButtonStyle = ToolBarButtonStyle.TextOnly;
                }
            }
            else
            {
                ToolBarButton.ButtonStyle = ToolBarButtonStyle.TextOnly;
            }
        }
    }
}
