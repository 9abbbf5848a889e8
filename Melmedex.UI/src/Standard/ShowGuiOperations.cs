/*
 * Development-menu toggle that flips UIManager.ShowGuiOperations on each invocation, registered
 * with the checkable preference "mgShowGuiOperations".
 */
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Show GuiOperations")]
    [MenuEntry("Development", Priority = 3.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    [Preferences("mgShowGuiOperations", AttributePreferences.Checkable)]
    public class ShowGuiOperations : GuiOperation
    {
        public ShowGuiOperations()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            // Reads and then writes the flag, so two invocations restore it.
            UIManager.Instance.ShowGuiOperations = !UIManager.Instance.ShowGuiOperations;
        }
    }
}
