#region Using Directives

using Melmedex.UI.Toolkit;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Provides a strongly-typed GUI Operation parameter provided by the implementer
    /// </summary>
    /// <typeparam name="T">strongly typed arg class containing parameter(s)</typeparam>
    public interface IGuiOperation<T>:ITypedGuiOperationProperties where T : GuiOperationArgs
    {
        /// <summary>
        /// Invokes a gui operation with its specific args.
        /// </summary>
        /// <param name="context">Provides access to command execution and some private fields.</param>
        /// <param name="args">Gui Operation specific arguments.</param>
        void Invoke(GuiOperationContext context, T args);

        /// <summary>
        /// Invokes a callback functions when a menu item is clicked on.
        /// </summary>
        /// <param name="context">Provides access to the user interface layer</param>
        /// <param name="args">Gui Operation specific arguments.</param>
        void GuiItemCallBack(GuiInformationContext context, T args);
    }
}
