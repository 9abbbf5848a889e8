/*
 * Keeps an ordered list of the controls that implement ISupport3DMotion and tells the main window
 * which one is active, either when one of them gains focus or when ActivateNextControl steps
 * forward; the window itself is the first entry only if it implements the interface.
 */
namespace Melmedex.UI.Toolkit
{
	public class Active3DMotionManager
	{
		public Active3DMotionManager(Window mainWindow)
		{
			_mainWindow = mainWindow;
			AddControl(mainWindow);
		}

		public void AddControl(Control control)
		{
			if(control is ISupport3DMotion)
			{
				control.GotFocus += control_GotFocus;
				_currentControls.Add(control);
			}
			else
			{
				System.Console.WriteLine("Control Does not support 3d motion");
			}
		}

		public void ActivateNextControl()
		{
			// Steps forward and wraps from the last entry back to 0; with an empty list Count - 1
			// is -1, so neither branch runs and nothing happens.
			if (_activeIndex < _currentControls.Count - 1)
			{
				_activeIndex++;
				ISupport3DMotion ctrl = (ISupport3DMotion)_currentControls[_activeIndex];
				_mainWindow.SetActive3DMotionControl(ctrl);
			}
			else if (_activeIndex == _currentControls.Count - 1)
			{
				_activeIndex = 0;
				ISupport3DMotion ctrl = (ISupport3DMotion)_currentControls[_activeIndex];
				_mainWindow.SetActive3DMotionControl(ctrl);
			}
		}

		private void control_GotFocus(object sender, EventArgs args)
		{
			ISupport3DMotion ctrl = (ISupport3DMotion)sender;
			_mainWindow.SetActive3DMotionControl(ctrl);
			_activeIndex = _currentControls.IndexOf((Control)sender);
		}

		private Window _mainWindow;
		private int _activeIndex;
		private System.Collections.Generic.List<Control> _currentControls = new System.Collections.Generic.List<Control>();
	}
}
