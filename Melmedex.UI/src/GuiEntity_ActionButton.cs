/*
 * Binds a toolbar Button to a GuiOperationMetaData so the button follows the state of that
 * operation. The constructor copies the metadata into the entity, sets the first tooltip,
 * registers the entity with each of its preferences and hooks Click to ItemClickedCallback;
 * Dispose undoes the registration and the hook. DoRefreshEntity asks UpdateUIState for a
 * GuiInformationContext, then applies the text, tooltip and image before SetUIStateFromInfo.
 * ButtonStyle and ResetButtonStyle keep the style consistent with the image: with no metadata
 * image the style falls back to TEXT, and an image the button rejects forces IMAGE.
 */
using System;
using System.Linq;

using Melmedex.UI.Toolkit;

using Image = Melmedex.UI.Toolkit.Image;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
    internal class GuiEntity_ActionButton : GuiEntity
    {
        #region Constructors
        public GuiEntity_ActionButton(GuiEntity parent, Button theButton, GuiOperationMetaData metaData):base(parent)
        {
            Button = theButton;

            // Outside unit-testing mode the button starts disabled and hidden, and only takes its
            // real state when it is refreshed.
            Enabled = UnitTesting ? metaData.DefaultEnabling : false;
            Visible = UnitTesting ? metaData.DefaultVisibility : false;
            Priority = GetPriority(metaData);

            // MetaData must be set before ResetButtonStyle runs below, because that method reads
            // MetaData.Image and writes to Button (set above).
            MetaData = metaData;
            EntityName = metaData.Name;
            PreferenceID = metaData.PreferenceID;
            Checkable = metaData.Checkable;
            Checked = metaData.Checked;
            GuiPreferences = metaData.GuiPreferences;
            ResetButtonStyle();

            // The metadata's dedicated toolbar tooltip wins; without one, the operation name is
            // used as the tooltip.
            if (!String.IsNullOrEmpty(metaData.ToolBarToolTip))
            {
                theButton.ToolTipText = metaData.ToolBarToolTip;
            }
            else
            {
                theButton.ToolTipText = metaData.Name;
            }

            if (metaData.HasPreferences == true)
            {
                foreach (GuiPreference p in GuiPreferences.Values)
                {
                    // Each preference keeps a reference to this entity until Dispose removes it
                    // again.
                    p.AddEntity(this);
                }
            }

            theButton.Click += new EventDelegate(ItemClickedCallback);
        }

        #endregion

        #region IDisposable Members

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
            // the constructor, so this removes that subscription.
            _uiObject.Click -= new EventDelegate(ItemClickedCallback);
        }

        #endregion

        #region Fields

        protected Button _uiObject = null;
        protected ToolBarButtonStyle _style;

        #endregion

        #region Properties
        public Button Button
        {
            get { return _uiObject; }
            private set { _uiObject = value; }
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext guiInfo;
            bool visible;

            // Passes null as the source, not the source argument, so the restrictions are
            // evaluated without it.
            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out guiInfo, out visible);

            // Configure text/tool tip
            if ((ButtonStyle != ToolBarButtonStyle.IMAGE)
                && (guiInfo.Text != null)
                && (OptionsHelper.AllowTextOnToolbarButton)
                && (MetaData.DisplayToolBarButtonText))
            {
                // Text is shown only when the style is not IMAGE, the context supplies text, the
                // options allow toolbar text and the metadata asks for it. The tooltip mirrors
                // that text unless a dedicated ToolBarToolTip exists.
                _uiObject.Text = AdjustUIEntityText(guiInfo.Text);
                if (String.IsNullOrEmpty(MetaData.ToolBarToolTip))
                {
                    _uiObject.ToolTipText = _uiObject.Text;
                }
            }
            else
            {
                // In every other case the text is cleared and, without a dedicated tooltip, the
                // tooltip goes back to the operation name.
                _uiObject.Text = String.Empty;
                if (String.IsNullOrEmpty(MetaData.ToolBarToolTip))
                {
                    _uiObject.ToolTipText = MetaData.Name;
                }
            }

            // Configure Icon
            if ((!String.IsNullOrEmpty(guiInfo.Image)) &&
                (UIManager.Instance.ImageLibrary.Contains(guiInfo.Image)))
            {
                // A named image found in the image library takes precedence. Any exception while
                // fetching it is only logged, and the current image stays.
                try
                {
                    Image im = UIManager.Instance.ImageLibrary[guiInfo.Image];
                    if (im != null)
                        _uiObject.Image = im;
                }
                catch
                {
                    Console.WriteLine("Problem getting image {0} from image library", guiInfo.Image);
                }
            }
            else if (MetaData != null && MetaData.Image != null)
            {
                // The metadata image is used only when the context names no image or the library
                // does not contain that name.
                _uiObject.Image = MetaData.Image;
            }

            SetUIStateFromInfo(guiInfo);
        }
        #endregion

        #region Setters
        internal override void SetUiEntityVisibleValue(bool value)
        {
            // Only change the visibility of the Action if it still has a parent. Hiding a child that
            // does not have a parent will cause the application to crash.
            if (_uiObject.Parent != null)
            {
                _uiObject.Visible = value;
            }
        }

        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        internal override void SetUiEntityCheckableValue(bool value)
        {
            // Action Buttons can't be checked.
        }

        internal override void SetUiEntityCheckedValue(bool value)
        {
            // Action Buttons can't be checked.
        }

        internal override void SetUiEntityDefaultValue(bool value)
        {
            // Action Buttons can't be default.
        }
        
        #endregion

        #region Factories

        /// <summary>
        /// Setting the style re-runs ResetButtonStyle, which can replace the value just assigned.
        /// For example, setting IMAGE when there is no metadata image leaves the style as TEXT.
        /// </summary>
        internal ToolBarButtonStyle ButtonStyle
        {
            get { return _style; }
            set 
            {
                _style = value;
                ResetButtonStyle();
            }
        }

        /// <summary>
        /// With a metadata image, the image is applied unless the style is TEXT, and IMAGE style
        /// clears the text. Without a metadata image the style is forced to TEXT.
        /// </summary>
        internal void ResetButtonStyle()
        {
            if (MetaData.Image != null)
            {
                try
                {
                    if (ButtonStyle != ToolBarButtonStyle.TEXT)
                    {
                        Button.Image = MetaData.Image;
                    }
                }
                catch (ArgumentException)
                {
                    // Writes the field rather than the property, so ResetButtonStyle is not
                    // entered again. Control then continues to the IMAGE check, which clears the
                    // text.
                    _style = ToolBarButtonStyle.IMAGE;
                }

                if (ButtonStyle == ToolBarButtonStyle.IMAGE)
                {
                    Button.Text = String.Empty;
                }
            }
            else
            {
                _style = ToolBarButtonStyle.TEXT;
            }
        }
        #endregion
    }
}
