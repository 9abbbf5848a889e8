using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Interface to be implemented by specialization layer objects that implement gui operations
    /// that can be invoked from the user interface.  It also contains a method for a callback function.
    /// </summary>
    [Published]
    public interface IGuiOperation: IGuiOperationContainer
    {
        /// <summary>
        /// Invokes a gui operation.
        /// </summary>
        /// <param name="context">Provides access to objects useful in the implementation of a gui operation such as the Exception Queue</param>
        [Published]
        void Invoke(GuiOperationContext context);
    }
}
