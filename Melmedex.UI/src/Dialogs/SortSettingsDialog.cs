/*
 * Shows a modal dialog where the user edits the sort columns for a table view, using a grid view
 * backed by a SortSettingTableModel. Show builds the dialog, runs it modally over the table view's
 * frame window, and on OK copies the model's ColumnsToSort into the caller's ref string and
 * returns true. The model is held in a static field: it is created the first time it is needed and
 * then reused, with its setting and sorted views reassigned for each new dialog. Escape from the
 * grid, the layout or any button acts as Cancel, and Remove All clears the model.
 */
namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;
    using Collections = Melmedex.Utilities.Collections;

    using Views = Melmedex.UI.Views;

    using Melmedex.UI.Toolkit;

    /// <summary>
    /// Dialog used to define the sort settings.
    /// </summary>
    internal class SortSettingsDialog : Dialog
    {
        private Button _btnOk = null;
        private Button _btnCancel = null;
        private Button _btnClear = null;
        private SortSettingView _view = null;

        /// <summary>
        /// Shared by every instance. It is created once in CreateTableModel and keeps pointing at
        /// the views of the most recent dialog.
        /// </summary>
        internal static SortSettingTableModel _model = null;

        /// <summary>
        /// Returns false and leaves sortedColumns unchanged unless the dialog closes with OK.
        /// </summary>
        internal static bool Show(Views.TableView sortedView, ref string sortedColumns)
        {
            SortSettingsDialog sortedSettingsDialog = new SortSettingsDialog(sortedView);
            if (sortedSettingsDialog.ShowDialog(sortedView.Workspace.FrameWindow.Window) == DialogResult.OK)
            {
                sortedColumns = sortedSettingsDialog.ColumnsToSort;
                return true;
            }
            return false;
        }

        private SortSettingsDialog(Views.TableView sortedView)
        {
            TableLayoutPanelObsolete tableLayout = new TableLayoutPanelObsolete();
            tableLayout.AddColumn(SizeType.Relative, 100);

            // The grid row stretches, followed by a 2-pixel gap row and a 35-pixel row for the
            // buttons.
            tableLayout.AddRow(SizeType.Relative, 100);
            tableLayout.AddRow(SizeType.Absolute, 2);
            tableLayout.AddRow(SizeType.Absolute, 35);

            tableLayout.KeyDown += new KeyEventDelegate(GridView_KeyDown);

            TableLayoutPanelObsolete viewTable = new TableLayoutPanelObsolete();
            viewTable.AddColumn(SizeType.Relative, 100);
            viewTable.AddRow(SizeType.Relative, 100);
            _view = new SortSettingView();
            _view.GridView.KeyDown += new KeyEventDelegate(GridView_KeyDown);
            viewTable.BorderStyle = BorderStyle.Flat;
            viewTable.SetCell(_view.GridView, 0, 0);
            tableLayout.SetCell(viewTable, 0, 0);

            TableLayoutPanelObsolete buttonTable = new TableLayoutPanelObsolete();
            buttonTable.AddRow(SizeType.Relative, 100);
            // Four equal 25 percent columns: Remove All is in the first, the second is left empty
            // as a gap, and OK and Cancel take the last two.
            buttonTable.AddColumn(SizeType.Relative, 25);
            buttonTable.AddColumn(SizeType.Relative, 25);
            buttonTable.AddColumn(SizeType.Relative, 25);
            buttonTable.AddColumn(SizeType.Relative, 25);

            _btnClear = new Button("&" + Message.Format("Remove All"));
            _btnClear.Click += new EventDelegate(_btnClear_Click);
            _btnClear.KeyDown += new KeyEventDelegate(GridView_KeyDown);
            buttonTable.SetCell(_btnClear, 0, 0);

            _btnOk = new Button("&" + Message.Format("OK"));
            _btnOk.Click += new EventDelegate(_btnOk_Click);
            _btnOk.KeyDown += new KeyEventDelegate(GridView_KeyDown);
            buttonTable.SetCell(_btnOk, 0, 2);

            _btnCancel = new Button("&" + Message.Format("Cancel"));
            _btnCancel.Click += new EventDelegate(_btnCancel_Click);
            _btnCancel.KeyDown += new KeyEventDelegate(GridView_KeyDown);
            buttonTable.SetCell(_btnCancel, 0, 3);

            tableLayout.SetCell(buttonTable, 2, 0);

            SetControl(tableLayout);
            Refresh();

            Text = Message.Format("Sort Settings");
            Style = DialogStyle.Resizable | DialogStyle.CloseButton;
            MaximizeBox = false;
            Width = 380;
            Height = 280;
            AcceptButton = _btnOk;
            // The model is attached only after the layout is set. The view is then refreshed so
            // the grid shows the model's current content.
            CreateTableModel(_view, sortedView);
            _view.Refresh();
        }

        void GridView_KeyDown(object sender, KeyEventArgs args)
        {
            // Only Escape is handled here; other keys pass through with no effect. The cancel
            // handler ignores its arguments, so null is passed for them.
            if (args.KeyCode == Keys.Escape)
            {
                _btnCancel_Click(_btnCancel, null);
                return;
            }
        }
        private void CreateTableModel(Views.TableView settingView, Views.TableView sortedView)
        {
            // The model is created only once. Later dialogs replace its two view references, and
            // nothing else in it is reset here.
            if (_model == null)
            {
                _model = new SortSettingTableModel();
            }

            _model.SettingView = settingView;
            _model.SortedView = sortedView;
            // The model is given to the grid view as well as being told about it, so the model and
            // the view refer to each other.
            settingView.TableModel = _model;
        }

        private void _btnCancel_Click(object sender, EventArgs args)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _btnOk_Click(object sender, EventArgs args)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _btnClear_Click(object sender, EventArgs args)
        {
            // Clears the shared model. This happens straight away, even if the dialog is later
            // cancelled.
            _model.Clear();
        }

        internal string ColumnsToSort
        {
            get
            {
                // Reads from the static model, so the value is still available after the dialog
                // has closed. It reflects whichever dialog used the model last.
                return _model.ColumnsToSort;
            }
        }

    }

}
