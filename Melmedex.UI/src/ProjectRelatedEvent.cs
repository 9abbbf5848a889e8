using Melmedex.Core.Events;

namespace Melmedex.UI
{
    /// <summary>
    /// Event raised when a UI operation has been invoked on a project resource. Contains
    /// the command context associated with the project so that UI event handlers can raise
    /// operations in the same manner as when the user selected the UI item that invoked the
    /// operation.
    /// </summary>
    public class ProjectRelatedEvent : StandardEvent
    {
        public ProjectRelatedEvent(string name)
            : base(name, "Project", "ProjectOperation")
        {
            // The root command context lets handlers run operations as if the user had invoked
            // them from the UI.
            AddData("CommandContext", UIManager.Instance.Kernel.CommandManager.RootContext);
            AddData("GuiOperationContext", new GuiOperationContext());
        }
    }
}
