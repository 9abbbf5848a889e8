using System;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
	/// <summary>
	/// Summary description for InternalToolBar.
	/// </summary>
	public class InternalToolBar : ToolStrip
	{
		const int WM_MOUSEACTIVATE = 0x0021;
		
		// Activate the window and pass on the mouse message
		const int MA_ACTIVATE = 1;
		// Activate the window and discard the mouse message
		const int MA_ACTIVATEANDEAT = 2;
		// Do not activate the window and pass on the mouse message
		const int MA_NOACTIVATE = 3;
		// Do not activate the window and discard the mouse message
		const int MA_NOACTIVATEANDEAT = 4;
		protected override void WndProc(ref Message m)
		{
			// If this is WM_MOUSEACTIVATE, simply return MA_ACTIVATE
			// without the default handling.
			if ( m.Msg == WM_MOUSEACTIVATE ) 
			{
				// Answering MA_ACTIVATE activates the window and still passes the click on, so one
				// click both focuses the window and presses the button.
				m.Result = (IntPtr)MA_ACTIVATE;
			}
			else
			{
				base.WndProc (ref m);
			} 
		}
    }
}
