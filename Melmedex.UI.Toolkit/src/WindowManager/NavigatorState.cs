/*
 * Puts one pane into a compact navigator mode, where its header becomes the window's navigator
 * strip, and later restores the previous layout. EnterState saves the window's state, location and
 * size, hides the other visible panes, and hides or disables the tool bars, menu bars and status
 * bar according to the Show flags. It then restyles the header and subscribes handlers, and
 * ExitState undoes each of those steps. The header mouse handlers drag the whole window, clamped
 * to the screens' working area, and the do* overrides act on the window or the recorded bars.
 * _window is set only by EnterState, so every handler and action depends on that call having run
 * first.
 */
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.WindowManager
{
    internal class NavigatorState : PaneState
    {
        /// <summary>
        /// The window whose navigator hosts the header; it is null from construction until
        /// EnterState assigns it.
        /// </summary>
        private Melmedex.UI.Toolkit.Window _window;
        /// <summary>
        /// Holds the pane's ShowHeader value from before entry, so OnExitState can put it back.
        /// </summary>
        private bool _showHeader = true;
        /// <summary>
        /// Screen position of the pointer at the last drag step; each move offsets the window by
        /// the distance from here.
        /// </summary>
        private Melmedex.UI.Toolkit.Drawing.Point _lastMousePos;

        /// <summary>
        /// Panes whose active control was visible when the mode was entered; they are hidden on
        /// entry and shown again, in reverse order, on exit.
        /// </summary>
        private List<Pane> _hiddenPanes = new List<Pane>();
        /// <summary>
        /// Window location captured on entry, after the window has been switched to Normal, and
        /// written back on exit.
        /// </summary>
        private Melmedex.UI.Toolkit.Drawing.Point _oldLocation;
        private Melmedex.UI.Toolkit.Drawing.Size _oldSize;
        /// <summary>
        /// Window state from before entry, restored last on exit; Window_SizeChanged overwrites it
        /// with Maximized.
        /// </summary>
        private WindowState _oldState;
        private bool _showToolBars = false;
        private bool _showMenuBars = false;
        private bool _showStatusBar = true;
        /// <summary>
        /// Bars that were visible on entry, so exit and the show toggles touch only those bars.
        /// </summary>
        private List<ToolBar> _visibleToolBars = new List<ToolBar>();
        private List<MenuBar> _visibleMenuBars = new List<MenuBar>();
        private bool _moving = false;
        /// <summary>
        /// Set after the close button is handled, so the header's next mouse down is swallowed
        /// instead of starting a drag or capture.
        /// </summary>
        private bool _ignoreNextMouseDown;

        /// <summary>
        /// Built once per instance and handed to the header in EnterState; on exit the header gets
        /// the docked state's map instead.
        /// </summary>
        private String[] _toolTipTextMap = 
            new String[] { "", 
                                           Application.TranslatedString("Workbench"),
                                           Application.TranslatedString("Applications"),
                                           Application.TranslatedString("Arrange"),
                                           Application.TranslatedString("Keep On Top"),
                                           Application.TranslatedString("Exit Workbench"),
                                           Application.TranslatedString("Minimize"),
                                           Application.TranslatedString("Restore Full Mode"),
                                           Application.TranslatedString("Keep On Top"),
                                           Application.TranslatedString("Keep Open") };

        /// <summary>
        /// Read in EnterState to decide whether visible tool bars stay shown; changing it
        /// afterwards has no effect on the bars until the next entry, except through
        /// doShowToolbars.
        /// </summary>
        internal bool ShowToolBars
        {
            get { return _showToolBars; }
            set { _showToolBars = value; }
        }

        internal bool ShowMenuBars
        {
            get { return _showMenuBars; }
            set { _showMenuBars = value; }
        }

        internal bool ShowStatusBar
        {
            get { return _showStatusBar; }
            set { _showStatusBar = value; }
        }

        /// <summary>
        /// The state is inert until EnterState supplies the window; the handlers below dereference
        /// _window without a null check.
        /// </summary>
        internal NavigatorState(Pane pane) : base(pane) { }

        /// <summary>
        /// Ends a drag started by a left-button mouse down and records the final pointer position.
        /// </summary>
        internal override void _header_MouseUp(object sender, MouseEventArgs args)
        {
            if (_moving)
            {
                _lastMousePos = args.GlobalLocation;
                _moving = false;
            }
        }

        /// <summary>
        /// While dragging, the whole window moves, not only the header. Updating _lastMousePos
        /// after each move makes every step relative to the previous event rather than to the drag
        /// start.
        /// </summary>
        internal override void _header_MouseMove(object sender, MouseEventArgs args)
        {
            if (_moving)
            {
                MoveControl(_window, args);
                _lastMousePos = args.GlobalLocation;
                return;
            }
            else
            {
                // When not dragging, capture is released once the pointer leaves the header's
                // bounds, tested with the header-relative location.
                if (!_pane.Header.Bounds.Contains(args.Location))
                {
                    _pane.Header.IsMouseCaptured = false;
                }
            }
        }

        /// <summary>
        /// The header is forced visible whatever value is assigned, and only the pane's active
        /// control follows the value, so the navigator strip never disappears.
        /// </summary>
        internal override bool Visible
        {
            set
            {
                _pane.Header.Visible = true;

                if (_pane.ActiveControl != null)
                {
                    _pane.ActiveControl.Visible = value;
                }
            }
        }

        /// <summary>
        /// Moves the control by the pointer delta and clamps it to the working area of all screens.
        /// Example: location (100,50), last pointer (200,10), current pointer (230,5) gives
        /// (130,45). The top edge may sit up to 4 pixels above the working area. If the control is
        /// wider or taller than the area, the right or bottom clamp runs last and wins.
        /// </summary>
        private void MoveControl(Control control, MouseEventArgs args)
        {
            Melmedex.UI.Toolkit.Drawing.Point newLocation = control.Location;

            newLocation.Offset(args.GlobalLocation.X - _lastMousePos.X, args.GlobalLocation.Y - _lastMousePos.Y);

            Melmedex.UI.Toolkit.Drawing.Rectangle workingArea = Screen.WorkingAreaAcrossAllScreens;

            int leftMost = workingArea.Left;
            int rightMost = workingArea.Right;
            int topMost = workingArea.Top;
            int bottomMost = workingArea.Bottom;

            if (newLocation.X < leftMost)
            {
                newLocation.X = leftMost;
            }

            if (newLocation.X + control.Width > rightMost)
            {
                newLocation.X = rightMost - control.Width;
            }

            if (newLocation.Y < topMost - 4)
            {
                newLocation.Y = topMost - 4;
            }

            if (newLocation.Y + control.Height > bottomMost)
            {
                newLocation.Y = bottomMost - control.Height;
            }

            control.Location = newLocation;
        }

        /// <summary>
        /// A mouse down while minimized does nothing. Any other button takes capture, but only the
        /// left button starts a move.
        /// </summary>
        internal override void _header_MouseDown(object sender, MouseEventArgs args)
        {
            if (_ignoreNextMouseDown)
            {
                _ignoreNextMouseDown = false;
                return;
            }

            if (_window.WindowState == WindowState.Minimized)
            {
                return;
            }

            _pane.Header.IsMouseCaptured = true;

            if (args.Button == MouseButton.Left)
            {
                _moving = true;
                _lastMousePos = args.GlobalLocation;
            }
        }

        /// <summary>
        /// A double-click on the header leaves navigator mode entirely.
        /// </summary>
        internal override void _header_MouseDoubleClick(object sender, MouseEventArgs args)
        {
            ExitState();
        }

        /// <summary>
        /// Entering the header focuses and captures it, lets the pane resize for the cursor, and
        /// refreshes the menu so it reflects current state.
        /// </summary>
        internal override void _header_MouseEnter(object sender, EventArgs args)
        {
            _pane.Header.Focus();
            _pane.Header.IsMouseCaptured = true;

            _pane.UpdateSizeBasedOnCursor(_window);

            UpdateMenuState();
        }

        /// <summary>
        /// Both leaving the header and leaving the control resize for the cursor and release
        /// capture; _window_MouseLeave routes into the control variant.
        /// </summary>
        internal override void _header_MouseLeave(object sender, EventArgs args)
        {
            _pane.UpdateSizeBasedOnCursor(_window);
            _pane.Header.IsMouseCaptured = false;
        }

        internal override void _control_MouseLeave(object sender, EventArgs args)
        {
            _pane.UpdateSizeBasedOnCursor(_window);
            _pane.Header.IsMouseCaptured = false;
        }

        /// <summary>
        /// The drag arguments are passed on as plain event arguments, so a drag over the header
        /// gets the same focus, capture and resize as a hover.
        /// </summary>
        internal override void _header_DragEnter(object sender, DragEventArgs args)
        {
            _header_MouseEnter(sender, args);
            UpdateMenuState();
        }

        internal override void _header_DropDownButtonClicked(object sender, EventArgs args)
        {
            _pane.ShowContextMenu();
        }

        internal override void _header_AuxDropDownButtonClicked(object sender, EventArgs args)
        {
            _pane.ShowAuxContextMenu();
        }

        /// <summary>
        /// Clears the drag and capture before closing so no stale move continues. The ignore flag
        /// is set after Close so the next header mouse down is dropped.
        /// </summary>
        internal override void _header_CloseButtonClicked(object sender, EventArgs args)
        {
            _moving = false;
            _pane.Header.IsMouseCaptured = false;
            _window.Close();
            _ignoreNextMouseDown = true;
        }

        internal override void _header_MinimizeButtonClicked(object sender, EventArgs args)
        {
            doMinimize();
        }

        /// <summary>
        /// Keep-open is the inverse of auto-hide, so a pinned header turns auto-hide off.
        /// </summary>
        internal override void _header_PinButtonClicked(object sender, EventArgs args)
        {
            _pane.Autohide = !_pane.Header.PinState;
        }

        /// <summary>
        /// Configures the pane's shared menu items for navigator mode: floating, dock and float
        /// items are hidden, and application and workbench items are shown. The tool bar toggle is
        /// hidden and disabled here even though doShowToolbars exists.
        /// </summary>
        internal override void UpdateMenuState()
        {
            try
            {
                _pane.Separator1MenuItem.Visible = true;
                _pane.Separator2MenuItem.Visible = true;
                _pane.Separator3MenuItem.Visible = true;
                _pane.Separator4MenuItem.Visible = true;

                _pane.RestoreFloatingPaneMenuItem.Visible = false;
                _pane.RestoreNavigatorMenuItem.Visible = false;
                _pane.RestoreApplicationsMenuItem.Visible = true;

                _pane.MinimizeFloatingPaneMenuItem.Visible = false;
                _pane.MinimizeApplicationsMenuItem.Visible = true;
                _pane.MinimizeNavigatorMenuItem.Visible = true;

                _pane.MaximizeFloatingPaneMenuItem.Visible = false;
                _pane.MaximizeNavigatorMenuItem.Visible = false;
                _pane.MaximizeApplicationsMenuItem.Visible = true;

                _pane.TileApplicationsHorizontalMenuItem.Visible = true;
                _pane.TileApplicationsVerticalMenuItem.Visible = true;
                _pane.CloseApplicationsMenuItem.Visible = true;
                _pane.ExitApplicationMenuItem.Visible = true;

                _pane.KeepOpenMenuItem.Visible = true;
                _pane.KeepOnTopMenuItem.Visible = true;

                _pane.DockMenuItem.Visible = false;

                _pane.CloseFloatingPaneMenuItem.Visible = false;
                _pane.RestoreFullWorkbenchModeMenuItem.Visible = true;

                _pane.ShowMenuMenuItem.Visible = true;
                _pane.ShowToolbarsMenuItem.Visible = false;
                _pane.ShowStatusBarMenuItem.Visible = true;

                _pane.FloatMenuItem.Visible = false;

                _pane.RestoreFullWorkbenchModeMenuItem.Enabled = true;
                _pane.RestoreApplicationsMenuItem.Enabled = true;

                _pane.MinimizeNavigatorMenuItem.Enabled = _window.WindowState != WindowState.Minimized;
                _pane.MinimizeNavigatorMenuItem.Enabled = true;
                _pane.MaximizeApplicationsMenuItem.Enabled = true;

                _pane.TileApplicationsHorizontalMenuItem.Enabled = true;
                _pane.TileApplicationsVerticalMenuItem.Enabled = true;
                _pane.CloseApplicationsMenuItem.Enabled = true;

                _pane.KeepOpenMenuItem.Enabled = true;
                _pane.KeepOnTopMenuItem.Enabled = true;

                _pane.RestoreFullWorkbenchModeMenuItem.Enabled = true;

                _pane.ShowMenuMenuItem.Enabled = true;
                _pane.ShowToolbarsMenuItem.Enabled = false;
                _pane.ShowStatusBarMenuItem.Enabled = true;

                _pane.KeepOpenMenuItem.IsChecked = !_pane.Autohide;
                _pane.KeepOnTopMenuItem.IsChecked = _pane.AlwaysOnTop;
                // Index 0 is read directly, so a window with no menu bar or no tool bar, or a null
                // status bar, throws here. The catch then writes the exception to the console, and
                // the assignments already made stay in effect.
                _pane.ShowMenuMenuItem.IsChecked = _window.MenuBars[0].Visible;
                _pane.ShowToolbarsMenuItem.IsChecked = _window.ToolBars[0].Visible;
                _pane.ShowStatusBarMenuItem.IsChecked = _window.StatusBar.Visible;
            }
            catch (Exception ex)
            {
                Console.Write(ex.ToString());
            }
        }

        internal override void _header_GotFocus(object sender, EventArgs args)
        {
            UpdateMenuState();
        }

        internal List<Pane> HiddenPanes
        {
            get { return _hiddenPanes; }
        }

        /// <summary>
        /// Assigns _window first, because everything below and every later handler depends on it.
        /// The pane's ActiveState is set from the parameter, while the remaining setup uses the
        /// pane held by the base state.
        /// </summary>
        internal void EnterState(Pane pane, Melmedex.UI.Toolkit.Window window, Melmedex.UI.Toolkit.Drawing.Rectangle newBounds)
        {
            _window = window;

            pane.ActiveState = this;

            _moving = false;

            // The previous ShowHeader value is saved before being turned off, since OnExitState
            // writes _showHeader back.
            _showHeader = _pane.ShowHeader;
            _pane.ShowHeader = false;
            _pane.Header.Style = Style.Enhanced;
            _pane.Header.CloseVisible = true;
            _pane.Header.DropDownVisible = true;
            _pane.Header.AuxDropDownVisible = true;
            _pane.Header.ArrangeVisible = true;
            _pane.Header.KeepOnTopVisible = true;
            _pane.Header.KeepOpenVisible = true;
            _pane.Header.PinVisible = false;
            _pane.Header.MinimizeVisible = true;
            _pane.Header.RestoreVisible = true;
            // Sizes the header to the window's non-client height minus 6, so it fits in the
            // navigator strip.
            _pane.Header.Height = window.GetNonClientHeight() - 6;
            _pane.Header.KeepOnTopState = _pane.AlwaysOnTop;
            _pane.Header.KeepOpenState = !_pane.Autohide;
            _pane.Header.PinState = !_pane.Autohide;
            // These three subscriptions are paired with removals in OnExitState; entering twice
            // without exiting would attach them twice.
            _pane.Header.RestoreButtonClicked += new EventDelegate(Header_RestoreButtonClicked);
            _pane.Header.KeepOpenButtonClicked += new EventDelegate(Header_KeepOpenButtonClicked);
            _pane.Header.KeepOnTopButtonClicked += new EventDelegate(Header_KeepOnTopButtonClicked);
            _pane.Header.ProxyText = window.Text;
            _pane.Header.LeftImage = EmbeddedImageAndIconLibrary.MelmedexLogo_16x16;
            _pane.Header.DropDownText = Application.TranslatedString("Workbench");
            _pane.Header.AuxDropDownText = Application.TranslatedString("Applications");
            _pane.Header.Margins = Padding.Empty;
            _pane.Header.ToolTipTextMap = _toolTipTextMap;

            // Only panes other than this one whose active control is currently visible are
            // collected, so panes that were already hidden stay hidden after exit.
            _hiddenPanes.Clear();
            foreach (Pane otherPane in Pane.AllPanes)
            {
                if (otherPane != pane && otherPane.ActiveControl != null && otherPane.ActiveControl.Visible == true)
                {
                    _hiddenPanes.Add(otherPane);
                }
            }
            _winMgr.Hide(_hiddenPanes);

            // When tool bars are not shown, every visible tool bar is disabled. On exit the
            // recorded visible ones are re-enabled.
            foreach (ToolBar toolbar in _window.ToolBars)
            {
                if (!_showToolBars && toolbar.Visible)
                {
                    toolbar.Enabled = false;
                }
                if (toolbar.Visible)
                {
                    _visibleToolBars.Add(toolbar);
                    if (!_showToolBars)
                    {
                        toolbar.Visible = false;
                    }
                }
            }

            // Every visible menu bar is recorded whether or not it is hidden now, so doShowMenu
            // can toggle it later and exit can restore it.
            foreach (MenuBar menubar in _window.MenuBars)
            {
                if (menubar.Visible)
                {
                    _visibleMenuBars.Add(menubar);
                    if (!_showMenuBars)
                    {
                        menubar.Visible = false;
                    }
                }
            }

            // The status bar is hidden but not recorded; OnExitState makes any status bar visible
            // regardless of its state before entry.
            if (!_showStatusBar && _window.StatusBar != null)
            {
                _window.StatusBar.Visible = false;
            }

            // The state is read before forcing Normal, but location and size are read after, so
            // exit restores the normal-mode geometry and then reapplies the old state.
            _oldState = window.WindowState;
            window.WindowState = WindowState.Normal;
            _oldLocation = window.Location;
            _oldSize = window.Size;

            _window.NavMode = true;
            _window.Margins = Padding.Empty;
            _window.TopMost = _pane.AlwaysOnTop;
            _window.Navigator.SetControl(_pane.Header);

            // These window subscriptions are removed in OnExitState. Any change to Maximized
            // during the mode ends it, through Window_SizeChanged.
            _window.SizeChanged += new SizeChangedEventDelegate(Window_SizeChanged);
            _window.MouseLeave += new EventDelegate(_window_MouseLeave);

            UpdateMenuState();

            // New bounds are applied only after the window is Normal and in nav mode, so they are
            // not overridden by a maximized layout.
            window.Bounds = newBounds;

            _pane.Header.Active = true;
            _pane.Header.Focus();
            _window.Activated += new EventDelegate(_window_Activated);
            _window.Navigator.Activated += new EventDelegate(Navigator_Activated);
            _window.Navigator.Deactivated += new EventDelegate(Navigator_Deactivated);
            _window.Deactivated += new EventDelegate(_window_Deactivated);
            // The same NavMode change event fires again at the end of OnExitState; listeners must
            // tell entry from exit by the pane's state.
            _winMgr.FirePaneEvent(_pane, PaneEventArgs.ChangeType.NavMode);
        }

        private void _window_Activated(object sender, EventArgs args)
        {

        }

        private void Navigator_Activated(object sender, EventArgs args)
        {

        }

        /// <summary>
        /// Losing activation of either the window or the navigator is reported to the pane as
        /// deactivation.
        /// </summary>
        private void _window_Deactivated(object sender, EventArgs args)
        {
            _pane.OnWindowActivationChange(false, _window);
        }

        private void Navigator_Deactivated(object sender, EventArgs args)
        {
            _pane.OnWindowActivationChange(false, _window);
        }

        private void _window_MouseLeave(object sender, EventArgs args)
        {
            _control_MouseLeave(sender, args);
        }

        /// <summary>
        /// Maximizing the window leaves navigator mode. _oldState is set first, so the exit
        /// restores Maximized rather than the state saved on entry.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            if (_window.WindowState == WindowState.Maximized)
            {
                _oldState = WindowState.Maximized;
                ExitState();
            }
        }

        internal void ExitState()
        {
            OnExitState();
        }

        /// <summary>
        /// Delegates built from the same target and method compare equal, so these new instances
        /// remove the handlers added in EnterState. BeginUpdate here pairs with EndUpdate near the
        /// end, so the header restyle is applied as one update.
        /// </summary>
        internal void OnExitState()
        {
            _window.Activated -= new EventDelegate(_window_Activated);
            _window.Deactivated -= new EventDelegate(_window_Deactivated);
            _window.Navigator.Activated -= new EventDelegate(Navigator_Activated);
            _window.Navigator.Deactivated -= new EventDelegate(Navigator_Deactivated);

            _moving = false;
            _pane.Header.IsMouseCaptured = false;
            _pane.Header.BeginUpdate();
            _window.SizeChanged -= new SizeChangedEventDelegate(Window_SizeChanged);
            _window.MouseLeave -= new EventDelegate(_window_MouseLeave);
            _pane.Header.RestoreButtonClicked -= new EventDelegate(Header_RestoreButtonClicked);
            _pane.Header.KeepOpenButtonClicked -= new EventDelegate(Header_KeepOpenButtonClicked);
            _pane.Header.KeepOnTopButtonClicked -= new EventDelegate(Header_KeepOnTopButtonClicked);

            // StateDisabled is held true while the header is restyled and ActiveState switches to
            // the docked state, then cleared.
            _pane.StateDisabled = true;

            _pane.Header.Height = Pane.HeaderHeight;
            _pane.Header.Style = Style.Normal;
            _pane.Header.CloseVisible = true;
            _pane.Header.DropDownVisible = true;
            _pane.Header.AuxDropDownVisible = false;
            _pane.Header.ArrangeVisible = false;
            _pane.Header.KeepOnTopVisible = false;
            _pane.Header.KeepOpenVisible = false;
            _pane.Header.PinVisible = true;
            _pane.Header.MinimizeVisible = false;
            _pane.Header.RestoreVisible = false;
            _pane.Header.DropDownText = null;
            _pane.Header.AuxDropDownText = null;
            _pane.Header.PinState = true;
            _pane.Header.ProxyText = null;
            _pane.Header.ToolTipTextMap = _pane.DockedState.ToolTipTextMap;
            _pane.Header.LeftImage = null;

            _pane.ShowHeader = _showHeader;
            _pane.ActiveState = _pane.DockedState;
            _pane.DockedState._dragging = false;
            _pane.StateDisabled = false;

            // A fresh empty label replaces the header in the navigator, which releases the header
            // back to the pane.
            _window.Navigator.SetControl(new Label());
            _window.NavMode = false;
            _window.TopMost = false;
            _window.Enabled = true;
            _window.Visible = true;

            // Tool bars were disabled as well as hidden on entry, so both properties are restored.
            // The lists are then cleared so the next entry starts empty, since EnterState only
            // appends.
            foreach (ToolBar toolbar in _visibleToolBars)
            {
                toolbar.Enabled = true;
                toolbar.Visible = true;
            }
            foreach (MenuBar menubar in _visibleMenuBars)
            {
                menubar.Visible = true;
            }

            if (_window.StatusBar != null)
            {
                _window.StatusBar.Visible = true;
            }
            _visibleMenuBars.Clear();
            _visibleToolBars.Clear();

            // Location and size are set before the state, matching the order they were captured in
            // EnterState.
            _window.Location = _oldLocation;
            _window.Size = _oldSize;
            _window.WindowState = _oldState;

            // The list is reversed in place before showing, then cleared; a copy returned earlier
            // by HiddenPanes is the same list and sees this.
            _hiddenPanes.Reverse();
            _winMgr.Show(_hiddenPanes);
            _hiddenPanes.Clear();

            // Reactivates the current layout by its own name and sub-layout so the restored panes
            // are arranged again.
            _winMgr.ActivateLayout(_winMgr.ActiveLayout.Name, _winMgr.ActiveLayout.SubLayout, null, true);

            _pane.Header.EndUpdate();

            _winMgr.FirePaneEvent(_pane, PaneEventArgs.ChangeType.NavMode);

            _winMgr.UpdateAll();
        }

        private void Header_RestoreButtonClicked(object sender, EventArgs args)
        {
            ExitState();
        }

        private void Header_KeepOnTopButtonClicked(object sender, EventArgs args)
        {
            doToggleKeepOnTop();
        }

        private void Header_KeepOpenButtonClicked(object sender, EventArgs args)
        {
            doToggleKeepOpen();
        }

        internal override void doDock()
        {
            // No operation
        }

        /// <summary>
        /// The pane flag and the window's TopMost are flipped together so they stay in step.
        /// </summary>
        internal override void doToggleKeepOnTop()
        {
            _pane.AlwaysOnTop = !_pane.AlwaysOnTop;
            _window.TopMost = _pane.AlwaysOnTop;
        }

        internal override void doMinimize()
        {
            _window.WindowState = WindowState.Minimized;
        }

        internal override void doMaximize()
        {
            _window.WindowState = WindowState.Maximized;
        }

        internal override void doRestore()
        {
            _window.WindowState = WindowState.Normal;
        }

        internal override void doRestoreFullWorkbenchMode()
        {
            ExitState();
        }

        /// <summary>
        /// Toggles each recorded bar individually, so a bar the user re-showed would be hidden
        /// again, and flips the mode flag once.
        /// </summary>
        internal override void doShowMenu()
        {
            foreach (MenuBar menubar in _visibleMenuBars)
            {
                menubar.Visible = !menubar.Visible;
            }
            _showMenuBars = !_showMenuBars;
        }

        /// <summary>
        /// Enabled and Visible both become the inverse of the current visibility; a hidden,
        /// disabled bar becomes visible and enabled.
        /// </summary>
        internal override void doShowToolbars()
        {
            foreach (ToolBar toolbar in _visibleToolBars)
            {
                toolbar.Visible = (toolbar.Enabled = !toolbar.Visible);
            }
            _showToolBars = !_showToolBars;
        }

        /// <summary>
        /// With no status bar this does nothing. Otherwise the flag follows the bar's actual
        /// visibility after the toggle, not a blind flip.
        /// </summary>
        internal override void doShowStatusBar()
        {
            if (_window.StatusBar == null)
            {
                return;
            }
            _window.StatusBar.Visible = !_window.StatusBar.Visible;
            _showStatusBar = _window.StatusBar.Visible;
        }
    }
}
