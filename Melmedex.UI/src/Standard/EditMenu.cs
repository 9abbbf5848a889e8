/*
 * Declares the top-level Edit menu, visible and enabled from the start; its callback is empty, so
 * the attribute settings alone decide how the menu appears.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Standard
{
    [GuiOperation("&Edit", IsNestableOperation = true)]
    [Menu(Priority = 2f)]
    [Visibility(Melmedex.UI.Attributes.AttributeOptions.InitialVisibilityOn | Melmedex.UI.Attributes.AttributeOptions.InitialEnablingOn)]
    public class EditMenu : IGuiOperationContainer
    {
        #region IGuiOperation Members

        public void GuiItemCallBack(GuiInformationContext context)
        {
        }

        #endregion
    }
}
