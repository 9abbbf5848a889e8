using Melmedex.Core.Locale;
using Melmedex.Core.Persistence;
using Melmedex.Core.Project;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Help Operation.
    /// </summary>
    [GuiOperation("&Help", IsNestableOperation = true)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [Menu(Priority = 10000.0f)]
    public class HelpMenu : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Constructs the operation
        /// </summary>
        public HelpMenu() : base()
        {
        }


        #region IGuiOperation

        /// <summary>
        /// Invokes the operation
        /// </summary>
        /// <param name="context">Gui context in which to invoke the operation.</param>
        public void Invoke(GuiOperationContext context)
        {

        }

        /// <summary>
        /// Handles calls that may modify the control.
        /// </summary>
        /// <param name="context">Gui information context.</param>
        public void GuiItemCallBack(GuiInformationContext context)
        {

        }
        #endregion
    }
}
