/*
 * Moves the selection one tab in the direction of a key and then hands control back. The
 * constructor stores the key and modifiers, runs Navigate once, calls RevertToDefaultState and
 * focuses the control. Navigate steps by index without wrapping: with three tabs and index 2
 * selected, Right checks 2 < 2 and changes nothing. It reads SelectedTab.Index, so a tab must be
 * selected when it runs. A further key down, or the release of the navigating key or a modifier
 * held with it, disables the scroll timer and reverts.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the state of the TabControl moving through tabs using
    /// the keyboard.
    /// </summary>
    internal class TabControlKeyboardNavigatingState : TabControlControlState
    {
        #region Fields

        /// <summary>
        /// Key code that began navigation; it decides the direction in Navigate and is matched on
        /// key up.
        /// </summary>
        private Keys _pressedKey;
        /// <summary>
        /// Modifiers held when navigation began; Navigate compares them exactly, so Ctrl+Alt+Tab
        /// matches neither Tab branch.
        /// </summary>
        private Keys _modifiers;
        private Timer _scrollTimer;

        #endregion

        internal TabControlKeyboardNavigatingState(TabControl2 parentTabControl, Keys pressedKey, Keys modifiers) : base(parentTabControl)
        {
            _pressedKey = pressedKey;
            _modifiers = modifiers;

            Navigate();
            ParentTabControl.RevertToDefaultState();
            ParentTabControl.Focus();

            _scrollTimer = new Timer();
            _scrollTimer.Interval = 500;
        }

        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            _scrollTimer.Enabled = false;
            ParentTabControl.RevertToDefaultState();
        }

        internal override void OnKeyUp( KeyEventArgs args )
        {
            base.OnKeyUp(args);
            // The modifier flags are tested bitwise, so releasing Ctrl (ControlKey), Shift
            // (ShiftKey) or Alt (Menu) ends navigation only if that modifier was held at the
            // start.
            if ( args.KeyCode == _pressedKey || ( ( ( int )Keys.Control & ( int )_modifiers ) != 0 && args.KeyCode == Keys.ControlKey ) ||
                ( ( ( int )Keys.Shift & ( int )_modifiers ) != 0 && args.KeyCode == Keys.ShiftKey ) || ( ( ( int )Keys.Alt & ( int )_modifiers ) != 0 && args.KeyCode == Keys.Menu ) )
            {
                _scrollTimer.Enabled = false;
                ParentTabControl.RevertToDefaultState();
            }
        }

        private void Navigate()
        {
            // Vertical strips use Up/Down; top and bottom strips use Left/Right and the Ctrl+Tab
            // pair.
            if ( ParentTabControl.TabAlignment == TabAlignment.Left || ParentTabControl.TabAlignment == TabAlignment.Right )
            {
                if ( _pressedKey == Keys.Up && ParentTabControl.SelectedTab.Index > 0 )
                {
                    ParentTabControl.SelectedTab = ParentTabControl.Tabs[ ParentTabControl.SelectedTab.Index - 1 ];
                }
                else if ( _pressedKey == Keys.Down && ParentTabControl.SelectedTab.Index < ParentTabControl.Tabs.Count - 1 )
                {
                    ParentTabControl.SelectedTab = ParentTabControl.Tabs[ ParentTabControl.SelectedTab.Index + 1 ];
                }
            }
            else
            {
                if ( ( _pressedKey == Keys.Left || ( _pressedKey == Keys.Tab && _modifiers == ( Keys.Control | Keys.Shift ) ) ) && ParentTabControl.SelectedTab.Index > 0 )
                {
                    ParentTabControl.SelectedTab = ParentTabControl.Tabs[ ParentTabControl.SelectedTab.Index - 1 ];
                }
                else if ( ( _pressedKey == Keys.Right || ( _pressedKey == Keys.Tab && _modifiers == Keys.Control ) ) && ParentTabControl.SelectedTab.Index < ParentTabControl.Tabs.Count - 1 )
                {
                    ParentTabControl.SelectedTab = ParentTabControl.Tabs[ ParentTabControl.SelectedTab.Index + 1 ];
                }
            }
        }

        private void _scrollTimer_Tick(object sender, EventArgs args)
        {
            Navigate();
            _scrollTimer.Interval = 100;
        }
    }
}
