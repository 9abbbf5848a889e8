/*
 * Gathers what the production side reaches through the UI: the project, active view, command
 * context, two event publishers, dialogs, and progress and process monitors. It also covers layout
 * activation and nested invocation. Because it extends IMessageDialogInteractor, implementers also
 * expose a message dialog factory.
 */
#region Using Directives

using Melmedex.UI.Dialogs;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.ProgressMonitoring;
using System.Collections.Generic;

#endregion

namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// This is the interface through which the controllers on the production side do their work.
    /// </summary>
    public interface IUserInteractor : IMessageDialogInteractor
    {
        IReadDataModel Project { get; }

        IUserInteractionView View { get; }

        IProtectedContext CommandContext { get; }

        /// <summary>
        /// ProductionUserInteractor takes this publisher from UIManager and EventPublisher from the
        /// operation context, so the two are separate sources.
        /// </summary>
        IEventPublisher UiEventPublisher { get; }

        IEventPublisher EventPublisher { get; }

        GuiOperationContext ProductionGuiOperationContext { get; }

        IProgressMonitor ConstructProgressMonitor();

        IEnumerable<IUserInteractionView> GetAllViews(string name);

        IUserInteractionDialogFactory DialogFactory { get; }

        void ActivateDefaultLayoutWithoutStartup();

        IProcessMonitor ProcessMonitor { get; }

        Melmedex.Core.Commands.CommandAsyncResult.ISuspendResumeCommands ConstructResumeWithinGuiOperation(OpClass enabledOpClasses);

        /// <summary>
        /// The shown implementation passes itself to the nested operation.
        /// </summary>
        void Invoke(IUserInvokedOperation nestedGuiOp);
    }
}
