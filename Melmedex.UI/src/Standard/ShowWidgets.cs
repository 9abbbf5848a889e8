/*
 * Development-menu item that creates a new WidgetsDialog on every invocation and shows it with
 * ShowDialog.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    [MenuEntry("Development", Priority = 4.0f)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    public class ShowWidgets : GuiOperation
    {
        public ShowWidgets()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            var dialog = new WidgetsDialog();
            dialog.ShowDialog();
        }
    }
}
