/*
 * Declares the top-level &Tools menu at priority 3, nestable and initially visible and enabled;
 * the ampersand marks its access key. The constructor and callback do nothing.
 */
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Standard
{
    [Published(SupportLevel.SemiPublic)]
    [GuiOperation("&Tools", IsNestableOperation = true)]
    [Menu(Priority = 3F)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class ToolsMenu : IGuiOperationContainer
    {
        [Published(SupportLevel.SemiPublic)]
        public ToolsMenu()
        {
        }

        [Published(SupportLevel.SemiPublic)]
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }
    }
}
