/*
 * Lists the root progress monitors from ProgressManager in a table with three columns: status,
 * details and a completion percentage. Row 0 holds the column captions and each later row shows
 * one root progress. GetRows records where the progress rows start, and both GetCellData and
 * OnEditButtonClick subtract that offset to index RootProgresses, so the list must keep its order
 * between a rebuild and later reads or clicks. Stoppable tasks get a stop button that opens an
 * interrupt, abort or combined dialog, chosen by the task's stopping mode, and then cancels the
 * task as the user picks. All other edits are rejected, and a default column layout is set only
 * when none is saved.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.PodsAndExplorers;
using Melmedex.UI.Views;
using Melmedex.UI.Widgets;
using Melmedex.Utilities;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
    public class ProgressModel : TableModel
    {
        /// <summary>
        /// ProgressView also uses PROGRESS_COLUMN to set a minimum width.
        /// </summary>
        internal const int STATUS_COLUMN = 0;
        internal const int DETAIL_COLUMN = 1;
        internal const int PROGRESS_COLUMN = 2;

        private List<Column> _columns;

        public ProgressModel()
        {
            Name = "Progress Monitors:ProgressModel";
            UIStateOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
            ModelDataUIOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
        }        

        /// <summary>
        /// Created on first read. ProgressView binds to this instance, and UpdateProgressViews
        /// notifies it.
        /// </summary>
        private static ProgressModel _instance;
        internal static ProgressModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProgressModel();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The getter always returns the localized "Progress" text, so a value passed to the setter
        /// reaches the base class but never comes back out here.
        /// </summary>
        public override String Label
        {
            get
            {
                return Message.Format("Progress");
            }
            set
            {
                base.Label = value;
            }
        }

        /// <summary>
        /// Every GetRows call sets this to 1, even when there are no progress rows.
        /// </summary>
        private int _progressStartRow = -1;
        public override List<Row> GetRows()
        {
            List<Row> rows = new List<Row>();

            int rowIndex = 0;
            _progressStartRow = -1;

            // Header row
            Row row = new Row((rowIndex + 1).ToString(), rowIndex);
            row.Style = Row.RowStyle.HeaderRow;
            rows.Add(row);
            rowIndex++;

            _progressStartRow = rowIndex;

            // For example, two root progresses give rows labelled "1" to "3" with indices 0 to 2.
            foreach (ProgressStateObserver progress in ProgressManager.Instance.RootProgresses)
            {
                row = new Row((rowIndex + 1).ToString(), rowIndex);
                row.Style = Row.RowStyle.HeaderColumn;
                rows.Add(row);
                rowIndex++;
            }

            return rows;
        }

        public override List<Column> GetColumns()
        {
            if (_columns == null)
            {
                _columns = new List<Column>(3);
                _columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(STATUS_COLUMN), STATUS_COLUMN));
                _columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(DETAIL_COLUMN), DETAIL_COLUMN));
                _columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(PROGRESS_COLUMN), PROGRESS_COLUMN));
            }
            return _columns;
        }

        public override TableCellInfo GetCellData(Row row, Column column)
        {
            TableCellInfo cell = null;

            if (row.Index == 0) // header row
            {
                switch (column.Index)
                {
                    case STATUS_COLUMN:
                        cell = new TableCellInfo(Message.Format("Status"), true); break;
                    case DETAIL_COLUMN:
                        cell = new TableCellInfo(Message.Format("Details"), true); break;
                    case PROGRESS_COLUMN:
                        cell = new TableCellInfo(Message.Format("Progress"), true); break;
                }

                return cell;
            }

            // For example, row index 2 reads RootProgresses[1].
            if (_progressStartRow >= 0 && row.Index >= _progressStartRow)
            {
                ProgressStateObserver progress = ProgressManager.Instance.RootProgresses[row.Index - _progressStartRow];
                switch (column.Index)
                {
                    case STATUS_COLUMN:
                        cell = new TableCellInfo(progress.TaskStatus, true);
                        break;
                    case DETAIL_COLUMN:
                        cell = new TableCellInfo(progress.TaskDetails, true);
                        break;
                    case PROGRESS_COLUMN:
                        // The read-only integer spec asks for the progress presentation of the
                        // percentage text given below.
                        var spec = new Melmedex.Core.DataSpecs.IntegerSpec<int>();
                        spec.Access = Melmedex.Core.DataSpecs.SpecAccess.ReadOnly;
                        spec.Presentation = SpecPresentation.Progress.ToString();

                        // The percentage is truncated toward zero: 3 of 8 units gives 37.5, shown
                        // as 37.
                        cell = new TableCellInfo(spec, ((int)(100.0 * progress.CompletedWorkUnits / progress.TotalWorkUnits)).ToString());
                        // Only stoppable tasks get the button, and clicking it calls
                        // OnEditButtonClick.
                        if (progress.CanStop)
                        {
                            cell.ButtonToolTip = Message.Format("Stop");
                            cell.ShowEditButton = true;
                            cell.ButtonImage = UIManager.Instance.ImageLibrary["stopIcon_16x16"];
                        }                        
                        break;
                }
            }
            if (cell != null)
            {
                cell.CanEditDuringBusy = true;
            }
            return cell;
        }

        /// <summary>
        /// Rows before the first progress row return value unchanged. Other rows map to a root
        /// progress the same way as in GetCellData; the column is not checked.
        /// </summary>
        public override string OnEditButtonClick(Row row, Column column, string value)
        {
            if (row.Index < 0 || row.Index < _progressStartRow)
            {
                return value;
            }

            ProgressStateObserver progress = ProgressManager.Instance.RootProgresses[row.Index - _progressStartRow];

            Melmedex.Core.Events.ProgressStopping stoppingState = progress.ProgressStopping;

            Dialogs.ProgressStopDialogs.IProgressStopDialog progDialog;
            // The stopping mode picks the dialog: interrupt only, abort only, or both. None
            // returns without showing a dialog, and any other value throws
            // InvalidOperationException.
            switch (stoppingState)
            {
                case Melmedex.Core.Events.ProgressStopping.Interrupt:
                    progDialog = new Dialogs.ProgressStopDialogs.InterruptDialog();
                    break;
                case Melmedex.Core.Events.ProgressStopping.Abort:
                    progDialog = new Dialogs.ProgressStopDialogs.AbortDialog();
                    break;
                case Melmedex.Core.Events.ProgressStopping.BothInterruptAndAbort:
                    progDialog = new Dialogs.ProgressStopDialogs.InterruptOrAbortDialog();
                    break;
                case Melmedex.Core.Events.ProgressStopping.None:
                    return value;
                default:
                    throw new InvalidOperationException(string.Format("Unexpected ProgressStopping value {0}", stoppingState));
            }

            // DoAbort and DoInterrupt cancel the task with the matching event type and the task's
            // stopping mode. Any other dialog result does nothing.
            switch (progDialog.ShowDialog())
            {
                case Dialogs.ProgressStopDialogs.ProgressStopType.DoAbort:
                    progress.cancelProgress(Melmedex.Core.Events.ProgressEventType.PROGRESS_ABORT, stoppingState, false);
                    break;
                case Dialogs.ProgressStopDialogs.ProgressStopType.DoInterrupt:
                    progress.cancelProgress(Melmedex.Core.Events.ProgressEventType.PROGRESS_INTERRUPT, stoppingState, false);
                    break;
            }
            // value comes back unchanged, so the click never alters the cell text.
            return value;
        }

        public override bool SetCellValue(Row row, Column column, String value)
        {
            return false;
        }

        /// <summary>
        /// Runs only on the initial refresh and fills only empty lists, so a saved layout is kept.
        /// Each list gets three entries: status and details fill the width with starting widths of
        /// 250, the progress column starts at 100, and only the progress column cannot be resized.
        /// </summary>
        protected internal override void AdjustSavedUIState(View view, bool forModelHook)
        {
            if (this.UIState.InitRefresh)
            {
                TableViewUIState state = this.UIState as TableViewUIState;

                // Column AutoSize Mode
                List<GridViewAutoSizeMode> ColumnAutoSize = state.ColumnAutoSizeMode;
                if (ColumnAutoSize.Count == 0)
                {
                    ColumnAutoSize.Add(GridViewAutoSizeMode.None);
                    ColumnAutoSize.Add(GridViewAutoSizeMode.Fill);
                    ColumnAutoSize.Add(GridViewAutoSizeMode.Fill);
                }

                // Column Width
                List<float> width = state.ColumnWidth;
                if (width.Count == 0)
                {
                    width.Add(250);
                    width.Add(250);
                    width.Add(100);
                }

                // Resizable Columns
                List<bool> ColumnResizable = state.ColumnResizable;
                if (ColumnResizable.Count == 0)
                {
                    ColumnResizable.Add(true);
                    ColumnResizable.Add(true);
                    ColumnResizable.Add(false);
                }
            }
            base.AdjustSavedUIState(view, forModelHook);
        }
    }
}
