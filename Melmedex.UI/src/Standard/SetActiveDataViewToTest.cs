/*
 * Development-menu operation (Ctrl+T) that switches the Data view's active mapping to "Test"; if
 * the workspace has no view named "Data" or it is not a DataView, nothing changes.
 */
using Melmedex.Core;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Set DataView Mapping to 'Test'", ShortcutKeys = UI.Toolkit.Keys.T | UI.Toolkit.Keys.Control)]
    [MenuEntry("Development", Priority = 2.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    [ApplicableView("Data")]
    public class SetActiveDataViewToTest : UI.GuiOperation
    {
        public SetActiveDataViewToTest() : base()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            DataView view = context.Workspace.GetView("Data") as DataView;
            if (view == null)
            {
                return;
            }

            // The mapping is chosen by name; ResetActiveDataViewToDefault switches it back to
            // "Default".
            view.ActiveMapping = "Test";
        }

    }
}
