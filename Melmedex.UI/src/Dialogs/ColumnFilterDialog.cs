/*
 * Builds a modal dialog that edits the filter string for one table column, starting from the
 * string stored in `view.TableModel.Filters` for that column. The constructor parses any existing
 * filter into an operator, one or two values and an inverse flag, and uses them to preset the
 * combo box, text boxes and check box. Operator changes and text edits re-run
 * `CheckOkButtonStatus`, which keeps OK disabled until the input is complete. OK composes a new
 * string into `_filter` and closes, and `ShowFilterDialog` hands that string back to the caller.
 */
using System;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// ColumnFilterDialog
    /// </summary>
    internal class ColumnFilterDialog : Dialog
    {
        /// <summary>
        /// The combo's item indices follow the order of `FilterOperator.FilterMethodLabels`, and
        /// the constructor, the selection handler and the OK handler all rely on that index order.
        /// </summary>
        private ComboBox _cmbOperators;
        private Label _lblValue2;
        private TextBox _txtValue1;
        private TextBox _txtValue2;

        private Button _btnOk;
        private Button _btnCancel;
        private CheckBox _chkInversed;
        /// <summary>
        /// Holds the existing filter for the column, or empty if none, until OK replaces it with
        /// the composed string.
        /// </summary>
        private string _filter;
        /// <summary>
        /// Keeps the second value of a Between filter while another operator is selected, so it can
        /// be restored when Between is chosen again.
        /// </summary>
        private string _value2;

        /// <summary>
        /// Constructor
        /// </summary>
        public ColumnFilterDialog(TableView view, int columIndex)
        {
            // A column with no entry in `Filters` starts from an empty filter, so every control
            // keeps its default.
            if (view.TableModel.Filters.ContainsKey(columIndex))
            {
                _filter = view.TableModel.Filters[columIndex];
            }
            else
            {
                _filter = string.Empty;
            }

            // The six rows hold the message, operator plus first value, "and" plus second value,
            // the inverse check box, a 5-pixel spacer, and the buttons.
            TableLayoutPanelObsolete pnlTable = new TableLayoutPanelObsolete();
            pnlTable.AddColumn(SizeType.Absolute, 140);
            pnlTable.AddColumn(SizeType.Absolute, 140);
            pnlTable.AddRow(SizeType.Absolute, 20);
            pnlTable.AddRow(SizeType.Absolute, 30);
            pnlTable.AddRow(SizeType.Absolute, 30);
            pnlTable.AddRow(SizeType.Absolute, 25);
            pnlTable.AddRow(SizeType.Absolute, 5);
            pnlTable.AddRow(SizeType.Absolute, 25);
            pnlTable.KeyDown += OnKeyDown;

            Label lblMessage = new Label(Message.Format("Show data if its value:"));
            lblMessage.Margins = new Padding(2, 2, 4, 2);
            pnlTable.SetCell(lblMessage, 0, 0, 1, 2);

            // Initialize the controls.
            _cmbOperators = new ComboBox();
            _cmbOperators.KeyDown += OnKeyDown;
            foreach (string filterOperatorLabel in FilterOperator.FilterMethodLabels)
            {
                _cmbOperators.AddItem(filterOperatorLabel);
            }

            // This is subscribed before `_lblValue2` and `_txtValue2` exist, which is why the
            // handler checks them for null.
            _cmbOperators.SelectionChanged += new ComboBoxSelectionChangedEventDelegate(_cmbOperators_CurrentSelectionChanged);

            string value1 = null;
            string value2 = null;
            FilterOperator.FilterMethod method = FilterOperator.FilterMethod.None;

            bool inversed = false;

            // If we have an existing filter.
            if (!string.IsNullOrEmpty(_filter))
            {
                // `Parse` returns the method and puts the remaining text in `value1` plus the
                // inverse flag, which the check box later shows.
                method = FilterOperator.Parse(_filter, out value1, out inversed);

                // Maps each parsed method to its combo index (BeginWith = 0 … Between = 8); None
                // leaves the combo with no selection.
                switch (method)
                {
                    case FilterOperator.FilterMethod.None:
                        break;
                    case FilterOperator.FilterMethod.BeginWith:
                        _cmbOperators.SelectedIndex = 0;
                        break;
                    case FilterOperator.FilterMethod.EndWith:
                        _cmbOperators.SelectedIndex = 1;
                        break;
                    case FilterOperator.FilterMethod.Contains:
                        _cmbOperators.SelectedIndex = 2;
                        break;
                    case FilterOperator.FilterMethod.Equal:
                        _cmbOperators.SelectedIndex = 3;
                        break;
                    case FilterOperator.FilterMethod.GreaterThan:
                        _cmbOperators.SelectedIndex = 4;
                        break;
                    case FilterOperator.FilterMethod.GreaterThanOrEqual:
                        _cmbOperators.SelectedIndex = 5;
                        break;
                    case FilterOperator.FilterMethod.LessThan:
                        _cmbOperators.SelectedIndex = 6;
                        break;
                    case FilterOperator.FilterMethod.LessThanOrEqual:
                        _cmbOperators.SelectedIndex = 7;
                        break;
                    case FilterOperator.FilterMethod.Between:
                        // A Between value holds both bounds separated by the first colon, e.g.
                        // "5:10" gives `value1` "5" and `value2` "10".
                        int iIndex = value1.IndexOf(":");
                        value2 = value1.Substring(iIndex + 1);
                        value1 = value1.Substring(0, iIndex);
                        _value2 = value2;
                        _cmbOperators.SelectedIndex = 8;
                        break;
                }
            }

            pnlTable.SetCell(_cmbOperators, 1, 0);

            _txtValue1 = new TextBox();
            _txtValue1.KeyDown += OnKeyDown;

            if (value1 != null)
            {
                _txtValue1.Text = value1;
            }
            _txtValue1.TextChanged += new TextBoxTextChangedEventDelegate(_txtValue_TextChanged);
            pnlTable.SetCell(_txtValue1, 1, 1);

            _lblValue2 = new Label(Message.Format("and"));
            _lblValue2.Alignment = Alignment.VerticallyCentered | Alignment.HorizontallyCentered;
            // The second-value controls are usable only when the parsed method is Between.
            _lblValue2.Enabled = method == FilterOperator.FilterMethod.Between;
            pnlTable.SetCell(_lblValue2, 2, 0);

            _txtValue2 = new TextBox();
            _txtValue2.KeyDown += OnKeyDown;
            if (value2 != null)
            {
                _txtValue2.Text = value2;
            }
            _txtValue2.Enabled = method == FilterOperator.FilterMethod.Between;
            _txtValue2.TextChanged += new TextBoxTextChangedEventDelegate(_txtValue_TextChanged);
            pnlTable.SetCell(_txtValue2, 2, 1);

            // Create the checkbox for the inversed option.
            _chkInversed = new CheckBox(Message.Format("Inverse specified filter"));
            _chkInversed.IsChecked = inversed;
            _chkInversed.KeyDown += OnKeyDown;
            pnlTable.SetCell(_chkInversed, 3, 0, 1, 2);



            // Create button panel.
            TableLayoutPanelObsolete pnlButtonTable = new TableLayoutPanelObsolete();
            pnlButtonTable.AddRow(SizeType.Relative, 100);
            pnlButtonTable.AddColumn(SizeType.Relative, 20);
            pnlButtonTable.AddColumn(SizeType.Relative, 40);
            pnlButtonTable.AddColumn(SizeType.Relative, 40);

            _btnOk = new Button("&" + Message.Format("OK"));
            _btnOk.Click += new EventDelegate(_btnOk_Click);
            _btnOk.KeyDown += OnKeyDown;
            // Called once at construction so OK starts disabled when the restored input is
            // incomplete, for example when there is no existing filter.
            CheckOkButtonStatus();
            pnlButtonTable.SetCell(_btnOk, 0, 1);

            _btnCancel = new Button("&" + Message.Format("Cancel"));
            _btnCancel.Click += new EventDelegate(_btnCancel_Click);
            _btnCancel.KeyDown += OnKeyDown;
            pnlButtonTable.SetCell(_btnCancel, 0, 2);

            pnlTable.SetCell(pnlButtonTable, 5, 0, 1, 2);

            SetControl(pnlTable);

            Text = Message.Format("Apply Filter");
            Icon = new Icon(UIManager.Instance.ImageLibrary["filter"]);
            Style = DialogStyle.FixedDialog | DialogStyle.TitleBar;
            MaximizeBox = false;
            this.Width = 290;
            this.Height = 175;

            // Enter activates OK, but `_btnOk_Click` still runs only while the button is enabled.
            this.AcceptButton = _btnOk;
        }

        /// <summary>
        /// Event fired in response to value text change.
        /// </summary>
        private void _txtValue_TextChanged(object sender, TextBoxTextChangedEventArgs args)
        {
            CheckOkButtonStatus();
        }

        /// <summary>
        /// Event fired in response to operator selection change.
        /// </summary>
        private void _cmbOperators_CurrentSelectionChanged(object sender, ComboBoxSelectionChangedEventArgs args)
        {
            // Guards against selection events that arrive before the constructor has created the
            // second-value controls.
            if (_lblValue2 != null && _txtValue2 != null)
            {
                // The last label in `FilterMethodLabels` is treated as the two-value (Between)
                // operator.
                _lblValue2.Enabled = _txtValue2.Enabled = (_cmbOperators.SelectedIndex == (FilterOperator.FilterMethodLabels.Length - 1));
                if (_txtValue2.Enabled)
                {
                    _txtValue2.Text = _value2;
                }
                else
                {
                    // Stashes the second value before clearing the box, so switching away from
                    // Between and back restores it; an already-empty box leaves the stash
                    // untouched.
                    if (_txtValue2.Text != string.Empty)
                    {
                        _value2 = _txtValue2.Text;
                    }
                    _txtValue2.Text = string.Empty;
                }
            }

            CheckOkButtonStatus();
        }

        /// <summary>
        /// Shows a column filter dialog
        /// </summary>
        public static string ShowFilterDialog(TableView view, int columnIndex)
        {
            ColumnFilterDialog dlg = new ColumnFilterDialog(view, columnIndex);
            // Returns the composed filter string on OK and null on any other result, so callers
            // can tell a cancel from an empty filter.
            if (dlg.ShowDialog(view.Workspace.FrameWindow.Window) == DialogResult.OK)
            {
                return dlg.Filter;
            }
            return null;
        }

        /// <summary>
        /// Respond to KeyDown event
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs args)
        {
            // Every control subscribes here, so Escape cancels the dialog no matter which control
            // has focus.
            switch (args.KeyCode)
            {
                case Keys.Escape:
                    _btnCancel_Click(_btnCancel, null);
                    break;
            }
        }

        /// <summary>
        /// Enabled OK button only when it is valid to click on it.
        /// </summary>
        private void CheckOkButtonStatus()
        {
            // Returns early while construction has not yet assigned all these controls.
            if (_btnOk == null || _txtValue1 == null || _txtValue2 == null)
            {
                return;
            }

            // OK stays disabled when no operator is chosen, the first value is blank after
            // trimming, or Between is active and the second value is blank.
            if (_cmbOperators.SelectedIndex < 0
                || _txtValue1.Text.Trim() == string.Empty
                || (_txtValue2.Enabled && _txtValue2.Text.Trim() == string.Empty))
            {
                _btnOk.Enabled = false;
            }
            else
            {
                _btnOk.Enabled = true;
            }
        }

        /// <summary>
        /// Called in response to cancel button clicked.
        /// </summary>
        private void _btnCancel_Click(object sender, Toolkit.EventArgs args)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Called in response to OK button clicked.
        /// </summary>
        private void _btnOk_Click(object sender, Toolkit.EventArgs args)
        {
            // The selected index is turned into its decimal string and parsed as a numeric enum
            // value, so the method is the member whose underlying value equals the index.
            FilterOperator.FilterMethod method = (FilterOperator.FilterMethod)
                Enum.Parse(typeof(FilterOperator.FilterMethod), _cmbOperators.SelectedIndex.ToString());

            if (method != FilterOperator.FilterMethod.None)
            {
                // Produces "Method:value", e.g. "Contains:abc"; Between appends the second bound,
                // giving "Between:5:10".
                _filter = method.ToString() + ":" + _txtValue1.Text.Trim();
                if (method == FilterOperator.FilterMethod.Between)
                {
                    _filter += ":" + _txtValue2.Text.Trim();
                }
            }
            else
            {
                _filter = string.Empty;
            }

            // The "!" prefix marks an inverted filter and is added to whatever string was built
            // above, e.g. "!Between:5:10".
            if (_chkInversed.IsChecked)
            {
                _filter = "!" + _filter;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Read by `ShowFilterDialog` after the dialog closes with OK.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
        }
    }
}
