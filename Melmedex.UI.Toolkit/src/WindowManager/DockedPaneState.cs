/*
 * Handles header input and menu state for a pane while it is docked in the window manager's
 * layout. A left press on the header outside its buttons arms a drag. Once the pointer moves five
 * pixels on either axis from the press point, the pane is floated and the floated state receives
 * the same press, so the drag continues as a window move. Header buttons and double-click route to
 * float, minimize, close and the context menu, and UpdateMenuState shows the menu items that apply
 * to a docked pane.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.WindowManager
{
	internal class DockedPaneState : PaneState
	{
		/// <summary>
		/// Armed by a qualifying mouse down, and cleared by mouse up, by double-click, or once the
		/// drag turns into floating.
		/// </summary>
		internal bool _dragging;
		private Melmedex.UI.Toolkit.Drawing.Point _lastMousePos;
		/// <summary>
		/// Exposed so the floating state can restore these tooltips to the header when the pane
		/// docks again; it differs from the floating map only in the Float entry.
		/// </summary>
		internal string[]    ToolTipTextMap { get { return _toolTipTextMap; } }
		private string[]     _toolTipTextMap = new string[] {
            "", 
            Application.TranslatedString("Windowing"),
            Application.TranslatedString("Applications"),
            Application.TranslatedString("Arrange"),
            Application.TranslatedString("Float"),
            Application.TranslatedString("Close"),
            Application.TranslatedString("Minimize"),
            Application.TranslatedString("Restore Full Mode"),
            Application.TranslatedString("Keep On Top"),
            Application.TranslatedString("Keep Open")
		};
		
		internal DockedPaneState(Pane pane)
			: base(pane)
		{
		}

		internal override void _header_MouseUp(object sender, MouseEventArgs args)
		{
			_dragging = false;
		}

		internal override void _header_MouseMove(object sender, MouseEventArgs args)
		{
			// Distances are measured from the press position, since _lastMousePos is only updated
			// on mouse down. For example, a press at (100,50) followed by a move to (103,56) gives
			// dx 3 and dy 6, which starts floating.
			int dx = System.Math.Abs(_lastMousePos.X - args.GlobalLocation.X);
			int dy = System.Math.Abs(_lastMousePos.Y - args.GlobalLocation.Y);

			if (_dragging == true )
			{
				if (dx >= 5 || dy >= 5)
				{
					_dragging = false;
					_pane.FloatPane(true);
					// Forwards this move's arguments as a press, so the new floating state starts
					// moving and captures the mouse without a second click.
					_pane.FloatedState.SimulateMouseDown(sender, args);
				}
			}
		}

		internal override void _header_MouseDown(object sender, MouseEventArgs args)
		{
			_lastMousePos = args.GlobalLocation;

			// Presses on the header's button regions do not arm a drag, so clicking those buttons
			// does not float the pane.
			if (args.Button == MouseButton.Left && _pane.Header.RegionMouseIsIn == WindowHeader.ButtonRegion.None)
			{
				_dragging = true;
			}
		}

		internal override void _header_MouseDoubleClick(object sender, MouseEventArgs args)
		{
			_dragging = false;
			// Clears the drag, then floats with false, whereas the drag path passes true.
			_pane.FloatPane(false);
		}

		internal override void _header_MouseEnter(object sender, EventArgs args)
		{
			UpdateMenuState();
		}

		internal override void _header_DropDownButtonClicked(object sender, EventArgs args)
		{
			_pane.ShowContextMenu();
		}

		internal override void _header_AuxDropDownButtonClicked(object sender, EventArgs args)
		{
		}

		internal override void _header_PinButtonClicked(object sender, EventArgs args)
		{
			doFloat();
		}

		internal override void _header_MinimizeButtonClicked(object sender, EventArgs args)
		{
			doMinimize();
		}

		internal override void _header_CloseButtonClicked(object sender, EventArgs args)
		{
			doClose();
		}

		internal override void _header_GotFocus(object sender, EventArgs args)
		{
			if (_pane.ActiveControl != null)
			{
				_pane.ActiveControl.Focus();
			}
		}

		internal override void doMinimize()
		{
			// Minimizing a docked pane is delegated to the window manager's Dock call.
			_winMgr.Dock(_pane);
		}

		internal override void doFloat()
		{
			_pane.FloatPane(false);
		}

		internal override void doClose()
		{
			// Closing hides the pane only in the active layout.
			_winMgr.Hide(_winMgr.ActiveLayout, _pane);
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

		/// <summary>
		/// Assigns each of these items explicitly, so the menu does not depend on what another
		/// state showed. Float is visible and Dock hidden, the reverse of the floating state.
		/// </summary>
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
			_pane.DockMenuItem.Visible = false;
			_pane.FloatMenuItem.Visible = true;
			_pane.CloseFloatingPaneMenuItem.Visible = true;
			_pane.ExitApplicationMenuItem.Visible = false;
			_pane.RestoreFullWorkbenchModeMenuItem.Visible = false;
			_pane.ShowMenuMenuItem.Visible = false;
			_pane.ShowToolbarsMenuItem.Visible = false;
			_pane.ShowStatusBarMenuItem.Visible = false;


			// Restore and Maximize stay disabled while the pane is docked; Minimize and Float
			// follow the pane's AllowMinimized and AllowFloating flags.
			_pane.RestoreFloatingPaneMenuItem.Enabled = false;
			_pane.MinimizeFloatingPaneMenuItem.Enabled = _pane.AllowMinimized;
			_pane.MaximizeFloatingPaneMenuItem.Enabled = false;
			_pane.DockMenuItem.Enabled = true;
			_pane.FloatMenuItem.Enabled = _pane.AllowFloating;
		}
		internal override void doSwitchControl(Control oldControl, Control newControl)
		{
			ControlCollection collection = _winMgr.Controls;
			// Controls already in the window manager are only hidden, not removed, so switching
			// back to one later just makes it visible again.
			if (oldControl != null && collection.Contains(oldControl) == true )
			{
				oldControl.Visible = false;
			}
			if (newControl != null)
			{
				if (collection.Contains(newControl) == false)
				{
					// A control that is not yet hosted is added; one that is already hosted is
					// shown instead.
					collection.Add(newControl);
				}
				else
				{
					newControl.Visible = true;
				}
			}
		}
	}
}
