/*
 * Represents windows the user can switch to, each carrying display text and an image, where
 * activation brings that window forward. ForeignProcessWindow raises another process's window
 * through the toolkit. FrameworkProcessWindow raises the active workspace's frame window and, in
 * navigation mode, also notifies the "ProjectSchematic" pane. The abstract OnActivate is where
 * each subclass supplies its own activation.
 */
using System;
using System.Diagnostics;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Text and image are set once through the base constructor and can be changed later through
    /// the properties.
    /// </summary>
    internal abstract class ForeignWindow
    {
        private string _displayText;
        /// <summary>
        /// This static field is shared by every window instance.
        /// </summary>
        internal static nint _ctrlTabSource;
        private Melmedex.UI.Toolkit.Image _image;
        
        internal string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
            }
        }

        internal Melmedex.UI.Toolkit.Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        internal ForeignWindow(string displayText, Image image)
        {
            _displayText = displayText;
            _image = image;
        }

        /// <summary>
        /// Each subclass decides what activation does; the base keeps no activation state of its
        /// own.
        /// </summary>
        internal abstract void OnActivate();
    }

    internal class ForeignProcessWindow : ForeignWindow
    {
        /// <summary>
        /// The process handed in at construction; OnActivate passes it to the toolkit unchanged.
        /// </summary>
        private Process _process;

        internal ForeignProcessWindow(string displayText, Image image, Process process)
            : base(displayText, image)
        {
            _process = process;
        }

        internal override void OnActivate()
        {
            // Brings the other process's window forward.
            Toolkit.Application.ActivateWindow(_process);
        }
    }

    internal class FrameworkProcessWindow : ForeignWindow
    {
        internal FrameworkProcessWindow(string displayText, Image image)
            : base(displayText, image)
        {
        }

        internal override void OnActivate()
        {
            Melmedex.UI.Workspaces.Workspace activeWorkspace = Melmedex.UI.UIManager.Instance.GetActiveWorkspace();
            // The frame window is used both to raise the workspace and as the window reported to
            // the pane below.
            Toolkit.Window pWindow = activeWorkspace.FrameWindow.Window;
            // The workspace frame window is raised by handle before the navigation pane is
            // notified.
            Toolkit.GlobalAPI.BringWindowToTop(pWindow.Handle);

            // In navigation mode, the "ProjectSchematic" pane is told the window was activated; a
            // missing view or pane skips this.
            if (pWindow.NavMode)
            {
                Melmedex.UI.Views.View view = activeWorkspace.GetView("ProjectSchematic");
                if (view == null)
                {
                    return;
                }
                Toolkit.WindowManager.Pane pane = activeWorkspace.GetPane(view);
                if (pane == null)
                {
                    return;
                }
                // True reports an activation, with the frame window as the window that became
                // active.
                pane.OnWindowActivationChange(true, pWindow);
            }
        }
    }
}
