/*
 * Declares the top-level Development menu, which nests the development operations; its callback
 * shows it only while OptionsHelper.ShowDevelopmentOptions is true.
 */
using Melmedex.UI.Interfaces;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("&Development", IsNestableOperation = true)]
    [Menu(Priority = 9f)]
    [Visibility(Melmedex.UI.Attributes.AttributeOptions.InitialVisibilityOn | Melmedex.UI.Attributes.AttributeOptions.InitialEnablingOn | Melmedex.UI.Attributes.AttributeOptions.UseCallback)]
    public class DevelopmentMenu : IGuiOperationContainer
    {
        #region IGuiOperation Members

        public void GuiItemCallBack(GuiInformationContext context)
        {
            context.Visible = OptionsHelper.ShowDevelopmentOptions;
        }

        #endregion
    }
}
