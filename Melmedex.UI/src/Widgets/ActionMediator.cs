/*
 * Holds the operation state behind an action cell widget and drives a property edit from click to
 * commit. ProcessEditAction checks NoEventHandling and Enabled, runs the operation through
 * Execute, then reads PostOperation on the edit args to commit at once, keep the cell editing, or
 * enter an asynchronous edit. During an async edit the args raise updates handled by
 * AsyncEditUpdating and a completion handled by AsyncEditCompleted, while
 * AsyncProcessActionCallback ends the edit early on commit, cancel, selection change and similar
 * requests. The owning widget supplies the enter, leave and begin-edit callbacks that keep
 * InAsyncProcess in step, and UpdateStatus and the completion paths share one status key.
 */
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
namespace Melmedex.UI.Widgets
{
    internal class ActionMediator
    {
        private readonly WidgetBase       _actionWidget   = null;
        private readonly GuiOperationMetaData _actionMetaData = null;
        private          bool             _enabled        = true;

        /// <summary>
        /// Starts as a plain GuiOperationArgs, so the edit paths, which cast to
        /// PropertyEditActionArgs, do nothing until edit args are assigned.
        /// </summary>
        private GuiOperationArgs _args = new GuiOperationArgs();
        public UI.PropertyEditActionRegistry.ActivationMode ActivationMode = PropertyEditActionRegistry.ActivationMode.ByButton;
        public delegate void InAsyncProcessDelegate(PropertyEditActionArgs editArgs);
        public delegate void VoidDelegate();
        public ActionMediator(WidgetBase actionWidget, GuiOperationMetaData guiOpMeta)
        {
            _actionWidget   = actionWidget;
            _actionMetaData = guiOpMeta;
            UpdateArgs = new GuiOperationArgs();
            InAsyncProcess = false;
            NoEventHandling = false;
            Running = false;
        }

        public GuiOperationMetaData GuiOpMetaData
        {
            get { return _actionMetaData; }
        }

        public bool InAsyncProcess { get; set; }
        /// <summary>
        /// True only if the caller flag is set, metadata exists, no Execute is in progress, and the
        /// widget is idle or the operation is nestable. Example: with the widget busy, a
        /// non-nestable operation reads false even when _enabled is true.
        /// </summary>
        public virtual bool Enabled
        {
            get { return _enabled && GuiOpMetaData != null && !Running && (!_actionWidget.InBusyState || GuiOpMetaData.IsNestableOperation); }
            set { _enabled = value; }
        }

        public bool NoEventHandling { get; set; }
        public GuiOperationArgs ExecuteArgs
        {
            get { return _args; }
            set
            {
                _args = value;
                // Assigning edit args also copies their Spec onto the widget, so later CanAccept
                // checks use the spec of the edit being run.
                if (_args is PropertyEditActionArgs)
                {
                    _actionWidget.Spec = (_args as PropertyEditActionArgs).Spec;
                }
            }
        }
        public GuiOperationArgs UpdateArgs { get; set; }

        public void Execute()
        {
            if (GuiOpMetaData != null)
            {
                // Running makes Enabled false meanwhile, so a ProcessEditAction arriving during
                // the operation returns without executing again; the finally block clears it even
                // when the operation throws.
                Running = true;
                try
                {
                    // UIManager runs the operation under the metadata name, with nesting allowed
                    // as the metadata says; the body hands the metadata and the current
                    // ExecuteArgs to the metadata's UiContext.
                    UIManager.Instance.InvokeOperation(
                        GuiOpMetaData.Name,
                        delegate
                        {
                            GuiOpMetaData.UiContext.Invoke(
                                GuiOpMetaData,
                                ExecuteArgs);
                        },
                        GuiOpMetaData.AllowNestedOperations);
                }
                finally
                {
                    Running = false;
                }
            }
        }

        public bool Running { get; private set; }

        /// <summary>
        /// Does nothing without a cell; otherwise hands args.NewValue to the cell's grid view
        /// through ProcessAfterCellEdit, the same call AsyncProcessActionCallback makes directly
        /// with CurrentValue.
        /// </summary>
        public void CommitNewValue(PropertyEditActionArgs args, GridViewCell cell)
        {
            if (cell != null)
            {
                cell.ParentGridView.ProcessAfterCellEdit(
                    new GridViewCellEditEventArgs(
                        cell,
                        args.NewValue));
            }
        }
        /// <summary>
        /// Decides whether the edit starts without a click. Example: mode AutoStartOnlyWhenBlank
        /// with cell text "42" returns false even if AutoStart is also set; with none of the three
        /// flags set the result is false.
        /// </summary>
        public bool AutoStart(GridViewCell cell)
        {
            // The blank-only flags are checked before plain AutoStart. A blank-only mode therefore
            // starts only on empty (or, for BlankOrInvalid, refused) text, even when the AutoStart
            // bit is also set.
            if ((ActivationMode & PropertyEditActionRegistry.ActivationMode.AutoStartOnlyWhenBlank) == PropertyEditActionRegistry.ActivationMode.AutoStartOnlyWhenBlank)
            {
                return (string.IsNullOrEmpty(cell.Text));
            }
            if ((ActivationMode & PropertyEditActionRegistry.ActivationMode.AutoStartOnlyWhenBlankOrInvalid) == PropertyEditActionRegistry.ActivationMode.AutoStartOnlyWhenBlankOrInvalid)
            {
                // Text the widget's spec refuses counts as invalid.
                try
                {
                    return (string.IsNullOrEmpty(cell.Text) || !_actionWidget.CanAccept(_actionWidget.Spec, cell.Text));
                }
                catch (Melmedex.Core.Units.ValidationException)
                {
                    // A spec check that throws ValidationException also counts as invalid, so the
                    // edit starts.
                    return true;
                }
            }
            return ((ActivationMode & PropertyEditActionRegistry.ActivationMode.AutoStart) == PropertyEditActionRegistry.ActivationMode.AutoStart);
        }
        /// <summary>
        /// Ends or forwards a request that arrives while an async edit is open, then, when a cell
        /// is given and the edit auto-commits a changed value, pushes CurrentValue to the grid.
        /// </summary>
        public virtual void AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest request, string actionName, GridViewCell editingCell, ActionMediator.InAsyncProcessDelegate leaveAsyncProcess)
        {
            // Returns at once only when there is neither an open async edit nor a cell to commit
            // to.
            if (!InAsyncProcess && editingCell == null)
            {
                return;
            }
                
            UIManager.Instance.InvokeOperation(
                "Complete " + GuiOpMetaData.Name,
                delegate
                {
                    PropertyEditActionArgs propEditArgs = ExecuteArgs as PropertyEditActionArgs;
                    // The switch runs only for an open async edit with edit args; each branch
                    // reports the request through UserActionDuringAsyncProcess and then, if
                    // InAsyncProcess is still true after that call, finalises with
                    // UpdateAsyncEdit(true).
                    if (InAsyncProcess && propEditArgs != null)
                    {
                        switch (request)
                        {
                            // Commit finalises only when AutoCommit is on; otherwise the request
                            // is just reported.
                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.Commit:
                                propEditArgs.UserActionDuringAsyncProcess(request, null);
                                if (InAsyncProcess &&
                                    propEditArgs.AsyncEditOption.AutoCommit)
                                {
                                    propEditArgs.UpdateAsyncEdit(true);
                                }
                                break;

                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.Cancel:
                                propEditArgs.UserActionDuringAsyncProcess(request, null);
                                if (InAsyncProcess)
                                {
                                    propEditArgs.Cancelled = true;
                                    propEditArgs.UpdateAsyncEdit(true);
                                }
                                break;

                            // Requests not made by the user become Commit or Cancel by AutoCommit
                            // before being reported. Example: AutoCommit false gives Cancel with
                            // Cancelled true; AutoCommit true gives Commit with Cancelled false.
                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.InvokingAnotherInstance:
                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.SelectionChange:
                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.Unknown:
                                if (InAsyncProcess)
                                {
                                    if (propEditArgs.AsyncEditOption.AutoCommit)
                                    {
                                        request = PropertyEditActionArgs.TerminateAsyncProcessRequest.Commit;
                                    }
                                    else
                                    {
                                        request = PropertyEditActionArgs.TerminateAsyncProcessRequest.Cancel;
                                        propEditArgs.Cancelled = !(propEditArgs.AsyncEditOption.AutoCommit);
                                    }
                                }
                                propEditArgs.UserActionDuringAsyncProcess(request, null);
                                if (InAsyncProcess)
                                {
                                    propEditArgs.Cancelled = !(propEditArgs.AsyncEditOption.AutoCommit);
                                    propEditArgs.UpdateAsyncEdit(true);
                                }
                                break;

                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.UserAction:
                                // A named user action is the only case that passes actionName;
                                // Cancelled again follows AutoCommit.
                                propEditArgs.UserActionDuringAsyncProcess(request, actionName);
                                if (InAsyncProcess)
                                {
                                    propEditArgs.Cancelled = !(propEditArgs.AsyncEditOption.AutoCommit);
                                    propEditArgs.UpdateAsyncEdit(true);
                                }
                                break;

                            case PropertyEditActionArgs.TerminateAsyncProcessRequest.UserInput:
                                // Typing cancels the edit only when EndAsyncEditingWithUserEdit is
                                // set; otherwise it is reported as UserInput and not finalised
                                // here.
                                if (propEditArgs.AsyncEditOption.EndAsyncEditingWithUserEdit)
                                {
                                    propEditArgs.UserActionDuringAsyncProcess(
                                        PropertyEditActionArgs.TerminateAsyncProcessRequest.Cancel,
                                        null);
                                    if (InAsyncProcess)
                                    {
                                        propEditArgs.Cancelled = true;
                                        propEditArgs.UpdateAsyncEdit(true);
                                    }
                                }
                                else
                                {
                                    propEditArgs.UserActionDuringAsyncProcess(request, null);
                                }
                                break;
                        }
                        // Whatever the request, the leave callback runs next; with ActionWidget's
                        // LeaveAsyncProcess this unhooks the args' events and clears
                        // InAsyncProcess.
                        leaveAsyncProcess(propEditArgs);
                    }

                    // Commits only when a cell was passed, the current value differs from the
                    // original by !=, AutoCommit is on and the cell is still in a grid view.
                    if (editingCell != null &&
                        propEditArgs != null &&
                        propEditArgs.OriginalValue != propEditArgs.CurrentValue &&
                        propEditArgs.AsyncEditOption.AutoCommit &&
                        editingCell.ParentGridView != null)
                    {
                        // The cell text is reset to the original value's display string first, so
                        // the changed value reaches the grid only through ProcessAfterCellEdit.
                        if (editingCell.Text != OptionsHelper.GetDisplayString(propEditArgs.OriginalValue, propEditArgs.Spec))
                        {
                            _actionWidget.SetValue(OptionsHelper.GetDisplayString(propEditArgs.OriginalValue, propEditArgs.Spec));
                        }

                        editingCell.ParentGridView.ProcessAfterCellEdit(
                            new GridViewCellEditEventArgs(
                                editingCell,
                                propEditArgs.CurrentValue));
                    }
                    // Removes the status record under the same key UpdateStatus sets, whether or
                    // not anything was committed.
                    UIManager.Instance.GetActiveWorkspace().ClearStatus("PropertyEdit." + GuiOpMetaData.Name);
                },
                false,
                true
                );

            
        }

        /// <summary>
        /// Handler for the args' AsyncUpdated event: shows NewValue in the widget and records it as
        /// CurrentValue, which the commit test in AsyncProcessActionCallback compares with
        /// OriginalValue; null args are ignored.
        /// </summary>
        public void AsyncEditUpdating(PropertyEditActionArgs args)
        {
            if (args == null)
            {
                return;
            }
            _actionWidget.SetValue(OptionsHelper.GetDisplayString(args.NewValue, args.Spec));
            args.CurrentValue = args.NewValue;
            UpdateStatus(args);
        }

        /// <summary>
        /// Handler for the args' AsyncCompleted event; it leaves the async process first, so these
        /// handlers get no further events, then keeps editing, commits, or restores the original
        /// text.
        /// </summary>
        public void AsyncEditCompleted(PropertyEditActionArgs args, GridViewCell cell, ActionMediator.InAsyncProcessDelegate leaveAsyncProcess, ActionMediator.VoidDelegate beginEdit)
        {
            if (args == null)
            {
                return;
            }
            leaveAsyncProcess(args);
            if (!args.Cancelled &&  args.IsNewValueDifferent)
            {
                // StayInEditMode wins over committing: the new value is shown and editing restarts
                // through beginEdit instead of being stored.
                if ((args.PostOperation & PropertyEditActionArgs.PostOperationMode.StayInEditMode) == PropertyEditActionArgs.PostOperationMode.StayInEditMode)
                {
                    _actionWidget.SetValue(OptionsHelper.GetDisplayString(args.NewValue, args.Spec));
                    args.CurrentValue = args.NewValue;
                    if (beginEdit != null)
                    {
                        beginEdit(); // to preserve the edit object; also it's better to revert the input if required.
                    }
                }
                else 
                if (args.IsNewValueDifferent && cell.ParentGridView != null)
                {
                    if (cell.Text != OptionsHelper.GetDisplayString(args.OriginalValue, args.Spec))
                    {
                        _actionWidget.SetValue(OptionsHelper.GetDisplayString(args.OriginalValue, args.Spec));
                    }

                    CommitNewValue(args, cell);
                }
            }
            else if (cell.Text != OptionsHelper.GetDisplayString(args.OriginalValue, args.Spec))
            {
                // A cancelled or unchanged edit only puts the original display text back, and only
                // if the cell shows something else.
                _actionWidget.SetValue(OptionsHelper.GetDisplayString(args.OriginalValue, args.Spec));
            }
            UIManager.Instance.GetActiveWorkspace().ClearStatus("PropertyEdit." + GuiOpMetaData.Name);
        }

        public virtual void UpdateStatus(PropertyEditActionArgs editArgs)
        {
            // Builds the busy status under "PropertyEdit." plus the operation name, copying the
            // global and per-key cursors from the args' status options.
            StatusRecord statusToShow = new StatusRecord("PropertyEdit." + GuiOpMetaData.Name)
            {
                GlobalCursor = editArgs.AsyncEditOption.Status.GlobalCursor,
            };
            foreach (var c in editArgs.AsyncEditOption.Status.Cursors)
            {
                statusToShow.SetCursor(c.Key, c.Value);
            }
            // Empty status text and a null image fall back to a generic in-progress message and
            // the "busy" library image.
            statusToShow.StatusText = string.IsNullOrEmpty(editArgs.AsyncEditOption.Status.StatusText) ? Message.Format("Property editing in process...") : editArgs.AsyncEditOption.Status.StatusText;
            statusToShow.StatusImage = editArgs.AsyncEditOption.Status.StatusImage == null ? UIManager.Instance.ImageLibrary["busy"] : editArgs.AsyncEditOption.Status.StatusImage;
            UIManager.Instance.GetActiveWorkspace().SetStatus(statusToShow);
        }
        public void ProcessEditAction(GridViewCell cell, ActionMediator.InAsyncProcessDelegate enterAsyncProcess, ActionMediator.VoidDelegate beginEdit)
        {
            WidgetBase targetWdiget = _actionWidget.TargetWidget;
            // Both guards return before Execute, so a suppressed or disabled widget runs nothing
            // and leaves the args untouched.
            if (NoEventHandling)
            {
                return;
            }
            if (!Enabled)
            {
                return;
            }
            PropertyEditActionArgs propEditArgs = ExecuteArgs as PropertyEditActionArgs;
            if (propEditArgs != null)
            {
                // Reset before each run, so a cancellation left from an earlier run cannot
                // suppress this one's post-processing.
                propEditArgs.Cancelled = false;
            }
            Execute();
            if (propEditArgs != null && !propEditArgs.Cancelled)
            {
                // InAsyncProcess is checked before StayInEditMode, so with both flags set the edit
                // goes async and the value is neither shown nor committed yet.
                if ((propEditArgs.PostOperation & PropertyEditActionArgs.PostOperationMode.InAsyncProcess) == PropertyEditActionArgs.PostOperationMode.InAsyncProcess)
                {
                    enterAsyncProcess(propEditArgs);
                    UpdateStatus(propEditArgs);
                }
                else
                {
                    if ((propEditArgs.PostOperation & PropertyEditActionArgs.PostOperationMode.StayInEditMode) == PropertyEditActionArgs.PostOperationMode.StayInEditMode)
                    {
                        _actionWidget.SetValue(OptionsHelper.GetDisplayString(propEditArgs.NewValue, propEditArgs.Spec));
                        propEditArgs.CurrentValue = propEditArgs.NewValue;
                        if (beginEdit != null)
                        {
                            beginEdit(); // to preserve the edit object; also it's better to revert the input if required.
                        }
                    }
                    else if (propEditArgs.IsNewValueDifferent)
                    {
                        // Only a value that differs from the original is committed; an unchanged
                        // result leaves the grid alone.
                        CommitNewValue(propEditArgs, cell);
                    }
                }
            }
        }
    }
}
