/*
 * Collects a recipient address, an SMTP host name and free-text comments, with OK and Cancel
 * buttons. The constructor builds every control through Init. The three properties read and write
 * the text boxes directly, so they can be set to prefill the fields before showing the dialog and
 * read back after it closes. OK and Cancel each set DialogResult before closing, so a caller can
 * test the result of ShowDialog and then read the properties.
 */
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;

    internal class SendToDialog : Dialog
    {
        private TableLayoutPanelObsolete _tableLayout = null;
        private TableLayoutPanelObsolete _buttonLayout = null;
        private Melmedex.UI.Toolkit.TextBox _sendto = null;
        private Melmedex.UI.Toolkit.TextBox _host = null;
        private Melmedex.UI.Toolkit.RichTextBox _comments = null;
        private Label _sendtoStr = null;
        private Label _hostStr = null;
        private Label _commentsStr = null;
        private Melmedex.UI.Toolkit.Button _okButton = null;
        private Melmedex.UI.Toolkit.Button _cancelButton = null;

        /// <summary>
        /// Each property forwards to its control with no copy held by the dialog, so it works only
        /// after Init has created the controls.
        /// </summary>
        public string SendTo
        {
            set
            {
                _sendto.Text = value;
            }
            get
            {
                return _sendto.Text;
            }
        }

        public string Host
        {
            set
            {
                _host.Text = value;
            }
            get
            {
                return _host.Text;
            }
        }

        public string Comments
        {
            set
            {
                _comments.Text = value;
            }
            get
            {
                return _comments.Text;
            }
        }


        internal SendToDialog()
        {
            Init();
        }

        private void Init()
        {
            _sendtoStr = new Label("Send to");
            // The two text boxes start with prefilled values that the user can edit. The comments
            // box starts empty.
            _sendto = new Melmedex.UI.Toolkit.TextBox("FrameworkDiagnostics@vendor.example");

            _hostStr = new Label("SMTP Host");
            _host = new Melmedex.UI.Toolkit.TextBox("smtp.vendor.example");

            _commentsStr = new Label("Comments");
            _comments = new Melmedex.UI.Toolkit.RichTextBox();

            _okButton = new Melmedex.UI.Toolkit.Button("OK");
            _cancelButton = new Melmedex.UI.Toolkit.Button("Cancel");
            // The Cancel button is registered as the dialog's cancel button, along with its own
            // click handler.
            CancelButton = _cancelButton;

            Style = DialogStyle.Resizable | DialogStyle.CloseButton;

            _sendtoStr.Alignment = Alignment.HorzRight | Alignment.VertCenter;
            _hostStr.Alignment = Alignment.HorzRight | Alignment.VertCenter;
            _commentsStr.Alignment = Alignment.HorzRight | Alignment.VertCenter;
            _comments.WordWrapEnabled = true;
            _comments.BorderStyle = BorderStyle.Etched | BorderStyle.Box;

            _okButton.Click += new EventDelegate(_okButton_Click);
            _cancelButton.Click += new EventDelegate(_cancelButton_Click);

            // A 75-pixel label column and a stretching field column. The rows are three fixed
            // 24-pixel rows, a stretching row for the comments box and a 32-pixel button row.
            _tableLayout = new TableLayoutPanelObsolete();
            _tableLayout.AddColumn(SizeType.Absolute, 75);
            _tableLayout.AddColumn(SizeType.Relative, 99);

            _tableLayout.AddRow(SizeType.Absolute, 24);
            _tableLayout.AddRow(SizeType.Absolute, 24);
            _tableLayout.AddRow(SizeType.Absolute, 24);
            _tableLayout.AddRow(SizeType.Relative, 99);
            _tableLayout.AddRow(SizeType.Absolute, 32);

            _tableLayout.SetCell(_sendtoStr, 0, 0);
            _tableLayout.SetCell(_sendto, 0, 1);
            _tableLayout.SetCell(_hostStr, 1, 0);
            _tableLayout.SetCell(_host, 1, 1);
            // The comments label and its box span both columns, so the comments box gets the full
            // width under its label.
            _tableLayout.SetCell(_commentsStr, 2, 0, 1, 2);
            _tableLayout.SetCell(_comments, 3, 0, 1, 2);

            _buttonLayout = new TableLayoutPanelObsolete();
            _tableLayout.SetCell(_buttonLayout, 4, 0, 1, 2);

            // A stretching first column pushes the two 50-pixel button columns to the right.
            _buttonLayout.AddColumn(SizeType.Relative, 99);
            _buttonLayout.AddColumn(SizeType.Absolute, 50);
            _buttonLayout.AddColumn(SizeType.Absolute, 50);

            _buttonLayout.AddRow(SizeType.Relative, 100);

            _buttonLayout.SetCell(_okButton, 0, 1);
            _buttonLayout.SetCell(_cancelButton, 0, 2);

            SetControl(_tableLayout);
            // The size is set after the content is attached. The dialog is resizable, and the
            // comments row takes up any extra height.
            Size = new Toolkit.Drawing.Size(300, 200);
            Text = "Send To";
        }

        private void _cancelButton_Click(object sender, EventArgs args)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _okButton_Click(object sender, EventArgs args)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnShown(EventArgs args)
        {
            base.OnShown(args);
            // Focus moves to OK only after the base handler has run, once the dialog is being
            // shown.
            _okButton.Focus();
        }

    }
}
