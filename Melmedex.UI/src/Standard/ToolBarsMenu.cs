/*
 * Declares a nestable Toolbars menu under View with priority 109, visible and enabled from the
 * start; its callback changes nothing.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Toolbars", IsNestableOperation = true)]
    [Menu(MenuLocationString = "View", Priority = 109)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class ToolBarsMenu : IGuiOperationContainer
    {
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }
    }
}
