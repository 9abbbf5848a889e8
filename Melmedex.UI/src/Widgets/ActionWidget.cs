/*
 * Text cell widget that hands its operation state and edit flow to an ActionMediator and supplies
 * the callbacks it needs. EnterAsyncProcess and LeaveAsyncProcess keep InAsyncProcess and the edit
 * args' AsyncUpdated and AsyncCompleted subscriptions in step, and reach the mediator as delegates
 * together with BeginEdit. Static registries, shared by every instance, record the ongoing action
 * per grid view and per operation metadata.
 */
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using System.Collections.Generic;

namespace Melmedex.UI.Widgets
{
    internal class ActionWidget : TextCellWidget
    {
        /// <summary>
        /// One entry per grid view and per metadata; RegisterOngoingAction overwrites any earlier
        /// widget under the same key.
        /// </summary>
        protected static Dictionary<GridView, IActionWidget> OngoingActionsInView = new Dictionary<GridView, IActionWidget>();
        protected static Dictionary<GuiOperationMetaData, IActionWidget> OngoingActions = new Dictionary<GuiOperationMetaData, IActionWidget>();
        private readonly ActionMediator _actionMediator;
        protected static void RegisterOngoingAction(GridView sender, IActionWidget widget)
		{
            if (sender != null)
            {
                OngoingActionsInView[sender] = widget;
            }
            if (widget.GuiOpMetaData != null)
            {
                OngoingActions[widget.GuiOpMetaData] = widget;
            }
        }
        /// <summary>
        /// Removes entries only while they still point at this widget, so a newer registration for
        /// the same view or metadata survives; the metadata entry is checked only when the view
        /// entry matched.
        /// </summary>
        protected static void UnRegisterOngoingAction(GridView sender, IActionWidget widget)
		{
            if (sender != null)
            {
                if (OngoingActionsInView.ContainsKey(sender) && OngoingActionsInView[sender] == widget)
                {
                    OngoingActionsInView.Remove(sender);
                    if (widget.GuiOpMetaData != null)
                    {
                        if (OngoingActions.ContainsKey(widget.GuiOpMetaData) && OngoingActions[widget.GuiOpMetaData] == widget)
                        {
                            OngoingActions.Remove(widget.GuiOpMetaData);
                        }
                    }
                    
                }
            }
        }

        public ActionWidget(Melmedex.Core.DataSpecs.StringSpec spec, GuiOperationMetaData guiOpMeta, GridViewTextCell uiObject) : base(spec, uiObject)
        {
            // The mediator gets this widget so it can read Spec and busy state and write display
            // text through SetValue.
            _actionMediator = new ActionMediator(this, guiOpMeta);
        }
        protected bool InAsyncProcess
        {
            get { return _actionMediator.InAsyncProcess; }
            set { _actionMediator.InAsyncProcess = value; }
        }
        public GuiOperationMetaData GuiOpMetaData
        {
            get { return _actionMediator.GuiOpMetaData; }
        }

        public GuiOperationArgs ExecuteArgs
        {
            get { return _actionMediator.ExecuteArgs; }
            set { _actionMediator.ExecuteArgs = value; }
        }
        public GuiOperationArgs UpdateArgs
        {
            get { return _actionMediator.UpdateArgs; }
        }

        public virtual void InvokeOperation()
        {
            Execute();
        }

        public void Execute()
        {
            _actionMediator.Execute();
        }

        protected void CommitNewValue(PropertyEditActionArgs args)
        {
            _actionMediator.CommitNewValue(args, UIObject);
        }

        public virtual bool Enabled
        {
            get { return _actionMediator.Enabled; }
            set { _actionMediator.Enabled = value; }
        }

        public bool NoEventHandling
        {
            get { return _actionMediator.NoEventHandling; }
            set { _actionMediator.NoEventHandling = value; }
        }

        public UI.PropertyEditActionRegistry.ActivationMode ActivationMode
        {
            get { return _actionMediator.ActivationMode; }
            set { _actionMediator.ActivationMode = value; }
        }

        public bool AutoStart
        {
            get
            {
                // Evaluated on each read against the cell's current text.
                return _actionMediator.AutoStart(UIObject);
            }
        }
        public virtual void AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest request, string actionName)
        {
            GridViewTextCell editingCell = UIObject;
            // A cell in edit mode is passed as null, so the mediator ends the async edit but skips
            // its commit to the grid.
            if (editingCell != null && editingCell.IsEditing)
            {
                editingCell = null;
            }
            _actionMediator.AsyncProcessActionCallback(request, actionName, editingCell, LeaveAsyncProcess);
        }
        
        protected virtual void AsyncEditUpdating(PropertyEditActionArgs args)
        {
            _actionMediator.AsyncEditUpdating(args);
        }

        protected virtual void AsyncEditCompleted(PropertyEditActionArgs args)
        {
            _actionMediator.AsyncEditCompleted(args, UIObject, LeaveAsyncProcess, BeginEdit);
        }


        protected virtual void UpdateStatus(PropertyEditActionArgs editArgs)
        {
            _actionMediator.UpdateStatus(editArgs);
        }

        protected virtual void ProcessEditAction()
        {
            _actionMediator.ProcessEditAction(UIObject, EnterAsyncProcess, BeginEdit);
        }

        protected void EnterAsyncProcess(PropertyEditActionArgs editArgs)
        {
            // The guard keeps handlers from being attached twice when an edit is already open.
            if (InAsyncProcess)
            {
                return;
            }
            InAsyncProcess = true;
            editArgs.AsyncUpdated += AsyncEditUpdating;
            editArgs.AsyncCompleted += AsyncEditCompleted;
        }

        protected void LeaveAsyncProcess(PropertyEditActionArgs editArgs)
        {
            // Does nothing when no async edit is open, so the mediator can call it on every
            // completion path.
            if (!InAsyncProcess)
            {
                return;
            }
            editArgs.AsyncCompleted -= AsyncEditCompleted;
            editArgs.AsyncUpdated -= AsyncEditUpdating;
            InAsyncProcess = false;
        }

        protected void BeginEdit()
        {
            // Passed to the mediator to restart cell editing after a StayInEditMode result.
            UIObject.BeginEdit();
        }
    }
}
