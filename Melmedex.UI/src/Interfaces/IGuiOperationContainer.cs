using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Base for gui operations; it supplies the menu item callback.
    /// </summary>
    [Published]
    public interface IGuiOperationContainer
    {
        /// <summary>
        /// Invokes a callback functions that is called when a menu item is clicked on.
        /// </summary>
        /// <param name="context">Provides access to the user interface layer</param>
        [Published]
        void GuiItemCallBack(GuiInformationContext context);
    }
}
