using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Invokable item for the edit copy.
    /// </summary>
    [ContextMenuEntry(Priority = 1)]
    [MenuEntry("Edit", Priority = 1.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [ToggleEnabling(typeof(IGuiNoSelection))]
    public class CopyOperation : GuiOperation
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CopyOperation()
        {
        }
        /// <summary>
        /// Called when the operation is supposed to be carried out
        /// </summary>
        /// <param name="context">The context of the gui operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
        }
    }
}
