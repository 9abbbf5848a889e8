/*
 * Registers a "Rename" entry in the Edit menu and the context menu, with enabling tied to
 * IGuiNoSelection through ToggleEnabling; its Invoke does nothing, so choosing it has no effect on
 * its own.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Standard
{
    [ContextMenuEntry(Priority = 1.2f)]
    [MenuEntry("Edit", Priority = 1.2f)]
    [ToggleEnabling(typeof(IGuiNoSelection))]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    public class RenameOperation : UI.GuiOperation
    {	
        /// <summary>
        /// ctor
        /// </summary>
        public RenameOperation()
            :base()
        {
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
        }		
    }
}
