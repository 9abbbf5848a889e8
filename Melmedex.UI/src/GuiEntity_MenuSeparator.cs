using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// Separator between priority groups. Its visibility is derived from its neighbours on each
    /// refresh.
    /// </summary>
    internal class GuiEntity_MenuSeparator : GuiEntity
    {
        #region Constructors
        internal GuiEntity_MenuSeparator(GuiEntity parent)
            : base(parent)
        {
        }
        #endregion

        #region Fields
        private MenuSeparator _uiObject;
        #endregion

        #region Refresh
        /// <summary>
        /// Repaint an item in the GUI.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            SetVisibilityAndEnablingForSeparator();
        }
        #endregion

        #region Getters / Setters
        internal MenuSeparator MenuSeparator
        {
            get { return _uiObject; }
            set { _uiObject = value; }
        }

        internal override void SetUiEntityVisibleValue(bool value)
        {
            _uiObject.Visible = value;
        }

        /// <summary>
        /// Enabled, checkable, checked and default are ignored, so base-class state changes here
        /// never reach the control.
        /// </summary>
        internal override void SetUiEntityEnabledValue(bool value)
        {
            // A separator can never be enabled/disabled, only visibility changes.
        }

        internal override void SetUiEntityCheckableValue(bool value)
        {
            // A separator can never be checkable, only visibility changes.
        }

        internal override void SetUiEntityCheckedValue(bool value)
        {
            // A separator can never be checked, only visibility changes.
        }

        internal override void SetUiEntityDefaultValue(bool value)
        {
            // A separator can never be default.
        }
        #endregion
    }
}
