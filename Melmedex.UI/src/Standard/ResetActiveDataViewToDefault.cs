/*
 * Development-menu operation (Ctrl+D) that switches the Data view's active mapping to "Default";
 * when the workspace has no view named "Data" or that view is not a DataView, it does nothing.
 */
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Set DataView Mapping to 'Default'", ShortcutKeys = UI.Toolkit.Keys.D | UI.Toolkit.Keys.Control)]
    [MenuEntry("Development", Priority = 2.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    [ApplicableView("Data")]
    public class ResetActiveDataViewToDefault : UI.GuiOperation
    {
        public ResetActiveDataViewToDefault() : base()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            DataView view = context.Workspace.GetView("Data") as DataView;
            if (view == null)
            {
                return;
            }

            // SetActiveDataViewToTest sets the same property to "Test".
            view.ActiveMapping = "Default";
        }

    }
}
