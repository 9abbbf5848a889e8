/*
 * Declares the top-level &View menu at priority 2.8, nestable and initially visible and enabled;
 * its callback changes nothing.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("&View", IsNestableOperation = true)]
    [Menu(Priority = 2.8F)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class ViewMenu : IGuiOperationContainer
    {
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }
    }
}
