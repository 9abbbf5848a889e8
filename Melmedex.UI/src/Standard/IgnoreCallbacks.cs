/*
 * Development menu entry that flips the UI manager's global IgnoreCallbacks flag each time it is
 * invoked, exposed as a checkable preference item.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{    
    [GuiOperation("Ignore Callbacks (WARNING - MIGHT RESULT IN EXCEPTIONS)")]
    [MenuEntry("Development", Priority = 3.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [Preferences("mgIgnoreCallbacks", AttributePreferences.Checkable)]
    public class IgnoreCallbacks : GuiOperation
    {
        public IgnoreCallbacks()
            : base()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            // Toggles rather than sets, so invoking twice restores the previous state.
            UIManager.Instance.IgnoreCallbacks = !UIManager.Instance.IgnoreCallbacks;
        }
    }
}
