using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// A drop-down cell whose edits run through an ActionMediator. Without actions or edit info no
    /// mediator is created; AsyncProcessActionCallback then does nothing, and the other
    /// IActionWidget members would throw on null.
    /// </summary>
    internal class DropDownWithActionsCellWidget : DropDownCellWidget, IActionWidget
    {
        readonly bool _disableTextEditable = false;
        readonly private ActionMediator _actionMediator = null;

        public DropDownWithActionsCellWidget(IOptionSpecProperties spec, GridViewDropDownWithActionCell uiObject, EditInfo editInfo)
            : base(spec, uiObject)
        {
            if (uiObject.HasActions() == false || editInfo == null)
            {
                return;
            }

            // With actions present, typed text is disabled so that values change only through the
            // edit action.
            _disableTextEditable = true;
            UpdateTextEditable();

            _actionMediator = new ActionMediator(this, editInfo.GuiOpType)
            {
                ExecuteArgs = editInfo.EditArgs
            };
        }

        internal override DataSpec Spec
        {
            get
            {
                return base.Spec;
            }
            set
            {
                base.Spec = value;

                // Reapplied after every spec change, because the base setter may turn text editing
                // back on.
                UpdateTextEditable();
            }
        }

        void UpdateTextEditable()
        {
            if(_disableTextEditable)
                UIObject.TextEditable = false;
        }

        #region IActionWidget Members

        public virtual bool Enabled
        {
            get
            {
                return _actionMediator.Enabled;
            }
            set
            {
                _actionMediator.Enabled = value;
            }
        }

        public bool NoEventHandling
        {
            get { return _actionMediator.NoEventHandling; }
            set { _actionMediator.NoEventHandling = value; }
        }

        public GuiOperationMetaData GuiOpMetaData
        {
            get
            {
                return _actionMediator.GuiOpMetaData;
            }
        }

        public GuiOperationArgs ExecuteArgs
        {
            get
            {
                return _actionMediator.ExecuteArgs;
            }
            set
            {
                _actionMediator.ExecuteArgs = value;
            }
        }

        public GuiOperationArgs UpdateArgs
        {
            get
            {
                return _actionMediator.UpdateArgs;
            }
        }

        /// <summary>
        /// Show drop down list to allow to change value, and execute the property edit operation
        /// </summary>
        public virtual void InvokeOperation()
        {
            // The mediator enters async mode through EnterAsyncProcess and then starts cell
            // editing through BeginEdit.
            _actionMediator.ProcessEditAction(UIObject,
                new ActionMediator.InAsyncProcessDelegate(EnterAsyncProcess),
                new ActionMediator.VoidDelegate(BeginEdit));
        }

        public void Execute()
        {
            _actionMediator.Execute();
        }

        /// <summary>
        /// This will get called only for asynchronous edit actions, which means editing is still in progress.
        /// </summary>
        public virtual void AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest request, string actionName)
        {
            if (_actionMediator == null)
                return;
            Toolkit.GridViewCell cell = null;
            // The cell argument is always null here.
            _actionMediator.AsyncProcessActionCallback(request, actionName, cell,
                        new ActionMediator.InAsyncProcessDelegate(LeaveAsyncProcess));
        }

        /// <summary>
        /// This will get called only for asynchronous edit actions which update the UI, which means editing is still in progress.
        /// We want to update the UI using the updated value passed to the call back
        /// </summary>
        protected virtual void AsyncEditUpdating(PropertyEditActionArgs args)
        {
            _actionMediator.AsyncEditUpdating(args);
        }

        /// <summary>
        /// it means editing is finish and program is out of edit mode, we
        /// want to update the display with final value
        /// </summary>
        protected virtual void AsyncEditCompleted(PropertyEditActionArgs args)
        {
            _actionMediator.AsyncEditCompleted(args, UIObject, new ActionMediator.InAsyncProcessDelegate(LeaveAsyncProcess),
                new ActionMediator.VoidDelegate(BeginEdit));
        }

        protected void EnterAsyncProcess(PropertyEditActionArgs editArgs)
        {
            // Guards against subscribing to the same edit args twice.
            if (_actionMediator.InAsyncProcess)
            {
                return;
            }

            _actionMediator.InAsyncProcess = true;
            editArgs.AsyncUpdated += AsyncEditUpdating;
            editArgs.AsyncCompleted += AsyncEditCompleted;
        }

        protected void LeaveAsyncProcess(PropertyEditActionArgs editArgs)
        {
            // Unsubscribes only when async mode was entered, so calling this more than once is
            // harmless.
            if (!_actionMediator.InAsyncProcess)
            {
                return;
            }

            editArgs.AsyncCompleted -= AsyncEditCompleted;
            editArgs.AsyncUpdated -= AsyncEditUpdating;
            _actionMediator.InAsyncProcess = false;
        }

        protected void BeginEdit()
        {
            UIObject.BeginEdit();
        }

        protected internal override void DisconnectCell()
        {
            base.DisconnectCell();

            // Terminates the async process if editing the text values launched it
            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Unknown, null);
        }

        #endregion
    }
}
