/*
 * Implements IUserInteractor over a single GuiOperationContext. Project, View, CommandContext and
 * EventPublisher come straight from that context. The UI event publisher, view lookup, layout
 * activation and process monitor come from the app-wide UIManager, ViewHelper and Singleton.
 * DialogFactory builds a new ProductionUserInteractionDialogFactory bound to this interactor on
 * each access, and MessageDialogFactory reuses it so message dialogs are also owned by the frame
 * window.
 */
#region Using Directives

using Melmedex.UI.Dialogs;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;
using Melmedex.UI.Views;
using System.Collections.Generic;
using Melmedex.UI.Workspaces;

#endregion

namespace Melmedex.UI.Abstract
{
    public sealed class ProductionUserInteractor : ProductionMessageDialogInteractor, IUserInteractor
    {
        public ProductionUserInteractor(GuiOperationContext context)
        {
            _context = context;
        }

        private readonly GuiOperationContext _context;

        public IReadDataModel Project
        {
            get
            {
                return _context.Project;
            }
        }

        public IUserInteractionView View
        {
            get
            {
                return _context.View;
            }
        }

        public IProtectedContext CommandContext
        {
            get
            {
                return _context.CommandContext;
            }
        }

        public GuiOperationContext ProductionGuiOperationContext
        {
            get { return _context; }
        }

        public IEventPublisher UiEventPublisher
        {
            get { return UIManager.Instance.EventManager; }
        }

        public IEventPublisher EventPublisher
        {
            get { return _context.EventManager; }
        }

        /// <summary>
        /// Each call returns a new ProgressMonitor; nothing is shared between callers.
        /// </summary>
        public IProgressMonitor ConstructProgressMonitor()
        {
            return new ProgressMonitor();
        }

        public IUserInteractionDialogFactory DialogFactory
        {
            get { return new ProductionUserInteractionDialogFactory(this); }
        }

        /// <summary>
        /// Hides the base property, which returns a context-free factory. Calls through either
        /// interface reach this version, but a reference typed as ProductionMessageDialogInteractor
        /// still gets the base one.
        /// </summary>
        public new IMessageDialogFactory MessageDialogFactory
        {
            get { return DialogFactory; }
        }

        public IEnumerable<IUserInteractionView> GetAllViews(string viewName)
        {
            return (ViewHelper.GetAllViews(viewName));
        }

        public void ActivateDefaultLayoutWithoutStartup()
        {
			 // Always targets Workspace.MainWorkspace, whichever workspace this interactor's
			 // context belongs to.
			 UIManager.ActivateDefaultLayout(Workspace.MainWorkspace,false);
        }

        public IProcessMonitor ProcessMonitor
        {
            // Every interactor returns the same shared ProcessMonitor instance.
            get { return Singleton<ProcessMonitor>.Instance; }
        }

        public Melmedex.Core.Commands.CommandAsyncResult.ISuspendResumeCommands ConstructResumeWithinGuiOperation(OpClass enabledOpClasses)
        {
            return new ResumeWithinGuiOperation(enabledOpClasses);
        }

        public void Invoke(IUserInvokedOperation nestedGuiOp)
        {
            // The nested operation receives this same interactor, and so the same context.
            nestedGuiOp.Invoke(this);
        }

    }
}
