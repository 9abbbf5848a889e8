namespace Melmedex.UI
{
    using System;
    using System.Reflection;

    using Melmedex.Utilities.Sdk;
    using Melmedex.Core;

    using Melmedex.Core.Commands;
    using UI.Interfaces;
    using Melmedex.UI.Workspaces;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.Events;
    using Melmedex.Core.Persistence;
    using Melmedex.UI.Views;

    /// <summary>
    /// Represents an operation context for a GUI operation.
    /// </summary>
    [Published]
    public sealed class GuiOperationContext : IExecutionContext
    {
        #region private data
        /// <summary>
        /// Holds the active view.
        /// </summary>
        private View _view;

        /// <summary>
        /// Holds the source of the operation.
        /// </summary>
        private object _source;
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal GuiOperationContext()
        {
        }

        /// <summary>
        /// Constructor with view.
        /// </summary>
        /// <param name="view">The active view.</param>
        internal GuiOperationContext(View view)
        {
            _view = view;
        }

        #region Properties

        /// <summary>
        /// Gets the active command context.
        /// </summary>
        [Published()]
        public IProtectedContext CommandContext
        {
            get
            {
                // Any failure while reaching the command manager yields null, so Project,
                // ProjectInterface and Session can then fail with a null reference.
                try
                {
                    return ((UIManager.Instance).Kernel.CommandManager).RootContext;
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the event manager.
        /// </summary>
        [Published()]
        public EventManager EventManager
        {
            get
            {
                return (UIManager.Instance).Kernel.EventManager;
            }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        [Published()]
        public Workspace Workspace
        {
            get
            {
                // An explicitly set view takes precedence; without one the workspace comes from
                // the UI manager's active workspace.
                if (_view != null)
                {
                    return _view.Workspace;
                }
                return (UIManager.Instance).GetActiveWorkspace();
            }
        }

        /// <summary>
        /// Gets the active view.
        /// </summary>
        [Published()]
        public View View
        {
            get
            {
                // Without an explicit view, the active view of the current workspace is returned,
                // so the result can change between calls.
                if (_view == null)
                {
                    return Workspace.ActiveView;
                }

                return _view;
            }
        }

        /// <summary>
        /// Gets the source of the operation.
        /// </summary>
        public object Source
        {
            get
            {
                return _source;
            }
            internal set
            {
                _source = value;
            }
        }
        #endregion 

        #region Methods

        /// <summary>
        /// The notifier is not kept here; these overloads only create it, so any wait or completion
        /// handling rests on the notifier itself.
        /// </summary>
        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult result)
        {
            new GuiOperationAsyncNotifier(sender, context, result);
        }

        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult result, GuiOperation.CommandAysncCompletionHandler callback)
        {
            new GuiOperationAsyncNotifier(sender, context, result, callback);
        }

        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult result, GuiOperation.CommandAysncCompletionHandler callback, bool executeCallbackOnFailure)
        {
            GuiOperationAsyncNotifier op = new GuiOperationAsyncNotifier(sender, context, result, callback);
            // Lets the completion callback run even when the command fails.
            op.ExecutePostProcessOnFailure = executeCallbackOnFailure;
        }

        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult result, string guiOperation)
        {
            // The operation is resolved by registered name; an unknown name leaves the lookup
            // result to the registry.
            GuiOperationMetaData operation = UIManager.Instance.GuiOperationRegistry.GetMetaDataForName(guiOperation);
            new GuiOperationAsyncNotifier(sender, context, result, operation);
        }

        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult wait, Type guiOperation)
        {
            GuiOperationMetaData operation = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOperation);
            new GuiOperationAsyncNotifier(sender, context, wait, operation);
        }

        public void AddCommandWaitObject(GuiOperation sender, GuiOperationContext context, CommandAsyncResult wait, Type guiOperation, bool executeCallbackOnFailure)
        {
            GuiOperationMetaData operation = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOperation);
            GuiOperationAsyncNotifier op = new GuiOperationAsyncNotifier(sender, context, wait, operation);
            op.ExecutePostProcessOnFailure = executeCallbackOnFailure; 
        }

        /// <summary>
        /// Invoke a GUI operation, given its metadata.
        /// </summary>
        /// <param name="operationData">The GUI operation metadata.</param>
        internal void Invoke(GuiOperationMetaData operationData)
        {
            IGuiOperation op = operationData.CreateOperation();
            op.Invoke(this);
            // The source and view are reset so the next operation run on this context starts from
            // the active workspace rather than the previous caller's view.
            Source = null;
            _view = null;
        }

        /// <summary>
        /// Invoke a GUI operation with additional arguments.
        /// </summary>
        /// <param name="operationData">The GUI operation metadata.</param>
        /// <param name="args">The additional arguments.</param>
        internal void Invoke(GuiOperationMetaData operationData, GuiOperationArgs args)
        {
            bool invoked = false;

            if (args != null)
            {
                // The operation type must implement IGuiOperation`1 and its type argument must
                // accept the runtime type of args; otherwise the untyped Invoke below is used
                // instead.
                Type opInterface = operationData.OpType.GetInterface("IGuiOperation`1");
                if ((opInterface != null) && opInterface.GetGenericArguments()[0].IsAssignableFrom(args.GetType()))
                {
                    // The lookup uses the exact runtime type of args, so an Invoke overload
                    // declared for a base args type is not found and the call falls back to the
                    // untyped path.
                    MethodInfo invokeMethod = operationData.OpType.GetMethod("Invoke", new Type[] { typeof(GuiOperationContext), args.GetType() });
                    if (invokeMethod != null)
                    {
                        object op = operationData.CreateInstance();
                        invokeMethod.Invoke(op, new object[] { this, args });
                        invoked = true;
                    }
                }
            }

            // Reached when args is null, the operation has no matching typed interface or method,
            // or no typed Invoke overload was found.
            if (!invoked)
            {
                IGuiOperation op = operationData.CreateOperation();
                if (op != null)
                    op.Invoke(this);
            }

            // The source and view are cleared after every invocation so a later call on this
            // context does not reuse them; the View and Workspace properties then fall back to the
            // active workspace.
            Source = null;
            _view = null;
        }

        /// <summary>
        /// Invoke a GUI operation with additional arguments.
        /// </summary>
        /// <typeparam name="T">Data type of additional arguments.</typeparam>
        /// <param name="operationData">The GUI operation metadata.</param>
        /// <param name="args">The additional arguments.</param>
        internal void Invoke<T>(GuiOperationMetaData operationData, T args) where T : GuiOperationArgs
        {
            int invoked = 0;

            if (args != null)
            {
                IGuiOperation<T> op = operationData.CreateTypedOperation<T>();
                if (op != null)
                {
                    op.Invoke(this, args);
                    ++invoked;
                }
            }

            // Falls back to the untyped operation when args is null or the operation does not
            // implement IGuiOperation for T.
            if (invoked == 0)
            {
                IGuiOperation op = operationData.CreateOperation();
                if (op != null)
                    op.Invoke(this);
            }

            Source = null;
            _view = null;
        }

        /// <summary>
        /// Invoke the GuiItemCallBack method of a GUI operation, given its metadata.
        /// </summary>
        /// <param name="context">The GUI item context.</param>
        /// <param name="operationData">The GUI operation metadata.</param>
        internal void GuiItemCallBack(GuiInformationContext context, GuiOperationMetaData operationData)
        {
            GuiItemCallBack(context, operationData, null);
        }

        /// <summary>
        /// Invoke the GuiItemCallBack method of a GUI operation with additional arguments.
        /// </summary>
        /// <param name="context">The GUI item context.</param>
        /// <param name="operationData">The GUI operation metadata.</param>
        /// <param name="args">The additional arguments.</param>
        internal void GuiItemCallBack(GuiInformationContext context, GuiOperationMetaData operationData, GuiOperationArgs args)
        {
            // Callbacks are ignored while the workspace is disabled; Source is left unchanged in
            // that case.
            if (!context.Workspace.Enabled)
                return;

            Source = context.Source;
            // The callback runs inside a waiter policy block opened with false, which is disposed
            // even if the callback throws.
            using (Waiter.PolicyBlock(false))
            {
                // The typed callback is used only when the metadata declares an argument type and
                // args is an instance of it; otherwise the container callback is called without
                // args.
                if ((args != null) && (operationData.ArgsType != null) && operationData.ArgsType.IsInstanceOfType(args))
                {
                    object op = operationData.CreateInstance();
                    // Late-bound call by name; it needs a public instance GuiItemCallBack method
                    // that takes the context and an args object.
                    operationData.OpType.InvokeMember("GuiItemCallBack", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                                                      null, op, new object[] { context, args });
                }
                else
                {
                    IGuiOperationContainer op = operationData.CreateOperationContainer();
                    if (op != null)
                        op.GuiItemCallBack(context);
                }
            }
        }

         /// <summary>
        /// Invoke the GuiItemCallBack method of a GUI operation with additional arguments.
        /// </summary>
        /// <typeparam name="T">Data type of additional arguments.</typeparam>
        /// <param name="context">The GUI item context.</param>
        /// <param name="operationData">The GUI operation metadata.</param>
        /// <param name="args">The additional arguments.</param>
        internal void GuiItemCallBack<T>(GuiInformationContext context, GuiOperationMetaData operationData, T args) where T : GuiOperationArgs
        {
            if (!context.Workspace.Enabled)
                return;

            // The typed operation is created before the checks below, so with non-null args it is
            // expected to be non-null.
            IGuiOperation<T> op = operationData.CreateTypedOperation<T>();

            Source = context.Source;
            using (Waiter.PolicyBlock(false))
            {
                if (args != null)
                {
                    op.GuiItemCallBack(context, args);
                }
                else
                {
                    // With null args only operations that also implement IGuiOperationContainer
                    // receive a callback; others are skipped silently.
                    if (op is IGuiOperationContainer)
                        (op as IGuiOperationContainer).GuiItemCallBack(context);
                }
            }
        }
        #endregion

        #region Published properties

        /// <summary>
        /// Indicates if the operation has write permission for the database.
        /// </summary>
        [Published()]
        public bool AllowDataWrite
        {
            get
            {
                // This context never grants database write permission.
                return false;
            }
        }
        #endregion

        #region IExecutionContext Members

        public PersistenceContext PersistenceContext
        {
            // A GUI context carries no persistence context.
            get { return null; }
        }

        [Published()]
        public IReadDataModel Project
        {
            get { return CommandContext.Project; }
        }

        public IReadDataModel ProjectInterface
        {
            get { return CommandContext.Project; }
        }

        public Session Session
        {
            get { return CommandContext.Session; }
        }

        #endregion

        internal void SynchronizeWithInformationContext(GuiInformationContext contextInfo)
        {
            // A null information context clears both source and view, after which View and
            // Workspace follow the active workspace.
            if (contextInfo == null)
            {
                _source = null;
                _view = null;
            }
            else
            {
                _source = contextInfo.Source;
                _view = contextInfo.View;
            }
        }
    }
}
