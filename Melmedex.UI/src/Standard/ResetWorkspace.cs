/*
 * Adds a View-menu item that resets the current workspace's layout through the workspace in the
 * operation context, hidden while the web UI workpage is shown.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using Melmedex.Core;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Resets the layout of the current workspace.
    /// </summary>
    [GuiOperation("Reset Workspace", IsNestableOperation = true)]
    [MenuEntry("View", Priority = 15.12f)]
    [Visibility(
        AttributeOptions.UseCallback |
        AttributeOptions.InitialEnablingOn |
        AttributeOptions.InitialVisibilityOn
        )]
    public class ResetWorkspace : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            var workspace = context.Workspace;

            var name = workspace.Layout;
            context.Workspace.ResetCurrentWorkspaceLayout();
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hides the item on the web UI workpage, like ResetWindowLayout; enabling is not
            // changed here.
            context.Visible = !OptionsHelper.IsOnWebUIWorkpage;
        }
    }
}
