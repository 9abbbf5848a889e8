using System;
using System.Drawing;

using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;
using Melmedex.UI.Toolkit.Drawing;
using Size = Melmedex.UI.Toolkit.Drawing.Size;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Message = Melmedex.Core.Locale.Message;
using Environment = System.Environment;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation to create a new tab context.
    /// </summary>
    [GuiOperation("New Tab", ImageName = "", IsNestableOperation = true)]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 2.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class NewTabContextOperation : GuiOperation
    {
        #region GuiOperation
         /// <summary>
        /// The dialog used for retrieving information to create a new tab.
        /// </summary>
        private class SelectLayoutDialog : Toolkit.Dialog
        {
            TableLayoutPanel _pnl;
            Button _btnOk;
            Button _btnCancel;
            ComboBox _cmbLayouts;
            TextBox _txtTabLabel;
            Label _lblName;
            Label _lblLayout;

            /// <summary>
            /// Constructor.
            /// </summary>
            public SelectLayoutDialog()
                : base()
            {
            }

            /// <summary>
            /// Initializes the new control.
            /// </summary>
            protected override void InitializeControl()
            {
                base.InitializeControl();
                Text = Message.Format("New Tab");
                // The complement turns every other style flag on and only these six off. The
                // result is a fixed-size dialog with no minimize or maximize and not hidden.
                this.Style = ~(DialogStyle.Resizable | DialogStyle.Maximize | DialogStyle.Minimize | DialogStyle.MinimizeBox | DialogStyle.MaximizeBox | DialogStyle.Hidden);
                // Labels and TextBoxes
                _pnl = new TableLayoutPanel();
                _pnl.Size = new Size(250, 100);
                _pnl.Margins = new Padding(2, 2, 5, 5);
                _pnl.CellPadding = new Padding(2, 2, 2, 2);
                // The three column percentages, 30 + 35 + 35, add up to 100.
                _pnl.Columns.Add(TableLayoutSizeType.Percent, 30);
                _pnl.Columns.Add(TableLayoutSizeType.Percent, 35);
                _pnl.Columns.Add(TableLayoutSizeType.Percent, 35);
                _pnl.Rows.Add(TableLayoutSizeType.Auto, 25);
                _pnl.Rows.Add(TableLayoutSizeType.Auto, 25);
                _pnl.Rows.Add(TableLayoutSizeType.Auto, 30);

                _lblName = new Label(Message.Format("Tab Label"));
                _lblName.Alignment = Alignment.Left;
                _pnl.Controls.Add(_lblName, 0, 0);
                _txtTabLabel = new TextBox(Message.Format("New Tab"));
                _txtTabLabel.TextChanged += new TextBoxTextChangedEventDelegate(_txtTabLabel_TextChanged);
                _pnl.Controls.Add(_txtTabLabel, 0, 1, 1, 2);
                _lblLayout = new Label(Message.Format("Select Layout"));
                _lblLayout.Alignment = Alignment.Left;
                _pnl.Controls.Add(_lblLayout, 1, 0);
                _cmbLayouts = new ComboBox();
                // If no Schematic layout exists, the first listed layout stays selected.
                int selectedindex = 0;
                foreach (Toolkit.WindowManager.Layout layout in UIManager.Instance.GetActiveWorkspace().FrameWindow.WindowManager.AllLayouts)
                {
                    // Startpage is never offered, so a tab cannot be created from it.
                    if (layout.Name == "Startpage") continue;
                    // Count is read before AddItem, so it is the index the Schematic entry is
                    // about to take. Skipped Startpage entries take no slot. E.g. Startpage,
                    // Results, Schematic gives index 1.
                    if (layout.Name == "Schematic") selectedindex = _cmbLayouts.Count;
                    _cmbLayouts.AddItem(layout.Name);
                }
                _cmbLayouts.SelectedIndex = selectedindex;
                _pnl.Controls.Add(_cmbLayouts, 1, 1, 1, 2);

                // Buttons
                _btnOk = new Button(Message.Format("&Ok"));
                AcceptButton = _btnOk;
                _btnOk.Click += new EventDelegate(_btnOk_Click);
                _pnl.Controls.Add(_btnOk, 2, 1);
                _btnCancel = new Button(Message.Format("&Cancel"));
                _btnCancel.Click += new EventDelegate(_btnCancel_Click);
                CancelButton = _btnCancel;
                _pnl.Controls.Add(_btnCancel, 2, 2);

                SetControl(_pnl);
                // Fit the height to what the panel needs and keep the width the dialog already
                // has.
                ClientSize = new Size(ClientSize.Width, _pnl.PreferredSize.Height);
                // Called once here so Ok starts in the right state, since TextChanged fires only
                // on later edits. The default "New Tab" label leaves Ok enabled.
                UpdateButtons();
            }

            /// <summary>
            /// Function called when the dialog is shown.
            /// </summary>
            protected override void OnShown(EventArgs args)
            {
                base.OnShown(args);
                // Focus goes to the label box so the user can type a name straight away.
                _txtTabLabel.Focus();
            }

            /// <summary> 
            /// Handles the "Click" event of the _btnCancel control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="Toolkit.EventArgs"/> instance containing the event data.</param>
            private void _btnCancel_Click(object sender, Toolkit.EventArgs args)
            {
                Close();
            }

            /// <summary>
            /// Handles the "TextChanged" event of the tab label text box.
            /// </summary>
            private void _txtTabLabel_TextChanged(object sender, TextBoxTextChangedEventArgs args)
            {
                UpdateButtons();
            }

            /// <summary>
            /// Updates the enabled state of the buttons based off the label validity
            /// </summary>
            private void UpdateButtons()
            {
                // Label is trimmed, so a label of only spaces also disables Ok.
                this._btnOk.Enabled = !String.IsNullOrEmpty(this.Label);
            }

            /// <summary>
            /// Handles the "Click" event of the _btnOk control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="args">The <see cref="Toolkit.EventArgs"/> instance containing the event data.</param>
            private void _btnOk_Click(object sender, Toolkit.EventArgs args)
            {
                // Only Ok sets DialogResult.OK. Invoke treats any other result, such as Cancel, as
                // an abort.
                DialogResult = DialogResult.OK;
                Close();
            }

            #region Properties
            /// <summary>
            /// Gets the tab label.
            /// </summary>
            /// <value>
            /// The tab label.
            /// </value>
            public string Label
            {
                get { return this._txtTabLabel.Text.Trim(); }
            }

            /// <summary>
            /// Gets the selected layout.
            /// </summary>
            public string Layout
            {
                get { return this._cmbLayouts.SelectedText; }
            }
            #endregion
        }

        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            if (tabcontext == null) return;
            // Get the layout
            string layout = "Schematic";

            string unique = string.Empty;
            // These defaults are replaced by the dialog's values on OK. On any other result Invoke
            // returns before using them.
            string label = layout;


            SelectLayoutDialog mydialog = new SelectLayoutDialog();
            // The dialog is modal to this workspace's frame window.
            DialogResult result = mydialog.ShowDialog(context.Workspace.FrameWindow.Window);
            if (result != DialogResult.OK) return;
            label = mydialog.Label;
            layout = mydialog.Layout;

            // Add a new user context
            tabcontext.AddUserContext(layout, unique, label, null);
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // With advanced tab operations switched off, the entry is always hidden and disabled.
            if (!OptionsHelper.EnableAdvancedTabOperations) { context.Visible = context.Enabled = false; return; }
            TabContextView tabcontextview = context.View as TabContextView;
            TabContext tabcontext = context.Source as TabContext;
            // Offered only when the menu is on the tab view itself and not on a tab. Returning
            // early leaves the entry in its initial hidden state.
            if (tabcontextview == null) return;
            if (tabcontext != null) return;
            context.Enabled = context.Visible = true;
        }
        #endregion
    }
}
