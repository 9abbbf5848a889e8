/*
 * A modal, non-resizable dialog that lists the registered workspaces in a combo box and, on OK,
 * activates the work page named by the chosen entry. The constructor runs Init, which sets the
 * caption, size and style, builds the widgets and then loads data. LoadData writes to
 * _workspaceCombo, so CreateChildWidgets must run before it. Names go into _workspaces in the same
 * order as the combo items, so a combo index maps straight to a name.
 */
#region Using Directives

using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;
using System.Collections.Generic;

#endregion

namespace Melmedex.UI.Dialogs
{
    internal class WorkspaceDialog : Dialog
    {
        #region Widget Creation

        private void CreateChildWidgets()
        {
            TableLayoutPanelObsolete tlp = new TableLayoutPanelObsolete();
            tlp.AddColumn(SizeType.Maximum, 100);
            tlp.AddColumn(SizeType.Exact, 50);
            tlp.AddColumn(SizeType.Exact, 70);
            tlp.AddColumn(SizeType.Maximum, 100);
            tlp.AddRow(SizeType.Exact, 10);
            tlp.AddRow(SizeType.Exact, 15);
            tlp.AddRow(SizeType.Maximum, 100);
            tlp.AddRow(SizeType.Exact, 30);

            Label label = new Label(Message.Format("Select Workspace:"));
            label.Alignment = Alignment.MiddleRight;
            tlp.SetCell(label, 1, 0, 1, 2);

            _workspaceCombo = new ComboBox();
            tlp.SetCell(_workspaceCombo, 2, 0, 1, 3);

            Button okButton = new Button("&" + Message.Format("OK"));
            tlp.SetCell(okButton, 3, 1);
            okButton.Click += OK_Click;
            // Setting AcceptButton ties the default accept action to OK_Click, so it activates the
            // selected workspace too.
            AcceptButton = okButton;

            Button cancelButton = new Button("&" + Message.Format("Cancel"));
            cancelButton.Click += Cancel_Click;
            tlp.SetCell(cancelButton, 3, 2);

            SetControl(tlp);
        }
        #endregion

        #region Callbacks
        private void Cancel_Click(object sender, EventArgs args)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Initialization Methods
        private void Init()
        {
            Text = Message.Format("View Workspace");
            Size = new Toolkit.Drawing.Size(300, 150);

            Style = DialogStyle.NoResize | DialogStyle.Modal | DialogStyle.Close;

            CreateChildWidgets();
            LoadData();
        }
        #endregion

        #region Callbacks

        private void LoadData()
        {
            // Each registered workspace adds one combo item and one list entry, keeping the
            // indices aligned.
            foreach (WorkspaceMetaData workspace in UIManager.Instance.WorkspaceRegistry)
            {
                _workspaceCombo.AddItem(workspace.Name);
                _workspaces.Add(workspace.Name);
            }
        }
        #endregion

        #region Callbacks
        private void OK_Click(object sender, EventArgs args)
        {
            var index = _workspaceCombo.SelectedIndex;

            // SelectedIndex is negative when nothing is chosen; the dialog still closes with Ok,
            // but no workspace is activated.
            if (index >= 0)
            {
                Workspace.ActivateWorkpage(_workspaces[index]);
            }

            DialogResult = DialogResult.Ok;
        }

        private ComboBox _workspaceCombo = null;
        /// <summary>
        /// Parallel to the combo items; adding to one without the other breaks the index lookup in
        /// OK_Click.
        /// </summary>
        private readonly List<string> _workspaces = new List<string>();

        #endregion

        internal WorkspaceDialog()
        {
            Init();
        }
    }
}
