/*
 * Declares a Delete entry for the Edit menu and the context menu, visible and enabled at start,
 * whose enabling is toggled through the IGuiNoSelection type named in its attributes.
 */
using Melmedex.Utilities;
using Melmedex.UI.Dialogs;
using Melmedex.Core.Locale;
using Melmedex.Core.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Standard
{
    [ContextMenuEntry(Priority = 1.3f)]
    [MenuEntry("Edit", Priority = 1.3f)]
    [Visibility(AttributeOptions.InitialEnablingOn | AttributeOptions.InitialVisibilityOn)]
    [ToggleEnabling(typeof(IGuiNoSelection))]
    public class DeleteOperation : GuiOperation
    {
        #region Construction and Destruction

        public DeleteOperation()
        {
        }

        #endregion Construction and Destruction

        public override void Invoke(GuiOperationContext context)
        {

        }
    }
}
