using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the state of the TabControl when the mouse is pressed down
    /// on the drop-down button.
    /// </summary>
    internal class TabControlMouseDownOnDropdownButtonState : TabControlControlState
    {
        private TabDropDownButton _buttonMouseIsDownOn;

        internal TabControlMouseDownOnDropdownButtonState(TabControl2 parentTabControl, TabDropDownButton buttonMouseIsDownOn) : base(parentTabControl)
        {
            _buttonMouseIsDownOn = buttonMouseIsDownOn;
            // The click fires on press, not on release; releasing the button only returns to the
            // default state.
            _buttonMouseIsDownOn.IsDepressed = true;
            _buttonMouseIsDownOn.ProcessClick();
        }

        internal override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
            ParentTabControl.RevertToDefaultState();
        }
    }
}
