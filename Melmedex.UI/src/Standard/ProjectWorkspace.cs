/*
 * Handles the Project operation: invoking it either moves a visible tab context view to its
 * Project tab or activates the Schematic workpage. Its callback disables it while the Schematic
 * layout is active, changes its label and hides it in nav mode.
 */
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The Project Workspace.
    /// </summary>
    [GuiOperation("Project", ImageName = "workspaces", IsNestableOperation = true)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ProjectWorkspace : GuiOperation
    {
        /// <summary>
        /// Invoke
        /// </summary>
        /// <param name="context"></param>
        public override void Invoke(GuiOperationContext context)
        {
            // The cast gives null when no view named TabContext exists or it is another type, so
            // the code falls through to activating Schematic.
            TabContextView tabContext = context.Workspace.GetView("TabContext") as TabContextView;
            if (tabContext != null && tabContext.Visible)
            {
                // Already on the Project tab, a further invoke returns to Schematic instead of
                // reselecting the tab.
                if (tabContext.CurrentTab.Name == "Project")
                {
                    Workspace.ActivateWorkpage("Schematic");
                    return;
                }
                else
                {
                    tabContext.ActivateTab("Project");
                    return;
                }
            }

            Workspace.ActivateWorkpage("Schematic");
        }
        /// <summary>
        /// GuiItemCallBack
        /// </summary>
        /// <param name="context"></param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            context.Enabled = context.Workspace.Layout != "Schematic";
            // Enabled implies the layout is not Schematic, so the label offers a return.
            context.Text = context.Enabled ? Message.Format("Return to Project") : Message.Format("Project");
            context.Visible = !context.Workspace.FrameWindow.Window.NavMode;
        }
    }
}
