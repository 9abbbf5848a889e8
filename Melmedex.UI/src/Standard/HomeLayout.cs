using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Core.DataModel;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Opens the Home Layout
    /// </summary>
    [GuiOperation("Start Page", ImageName = "Project")]
    [MenuEntry("View", Priority = 60.5f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class HomeLayout : GuiOperation
    {
        /// <summary>
        /// Invokes the operation; that is, displays the Home layout.
        /// </summary>
        /// <param name="context">Gui operation context in which to invoke the operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // The option is checked again here, because the operation may be invoked without
            // passing through the callback.
            if (!OptionsHelper.EnableStartPage)
            {
                return;
            }

            TabContextView homeView = context.Workspace.GetView("TabContext") as TabContextView;
           // With no tab context view in the workspace the operation does nothing.
           if (homeView != null)
            {
                // Activate the tab
                homeView.ActivateTab("Home (Beta)");
            }

        }

        /// <summary>
        /// Handles any methods that may modify the control.
        /// </summary>
        /// <param name="context">Gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The start page is offered only when the option is on and only in the main workspace.
            context.Visible = context.Enabled = OptionsHelper.EnableStartPage && context.Workspace.IsMainWorkspace;
        }
    }
}
