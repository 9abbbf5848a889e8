/*
 * Base state for a pane, made mostly of empty virtual hooks for header events and pane commands,
 * which subclasses override as needed. The concrete operations here act on other desktop processes
 * rather than on the pane itself. GetProcessList gathers the processes reported by the OS window
 * manager, leaving out the current one, and the maximize, minimize, tile, restore and close-all
 * commands pass that list to the Windows window-manager helper. On Unix, each of those commands
 * prints a warning and returns without acting. Tiling records its direction so the arrange button
 * repeats it and the header icon matches.
 */
#region Using directives

using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Base;

#endregion

namespace Melmedex.UI.Toolkit.WindowManager
{
	/// <summary>
	/// Defines the interface for a control in a Pane
	/// </summary>
	public abstract class PaneState
	{

		#region Protected Members

		protected Pane _pane;
		/// <summary>
		/// Read once from the pane at construction.
		/// </summary>
		protected WindowManager _winMgr;
		/// <summary>
		/// True means horizontal tiling, so the first arrange click tiles horizontally until
		/// doTileAll records a different direction.
		/// </summary>
		protected bool _lastTileDirection = true;

		#endregion

		#region Constructors

		internal PaneState( Pane pane )
		{
			_pane = pane;
			_winMgr = pane.WindowManager;
		}

		#endregion

		#region Events

		internal virtual void _header_MouseUp( object sender, MouseEventArgs args )
		{
		}

		internal virtual void _header_MouseMove( object sender, MouseEventArgs args )
		{
		}

		internal virtual void _header_MouseDown( object sender, MouseEventArgs args )
		{
		}

		internal virtual void _header_MouseEnter( object sender, EventArgs args )
		{
		}

		internal virtual void _header_MouseLeave( object sender, EventArgs args )
		{
		}

		internal virtual void _header_MouseDoubleClick( object sender, MouseEventArgs args )
		{
		}
		
		internal virtual void _header_DragEnter( object sender, DragEventArgs args )
		{
		}

		internal virtual void _header_DropDownButtonClicked( object sender, EventArgs args )
		{
		}

		internal virtual void _header_AuxDropDownButtonClicked( object sender, EventArgs args )
		{
		}

		/// <summary>
		/// Unlike the other header hooks, this has a default action: it repeats the most recent
		/// tile direction.
		/// </summary>
		internal virtual void _header_ArrangeButtonClicked( object sender, EventArgs args )
		{
			doTileAll( _lastTileDirection );
		}

		internal virtual void _header_PinButtonClicked( object sender, EventArgs args )
		{
		}

		internal virtual void _header_MinimizeButtonClicked( object sender, EventArgs args )
		{
		}

		internal virtual void _header_CloseButtonClicked( object sender, EventArgs args )
		{
		}

		internal virtual void _header_GotFocus( object sender, EventArgs args )
		{
		}

		internal virtual void _control_MouseLeave( object sender, EventArgs args )
		{
		}

		#endregion

		#region Operations

        private List<System.Diagnostics.Process> GetProcessList()
        {
            List<System.Diagnostics.Process> processList = new List<System.Diagnostics.Process>();

            foreach( System.Diagnostics.Process process in OSWindowManager.Processes )
            {
                // Ids are compared so the running application is never included in the maximize,
                // minimize, tile, restore or close applied to the other processes.
                if( process.Id != System.Diagnostics.Process.GetCurrentProcess().Id ) // don't include the current process
                    processList.Add( process );
            }

            return processList;
        }

        internal void doMaximizeAll()
        {
            // This same Unix guard opens each all-process command, so none of them touch windows
            // on Unix.
            if ( Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix )
            {
                Console.WriteLine("WARNING - Not yet implemented on Linux");
                return;
            }

            WinOsWinMgr.MaximizeProcesses( GetProcessList() );
        }

        internal void doMinimizeAll()
        {
            if ( Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix )
            {
                Console.WriteLine("WARNING - Not yet implemented on Linux");
                return;
            }
            WinOsWinMgr.MinimizeProcesses( GetProcessList() );
        }

        internal void doTileAll( bool horizontal )
        {
            if ( Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix )
            {
                Console.WriteLine("WARNING - Not yet implemented on Linux");
                return;
            }

            // The direction is stored only after the Unix guard, so on Unix both the remembered
            // direction and the header icon stay unchanged.
            _lastTileDirection = horizontal;

            // Windows are laid out within the primary screen's working area rather than across
            // every monitor.
            WinOsWinMgr.TileProcesses( GetProcessList(), Screen.PrimaryScreen.WorkingArea, horizontal );

            // update the icon in the header, to match the tile direction
            _pane.Header.ArrangeImage = horizontal ? 
                EmbeddedImageAndIconLibrary.ArrangeHorizontally_16x16 : EmbeddedImageAndIconLibrary.ArrangeVertically_16x16;
        }

        internal void doRestoreAll()
        {
            if ( Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix )
            {
                Console.WriteLine("WARNING - Not yet implemented on Linux");
                return;
            }
            WinOsWinMgr.RestoreProcesses( GetProcessList() );
        }

        internal void doCloseAll()
        {
            if ( Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix )
            {
                Console.WriteLine("WARNING - Not yet implemented on Linux");
                return;
            }
            WinOsWinMgr.CloseProcesses( GetProcessList() );
        }

        /// <summary>
        /// Keep-open is expressed by inverting Autohide, so each call flips the pane between hiding
        /// automatically and staying open.
        /// </summary>
        internal void doToggleKeepOpen()
        {
            _pane.Autohide = !_pane.Autohide;

        }

		internal virtual void doDock()
		{
		}

		internal virtual void doFloat()
		{
		}

		internal virtual void doClose()
		{
		}

        internal virtual void doToggleKeepOnTop()
        {
        }

        internal virtual void doMinimize()
        {
        }

        internal virtual void doMaximize()
        {
        }

        internal virtual void doRestore()
        {
        }

        internal virtual void doShowMenu()
        {
        }

        internal virtual void doShowToolbars()
        {
        }

        internal virtual void doShowStatusBar()
        {
        }

		internal virtual void UpdateMenuState()
		{
		}

        internal virtual void doRestoreFullWorkbenchMode()
        {
        }

		internal virtual void doSwitchControl( Control oldControl, Control newControl )
		{
		}

		#endregion

		#region Properties

        /// <summary>
        /// Write-only; each concrete state decides what showing or hiding means for its own
        /// presentation, and Window.Visible forwards to it through the pane's active state.
        /// </summary>
        internal abstract bool Visible { set; }

		#endregion

	}

}
