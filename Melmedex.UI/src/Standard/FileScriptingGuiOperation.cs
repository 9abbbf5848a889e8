using Melmedex.Core.Commands;
using Melmedex.Core.Scripting.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation is equivalent to File > Scripting submenu.
    /// It is an empty IGuiOperationContainer - it will see which operations have specified
    /// it in their MenuLocationString.
    /// </summary>

    [GuiOperation("Scripting")]
    [Menu(MenuLocationString = "File", Priority = 50.3f)]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOn | MelvirenAttributeOptions.InitialEnablingOn)]
    public class FileScriptingGuiOperation : IGuiOperationContainer
    {
        /// <summary>
        /// Determines the initial visibility of the menu entry.
        /// </summary>
        /// <param name="context">GUI item callback</param>
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }
    }
}
