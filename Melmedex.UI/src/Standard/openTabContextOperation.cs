using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Message = Melmedex.Core.Locale.Message;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation to open a tab context.
    /// </summary>
    [GuiOperation("Start New Tab", ImageName = "openTab", IsNestableOperation = true)]
    [ContextMenuEntry(Priority = 500.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class OpenTabContextOperation : GuiOperation
    {
        #region GuiOperation 
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            // If the workspace has no TabContext view, the command does nothing.
            if (tabcontext != null)
            {
                // Get the selections
                UISelection<IExploreTabContext> uiselect = context.View.GetSelection<IExploreTabContext>();
                // Open the selection in a tab context
                if (uiselect != null && uiselect.Count == 1) tabcontext.Add(uiselect[0]);
            }
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The entry is offered only in ASimWorkspace workspaces. Everywhere else it is hidden
            // and disabled.
            if (!(context.View.Workspace is Workspaces.ASimWorkspace))
            {
                context.Visible = context.Enabled = false;
                return;
            }
            // Get the selections
            UISelection<IExploreTabContext> uiselect = context.View.GetSelection<IExploreTabContext>();
            // Exactly one selected item is required, because Invoke opens only uiselect[0]. With
            // no selection or several, the entry is hidden.
            if (uiselect == null || uiselect.Count != 1)
            {
                context.Visible = context.Enabled = false;
                return;
            }
            context.Visible = context.Enabled = true;
        }
        #endregion
    }
}
