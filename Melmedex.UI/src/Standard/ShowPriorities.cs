/*
 * Development-menu toggle that flips UIManager.ShowPriorities on each invocation, registered with
 * the checkable preference "mgShowPriorities".
 */
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Show Priorities")]
    [MenuEntry("Development", Priority = 3.0f)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    [Preferences("mgShowPriorities", AttributePreferences.Checkable)]
    public class ShowPriorities : GuiOperation
    {
        public ShowPriorities()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            // Reads and then writes the flag, so two invocations restore it.
            UIManager.Instance.ShowPriorities = !UIManager.Instance.ShowPriorities;
        }
    }
}
