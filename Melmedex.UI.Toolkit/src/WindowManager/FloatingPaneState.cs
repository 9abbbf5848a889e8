/*
 * Runs a pane while it floats in its own FloatingPane window. EnterState creates that window at
 * the pane's saved floating bounds or at its current place in the active layout, moves the header
 * and active control into it, and suspends autohide and always-on-top. OnExitState saves the
 * bounds, restores those flags, switches the pane to its docked state and closes the window.
 * Between the two, header drags move the window by the pointer delta, and minimize, maximize and
 * restore track the bounds to return to. Many members read _floatingPane and so expect EnterState
 * to have created it.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.WindowManager
{
	public class FloatingPaneState : PaneState
	{
		/// <summary>
		/// Null until EnterState creates the window, and null again after CloseFloatingPane; the
		/// property setter also refreshes the menu.
		/// </summary>
		private FloatingPane _floatingPane = null;
		private Control _floatingControl = null;

		private Melmedex.UI.Toolkit.Drawing.Point _lastMousePos;
		private bool _moving = false;
		/// <summary>
		/// Together with _alwaysontop, holds the pane's values from before floating; EnterState
		/// turns both off and OnExitState puts these back.
		/// </summary>
		private bool _autohide = false;
		private bool _alwaysontop = false;
		private bool _sizeCustomized = false;
		private bool _hiddenFromCurrentLayout = false;
		/// <summary>
		/// Client size produced by the last AutoSize run. It is empty until then, which
		/// SizeCustomized treats as having no baseline.
		/// </summary>
		private Melmedex.UI.Toolkit.Drawing.Size _autoSize = new Melmedex.UI.Toolkit.Drawing.Size(0, 0);
		private string[] _toolTipTextMap = new string[] {
            "", 
            Application.TranslatedString("Windowing"),
            Application.TranslatedString("Applications"),
            Application.TranslatedString("Arrange"),
            Application.TranslatedString("Dock"),
            Application.TranslatedString("Close"),
            Application.TranslatedString("Minimize"),
            Application.TranslatedString("Restore Full Mode"),
            Application.TranslatedString("Keep On Top"),
            Application.TranslatedString("Keep Open")
		};

		internal FloatingPaneState(Pane pane)
			: base(pane)
		{
		}

		public FloatingPane FloatingPane
		{
			get
			{
				return _floatingPane;
			}
			set
			{
				_floatingPane = value;
				UpdateMenuState();
			}
		}


		internal override void _header_MouseDown(object sender, MouseEventArgs args)
		{
			_lastMousePos = args.GlobalLocation;

			// A left press starts moving, and the window then follows the pointer until a left
			// release.
			if (args.Button == MouseButton.Left && !_moving)
			{
				_moving = true;
			}
		}

		internal override void _header_MouseUp(object sender, MouseEventArgs args)
		{
			if (args.Button == MouseButton.Left)
			{
				if (_moving == true)
				{
					_moving = false;
					// Releases the capture taken by SimulateMouseDown.
					_pane.Header.IsMouseCaptured = false;
					_lastMousePos = args.GlobalLocation;
				}
			}
		}

		internal override void _header_MouseMove(object sender, MouseEventArgs args)
		{
			// Header drags do not move a maximized window.
			if (_floatingPane.WindowState == WindowState.Maximized)
			{
				return;
			}
			if (_moving == true)
			{
				MoveControl(_floatingPane, args);
				_lastMousePos = args.GlobalLocation;
			}
		}

		internal override bool Visible
		{
			set
			{
				_pane.Header.Visible = value;
				if (_pane.ActiveControl != null)
				{
					_pane.ActiveControl.Visible = value;
				}
			}
		}

		private void MoveControl(Control control, MouseEventArgs args)
		{
			Melmedex.UI.Toolkit.Drawing.Point pt = control.Location;
			// Moves the window by the pointer's change since the last event. For example, a window
			// at (200,100) with the last pointer at (50,10) and the pointer now at (58,7) moves to
			// (208,97).
			pt.Offset(args.GlobalLocation.X - _lastMousePos.X, args.GlobalLocation.Y - _lastMousePos.Y);
			control.Location = pt;
		}
		internal override void _header_MouseDoubleClick(object sender, MouseEventArgs args)
		{
			_moving = false;

			// A double-click docks the pane when docking is allowed; otherwise it toggles between
			// maximized and restored.
			if (_pane.AllowDocking == true)
			{
				ExitState();
			}
			else
			{
				if (_floatingPane.WindowState == WindowState.Maximized)
				{
					doRestore();
				}
				else
				{
					doMaximize();

				}
			}
		}

		internal override void _header_MouseEnter(object sender, EventArgs args)
		{
			UpdateMenuState();
		}

		internal override void _header_MouseLeave(object sender, EventArgs args)
		{
		}

		internal override void _control_MouseLeave(object sender, EventArgs args)
		{
		}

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
		}

		internal override void _header_CloseButtonClicked(object sender, EventArgs args)
		{
			doClose();
		}

		internal override void _header_PinButtonClicked(object sender, EventArgs args)
		{
			doDock();
		}

		internal void SimulateMouseDown(object sender, MouseEventArgs args)
		{
			_lastMousePos = args.GlobalLocation;

			if (args.Button == MouseButton.Left && !_moving)
			{
				_moving = true;
				// Unlike a real press, this captures the mouse, so the header keeps receiving the
				// moves of a drag begun in the docked state.
				_pane.Header.IsMouseCaptured = true;
			}
		}

		internal override void UpdateMenuState()
		{
			_pane.Separator1MenuItem.Visible = true;
			_pane.Separator2MenuItem.Visible = false;
			_pane.Separator3MenuItem.Visible = false;
			_pane.Separator4MenuItem.Visible = false;
			_pane.RestoreFloatingPaneMenuItem.Visible = true;
			_pane.RestoreNavigatorMenuItem.Visible = false;
			_pane.RestoreApplicationsMenuItem.Visible = false;
			_pane.MinimizeFloatingPaneMenuItem.Visible = true;
			_pane.MinimizeApplicationsMenuItem.Visible = false;
			_pane.MinimizeNavigatorMenuItem.Visible = false;
			_pane.MaximizeFloatingPaneMenuItem.Visible = true;
			_pane.MaximizeNavigatorMenuItem.Visible = false;
			_pane.MaximizeApplicationsMenuItem.Visible = false;
			_pane.TileApplicationsHorizontalMenuItem.Visible = false;
			_pane.TileApplicationsVerticalMenuItem.Visible = false;
			_pane.CloseApplicationsMenuItem.Visible = false;
			_pane.KeepOpenMenuItem.Visible = false;
			_pane.KeepOnTopMenuItem.Visible = false;
			_pane.DockMenuItem.Visible = true;
			_pane.FloatMenuItem.Visible = false;
			_pane.CloseFloatingPaneMenuItem.Visible = true;
			_pane.ExitApplicationMenuItem.Visible = false;
			_pane.RestoreFullWorkbenchModeMenuItem.Visible = false;
			_pane.ShowMenuMenuItem.Visible = false;
			_pane.ShowToolbarsMenuItem.Visible = false;
			_pane.ShowStatusBarMenuItem.Visible = false;


			// Enabled flags follow the current window state: Restore when not Normal, Maximize
			// when not maximized, and Minimize when not minimized and the pane allows it.
			_pane.RestoreFloatingPaneMenuItem.Enabled = (_floatingPane.WindowState != WindowState.Normal);
			_pane.MinimizeFloatingPaneMenuItem.Enabled = ((_floatingPane.WindowState != WindowState.Minimized) && _pane.AllowMinimized);
			_pane.MaximizeFloatingPaneMenuItem.Enabled = (_floatingPane.WindowState != WindowState.Maximized);
			_pane.DockMenuItem.Enabled = _pane.AllowDocking;
		}

		internal override void _header_GotFocus(object sender, EventArgs args)
		{
			if (_floatingControl != null)
			{
				_floatingControl.Focus();
			}
			UpdateMenuState();
		}

		internal void EnterState(bool useCurrentWindowLocationAndSize, Pane pane)
		{
			// Only the first entry builds a window; when one is already present, the else branch
			// reuses it.
			if (FloatingPane == null)
			{
				_pane = pane;
				_floatingControl = _pane.ActiveControl;

				Window window = null;
				WindowList directChildren = null;
				Melmedex.UI.Toolkit.Drawing.Point loc = _pane.FloatingLocation;
				Melmedex.UI.Toolkit.Drawing.Size siz = _pane.FloatingSize;
				WindowState state = _pane.FloatingWindowState;

				// Falls back to the pane's current window in the active layout when asked to, or
				// when no floating bounds were saved (location (0,0) and an empty size). That
				// place is converted to global coordinates, and the state is forced to Normal.
				if (useCurrentWindowLocationAndSize || (loc.X == 0 && loc.Y == 0 && siz.IsEmpty == true ))
				{
					if (_winMgr.ActiveLayout.WindowList.Find(_pane, out window, out directChildren) == false)
					{
						// If the pane is not in the active layout's window list, nothing changes
						// and no window is created.
						return;
					}
					loc = _winMgr.PointToGlobal(new Melmedex.UI.Toolkit.Drawing.Point(window.X, window.Y));
					siz = new Melmedex.UI.Toolkit.Drawing.Size(window.Width, window.Height);
					state = WindowState.Normal;
				}

				// Header changes are batched between this BeginUpdate and the EndUpdate below.
				_pane.Header.BeginUpdate();
				_pane.Header.Margins = new Padding(4, 4, 4, 4);
				_winMgr.FloatInAllLayout(_pane);
				_pane.ActiveState = _pane.FloatedState;
				if (_pane.ActiveControl != null)
				{
					_pane.ActiveControl.Visible = true;
				}
				_pane.Header.DropDownVisible = true;

				FloatingPane fp = new FloatingPane(_pane, _winMgr.Parent);
				// The window stays hidden while it receives its content, state, location and size,
				// and is shown only afterwards.
				fp.Visible = false;
				FloatingPane = fp;

				fp.SetControl(_floatingControl);
				
				_pane.Header.Visible = true;
				_autohide = _pane.Autohide;
				_alwaysontop = _pane.AlwaysOnTop;
				_pane.Autohide = false;
				_pane.AlwaysOnTop = false;
				// The pin button docks the pane, so it is shown only when docking is allowed.
				_pane.Header.PinVisible = _pane.AllowDocking;
				_pane.Header.PinState = false;
				_pane.Header.MinimizeVisible = false;

				if (_floatingControl != null)
				{
					_floatingControl.Visible = true;
				}

				fp.WindowState = state;
				fp.Location = loc;
				fp.Size = siz;
				_pane.Header.Active = true;
				_pane.Header.Focus();
				_pane.Header.ToolTipTextMap = _toolTipTextMap;

				_pane.Header.EndUpdate();
				// The floating window copies the active window's topmost setting and is shown with
				// the active window passed to Show.
				fp.TopMost = Melmedex.UI.Toolkit.Window.ActiveWindow.TopMost;
				fp.Show(Melmedex.UI.Toolkit.Window.ActiveWindow);

				if (_floatingControl != null)
				{
					_floatingControl.Focus();
				}
				_winMgr.FirePaneEvent(pane, PaneEventArgs.ChangeType.Location);
			}
			else
			{
				// For a reused window, the pane is marked floating again and the current control
				// is put back before the window is shown.
				_winMgr.FloatInAllLayout(_pane);
				_pane.ActiveState = _pane.FloatedState;

				_pane.Header.Visible = true;
				FloatingPane.SetControl(_pane.ActiveControl);
				if (FloatingPane.Visible == false)
				{
					FloatingPane.Visible = true;
				}
			}
		}

		public void ExitState()
		{
			OnExitState();
		}

		private void OnExitState()
		{
			FloatingPane fp = _floatingPane;

			// During a temporary sub-layout switch, only the state change and the layout
			// unfloating run. Saving bounds, restyling the header, closing the window and relayout
			// are all skipped.
			if (Layout.DuringTemporalSubLayoutSwitch == false)
			{
				_pane.Header.BeginUpdate();
				// StateDisabled stays true until the end of the docking steps below.
				_pane.StateDisabled = true;
				_pane.Header.Margins = Padding.Empty;

				if (fp != null)
				{
					_pane.FloatingWindowState = fp.WindowState;
					// Bounds are saved only from a Normal window, so a maximized or minimized
					// window keeps the earlier restore bounds.
					if (_pane.FloatingWindowState == WindowState.Normal)
					{
						_pane.FloatingLocation = new Melmedex.UI.Toolkit.Drawing.Point(fp.Location.X, fp.Location.Y);
						_pane.FloatingSize = new Melmedex.UI.Toolkit.Drawing.Size(fp.Size.Width, fp.Size.Height);
					}
				}

				_pane.AlwaysOnTop = _alwaysontop;
				_pane.Autohide = _autohide;
			}

			_pane.ActiveState = _pane.DockedState;

			if (Layout.DuringTemporalSubLayoutSwitch == false)
			{
				_pane.Header.LeftImage = null;
				_pane.Header.Style = Style.Normal;
				_pane.Header.CloseVisible = true;
				_pane.Header.DropDownVisible = true;
				_pane.Header.PinState = true;

				CloseFloatingPane();
			}
			// This step runs even during a temporary sub-layout switch.
			_winMgr.UnFloatInAllLayout(_pane);

			if (Layout.DuringTemporalSubLayoutSwitch == false)
			{
				Layout.Switch(_winMgr.InternalControl, null, _winMgr.ActiveLayout.WindowList);

				// Restores the docked tooltip map that EnterState replaced with the floating one.
				_pane.Header.ToolTipTextMap = _pane.DockedState.ToolTipTextMap;
				_pane.Header.EndUpdate();
				_pane.StateDisabled = false;
				Melmedex.UI.Toolkit.Window.ActiveWindow.BringToFront();

				_winMgr.FirePaneEvent(_pane, PaneEventArgs.ChangeType.Location);
			}
		}

		internal void CloseFloatingPane()
		{
			FloatingPane fp = _floatingPane;

			// Fields are cleared before closing, so this state no longer refers to the window.
			_floatingControl = null;
			_floatingPane = null;
			if (fp != null)
			{
				// Emptying the window first takes the header and control out of its panel before
				// the window is closed and disposed.
				fp.SetControl(null);
				// Without this, FloatingPane's BeforeClose handler would interrupt the close.
				fp.AllowClose = true;
				fp.Close();
				fp.Dispose();
				fp = null;
			}
		}

		internal override void doDock()
		{
			ExitState();
		}
		internal override void doClose()
		{
			_moving = false;
			// Closing only hides the window. It stays in _floatingPane, so a later EnterState can
			// show it again.
			_floatingPane.Hide();

			_pane.HideAllControls();

			Melmedex.UI.Toolkit.Window.ActiveWindow.BringToFront();

			_winMgr.FirePaneEvent(_pane, PaneEventArgs.ChangeType.Closed);
			_winMgr.FirePaneEvent(_pane, PaneEventArgs.ChangeType.Visibility);
		}

		internal bool HiddenFromActiveLayout
		{
			get
			{
				return _hiddenFromCurrentLayout;
			}
			set
			{
				if (value == true)
				{
					// Hiding takes effect only for a visible window; otherwise the flag is left
					// unchanged.
					if (_floatingPane.Visible == true)
					{
						_hiddenFromCurrentLayout = value;
						_floatingPane.Hide();
					}
				}
				else
				{
					// Clearing the flag does not show the window again.
					_hiddenFromCurrentLayout = false;
				}
			}
		}

		internal override void doToggleKeepOnTop()
		{
			_pane.AlwaysOnTop = ! _pane.AlwaysOnTop;
			_floatingPane.TopMost = _pane.AlwaysOnTop;
		}
		internal override void doMinimize()
		{
			if (_floatingPane.WindowState == WindowState.Normal)
			{
				// Normal bounds are saved before the window leaves Normal, so doRestore can return
				// to them.
				_pane.FloatingLocation = _floatingPane.Location;
				_pane.FloatingSize = _floatingPane.Size;
			}
			_floatingPane.WindowState = WindowState.Minimized;
		}

		internal override void doMaximize()
		{
			if (_floatingPane.WindowState == WindowState.Normal)
			{
				_pane.FloatingLocation = _floatingPane.Location;
				_pane.FloatingSize = _floatingPane.Size;
			}
			_floatingPane.WindowState = WindowState.Maximized;
		}

		internal override void doRestore()
		{
			// Saved bounds are reapplied only when coming from maximized; from minimized, only the
			// state is changed.
			if (_floatingPane.WindowState == WindowState.Maximized)
			{
				_floatingPane.Location = _pane.FloatingLocation;
				_floatingPane.Size = _pane.FloatingSize;
			}
			_floatingPane.WindowState = WindowState.Normal;
		}

		internal override void doSwitchControl(Control oldControl, Control newControl)
		{
			// Tracks the new control and puts it in the window's lower cell, which replaces the
			// old control there.
			_floatingControl = newControl;
			_floatingPane.SetControl(newControl);
		}

		internal bool SizeCustomized
		{
			get
			{
				if (_sizeCustomized == true)
				{
					return true;
				}
				// Also returns true when the window's client size no longer matches what the last
				// AutoSize set, such as after any resize.
				if (_floatingPane != null && _autoSize.IsEmpty == false && _autoSize != _floatingPane.ClientSize)
				{
					return true;
				}
				return false;
			}
			set
			{
				_sizeCustomized = value;
			}
		}

		internal void AutoSize()
		{
			if (_floatingControl != null && _floatingPane != null)
			{
				Melmedex.UI.Toolkit.Drawing.Size size = _floatingControl.PreferredSize;
				if (size.Width < _pane.Header.PreferredSize.Width)
				{
					size.Width = _pane.Header.PreferredSize.Width;
				}
				// Width is the wider of the control's and the header's preferred widths, plus the
				// window's side margins. Height adds the header height, the top and bottom margins
				// and 10. For example, a 300x200 control with a header preferred width of 350, a
				// header height of 24 and margins of 4 each gives 358x242.
				size.Width = size.Width + (_floatingPane.Margins.Left + _floatingPane.Margins.Right);
				size.Height = size.Height + (_pane.Header.Height + _floatingPane.Margins.Top + _floatingPane.Margins.Bottom + 10);
				_floatingPane.ClientSize = size;
				// Reads the size back from the window, so SizeCustomized compares against the size
				// the window actually took.
				_autoSize = _floatingPane.ClientSize;
			}
			_sizeCustomized = false;
		}
	}
}
