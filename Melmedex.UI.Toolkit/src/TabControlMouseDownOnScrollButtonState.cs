/*
 * Scrolls the tab strip while the mouse is held on a scroll button. The press clicks the button
 * once at once, then a timer repeats the click: the first repeat comes after 400 and every later
 * one after 100, because the tick shortens the interval. Moving off the button raises it and
 * pauses the repeats; moving back resumes them. Leaving the control stops them, and mouse up also
 * reverts to the default state.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Drawing.Imaging;
using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the state of the TabControl when the mouse is pressed down
    /// on a scroll button.
    /// </summary>
    internal class TabControlMouseDownOnScrollButtonState : TabControlControlState
    {
        #region Fields

        private TabScrollButton _buttonMouseIsDownOn;
        private Timer _scrollTimer;

        #endregion

        internal TabControlMouseDownOnScrollButtonState(TabControl2 parentTabControl, TabScrollButton buttonMouseIsDownOn)
            : base(parentTabControl)
        {
            _buttonMouseIsDownOn = buttonMouseIsDownOn;
            _buttonMouseIsDownOn.IsDepressed = true;
            _buttonMouseIsDownOn.ProcessClick();
            _scrollTimer = new Timer();
            _scrollTimer.Interval = 400;
            _scrollTimer.Tick += _scrollTimer_Tick;
            _scrollTimer.Start();
        }

        internal override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
            // The chained assignment clears both the timer and the depressed look.
            _scrollTimer.Enabled = _buttonMouseIsDownOn.IsDepressed = false;
            ParentTabControl.RevertToDefaultState();
        }

        internal override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            // The timer and the pressed look both follow whether the pointer is inside the button
            // bounds.
            _scrollTimer.Enabled = _buttonMouseIsDownOn.IsDepressed = _buttonMouseIsDownOn.Bounds.Contains(args.Location);
        }

        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _scrollTimer.Enabled = _buttonMouseIsDownOn.IsDepressed = false;
        }

        #region Private Methods

        private void _scrollTimer_Tick(object sender, EventArgs args)
        {
            _buttonMouseIsDownOn.ProcessClick();
            // After the first repeat the interval stays at 100, including after a pause and
            // resume.
            _scrollTimer.Interval = 100;
        }

        #endregion
    }
}
