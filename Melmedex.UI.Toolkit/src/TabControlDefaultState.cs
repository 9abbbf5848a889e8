/*
 * Handles idle mouse and keyboard input for a TabControl2 and hands control to other states by
 * assigning ParentTabControl.CurrentControlState. Mouse moves hit-test the tab under the pointer,
 * update the highlighted tab index and the close-button hover, and restart a hover timer whenever
 * the pointer enters a different tab. If the pointer stays on that tab until the timer ticks, a
 * tooltip state is entered for it. Keys that match the tab alignment start keyboard navigation,
 * presses on the navigation, drop-down or header areas enter press states, and a left click on a
 * close button raises the tab-closed processing.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Drawing.Imaging;
using Timer = Melmedex.UI.Toolkit.Timer;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the default state of the TabControl.
    /// </summary>
    internal class TabControlDefaultState : TabControlControlState
    {
        /// <summary>
        /// Tab under the pointer at the previous mouse move, or null; each new hit test is compared
        /// with it to detect entering a different tab, and the timer tick reads it to choose the
        /// tooltip target.
        /// </summary>
        private Tab2 _lastTabMouseWasOver;
        /// <summary>
        /// One-shot hover delay: started on entering a tab, stopped on leaving one, on key down, on
        /// mouse down and by its own tick.
        /// </summary>
        private Timer _hoverTimer;

        internal TabControlDefaultState(TabControl2 parentTabControl) : base(parentTabControl)
        {
            _hoverTimer = new Timer();
            // The pointer must rest on one tab for this interval before the tooltip state is
            // entered.
            _hoverTimer.Interval = 700;
            _hoverTimer.Tick += _hoverTimer_Tick;
        }

        /// <summary>
        /// Only keys along the tab strip's axis navigate: Up/Down when tabs are on the left or
        /// right, Left/Right or Ctrl+Tab and Ctrl+Shift+Tab when they are on the top or bottom.
        /// With tabs on the left, Left does nothing here. Arrows are matched by KeyCode, so they
        /// match with any modifiers; the Tab combinations are matched by the full KeyData, so extra
        /// modifiers such as Alt prevent a match.
        /// </summary>
        internal override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            // Stopped so that a key press cancels any pending tooltip.
            _hoverTimer.Stop();
            if (((ParentTabControl.TabAlignment == TabAlignment.Left || ParentTabControl.TabAlignment == TabAlignment.Right) &&
                (args.KeyCode == Keys.Up || args.KeyCode == Keys.Down)) ||
                ((ParentTabControl.TabAlignment == TabAlignment.Top || ParentTabControl.TabAlignment == TabAlignment.Bottom) &&
                (args.KeyCode == Keys.Left || args.KeyCode == Keys.Right || args.KeyData == (Keys.Control | Keys.Shift | Keys.Tab) || args.KeyData == (Keys.Control | Keys.Tab))))
            {
                // The key and modifiers are passed on so the navigating state can pick the
                // direction.
                ParentTabControl.CurrentControlState = new TabControlKeyboardNavigatingState(ParentTabControl, args.KeyCode, args.Modifiers);
            }
        }

        internal override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            // Null when the point is over no tab header.
            Tab2 tabMouseIsOver = ParentTabControl.GetTabAtPoint(args.Location);
            // In the Rectangle theme, a hovered tab other than the selected one is highlighted.
            if (tabMouseIsOver != null && ParentTabControl.SelectedTab != null &&
                !ParentTabControl.SelectedTab.Equals(tabMouseIsOver) &&
                ParentTabControl.Theme == TabControl2.Themes.Rectangle)
            {
                TabControlRectangleTheme.HighlightedTabIndex = tabMouseIsOver.Index;
            }

            // Only a change of tab restarts the hover delay, so moving within one tab does not
            // push the tooltip back. Moving from tab A to tab B stops the timer and starts it
            // again.
            if (_lastTabMouseWasOver != tabMouseIsOver)
            {
                if (_lastTabMouseWasOver != null)
                {
                    _hoverTimer.Stop();
                }

                if (tabMouseIsOver != null)
                {
                    // This assignment is made in every theme, including when the hovered tab is
                    // the selected one.
                    TabControlRectangleTheme.HighlightedTabIndex = tabMouseIsOver.Index;
                    _hoverTimer.Start();
                }
                else
                {
                    // -1 is the value that means no tab is highlighted.
                    TabControlRectangleTheme.HighlightedTabIndex = -1;
                }
            }

            // Stored after the comparison so that the next move is compared against this one.
            _lastTabMouseWasOver = tabMouseIsOver;

            // Both branches invalidate, so the control repaints on every mouse move.
            if (tabMouseIsOver != null && tabMouseIsOver.CloseButtonBounds.Contains(args.Location))
            {
                ParentTabControl.TabCloseButtonMouseOver = tabMouseIsOver;
                ParentTabControl.Invalidate();
            }
            else
            {
                ParentTabControl.TabCloseButtonMouseOver = null;
                ParentTabControl.Invalidate();
            }
        }

        /// <summary>
        /// Clears the close-button hover; the highlight reset and the repaint happen only in the
        /// Rectangle theme.
        /// </summary>
        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            ParentTabControl.TabCloseButtonMouseOver = null;
            if (ParentTabControl.Theme == TabControl2.Themes.Rectangle)
            {
                TabControlRectangleTheme.HighlightedTabIndex = -1;
                ParentTabControl.Invalidate();
            }
        }

        /// <summary>
        /// Hit areas are tested in a fixed priority: decrement button, increment button, then the
        /// drop-down button (only when navigation buttons are shown), then tab headers. Each return
        /// keeps a button press from also reaching the tab hit test.
        /// </summary>
        internal override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);
            _hoverTimer.Stop();
            if (ParentTabControl.Theme == TabControl2.Themes.Rectangle)
            {
                TabControlRectangleTheme.HighlightedTabIndex = -1;
            }

            if (ParentTabControl.ShowNavigationButtons)
            {
                if (ParentTabControl.DecrementScrollButton.Bounds.Contains(args.Location))
                {
                    ParentTabControl.CurrentControlState = new TabControlMouseDownOnScrollButtonState(ParentTabControl, ParentTabControl.DecrementScrollButton);
                    return;
                }

                if (ParentTabControl.IncrementScrollButton.Bounds.Contains(args.Location))
                {
                    ParentTabControl.CurrentControlState = new TabControlMouseDownOnScrollButtonState(ParentTabControl, ParentTabControl.IncrementScrollButton);
                    return;
                }
                
                if (ParentTabControl.ShowDropDownButton)
                {
                    if (ParentTabControl.TabDropDownButton.Bounds.Contains(args.Location))
                    {
                        ParentTabControl.CurrentControlState = new TabControlMouseDownOnDropdownButtonState(ParentTabControl, ParentTabControl.TabDropDownButton);
                        return;
                    }
                }
            }

            Tab2 tabMouseIsOver = ParentTabControl.GetTabAtPoint(args.Location);
            if (tabMouseIsOver != null)
            {
                // A left or right press outside the close button starts the header press state,
                // which can become a drag or a selection.
                if ((args.Button == MouseButton.Left || args.Button == MouseButton.Right) && !tabMouseIsOver.CloseButtonBounds.Contains(args.Location))
                {
                    ParentTabControl.CurrentControlState = new TabControlMouseDownOnTabHeaderState(ParentTabControl, args.Location, tabMouseIsOver);
                }

                // Only the left button closes; a right press on the close button does nothing
                // here.
                if (tabMouseIsOver.CloseButtonBounds.Contains(args.Location) && MouseButton.Left == args.Button)
                {
                    ParentTabControl.ProcessTabClosed(new TabControlTabClosedEventArgs(tabMouseIsOver));
                }
            }
        }

        #region Private Methods

        private void _hoverTimer_Tick(Object sender, EventArgs args)
        {
            // Stopping it in the tick makes the timer fire once per entered tab.
            _hoverTimer.Stop();
            SetToolTipState();
        }

        private void SetToolTipState()
        {
            // Null when the pointer has left all tabs since the timer started.
            if (_lastTabMouseWasOver != null)
            {
                ParentTabControl.CurrentControlState = new TabControlToolTipState(this, _lastTabMouseWasOver, this.ParentTabControl);
            }
        }

        #endregion
    }
}
