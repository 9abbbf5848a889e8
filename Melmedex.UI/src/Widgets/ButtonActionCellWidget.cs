/*
 * Drives a grid button cell that runs a GUI operation to edit the cell's value, adding its own
 * presentation to the ActionWidget base. A click, InvokeOperation or, with AutoStart, a selection
 * or focus event reaches ProcessEditAction, which fills the PropertyEditActionArgs, ends any other
 * run of the same operation and executes it. The result's PostOperation flags decide whether the
 * cell commits at once, stays in edit mode, or enters an asynchronous edit with its own action
 * buttons that ends in AsyncEditCompleted. SetupDefaultActionButton rebuilds the default button
 * per DefaultActionState, and grid events hooked through HookGridViewEvent keep it in step with
 * selection and focus.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;
using Melmedex.Utilities;

namespace Melmedex.UI.Widgets
{
    internal class ButtonActionCellWidget : ActionWidget, IActionWidget
    {
        /// <summary>
        /// States passed to SetupDefaultActionButton; only SelectedAndFocused without AutoStart and
        /// FocusedButNotExecuted make the button visible.
        /// </summary>
        enum DefaultActionState
        {
            Initialization,
            NotSelected,
            SelectedAndFocused,
            SelectedNotFocused,
            FocusedButNotExecuted
        }

        public ButtonActionCellWidget(StringSpec spec,
                                        GuiOperationMetaData guiOp,
                                        GridViewButtonCell uiObject)
            : base(spec, guiOp, uiObject)
        {
            // Without operation metadata the caption, image and tooltip stay null until
            // SetDefaultButtonPresentation sets them.
            if (GuiOpMetaData != null)
            {
                _actionText = GuiOpMetaData.Name;
                _actionImage = GuiOpMetaData.Image;
                _actionTooltip = GuiOpMetaData.Name;
            }
            uiObject.Tag = this;
            // The cell must already hold at least one button; it starts hidden until selection or
            // focus shows it.
            uiObject.Buttons[0].Visible = false;
        }

        /// <summary>
        /// Replaces the caption, image and tooltip and rebuilds the default button in its hidden
        /// initial state.
        /// </summary>
        internal void SetDefaultButtonPresentation(string text, Image image, string tooltip)
        {
            _actionText = text;
            _actionImage = image;
            _actionTooltip = tooltip;
            SetupDefaultActionButton(DefaultActionState.Initialization);
        }

        /// <summary>
        /// Every call discards all current buttons, async action buttons included, and builds one
        /// fresh default button, so buttons and their handlers never pile up. Text is set only when
        /// there is no image, and the new button is enabled whatever Enabled says.
        /// </summary>
        void SetupDefaultActionButton(DefaultActionState state)
        {
            ClearButtons();
            GridViewButtonCell ownerCell = this.UIObject as GridViewButtonCell;
            ownerCell.Buttons.Add(new GridViewButton());
            ownerCell.Buttons[0].Image = _actionImage;
            if (ownerCell.Buttons[0].Image == null)
            {
                ownerCell.Buttons[0].Text = _actionText;
            }
            ownerCell.Buttons[0].ToolTipText = _actionTooltip;
            ownerCell.Buttons[0].Click += new EventDelegate(ActionButton_Click);
            ownerCell.Buttons[0].Enabled = true;
            switch (state)
            {
                case DefaultActionState.Initialization:
                    ownerCell.Buttons[0].Visible = false;
                    break;
                case DefaultActionState.NotSelected:
                    ownerCell.Buttons[0].Visible = false;
                    break;
                case DefaultActionState.SelectedAndFocused:
                    // With AutoStart the operation runs on selection, so the button stays hidden
                    // even for a selected, focused cell.
                    ownerCell.Buttons[0].Visible = !AutoStart;
                    break;
                case DefaultActionState.SelectedNotFocused:
                    ownerCell.Buttons[0].Visible = false;
                    break;
                case DefaultActionState.FocusedButNotExecuted:
                    ownerCell.Buttons[0].Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the focus logic when this cell is the grid's focused cell, then unsubscribes itself
        /// so it acts on one mouse-down only; removal works because a new delegate for the same
        /// method and instance equals the subscribed one.
        /// </summary>
        void ParentGridView_MouseDown(object sender, MouseEventArgs args)
        {
            GridView gridView = sender as GridView;
            if (gridView != null && gridView.FocusedCell == UIObject)
            {
                ParentGridView_GotFocus(sender, args);
            }
            UIObject.ParentGridView.MouseDown -= new MouseEventDelegate(ParentGridView_MouseDown);
        }

        /// <summary>
        /// Both click handlers are detached before clearing, so discarded buttons no longer call
        /// into this widget.
        /// </summary>
        void ClearButtons()
        {
            foreach (GridViewButton button in (this.UIObject as GridViewButtonCell).Buttons)
            {
                button.Click -= new EventDelegate(ActionButton_Click);
                button.Click -= new EventDelegate(AsyncEditButtonClick);
            }
            (this.UIObject as GridViewButtonCell).Buttons.Clear();
        }

        /// <summary>
        /// Programmatic entry taking the same path as a click on the default button.
        /// </summary>
        public override void InvokeOperation()
        {
            ActionButton_Click(UIObject, null);
        }

        void ActionButton_Click(object sender, EventArgs args)
        {
            ProcessEditAction();
        }

        /// <summary>
        /// Deals with the process of editing its current value.  The state machine and UI presentation related to the value
        /// editing interaction and a GUI operation invocation are performed in this method.
        /// </summary>
        protected override void ProcessEditAction()
        {
            using (Waiter.PolicyBlock(false))
            {
                // While an asynchronous edit is running, a further click commits it instead of
                // starting a new run.
                if (InAsyncProcess)
                {
                    AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Commit, null);
                }
                else if (Enabled)
                {
                    GridViewButton button = (UIObject as GridViewButtonCell).Buttons[0];
                    // Without AutoStart the button is disabled while the operation runs; any later
                    // SetupDefaultActionButton call builds a new, enabled button.
                    if (!AutoStart)
                    {
                        button.Enabled = false;
                    }
                    PropertyEditActionArgs editArgs = ExecuteArgs as PropertyEditActionArgs;
                    // The button's bounds are converted from world to grid coordinates and then to
                    // global screen coordinates, giving the operation the button's on-screen
                    // rectangle.
                    var btnLocation = UIObject.ParentGridView.PointFromWorld(button.Bounds.Location);
                    var btnScreenPt = UIObject.ParentGridView.PointToGlobal(Point.Truncate(btnLocation));
                    editArgs.InvokingBound = new Toolkit.Drawing.RectangleF(btnScreenPt.X, btnScreenPt.Y,
                                                                            button.Bounds.Width,
                                                                            button.Bounds.Height);
                    editArgs.CursorLocation = Cursor.Position;
                    editArgs.Cancelled = false;
                    // Current and new values restart from the original, so a run never sees values
                    // left by an earlier one.
                    editArgs.CurrentValue = editArgs.OriginalValue;
                    editArgs.NewValue = editArgs.OriginalValue;
                    // Any other widget still running this operation is ended first, so only one
                    // run per operation stays ongoing.
                    CancelExistingSameAction();
                    Execute();
                    if (editArgs != null && !editArgs.Cancelled)
                    {
                        // PostOperation is a flag set; InAsyncProcess is tested first, so it wins
                        // when StayInEditMode is also set.
                        if ((editArgs.PostOperation & PropertyEditActionArgs.PostOperationMode.InAsyncProcess) ==
                            PropertyEditActionArgs.PostOperationMode.InAsyncProcess)
                        {
                            BeginAsyncEdit(editArgs);
                        }
                        else if ((editArgs.PostOperation &
                                  PropertyEditActionArgs.PostOperationMode.StayInEditMode) ==
                                 PropertyEditActionArgs.PostOperationMode.StayInEditMode)
                        {
                            // Stay in edit mode: show the new value, make it current, register
                            // this widget as the grid's ongoing action and open the cell editor.
                            UIObject.ReadOnly = false;
                            UIObject.Text = OptionsHelper.GetDisplayString(editArgs.NewValue, editArgs.Spec);
                            editArgs.CurrentValue = editArgs.NewValue;
                            SetupDefaultActionButton(DefaultActionState.FocusedButNotExecuted);
                            ActionWidget.RegisterOngoingAction(this.UIObject.ParentGridView, this);
                            this.UIObject.BeginEdit();
                        }
                        else
                        {
                            // Plain completion: the button is shown again and the value is
                            // committed only when it changed.
                            UIObject.ReadOnly = false;
                            SetupDefaultActionButton(DefaultActionState.FocusedButNotExecuted);
                            if (editArgs.IsNewValueDifferent == true)
                            {
                                CommitNewValue(editArgs);
                            }
                        }
                    }
                    else
                    {
                        // When the run is cancelled the button is shown again for another try,
                        // unless AutoStart keeps it hidden.
                        SetupDefaultActionButton(DefaultActionState.SelectedAndFocused);
                    }
                }
            }
        }

        /// <summary>
        /// OngoingActions is keyed by operation metadata, so at most one widget per operation is
        /// tracked. That widget is told another instance is starting, and a button cell also gets
        /// its visible default button back.
        /// </summary>
        void CancelExistingSameAction()
        {
            if (GuiOpMetaData != null && ActionWidget.OngoingActions.ContainsKey(GuiOpMetaData))
            {
                var widget = ActionWidget.OngoingActions[GuiOpMetaData];
                widget.AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.InvokingAnotherInstance, null);
                if (widget is ButtonActionCellWidget)
                {
                    (widget as ButtonActionCellWidget).SetupDefaultActionButton(DefaultActionState.FocusedButNotExecuted);
                }
            }
        }

        /// <summary>
        /// Saves colour, read-only flag and text so AsyncEditCompleted can restore them; the cell
        /// takes the table's underdefined colour unless AutoStart is set.
        /// </summary>
        void BeginAsyncEdit(PropertyEditActionArgs editArgs)
        {
            EnterAsyncProcess(editArgs);
            _originalColor = UIObject.BackColor;
            if (!AutoStart)
            {
                UIObject.BackColor = Melmedex.UI.Views.TableView.UnderdefinedColor;
            }
            _originalReadOnly = UIObject.ReadOnly;
            _originalText = UIObject.Text;
            // If the cell stays editable during the process and user edits should end it,
            // BeforeCellEdit is hooked so an edit terminates the process.
            if (editArgs.AsyncEditOption.EditableBeforeAsyncProcessCompleted)
            {
                UIObject.ReadOnly = false;
                if (editArgs.AsyncEditOption.EndAsyncEditingWithUserEdit)
                {
                    UIObject.ParentGridView.BeforeCellEdit += new GridViewCellEditEventDelegate(ParentGridView_BeforeCellEdit);
                }
            }
            else
            {
                UIObject.ReadOnly = true;
            }

            // Buttons are added in ActionButtons order, which AsyncEditButtonClick relies on to
            // map a clicked button back to its action by index. With no action buttons the default
            // button stays.
            if (editArgs.AsyncEditOption.ActionButtons.Length > 0)
            {
                ClearButtons();
                foreach (PropertyEditAsyncProcessUserAction userAction in editArgs.AsyncEditOption.ActionButtons)
                {
                    GridViewButton button = new GridViewButton();
                    if (!string.IsNullOrEmpty(userAction.Text))
                    {
                        button.Text = userAction.Text;
                    }
                    if (userAction.Icon != null)
                    {
                        button.Image = userAction.Icon;
                    }
                    if (!string.IsNullOrEmpty(userAction.Tooltip))
                    {
                        button.ToolTipText = userAction.Tooltip;
                    }
                    // A button with neither text nor icon gets a stock icon for its action; Apply
                    // and Cancel also get a tooltip.
                    if (string.IsNullOrEmpty(button.Text) && button.Image == null)
                    {
                        switch (userAction.UserAction)
                        {
                            case PropertyEditAsyncProcessUserAction.Action.Apply:
                                button.Image = UIManager.Instance.ImageLibrary["commitEdit"];
                                button.ToolTipText = Message.Format("Apply");
                                break;
                            case PropertyEditAsyncProcessUserAction.Action.Cancel:
                                button.Image = UIManager.Instance.ImageLibrary["cancelEdit"];
                                button.ToolTipText = Message.Format("Cancel");
                                break;
                            case PropertyEditAsyncProcessUserAction.Action.UserDefined:
                                button.Image = UIManager.Instance.ImageLibrary["propertyEdit"];
                                break;
                            default:
                                break;
                        }
                    }

                    button.Click += new EventDelegate(AsyncEditButtonClick);
                    (this.UIObject as GridViewButtonCell).Buttons.Add(button);
                }
            }
            // Registering as the grid's ongoing action lets selection changes and a repeat
            // invocation of the operation end this process.
            UpdateStatus(editArgs);
            ActionWidget.RegisterOngoingAction(this.UIObject.ParentGridView, this);
        }

        void AsyncEditButtonClick(object sender, EventArgs args)
        {
            using (Waiter.PolicyBlock(false))
            {
                // IndexOf gives -1 for a button not in the cell, which is ignored. Example: with
                // ActionButtons [Apply, Cancel], a click on the second button sends Cancel.
                int clickedActionIndex = (UIObject as GridViewButtonCell).Buttons.IndexOf(sender);
                if (clickedActionIndex >= 0)
                {
                    PropertyEditAsyncProcessUserAction clickedUserAction =
                        (this.ExecuteArgs as PropertyEditActionArgs).AsyncEditOption.ActionButtons[clickedActionIndex];
                    switch (clickedUserAction.UserAction)
                    {
                        case PropertyEditAsyncProcessUserAction.Action.Apply:
                            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Commit, null);
                            break;
                        case PropertyEditAsyncProcessUserAction.Action.Cancel:
                            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Cancel, null);
                            break;
                        case PropertyEditAsyncProcessUserAction.Action.UserDefined:
                            // User-defined actions pass their Name so the callback can tell them
                            // apart.
                            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.UserAction,
                                                           clickedUserAction.Name);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Set when focus auto-starts the operation, so the mouse click that gave focus, reported
        /// as MouseClickEdit, does not at once end the process it started. Cleared after one use or
        /// when the edit completes.
        /// </summary>
        private bool _ignoreFirstMouseClickCellEdit = false;

        /// <summary>
        /// During an async process any edit other than that first click ends the process as user
        /// input.
        /// </summary>
        void ParentGridView_BeforeCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            if (InAsyncProcess)
            {
                if (args.EditReason == EditReason.MouseClickEdit && _ignoreFirstMouseClickCellEdit)
                {
                    _ignoreFirstMouseClickCellEdit = false;
                    args.CancelEdit = true;
                }
                else
                {
                    AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.UserInput, null);
                }
            }
            // Checked again because the callback above may have ended the process; once outside
            // it, the editor starts from the cell's text.
            if (!InAsyncProcess)
            {
                args.Value = UIObject.Text;
            }
        }

        /// <summary>
        /// Keeps the button and any running edit in step with the grid selection, and may start the
        /// operation under AutoStart.
        /// </summary>
        internal void ParentGridView_SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs args)
        {
            if (args.SelectedCells.Count == 1 && args.SelectedCells[0] == UIObject)
            {
                if ((sender as GridView).Focused)
                {
                    // If there is other cells in this table view that are in the stage of editing,
                    // it should be ended first.
                    // Note this editing cell may not be in the same worksheet or view.
                    if (ActionWidget.OngoingActionsInView.ContainsKey(UIObject.ParentGridView) &&
                        !ReferenceEquals(ActionWidget.OngoingActionsInView[UIObject.ParentGridView], this))
                    {
                        // Another button cell runs this same handler with these args; since it is
                        // not the selected cell it takes its own non-selected branch, ending its
                        // process and hiding its button. Any other widget is ended directly.
                        if (ActionWidget.OngoingActionsInView[UIObject.ParentGridView] is ButtonActionCellWidget)
                        {
                            (ActionWidget.OngoingActionsInView[UIObject.ParentGridView] as ButtonActionCellWidget).ParentGridView_SelectedCellsChanged(sender, args);
                        }
                        else
                        {
                            ActionWidget.OngoingActionsInView[UIObject.ParentGridView].AsyncProcessActionCallback(
                                PropertyEditActionArgs.TerminateAsyncProcessRequest.SelectionChange,
                                null);
                        }
                    }
                    // With AutoStart, selecting the cell in a focused grid runs the operation,
                    // except under NoEventHandling, where the button is only shown.
                    if (AutoStart)
                    {
                        if (NoEventHandling)
                        {
                            SetupDefaultActionButton(DefaultActionState.FocusedButNotExecuted);
                        }
                        else
                        {
                            ActionButton_Click(sender, args);
                        }
                    }
                    else
                    {
                        if (Enabled)
                        {
                            SetupDefaultActionButton(DefaultActionState.SelectedAndFocused);
                        }
                    }
                }
                else if (Enabled)
                {
                    // Selected while the grid lacks focus: the button stays hidden.
                    SetupDefaultActionButton(DefaultActionState.SelectedNotFocused);
                }
            }
            else if (InAsyncProcess || UIObject.IsEditing)
            {
                //If other cell is being selected, terminates async process if it already began.
                if (args.SelectedCells.Contains(UIObject) == false)
                {
                    // The process ends as a selection change before the default button is rebuilt
                    // hidden.
                    AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.SelectionChange, null);
                    SetupDefaultActionButton(DefaultActionState.NotSelected);
                }
            }
            else
            {
                // Part of a multi-cell selection or not selected: the button is hidden either way,
                // only the state passed differs.
                if (args.SelectedCells.Contains(UIObject) == true && Enabled)
                {
                    SetupDefaultActionButton(DefaultActionState.SelectedNotFocused);
                }
                else
                {
                    SetupDefaultActionButton(DefaultActionState.NotSelected);
                }
            }
        }

        /// <summary>
        /// Restores what BeginAsyncEdit saved and unhooks the edit handler before leaving the async
        /// process; the ignore flag is reset so it cannot affect a later click.
        /// </summary>
        protected override void AsyncEditCompleted(PropertyEditActionArgs args)
        {
            UIObject.BackColor = _originalColor;
            UIObject.ReadOnly = _originalReadOnly;
            UIObject.ParentGridView.BeforeCellEdit -= new GridViewCellEditEventDelegate(ParentGridView_BeforeCellEdit);

            LeaveAsyncProcess(args);
            _ignoreFirstMouseClickCellEdit = false;
            if (args != null && !args.Cancelled && args.IsNewValueDifferent)
            {
                // Accepted, changed value with StayInEditMode: show it, make it current and reopen
                // the editor.
                if ((args.PostOperation & PropertyEditActionArgs.PostOperationMode.StayInEditMode) ==
                    PropertyEditActionArgs.PostOperationMode.StayInEditMode)
                {
                    UIObject.ReadOnly = false;
                    SetValue(OptionsHelper.GetDisplayString(args.NewValue, args.Spec));
                    args.CurrentValue = args.NewValue;
                    UIObject.BeginEdit();
                    SetupDefaultActionButton(DefaultActionState.SelectedAndFocused);
                }
                else
                {
                    // Otherwise the original text is put back before committing, and the commit is
                    // skipped when the cell is no longer in a grid.
                    UIObject.ReadOnly = false;
                    SetupDefaultActionButton(DefaultActionState.SelectedAndFocused);
                    if (args.IsNewValueDifferent == true && this.UIObject.ParentGridView != null)
                    {
                        SetValue(_originalText);
                        CommitNewValue(args);
                    }
                }
            }
            else
            {
                // Cancelled or unchanged: the original text returns and the button stays visible
                // for another try.
                SetValue(_originalText);
                SetupDefaultActionButton(DefaultActionState.FocusedButNotExecuted);
            }

            // The status entry is keyed by operation name, so GuiOpMetaData must be set here.
            UIManager.Instance.GetActiveWorkspace().ClearStatus("PropertyEdit." + GuiOpMetaData.Name);
        }

        internal override void SetValue(string displayText)
        {
            UIObject.Text = displayText;
        }

        /// <summary>
        /// Setting Enabled also updates every button now in the cell; buttons built later by
        /// SetupDefaultActionButton start enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                foreach (GridViewButton button in (UIObject as GridViewButtonCell).Buttons)
                {
                    button.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Must be called with the containing grid for selection handling to work; the focus
        /// handler is added only for AutoStart or button activation.
        /// </summary>
        internal void HookGridViewEvent(GridView container)
        {
            container.SelectedCellsChanged += new GridViewSelectedCellsChangedEventDelegate(ParentGridView_SelectedCellsChanged);
            if (AutoStart == true || ActivationMode == PropertyEditActionRegistry.ActivationMode.ByButton)
            {
                container.GotFocus += new EventDelegate(ParentGridView_GotFocus);
            }
        }

        /// <summary>
        /// Returns early and stays subscribed while NoEventHandling is set; otherwise it removes
        /// itself so it acts once per hook.
        /// </summary>
        void ParentGridView_GotFocus(object sender, EventArgs args)
        {
            if (NoEventHandling)
            {
                return;
            }

            (sender as GridView).GotFocus -= new EventDelegate(ParentGridView_GotFocus);
            if ((sender as GridView).SelectedCells.Count == 1 && (sender as GridView).SelectedCells[0] == UIObject)
            {
                if (AutoStart == true)
                {
                    if (InAsyncProcess == false)
                    {
                        // The click that brought focus is marked for BeforeCellEdit to ignore
                        // before the operation auto-starts.
                        _ignoreFirstMouseClickCellEdit = true;
                        ActionButton_Click(sender, args);
                    }
                }
                else if (Enabled)
                {
                    SetupDefaultActionButton(DefaultActionState.SelectedAndFocused);
                }
            }
            else if ((sender as GridView).SelectedCells.Contains(UIObject) == true && Enabled)
            {
                SetupDefaultActionButton(DefaultActionState.SelectedNotFocused);
            }
        }

        private Color _originalColor;
        private bool _originalReadOnly;
        private string _originalText;
        private string _actionText;
        private Image _actionImage;
        private string _actionTooltip;

        /// <summary>
        /// Every termination request also unhooks BeforeCellEdit and removes this widget from the
        /// grid's ongoing actions, provided the cell is still in a grid.
        /// </summary>
        public override void AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest request, string actionName)
        {
            base.AsyncProcessActionCallback(request, actionName);
            if (this.UIObject.ParentGridView != null)
            {
                this.UIObject.ParentGridView.BeforeCellEdit -= new GridViewCellEditEventDelegate(ParentGridView_BeforeCellEdit);
                ActionWidget.UnRegisterOngoingAction(this.UIObject.ParentGridView, this);
            }
        }

        /// <summary>
        /// Detaches buttons and grid handlers, then ends any running process with an Unknown
        /// request so nothing stays registered for a removed cell.
        /// </summary>
        protected internal override void DisconnectCell()
        {
            base.DisconnectCell();
            ClearButtons();
            if (UIObject.ParentGridView != null)
            {
                UIObject.ParentGridView.SelectedCellsChanged -= new GridViewSelectedCellsChangedEventDelegate(ParentGridView_SelectedCellsChanged);
                UIObject.ParentGridView.GotFocus -= new EventDelegate(ParentGridView_GotFocus);
                UIObject.ParentGridView.BeforeCellEdit -= new GridViewCellEditEventDelegate(ParentGridView_BeforeCellEdit);
            }
            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Unknown, null);
        }
    }

    /// <summary>
    /// Adds button-driven editing over another widget: value parsing, display and acceptance checks
    /// go to the adapted widget, while the button behaviour stays in the base.
    /// </summary>
    internal class ButtonActionCellWidget<T> : ButtonActionCellWidget where T : WidgetBase
    {
        T _adaptedWidget;

        public ButtonActionCellWidget(T widget, StringSpec spec,
                                        GuiOperationMetaData guiOp,
                                        GridViewButtonCell uiObject)
            : base(spec, guiOp, uiObject)
        {
            _adaptedWidget = widget;
        }

        #region Pass-back implementation

        internal override bool CanAccept(DataSpec spec, string value)
        {
            return _adaptedWidget.CanAccept(spec, value);
        }

        internal override void SetValue(object value)
        {
            _adaptedWidget.SetValue(value);
        }

        internal override bool CanAccept(string value)
        {
            return _adaptedWidget.CanAccept(value);
        }

        internal override object GetValue(object oldValue)
        {
            return _adaptedWidget.GetValue(oldValue);
        }

        internal override void SetValue(string displayText)
        {
            _adaptedWidget.SetValue(displayText);
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            return _adaptedWidget.GetValueFromDisplay(displayText);
        }

        #endregion
    }
}
