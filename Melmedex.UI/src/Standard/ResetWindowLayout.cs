/*
 * Adds a View-menu item that asks UIManager to reset the window layout, hidden while the web UI
 * workpage is shown.
 */
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Resets the window layout.
    /// </summary>
    [GuiOperation("Reset Window Layout", IsNestableOperation = true)]
    [MenuEntry("View", Priority = 15.13f)]
    [Visibility(
        AttributeOptions.UseCallback |
        AttributeOptions.InitialEnablingOn |
        AttributeOptions.InitialVisibilityOn
        )]
    public class ResetWindowLayout : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            UIManager.Instance.ResetWindowLayout();
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Only visibility follows the workpage; enabling stays as the attribute set it.
            context.Visible = !OptionsHelper.IsOnWebUIWorkpage;
        }
    }
}
