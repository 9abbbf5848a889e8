/*
 * Builds and shows a navigator popup listing the workspace's visible views, the visible explorers
 * and the windows of running processes, and activates whichever entry is picked through one of
 * three callbacks. A single static navigator window is reused across invocations, recreated only
 * when missing or disposed, and refilled each time. Process windows are rotated so that the one
 * whose handle equals ForeignWindow._ctrlTabSource is listed first, with the entries before it
 * moved to the end. The source handle is reset to zero after each build, and the menu callback
 * hides the entry on every platform.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melmedex.UI.Views;
using Melmedex.UI.Toolkit;
using Melmedex.Core.Locale;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Attributes;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.PodsAndExplorers;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Navigate Windows", ShortcutKeys = Keys.Control | Keys.Tab, IsNestableOperation = true)]
    [MenuEntry("View", Priority = 9.0f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class CTRLTabOperation : GuiOperation
    {
        /// <summary>
        /// Shared by all instances of the operation, so every invocation fills the same popup
        /// rather than opening a new one.
        /// </summary>
        private static NavigatorWindow _navWindow;

        #region Construction and Destruction

        public CTRLTabOperation()
        {
        }
        #endregion Construction and Destruction

        public override void Invoke(GuiOperationContext context)
        {
            // Create Navigator and add panels 
            if (_navWindow == null || _navWindow.IsDisposed)
            {
                // Created on first use, or again once the previous window has been disposed.
                _navWindow = new NavigatorWindow(Message.Format("Window Navigator"), Message.Format("Active Panes"), Message.Format("Active Windows"));
            }

            _navWindow.Clear();

            foreach (View view in context.Workspace.GetVisibleViews())
            {
                // The view itself is the tag, so ViewItemActivated can match it against the
                // workspace's visible views by reference.
                _navWindow.AddViewItem(view.ViewMenuText, EmbeddedImageAndIconLibrary.MelmedexLogo_16x16, view, ViewItemActivated);
            }

            foreach (Explorer explorer in UIExplorerManager.VisibleExplorers)
            {
                // Explorers are routed to DialogActivated, which acts only when the tag is a
                // Dialog.
                _navWindow.AddViewItem(explorer.Text, EmbeddedImageAndIconLibrary.MelmedexLogo_16x16, explorer, DialogActivated);
            }

            // Add a list of AnswinAppWins and a "marker" to indicate the previously active window should be selected first.
            List<ForeignWindow> foreignWindows = new List<ForeignWindow>();
            // -1 means a source handle is set but its window has not been found yet; 0 means there
            // is no source, so the list keeps its natural order.
            int startIndex = (ForeignWindow._ctrlTabSource == IntPtr.Zero ? 0 : -1);

            // Add self and all running applications
            foreach (Process process in Singleton<ProcessMonitor>.Instance.ExternalProcesses)
            {
                // Reading HasExited can throw for processes that cannot be queried; both an
                // exception and an exited process skip the entry.
                try
                {
                    if (process.HasExited)
                    {
                        continue;
                    }
                }
                catch
                {
                    continue;
                }

                // refresh the process
                process.Refresh();
                IntPtr handle = GlobalAPI.FindMainWindowHandle(process);

                // Find process caption
                string caption = GlobalAPI.GetMainWindowTitle(process);
                bool responding = GlobalAPI.IsProcessResponding(process);

                // Currently this process window should be the first, if no window was previously active
                if (Process.GetCurrentProcess().Id == process.Id)
                {
                    // The current process is always listed, captioned with the frame window's
                    // text, whatever its queried title or responsiveness.
                    caption = context.Workspace.FrameWindow.Window.Text;
                    // For this process the comparison uses process.MainWindowHandle, not the
                    // handle found by FindMainWindowHandle.
                    if (process.MainWindowHandle == ForeignWindow._ctrlTabSource)
                    {
                        startIndex = foreignWindows.Count;
                    }
                    FrameworkProcessWindow fw = new FrameworkProcessWindow(caption, EmbeddedImageAndIconLibrary.MelmedexLogo_16x16);
                    foreignWindows.Add(fw);
                }
                else if (!string.IsNullOrEmpty(caption) & responding)
                {
                    // Only reached for other processes that have a non-empty caption and are
                    // responding; those without are left out.
                    if (handle == ForeignWindow._ctrlTabSource)
                    {
                        startIndex = foreignWindows.Count;
                    }
                    ForeignProcessWindow fw = new ForeignProcessWindow(caption, EmbeddedImageAndIconLibrary.MelmedexLogo_16x16, process);
                    foreignWindows.Add(fw);
                }
            }

            // Found nothing, use alternative fake value 
            if (startIndex < 0)
                startIndex = 0;

            // Rotation example: four windows with startIndex 2 are added in the order 2, 3, 0, 1;
            // a source that was never found has been reset to 0, so the order stays 0, 1, 2, 3.
            for (int i = startIndex; i < foreignWindows.Count; i++)
            {
                ForeignWindow w = foreignWindows[i];
                _navWindow.AddWindowItem(w.DisplayText, w.Image, w, WindowItemActivated);
            }

            for (int i = 0; i < startIndex; i++)
            {
                ForeignWindow w = foreignWindows[i];
                _navWindow.AddWindowItem(w.DisplayText, w.Image, w, WindowItemActivated);
            }

            // Cleared so a later invocation without a new source handle starts from the first
            // window.
            ForeignWindow._ctrlTabSource = IntPtr.Zero;
            _navWindow.Show();
        }

        /// <summary>
        /// Saith the item is chosen.  Update the z-order of panels. 
        /// </summary>
        private void ViewItemActivated(object tag)
        {
            // A tag that is not a View becomes null and matches none of the visible views.
            View view = tag as View;

            foreach (View _view in Workspace.ActiveWorkspace.GetVisibleViews())
            {
                if (view == _view)
                {
                    Workspace.ActiveWorkspace.ActiveView = _view;
                    Workspace.ActivateView(_view.Name);
                    break;
                }
            }

            // Raising a window to the top is done only on non-Unix platforms.
            if (!ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                // bring the representation window to top. 
                Pane pane = Workspace.ActiveWorkspace.GetPane(view);
                // A floating pane has its own window, which is raised; a docked pane lives in the
                // frame window, so that is raised instead.
                if (pane.ActiveState is FloatingPaneState)
                {
                    WinOsWinMgr.BringWindowToTop((((FloatingPaneState)pane.ActiveState).FloatingPane).Handle);
                }
                else
                {
                    WinOsWinMgr.BringWindowToTop(Workspace.ActiveWorkspace.FrameWindow.Window.Handle);
                }
            }
        }

        private void WindowItemActivated(object tag)
        {
            if (tag == null)
            {
                return;
            }

            if (tag is ForeignWindow)
            {
                (tag as ForeignWindow).OnActivate();
            }
        }

        /// <summary>
        /// Explorer tags that are not Dialogs are ignored.
        /// </summary>
        private void DialogActivated(object tag)
        {
            Dialog dialog = tag as Dialog;

            if (dialog == null)
            {
                return;
            }
            dialog.Focus();
        }


        public override void GuiItemCallBack(GuiInformationContext context)
        {

            // The switch has only a default branch, so the entry is hidden on every platform.
            switch (Environment.OSVersion.Platform)
            {
                default:
                    context.Visible = false;
                    break;
            }
        }
    }
}
