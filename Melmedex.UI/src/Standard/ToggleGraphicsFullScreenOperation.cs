/*
 * Toggles a full-screen graphics mode bound to F11. Entering records the visible views,
 * deactivates every one except "GraphScene", hides the menu bar, disables the workspace and gives
 * the frame window a MaximizeBox style. Leaving reactivates the recorded views and restores the
 * menu bar, the workspace and a fixed bordered, resizable, titled style. Both static fields carry
 * the state between calls, so entry and exit must alternate.
 */
using System.Collections.Generic;

using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Toggle Full Screen...", ShortcutKeys = Keys.F11, IsNestableOperation = true)]    
    [MenuEntry("View", Priority = 9.5F)]
    [Visibility(AttributeOptions.UseCallback | AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn)]
    public class ToggleGraphicsFullScreenOperation : GuiOperation
    {
        /// <summary>
        /// Static, so the set of views to restore is shared across all instances.
        /// </summary>
        private static List<View> _visibleViews = new List<View>();

        /// <summary>
        /// Selects the branch on each call: false enters full screen, true leaves it.
        /// </summary>
        private static bool _isFullScreen;

        public override void Invoke(GuiOperationContext context)
        {
            if (_isFullScreen)
            {
                foreach (var view in _visibleViews)
                {
                    Workspace.ActivateView(view.Name, false, false);
                }

                // AddRange appends, so without this clear a later entry would also reactivate
                // views from earlier rounds.
                _visibleViews.Clear();
                _isFullScreen = false;
                Workspace.ActiveWorkspace.FrameWindow.Menubar.MenuBar.Visible = true;
                Workspace.ActiveWorkspace.Enabled = true;
                // The style set here is a fixed one, not whatever the window had before entry.
                Workspace.ActiveWorkspace.FrameWindow.Window.Style = DialogStyle.Border | DialogStyle.Resizable | DialogStyle.Title;
                return;
            }

            // The snapshot comes from the invoking context's workspace, while the later changes go
            // to Workspace.ActiveWorkspace.
            _visibleViews.AddRange(context.Workspace.GetVisibleViews());

            View sceneView = null;
            foreach (var view in _visibleViews)
            {
                // Views are matched by name; only "GraphScene" stays active.
                if (view.Name != "GraphScene")
                {
                    Workspace.DeactivateView(view.Name, false);
                }
                else
                {
                    sceneView = view;
                }
            }

            // The scene view was never deactivated, so it is dropped from the restore list.
            if (sceneView != null)
                _visibleViews.Remove(sceneView);

            Workspace.ActiveWorkspace.FrameWindow.Menubar.MenuBar.Visible = false;
            Workspace.ActiveWorkspace.Enabled = false;
            Workspace.ActiveWorkspace.FrameWindow.Window.Style = DialogStyle.MaximizeBox;
            _isFullScreen = true;
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Only Visible comes from the option; enabling keeps its initial on state.
            context.Visible = OptionsHelper.ShowToggleGraphicsFullScreenOperation;
        }

    }
}
