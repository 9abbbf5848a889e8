using Melmedex.UI.Views;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// This interface is used to help generalize functioning of action widgets.
    /// It is intended to be used internally by the specific widget
    /// </summary>
    internal interface IActionWidget
    {
        /// <summary>
        /// NoEventHandling suppresses event handling while the widget state is being changed.
        /// </summary>
        bool Enabled { get; set; }
        bool NoEventHandling { get; set; }
        GuiOperationMetaData GuiOpMetaData { get; }
        GuiOperationArgs ExecuteArgs { get; set; }
        GuiOperationArgs UpdateArgs { get; }
        void InvokeOperation();
        void Execute();
        /// <summary>
        /// Callback for ending an asynchronous action named by actionName with the given request.
        /// </summary>
        void AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest request, string actionName);
    }
}
