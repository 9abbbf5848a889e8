/*
 * Wraps the base property grid with a button strip (Reload, OK, Cancel, Apply) and sends those
 * buttons to a commitable model's Reload, CommitChanges and CancelChanges. The view can sit docked
 * or float in a Dialog given through SetHost. Hosting decides which button acts as the dialog's
 * cancel button, which buttons show and in what order. UpdateButton recomputes the strip after
 * model changes, cell edits, busy changes and refreshes, and it returns early until Initialize has
 * built the panel. Closing sets _isClosing, and from then on Refresh only saves UI state instead
 * of rebuilding the grid.
 */
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.UI.Attributes;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Toolkit.PodsAndExplorers;
using Melmedex.UI.Widgets;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Views.Property;

namespace Melmedex.UI.Views
{
    [RegisterView("Property", ViewCategory.Details)]
    public class CommitableTableView : PropertyView, IAssociatedGuiOperations
    {
        public const string ASimExplorerViewBaseName = "ASimExplorer";
        Button _btnApply;
        Button _btnOk;
        Button _btnCancel;
        Button _btnRefresh;
        TableLayoutPanel _panel;
        TableLayoutPanel _pnlButtons;
        /// <summary>
        /// Set by Close, OK and Cancel when a host exists; once true, Refresh skips the base
        /// refresh and only saves UI state.
        /// </summary>
        protected bool _isClosing = false;

        /// <summary>
        /// Dialog the view floats in, or null when docked. A non-null host makes Visible always
        /// true, keeps OK visible and selects the hosted button layouts in UpdateButton.
        /// </summary>
        internal Dialog _host = null;
        /// <summary>
        /// When set, OK closes without applying, UpdateButton uses the Cancel-Apply-OK order, and
        /// Cancel and Apply are hidden, leaving only OK.
        /// </summary>
        CommitableTableView _parent = null;

        /// <summary>
        /// Docked form: no host is set here, so the grid edit handlers that swap the dialog's
        /// cancel button are never hooked.
        /// </summary>
        public CommitableTableView(string name) : base(name, name == "Property") { }

        /// <summary>
        /// SetHost reads the buttons and GridView, so they must already exist when this body runs.
        /// </summary>
        public CommitableTableView(string name, Dialog host) : base(name)
        {
            SetHost(host);
            UpdateButton(true);
        }

        internal CommitableTableView Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Stores the dialog and, for a non-null host, makes Cancel the dialog's cancel button,
        /// hides the context menu and hooks the grid edit events. It also matches the button
        /// colours to the dialog. Every call ends with a full button rearrangement, including a
        /// call with null.
        /// </summary>
        internal void SetHost(Dialog host)
        {
            _host = host;
            if (_host != null)
            {
                _host.CancelButton = _btnCancel;
                _showContextMenu = false;

                GridView.AfterCellEdit += GridView_AfterCellEdit;
                GridView.BeforeCellEdit += GridView_BeforeCellEdit;

                // A model that is not commitable, or is commitable but disabled, has nothing to
                // cancel, so OK is relabelled "Close" and takes over as the cancel button.
                if (!(Model is ICommitableViewModel) || !(Model as ICommitableViewModel).Enabled)
                {
                    _btnOk.Text = Core.Locale.Message.Format("Close");
                    _host.CancelButton = _btnOk;
                }

                _btnOk.BackColor = _host.BackColor;
                _btnCancel.BackColor = _host.BackColor;
                _btnApply.BackColor = _host.BackColor;
                _btnRefresh.BackColor = _host.BackColor;
            }

            UpdateButton(true);
        }

        /// <summary>
        /// Builds a two-row layout: the grid fills row 0 at 100 percent and the button strip sits
        /// in the auto-sized row 1, which UpdateButton may collapse to zero height.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _panel = new TableLayoutPanel();
            _panel.Rows.Add(TableLayoutSizeType.Percent, 100);
            _panel.Rows.Add(TableLayoutSizeType.AutoSize, 0);
            _panel.Columns.Add(TableLayoutSizeType.Percent, 100);

            _panel.Controls.Add(GridView, 0, 0);

            _pnlButtons = new TableLayoutPanel();
            // Five button columns: Reload at 60 px on the left, a 100 percent spacer, then three
            // 60 px slots (columns 2 to 4) that UpdateButton refills in different orders.
            _pnlButtons.Columns.Add(TableLayoutSizeType.Absolute, 60);
            _pnlButtons.Columns.Add(TableLayoutSizeType.Percent, 100);
            _pnlButtons.Columns.Add(TableLayoutSizeType.Absolute, 60);
            _pnlButtons.Columns.Add(TableLayoutSizeType.Absolute, 60);
            _pnlButtons.Columns.Add(TableLayoutSizeType.Absolute, 60);
            _pnlButtons.Rows.Add(TableLayoutSizeType.AutoSize, 0);

            _btnOk = new Button(Melmedex.Core.Locale.Message.Format("&OK"));
            _btnOk.Height = 20;
            _btnOk.ForeColor = Palette.Black;
            _btnOk.Click += _btnOk_Click;

            _btnCancel = new Button(Melmedex.Core.Locale.Message.Format("&Cancel"));
            _btnCancel.Height = 20;
            _btnCancel.ForeColor = Palette.Black;
            _btnCancel.Click += _btnCancel_Click;

            _btnApply = new Button(Melmedex.Core.Locale.Message.Format("&Apply"));
            _btnApply.Height = 20;
            _btnApply.ForeColor = Palette.Black;
            _btnApply.Click += _btnApply_Click;

            _btnRefresh = new Button(Melmedex.Core.Locale.Message.Format("&Reload"));
            _btnRefresh.Height = 20;
            _btnRefresh.ForeColor = Palette.Black;
            // Reload appears only when the explorer is not using live data; UpdateButton applies
            // the same rule again on every call.
            _btnRefresh.Visible = !OptionsHelper.UseLiveDataInExplorer;
            _btnRefresh.Click += _btnRefresh_Click;
            // Controls.Add takes (control, row, column), so this is row 0, column 0.
            _pnlButtons.Controls.Add(_btnRefresh, 0, 0);

            _pnlButtons.Controls.Add(_btnOk, 0, 2);
            _pnlButtons.Controls.Add(_btnCancel, 0, 3);
            _pnlButtons.Controls.Add(_btnApply, 0, 4);

            // The button strip goes into row 1, column 0 of the outer panel.
            _panel.Controls.Add(_pnlButtons, 1, 0);
            Control = _panel;

            _childControls.Add(GridView);
            _childControls.Add(_btnOk);
            _childControls.Add(_btnApply);
            _childControls.Add(_btnCancel);

            // Fix to help solve problems with focus and keyboard support
            _panel.GotFocus += panel_GotFocus;
        }

        /// <summary>
        /// Restores the dialog's cancel button once an edit ends, with the same choice as SetHost:
        /// OK for read-only or non-commitable models, Cancel otherwise. It is hooked only from
        /// SetHost with a non-null host.
        /// </summary>
        void GridView_AfterCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            if (!(Model is ICommitableViewModel) || !(Model as ICommitableViewModel).Enabled)
            {
                _host.CancelButton = _btnOk;
            }
            else
            {
                _host.CancelButton = _btnCancel;
            }
        }

        void GridView_BeforeCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            // Clears the dialog's cancel button for the length of an in-cell edit; AfterCellEdit
            // puts it back.
            _host.CancelButton = null;
        }

        /// <summary>
        /// Keyboard arrow up/down navigation work at table level instead of the cell level
        /// so we need to delegate the focus to it 
        /// </summary> 
        void panel_GotFocus(object sender, Toolkit.EventArgs args)
        {
            GridView.Focus();
        }


        /// <summary>
        /// Button visibility and order depend on whether the model is commitable and enabled, so
        /// assigning a model forces a full rearrangement.
        /// </summary>
        public override ViewModel Model
        {
            get { return base.Model; }
            set
            {
                base.Model = value;
                UpdateButton(true);
            }
        }

        protected internal override void AboutToShutDown()
        {
            // A floating view saves its UI state before the base shutdown runs.
            if (_host != null)
            {
                SaveUIState(true);
            }
            base.AboutToShutDown();

            _btnCancel.Click -= _btnCancel_Click;
            _btnApply.Click -= _btnApply_Click;
            _btnRefresh.Click -= _btnRefresh_Click;
        }

        /// <summary>
        /// Only a DataReferenceTableModel is disposed along with the view; other model types are
        /// left alone here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if(Model is DataReferenceTableModel)
            {
                Model.Dispose();
            }

            GridView.BeforeCellEdit -= GridView_BeforeCellEdit;
            GridView.AfterCellEdit -= GridView_AfterCellEdit;
            _panel.GotFocus -= panel_GotFocus;
            _btnOk.Click -= _btnOk_Click;
            _btnCancel.Click -= _btnCancel_Click;
            _btnApply.Click -= _btnApply_Click;
            _btnRefresh.Click -= _btnRefresh_Click;
            _btnOk.Dispose();
            _btnCancel.Dispose();
            _btnApply.Dispose();
            _btnRefresh.Dispose();
        }

        public override bool Visible
        {
            get
            {
                // Ignore base is visible flag if the view is floating
                if (_host != null)
                {
                    return true;
                }
                return base.Visible;
            }
        }

        /// <summary>
        /// Each row is sized from all its cells, so tall cell content makes the row grow.
        /// </summary>
        protected override void AssignRowProperties(GridViewRowCollection rows)
        {
            base.AssignRowProperties(rows);

            if (rows.Count != 0)
            {
                foreach (GridViewRow row in rows)
                {
                    row.AutoSizeMode = GridViewAutoSizeMode.AllCells;
                }
            }
        }

        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            base.AssignColumnProperties(columns);

            // Column settings from the table model are applied after the base defaults, so they
            // take precedence.
            AssignColumnPropertiesBasedOnTableModel(TableModel, GridView, columns);
        }

        /// <summary>
        /// Reload runs inside a "Table Edit" operation and does nothing for a table model that is
        /// not commitable.
        /// </summary>
        private void _btnRefresh_Click(object sender, Toolkit.EventArgs args)
        {
            InvokeOperation("Table Edit",
            () =>
            {
                if (TableModel is ICommitableViewModel)
                {
                    ((ICommitableViewModel)TableModel).Reload();
                }
            }, false
            );
        }

        /// <summary>
        /// First removes the view from the explorer manager. For a hosted view it then sets
        /// _isClosing before closing the dialog, so a Refresh raised during the close only saves
        /// state. A docked view has no dialog to close.
        /// </summary>
        internal void Close()
        {
            UIExplorerManager.Instance.CloseSubExplorer(this);
            if (_host != null)
            {
                _isClosing = true;
                _host.Close();
            }
        }

        /// <summary>
        /// A top-level view (no Parent) applies pending changes through the Apply handler before
        /// closing; a view with a Parent closes without applying.
        /// </summary>
        void _btnOk_Click(object sender, Toolkit.EventArgs args)
        {
            if (_host != null)
            {
                _isClosing = true;
            }
            if (Parent == null)
            {
                _btnApply_Click(sender, args);
            }
            Close();
        }

        /// <summary>
        /// First tells an action widget in the focused cell to cancel its async process. It then
        /// ends any open cell edit with EndEdit(true) and discards model changes only when some
        /// exist. The view closes even when nothing had changed.
        /// </summary>
        internal void _btnCancel_Click(object sender, Toolkit.EventArgs args)
        {
            if (GridView.FocusedCell != null)
            {
                IActionWidget actionWidget = GridView.FocusedCell.Tag as IActionWidget;
                if (actionWidget != null)
                {
                    actionWidget.AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Cancel, null);
                }
            }
            if (GridView.IsCellBeingEdited)
            {
                GridView.CellBeingEdited.EndEdit(true);
            }
            if (_host != null)
            {
                _isClosing = true;
            }
            if (ChangeCount > 0 && TableModel is ICommitableViewModel)
            {
                ((ICommitableViewModel)TableModel).CancelChanges();
            }
            Close();
        }

        /// <summary>
        /// Asks an action widget in the focused cell to commit its async process and ends any open
        /// cell edit, so the value reaches the model before ChangeCount is read.
        /// </summary>
        internal void _btnApply_Click(object sender, Toolkit.EventArgs args)
        {
            if (GridView.FocusedCell != null)
            {
                IActionWidget actionWidget = GridView.FocusedCell.Tag as IActionWidget;
                if (actionWidget != null)
                {
                    actionWidget.AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Commit, null);
                }
            }
            if (GridView.IsCellBeingEdited)
            {
                // End the edit, If applying a new incomplete row, the change count may be 0.
                GridView.CellBeingEdited.EndEdit();
            }
            // With zero changes Apply stops here: nothing is committed, the buttons are not
            // updated and focus is not moved, although OK still goes on to close the view.
            if (ChangeCount > 0)
            {
                InvokeOperation("Table Edit",
                () =>
                {
                    if (TableModel is ICommitableViewModel)
                    {
                        ((ICommitableViewModel)TableModel).CommitChanges();
                    }
                }
                );

                // If running a transaction (as would be the case if running a command
                // via this box instead of the tab), update the table directly.
                if (UIManager.Instance.Transaction.TotalLevel > 0)
                {
                    TableModel.NotifyObservers(TableModelEvent.UPDATE);
                    Refresh();
                }
                
                // Runs without rearranging, so the order stays the same and only enabled state,
                // tooltips and visibility are refreshed after the commit.
                UpdateButton(false);
                GridView.Focus();
            }
        }

        /// <summary>
        /// Pending edit count from a commitable table model, or 0 for any other table model;
        /// Cancel, Apply and the tooltips all depend on it.
        /// </summary>
        internal int ChangeCount
        {
            get
            {
                if (TableModel is ICommitableViewModel)
                {
                    return ((ICommitableViewModel)TableModel).ChangeCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Moves keyboard focus to the Cancel button.
        /// </summary>
        internal void FinishLastEdit()
        {
            _btnCancel.Focus();
        }

        /// <summary>
        /// Has three branches. A busy background transaction disables the buttons, but only on
        /// non-rearranging calls with the option on. An enabled model or a host enables them, sets
        /// development tooltips and may reorder them. Otherwise the button row collapses to zero
        /// height. Visibility is recomputed after whichever branch ran.
        /// </summary>
        private void UpdateButton(bool rearrangeButtons)
        {
            if(_panel == null || _panel.IsDisposed)
            {
                return;
            }

            bool enabled = Model is ICommitableViewModel && ((ICommitableViewModel)Model).Enabled;
            // Example: OnBusyChange while IsBusy and a transaction level of 1 with the option set
            // disables OK, Cancel and Apply without hiding them; a later non-busy call re-enables
            // them.
            if (!rearrangeButtons && OptionsHelper.DisableUIWithBackgroundTransaction && IsBusy && UIManager.Instance.Transaction.TotalLevel > 0)
            {
                _btnOk.Enabled = false;
                _btnCancel.Enabled = false;
                _btnApply.Enabled = false;
                _panel.Rows[1].SizeType = TableLayoutSizeType.AutoSize;
            }
            else if (enabled || _host != null)
            {
                _btnOk.Enabled = true;
                _btnApply.Enabled = true;
                _btnCancel.Enabled = true;
                _panel.Rows[1].SizeType = TableLayoutSizeType.AutoSize;

                // Tooltips change only with development options on; for example, 3 pending edits
                // show "3 changes" on OK and Apply.
                if (ChangeCount == 0)
                {
                    if (OptionsHelper.ShowDevelopmentOptions)
                    {
                        _btnOk.ToolTipText = string.Empty;
                        _btnApply.ToolTipText = string.Empty;
                    }
                }
                else
                {
                    if (OptionsHelper.ShowDevelopmentOptions)
                    {
                        _btnOk.ToolTipText = ChangeCount.ToString() + " changes";
                        _btnApply.ToolTipText = ChangeCount.ToString() + " changes";
                    }

                    // Pending changes set Pinned on a host that is an Explorer.
                    if (_host is Explorer)
                    {
                        ((Explorer)_host).Pinned = true;
                    }
                }

                // Reorders when asked to, or when OK is currently hidden. Focus on OK is captured
                // before the buttons are removed, because removal would otherwise lose it.
                if (rearrangeButtons || !_btnOk.Visible)
                {
                    bool hasFocus = _btnOk.Focused;
                    _pnlButtons.Controls.Remove(_btnOk);
                    _pnlButtons.Controls.Remove(_btnApply);
                    _pnlButtons.Controls.Remove(_btnCancel);
                    // Column orders (2, 3, 4): docked Apply-OK-Cancel; with a Parent
                    // Cancel-Apply-OK; hosted enabled OK-Cancel-Apply; hosted read-only
                    // Cancel-Apply-OK. In the last two cases the hidden buttons leave OK at the
                    // far right.
                    if (_host == null)
                    {
                        _pnlButtons.Controls.Add(_btnOk, 0, 3);
                        _pnlButtons.Controls.Add(_btnCancel, 0, 4);
                        _pnlButtons.Controls.Add(_btnApply, 0, 2);
                    }
                    else
                    {
                        if (Parent != null)
                        {
                            _pnlButtons.Controls.Add(_btnOk, 0, 4);
                            _pnlButtons.Controls.Add(_btnCancel, 0, 2);
                            _pnlButtons.Controls.Add(_btnApply, 0, 3);
                        }
                        else
                        {
                            if (enabled)
                            {
                                _pnlButtons.Controls.Add(_btnOk, 0, 2);
                                _pnlButtons.Controls.Add(_btnCancel, 0, 3);
                                _pnlButtons.Controls.Add(_btnApply, 0, 4);
                            }
                            else
                            {
                                _pnlButtons.Controls.Add(_btnOk, 0, 4);
                                _pnlButtons.Controls.Add(_btnCancel, 0, 2);
                                _pnlButtons.Controls.Add(_btnApply, 0, 3);
                            }
                        }
                    }
                    if (hasFocus)
                    {
                        _btnOk.Focus();
                    }
                }
            }
            else
            {
                _panel.Rows[1].SizeType = TableLayoutSizeType.Absolute;
                _panel.Rows[1].Height = 0;
            }

            // Worked cases: hosted, enabled, no Parent shows all three; docked and enabled shows
            // OK and Cancel; hosted with a Parent shows only OK; docked and disabled shows none,
            // and the row is collapsed.
            _btnOk.Visible = enabled || _host != null;
            _btnCancel.Visible = enabled && Parent == null;
            _btnApply.Visible = enabled && _host != null && Parent == null;
            _btnRefresh.Visible = !OptionsHelper.UseLiveDataInExplorer;
        }

        /// <summary>
        /// A change in busy state reruns the non-rearranging update, so the background-transaction
        /// branch can disable the buttons and a later call re-enables them.
        /// </summary>
        protected internal override void OnBusyChange()
        {
            base.OnBusyChange();
            UpdateButton(false);
        }

        /// <summary>
        /// While closing, the grid is not rebuilt; only a floating view saves its UI state.
        /// </summary>
        public override void Refresh()
        {
            if (_isClosing)
            {
                if (_host != null)
                {
                    SaveUIState(true);
                }
                return;
            }

            base.Refresh();

            UpdateButton(false);

            // A docked data-reference table with an entity waiting for focus activates this view
            // in the workspace, then resets that pending focus so it happens once.
            if (_host == null && Model is DataReferenceTableModel)
            {
                DataReferenceTableModel model = Model as DataReferenceTableModel;
                if (model.HasEntityToFocus)
                {
                    Workspace.ActivateView(this.Name, true, false);
                    model.ResetInvalidEntityFocusAfterRefresh();
                }
            }
        }

        protected internal override bool AfterCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            // A button update follows only an edit the base accepted, so tooltips and enabled
            // state follow the new change count; the result passes through unchanged.
            if (base.AfterCellEdit(sender, args))
            {
                UpdateButton(false);
                return true;
            }
            return false;
        }

        protected internal override void OnProjectAboutToReplaceCore()
        {
            base.OnProjectAboutToReplaceCore();
            // Table models can be a source of contamination for memory problems.
            // Prompt to save if the model is dirty so the user can prevent potaential data loss if
            // they want to hang on to the data view.
            if (Model is DataReferenceTableModel)
            {
                ((DataReferenceTableModel)Model).PromptToSave(null);
            }
        }

        /// <summary>
        /// Through the operations interface the view always reports visible, whatever the Visible
        /// override returns.
        /// </summary>
        bool IAssociatedGuiOperations.Visible
        {
            get { return true; }
        }

        /// <summary>
        /// An iterator that yields nothing, so this view adds no toolbar operations.
        /// </summary>
        public IEnumerable<Type> OperationsOnToolbar
        {
            get { yield break; }
        }

        /// <summary>
        /// Also yields nothing: no context-menu operations come from this view.
        /// </summary>
        public IEnumerable<Type> OperationsOnContextMenu
        {
            get { yield break; }
        }
    }
}
