/*
 * Builds the application's main frame window and the workspace that fills it, and keeps the shared
 * active-workspace state in step with window activation. Create makes and styles the window,
 * creates the context menu manager and hooks activation before the workspace exists, then picks a
 * workspace class from the name, makes it active, creates it under a timing scope and fills the
 * context menus from the UI's operation registry. Activation later swaps the static
 * ActiveWorkspace, deactivating the old one before activating this window's one. Dispose unhooks
 * activation and releases the context menu manager.
 */
using System;
using Melmedex.UI.Toolkit;
namespace Melmedex.UI
{
	public class MainWindow : FrameWindow
	{
		private ContextMenuManager _contextMenu;
		/// <summary>
		/// A property to replace the accessor of the class ContextMenuManager 
		/// in function UIManager.SelectUnderLastClick.Error CS0122 is thrown
		/// when the accessor ContextMenuManager is directly used in function 
		/// SelectUnderLastClick.
		/// </summary>
		internal ContextMenuManager ContextMenuManager
		{
			get { return _contextMenu; }
			set { _contextMenu = value; }
		}
		internal Melmedex.UI.Workspaces.Workspace Create(string workspaceName,
			int windowX, int windowY, int windowWidth, int windowHeight,
			Melmedex.UI.Toolkit.WindowState windowState, int windowIndex)
		{
			Create (windowX, windowY, windowWidth, windowHeight, windowState);
			ColorScheme.SetMainWindowStyle (Window);
			_contextMenu = new ContextMenuManager();
			Window.Activated += this.Window_Activated; 
			Melmedex.UI.Workspaces.Workspace workspace = null;
			// "Workbench" gives a plain Workspace and "TestManager" a TestManagerWorkspace; any
			// other name gives an ASimWorkspace called "ASim", though the timer labels below still
			// use the passed name.
			if (workspaceName == "Workbench")
			{
				workspace = new Melmedex.UI.Workspaces.Workspace(workspaceName,this); 
			}
				
			else if (workspaceName == "TestManager")
			{
				workspace = new Melmedex.UI.Workspaces.TestManagerWorkspace(workspaceName,this);
			}
			else
			{
				workspace = new Melmedex.UI.Workspaces.ASimWorkspace ("ASim", this); 
			}
			workspace.WindowTitleAppendix = windowIndex;
			using (Utilities.MelvirenTiming.TimerScope timer = new Utilities.MelvirenTiming.TimerScope(workspaceName + " workspace creation"))
			{
				// The new workspace is made active before its own Create runs. Only the first
				// workspace created becomes MainWorkspace; later calls leave it unchanged.
				Workspaces.Workspace.ActiveWorkspace = workspace;
				if (Workspaces.Workspace.MainWorkspace == null)
				{
					Workspaces.Workspace.MainWorkspace = workspace;
				}
				workspace.Create ();
			}
			using (Utilities.MelvirenTiming.TimerScope timer = new Utilities.MelvirenTiming.TimerScope(workspaceName + " context menu manager population"))
			{
				// Reads the manager assigned a few lines up through the property, so this must
				// stay after that assignment.
				ContextMenuManager.PopulateContextMenus(GetUI().GuiOperationRegistry);
			}
			return workspace;
		}

		private void Window_Activated(object sender, Melmedex.UI.Toolkit.EventArgs args)
		{

			Melmedex.UI.Workspaces.Workspace i_workspace = UIManager.Instance.GetWorkspace(this);
			if(i_workspace != null)
			{
				// Re-activating the window that already owns the active workspace returns at once,
				// so OnDeactive and OnActive are not called for a workspace that stays active.
				if(Melmedex.UI.Workspaces.Workspace.ActiveWorkspace == i_workspace)
				{
					return;
				}
				
				if(Melmedex.UI.Workspaces.Workspace.ActiveWorkspace != null)
				{
					Melmedex.UI.Workspaces.Workspace.ActiveWorkspace.OnDeactive();
				}
				Melmedex.UI.Workspaces.Workspace.ActiveWorkspace = i_workspace;
				Melmedex.UI.Toolkit.Window.ActiveWindow = this.Window;
				if(Melmedex.UI.Workspaces.Workspace.ActiveWorkspace != null)
				{
					
					Melmedex.UI.Workspaces.Workspace.ActiveWorkspace.OnActive();
					
				}
				
			}
		}


		public override void Dispose()
		{
			// The null check plus the reset below make a second Dispose skip the unhook and
			// manager disposal and only reach base.Dispose.
			if (ContextMenuManager != null)
			{
				Window.Activated -= Window_Activated;

				ContextMenuManager.Dispose();
				ContextMenuManager = null;
			}
			base.Dispose();
		}
	}
}
