using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Globalization;

using Melviren.TabularData;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Units;

using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Melmedex.Utilities;

using Melmedex.Utilities.Table;


namespace Melmedex.UI.Views
{
    /// <summary>
    /// The tabular data table model class.
    /// </summary>
    public class TabularDataTableModel : TableModel, IEventObserver
    {
        /// <summary>
        /// The default name of tabular data table model.
        /// </summary>
        public const string DefaultTableModelName = "Tabular Data Table Model";

        /// <summary>
        /// The tabular data container.
        /// </summary>
        protected DataReference _tabularDataRef;
        /// <summary>
        /// The list of sheets to show.
        /// </summary>
        protected List<ISheetInfo> _sheets;
        /// <summary>
        /// The list of sheet providers, one for each sheet.
        /// </summary>
        internal List<TabularDataSheetProvider> _sheetProviders;
        /// <summary>
        /// The dictionary of start row index for each sheets.
        /// </summary>
        private Dictionary<TabularDataSheetProvider, int> _sheetLocationIndexes;

        /// <summary>
        /// The tabular data container.
        /// </summary>
        protected ITabularData _tabularData;
        /// <summary>
        /// The total column count.
        /// </summary>
        protected int _colCount;
        /// <summary>
        /// Flag to indicate that cache data is dirty.
        /// </summary>
        private bool _cacheDirty;

        /// <summary>
        /// The sorted columns.
        /// </summary>
        protected List<Column> _sortedColumns;
        /// <summary>
        /// Indicate if each sorted column should be sorted in ascending.
        /// </summary>
        protected List<bool> _sortAscending;
        /// <summary>
        /// Indicate to which column each displayed row should map.
        /// </summary>
        protected Dictionary<int, int> _sortedIndex;
        /// <summary>
        /// Indicate the sorted columns in each sheet.
        /// </summary>
        internal Dictionary<ISheetInfo, string> _sortedColumnsInSheet = new Dictionary<ISheetInfo, string>();

        /// <summary>
        /// Is displayed table as read-only.
        /// </summary>
        protected bool _isReadOnly;
        /// <summary>
        /// Flag to indicate if sheet index should be shown.
        /// </summary>
        protected bool _showSheetIndex;
        /// <summary>
        /// Flag to indicate if unit should be shown.
        /// </summary>
        protected bool _showUnit = true;
        /// <summary>
        /// Flag to indicate if Qualfier should be shown (old layout).
        /// </summary>
        protected bool _showQualifier;
        /// <summary>
        /// Flag to indicate if row names should be shown.
        /// </summary>
        protected bool _allowDeleteRow = true;
        /// <summary>
        /// Flag to indicate if undefined value should be shown as blank.
        /// </summary>
        protected bool _showUndefinedAsBlank = true;
        /// <summary>
        /// Flag to indicate if same unit for a parameter should be enforced.
        /// </summary>
        protected bool _useSingleUnitForColumn = true;

        private Melmedex.UI.Coordinate _dvCoord = new Melmedex.UI.Coordinate();

        /// <summary>
        /// Undefined value of double.
        /// </summary>
        protected internal double _undefinedDoubleValue = 7.888609052210118e-31;
        /// <summary>
        /// Undefined value of int.
        /// </summary>
        protected internal int _underfinedIntValue;
        /// <summary>
        /// Undefined value of unit.
        /// </summary>
        protected internal string _undefinedUnit = "undefval";

        private int _unitRow = -999;
        private int _sheetRowStartIndex = 0;

        protected bool _showHeaderRowsForEachSheet;
        protected bool _arrangeSheetsVertically = true;
        protected bool _separateDependentValues;

        private int _focusedRow = -1;
        private int _focusedColumn = -1;

        /// <summary>
        /// The tabular data view instance.
        /// </summary>
        protected internal TabularView _view = null;
        /// <summary>
        /// The observed view name.
        /// </summary>
        protected string _observedView = null;

        private TabularDataFilterTableModel _filterTable;

        /// <summary>
        /// Constructor of TabularDataTableModel.
        /// </summary>
        /// <param name="tabularDataRef"> The tabular data container. </param>
        /// <param name="sheet"> The sheet info representing the sheet to show. </param>
        public TabularDataTableModel(DataReference tabularDataRef, ISheetInfo sheet)
            : this(tabularDataRef, new ISheetInfo[] { sheet })
        { }

        /// <summary>
        /// Constructor of TabularDataTableModel.
        /// </summary>
        /// <param name="tabularDataRef"> The tabular data container. </param>
        /// <param name="sheets"> The list of sheets to show. </param>
        public TabularDataTableModel(DataReference tabularDataRef, IEnumerable<ISheetInfo> sheets)
            : this()
        {
            SetTabularData(tabularDataRef, sheets);
        }

        /// <summary>
        /// Constructor of TabularDataTableModel.
        /// </summary>
        public TabularDataTableModel()
        {
            UIManager.Instance.EventManager.Subscribe(this);
        }

        /// <summary>
        /// Release the resource used by the object.
        /// </summary>
        public override void Dispose()
        {
            // Decouple this table model from the view
            if ((UIManager.Instance.EventManager != null) &&
                UIManager.Instance.EventManager.IsObserverSubscribed(this))
            {
                UIManager.Instance.EventManager.Unsubscribe(this);
            }

            if (_sheetProviders != null)
            {
                foreach (TabularDataSheetProvider provider in _sheetProviders)
                {
                    provider.Dispose();
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// Gets or sets a flag that displayed table is read-only
        /// </summary>
        public bool ReadOnly
        {
            get { return _isReadOnly; }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    ClearCacheData(true, false);
                    NotifyObservers(TableModelEvent.UPDATE);
                    NotifyFilterTableToRefresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag to show undefined value as blank.
        /// </summary>
        public bool ShowUndefinedAsBlank
        {
            get { return _showUndefinedAsBlank; }
            set
            {
                if (_showUndefinedAsBlank != value)
                {
                    _showUndefinedAsBlank = value;

                    NotifyObservers("TableCellChanged");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of untitled double.
        /// </summary>
        /// <remarks> Only the <see cref="GetCellData"/> cpontrolled cell will check this. </remarks>
        public double UndefinedDoubleValue
        {
            get { return _undefinedDoubleValue; }
            set
            {
                _undefinedDoubleValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the value of unidentified integer.
        /// </summary>
        /// <remarks> Only the <see cref="GetCellData"/> cpontrolled cell will check this. </remarks>
        public int UndefinedIntValue
        {
            get { return _underfinedIntValue; }
            set
            {
                _underfinedIntValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the unit for undefined values.
        /// </summary>
        /// <remarks> Only the <see cref="GetCellData"/> cpontrolled cell will check this. </remarks>
        public string UndefinedUnit
        {
            get { return _undefinedUnit; }
            set
            {
                _undefinedUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets the ability of delete an entire row.
        /// </summary>
        public bool AllowDeleteRow
        {
            get { return (_allowDeleteRow && !ReadOnly); }
            set { _allowDeleteRow = value; }
        }

        /// <summary>
        /// Gets the start index of the value row.
        /// </summary>
        public int ValueRowStartIndex
        { get { return _sheetRowStartIndex; } }

        /// <summary>
        /// Gets or sets a flag that sheet index should be shown.
        /// </summary>
        public bool ShowSheetIndex
        {
            get { return _showSheetIndex; }

            set
            {
                if (_showSheetIndex != value)
                {
                    _showSheetIndex = value;
                    NotifyObservers(TableModelEvent.CELLCHANGE);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag that unit should be shown.
        /// </summary>
        public bool ShowUnitRow
        {
            get { return _showUnit; }

            set
            {
                if (_showUnit != value)
                {
                    _showUnit = value;

                    ClearCacheData(true, false);
                    NotifyObservers("TableRowDelete");
                }
            }
        }

        /// <summary>
        /// Determine if unit should be shown for a specific sheet.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <returns> True if unit should be shown for the sheet. </returns>
        protected virtual bool ShowUnitRowForSheet(ISheetInfo sheet)
        { return false; }

        /// <summary>
        /// Gets or sets a flag to enforce same unit for a variable.
        /// </summary>
        public bool UseSingleUnitForColumn
        {
            get { return (OptionsHelper.UseProjectUnit || _useSingleUnitForColumn); }
            set
            {
                if (_useSingleUnitForColumn != value)
                {
                    _useSingleUnitForColumn = value;
                    NotifyObservers("TableRowDelete");
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag that Qualifier/variable type row should be shown.
        /// </summary>
        public bool ShowQualifierRow
        {
            get { return _showQualifier; }
            set
            {
                if (_showQualifier != value)
                {
                    _showQualifier = value;
                    ClearCacheData(true, false);
                    NotifyObservers("TableRowDelete");
                }
            }
        }

        /// <summary>
        /// A flag on if header rows should be shown for each sheet.
        /// </summary>
        public bool ShowHeaderRowForEachSheet
        {
            get
            {
                return _showHeaderRowsForEachSheet && _arrangeSheetsVertically;
            }
            set
            {
                if (_showHeaderRowsForEachSheet != value)
                {
                    _showHeaderRowsForEachSheet = value;
                    ClearCacheData(true, false);

                    NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        /// <summary>
        /// A flag of if dependent variables should be seperated from independent variables in showing value for specific sheet.
        /// </summary>
        public bool ShowDependentVariablesInSeparateTable
        {
            get
            {
                return _separateDependentValues;
            }
            set
            {
                if (_separateDependentValues != value)
                {
                    _separateDependentValues = value;
                    ClearCacheData(true, true);

                    NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        protected bool ArrangeSheetsVeritcally
        {
            get
            {
                return _arrangeSheetsVertically;
            }
        }

        /// <summary>
        /// Gets the tabular data container reference.
        /// </summary>
        public DataReference TabularDataRef
        { get { return _tabularDataRef; } }

        /// <summary>
        /// Gets the original tabular data instance.
        /// </summary>
        internal ITabularData OriginalTabularData
        { get { return _tabularData; } }

        /// <summary>
        /// Gets the sheet infos for the table model.
        /// </summary>
        public ISheetInfo[] SheetInfos
        {
            get
            {
                if (_sheets != null)
                {
                    return _sheets.ToArray();
                }
                else
                {
                    return new ISheetInfo[0];
                }
            }
        }

        /// <summary>
        /// Gets the default sheet info for the table model.
        /// </summary>
        public virtual ISheetInfo DefaultSheetInfo
        {
            get
            {
                if (_sheets != null && _sheets.Count > 0)
                {
                    return _sheets[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the observed view name.
        /// </summary>
        /// <remarks>
        /// When set a view name, the data will be populated according to view's selection.
        /// </remarks>
        public string ObservedView
        {
            get { return _observedView; }

            set { _observedView = value; }
        }

        /// <summary>
        /// Gets the tabular data view.
        /// </summary>
        protected TabularView TabularView
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets the cell data at specified row and column.
        /// </summary>
        /// <param name="row"> The row. </param>
        /// <param name="column"> The column. </param>
        /// <returns>The information stored at the [row,column] position of the spreadsheet.</returns>
        public override TableCellInfo GetCellData(Row row, Column column)
        {
            TableCellInfo cellInfo = null;

            // Rows above the sheet start are the shared name and unit rows; they are resolved
            // against the variable info rather than a sheet's data.
            if (row.Index < _sheetRowStartIndex)
            {
                cellInfo = GetVariableInfoCell(row, column);
            }
            else if (row.Index >= _sheetRowStartIndex)
            {
                int rowIndex = row.Index;
                int colIndex = column.Index;
                ISheetInfo sheet;
                // to be optimized
                TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
                if (provider != null)
                {
                    cellInfo = provider.GetCellData(rowIndex, colIndex);
                }
                else
                {
                    cellInfo = null;
                }
            }

            return cellInfo;
        }

        /// <summary>
        /// Retreives data for the specified cell.
        /// </summary>
        /// <param name="column">Column index (0 based) that the cell is in.</param>
        /// <param name="cell">CellInfo the cell in which the value is displayed.</param>
        /// <returns>The data (as displayed) in the cell.</returns>
        /// <remarks>
        /// In equal match, this is the function to replace the <see cref="GetCellData"/> function.
        /// </remarks>
        public override object QueryCellData(int column, TableCellInfo cell)
        {
            if (cell != null)
            {
                return cell.DisplayText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the collection of columns contained in this model.
        /// </summary>
        public override List<Column> GetColumns()
        {
            // Refreshing the cache here only resets the view options; the providers rebuild their
            // own caches on demand.
            if (_cacheDirty)
            {
                RefreshCacheData();
            }

            List<Column> columns = new List<Column>();

            // Cleared first so that an empty model reports zero columns to SetRangeValue's
            // paste-width check.
            _colCount = 0;
            if (_tabularData == null)
            {
                return columns;
            }
            if (_sheetProviders == null)
            {
                return columns;
            }
            int colIndex = 0;
            foreach (TabularDataSheetProvider provider in _sheetProviders)
            {
                List<Column> providerColumns = provider.GetColumns();
                if (ArrangeSheetsVeritcally)
                {
                    // When stacked vertically, all sheets share the same columns, so each
                    // provider's list replaces the previous one and the last provider's columns
                    // are kept.
                    columns = providerColumns;
                    if (provider.ColumnToFocus >= 0)
                    {
                        // A pending focus request is taken once and then cleared on the provider,
                        // so AdjustSavedUIState applies it a single time.
                        _focusedColumn = provider.ColumnToFocus;
                        provider.ColumnToFocus = -1;
                    }
                }
                else
                {
                    // In side-by-side mode each provider's start column is recorded here, and its
                    // columns are renumbered into one run. For example, sheets of 3 and 4 columns
                    // start at 0 and 3, and give columns 0 to 6 labelled alphabetically from index
                    // 0 to 6.
                    _sheetLocationIndexes[provider] = colIndex;
                    foreach (Column c in providerColumns)
                    {
                        Column newCol = new Column(IDManager.GetAlphabeticLabelFromIndex(colIndex), colIndex++);
                        newCol.HasUnit = c.HasUnit;
                        newCol.IsSortable = c.IsSortable;
                        newCol.SortingMethod = c.SortingMethod;
                        newCol.Style = c.Style;
                        newCol.Tag = c.Tag;
                        columns.Add(newCol);
                    }
                    if (provider.ColumnToFocus >= 0)
                    {
                        // The provider's local focus column is shifted by the sheet's start column
                        // to give a table column.
                        _focusedColumn = _sheetLocationIndexes[provider] + provider.ColumnToFocus;
                        provider.ColumnToFocus = -1;
                    }
                }
            }

            _colCount = columns.Count;

            return columns;
        }

        /// <summary>
        /// Gets the collection of rows contained in this model.
        /// </summary>
        public override List<Row> GetRows()
        {
            List<Row> rows = new List<Row>();

            if (_tabularData == null)
            {
                return rows;
            }

            // The shared header rows are counted from zero again on every call, and this count
            // becomes the offset for every sheet's first row.
            _sheetRowStartIndex = 0;
            _unitRow = -999;

            // Special rows.

            // A single header row
            if (_sheetProviders.Count > 1 && !ShowHeaderRowForEachSheet)
            {
                // Id hearder.
                Row row;

                Row idRow;
                idRow = new Row("" + (_sheetRowStartIndex + 1), _sheetRowStartIndex++);
                idRow.Style = Row.RowStyle.InEditable;
                rows.Add(idRow);

                // Unit.
                if (ShowUnitRow && _sheetProviders[0].HasUnitToShow)
                {
                    // The unit row index is kept so that GetVariableInfoCell and SetCellValue can
                    // recognise this row. It is reset on each call, so no row matches it when the
                    // row is not added.
                    _unitRow = _sheetRowStartIndex++;
                    row = new Row("" + (_unitRow + 1), _unitRow);
                    row.Style = Row.RowStyle.UnitRow;
                    rows.Add(row);
                }
            }

            // Rows for each sheet.
            int rowStartIndex = _sheetRowStartIndex;
            int rowStartIndexInColumnMode = 0;

            foreach (TabularDataSheetProvider provider in _sheetProviders)
            {
                if (ArrangeSheetsVeritcally)
                {
                    // Records each sheet's first row in the combined table;
                    // FindSheetProviderByLocation relies on these values.
                    _sheetLocationIndexes[provider] = rowStartIndex;
                }

                // A single sheet always shows its own header rows, because no shared header is
                // added for it above.
                provider.InternalSetShowSheetHeaderRows(ShowHeaderRowForEachSheet || _sheetProviders.Count == 1);
                provider.InternalSetShowUnitRow(ShowUnitRowForSheet(provider.SheetInfo));
                provider.InternalSetShowGroupName(_sheetProviders.Count > 1);

                if (ArrangeSheetsVeritcally)
                {
                    List<Row> providerRows = provider.GetRows();

                    foreach (Row row in providerRows)
                    {
                        row.Index = rowStartIndex++;
                        rows.Add(row);
                    }
                }
                else
                {
                    List<Row> providerRows = provider.GetRows();

                    // In side-by-side mode the rows are shared across sheets, so only the rows
                    // beyond those already collected are appended; earlier providers' rows stand
                    // for the overlapping part.
                    if (providerRows.Count > rowStartIndexInColumnMode)
                    {
                        for (int index = rowStartIndexInColumnMode; index < providerRows.Count; index++)
                        {
                            providerRows[index].Index = rowStartIndex++;
                            rows.Add(providerRows[index]);
                        }
                        rowStartIndexInColumnMode = providerRows.Count;
                    }
                }

                // Only the first provider asking to stay on its new data row sets the focus row,
                // which is the last row appended so far; later requests stay pending until the
                // focus is consumed.
                if (provider.StayOnNewDataRow)
                {
                    if (_focusedRow < 0)
                    {
                        // The flag is cleared only when the focus is taken, so a provider whose
                        // request was not honoured keeps it for a later call.
                        _focusedRow = rowStartIndex - 1;
                        provider.StayOnNewDataRow = false;
                    }
                }
            }

            return rows;
        }

        public override string Label
        {
            get
            {
                if ((_dvCoord.Column != -1) && (_tabularData != null))
                {
                    return Message.Format("Tabular Data of Outline : {0} {1}", IDManager.GetAlphabeticLabelFromCoordinate(_dvCoord), _tabularData.Name);
                }
                else if (_tabularData != null)
                {
                    return _tabularData.Name;
                }

                return Message.Format("No Data");
            }
        }

        /// <summary>
        /// Sets the cell data at specified row and column.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value text.</param>
        /// <returns>True if the value at the cell changed.</returns>
        public override bool SetCellValue(Row row, Column column, string value)
        {
            if (ReadOnly)
            {
                // Shouldn't come here. Just in case
                return false;
            }

            // The shared unit row sets a whole column's unit, not a single cell's value.
            if (row.Index == _unitRow)
            {
                return SetUnitForColumn(column, value);
            }

            ISheetInfo sheet;
            int rowIndex = row.Index;
            int colIndex = column.Index;
            // to be optimized
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);

            if (provider == null)
            {
                return false;
            }

            return provider.SetCellValue(rowIndex, colIndex, value);
        }

        /// <summary>
        /// Whether the set bulk value should be performed in single command.
        /// </summary>
        protected virtual bool SetBulkValueInSingleCommand
        { get { return true; } }

        /// <summary>
        /// Perform before set bulks of value.
        /// </summary>
        protected internal virtual void BeginSetBulkValue(ISheetInfo sheet)
        { }

        /// <summary>
        /// Perform after set bulks of value.
        /// </summary>
        protected internal virtual void EndSetBulkValue(ISheetInfo sheet)
        { }

        /// <summary>
        /// Sets the specified cell values for the range of cells starting at the specified cell.
        /// </summary>
        /// <param name="row">The starting row. The top-left corner of the range of cell values to set in the model.</param>
        /// <param name="column">The starting column. The top-left corner of the range of cell values to set in the model.</param>
        /// <param name="values">A 2D array of values to put in the range of cells in the model.</param>
        /// <returns>True if the specified cells were set.</returns>
        public override bool SetRangeValue(Row row, Column column, string[,] values)
        {
            int rows = values.GetLength(0);
            int cols = values.GetLength(1);


            // The paste width is compared against _colCount from the last GetColumns call. For
            // example, with 5 columns, pasting 3 columns at index 3 needs 6 and triggers the
            // question.
            if ((column.Index + cols) <= _colCount)
            {
                // Continue since the paste range fits inside the grid
            }
            else if (Melmedex.UI.Toolkit.MessageBox.Show(UIManager.Instance.GetActiveWorkspace().FrameWindow.Window,
                         Message.Format("Clipboard data has more columns than the tabular pane. Do you want to continue the paste operation?"),
                         Message.Format("Question"),
                         Melmedex.UI.Toolkit.MessageBoxType.Question,
                         Melmedex.UI.Toolkit.MessageBoxButtons.YesNo) == Melmedex.UI.Toolkit.DialogResult.No)
            {
                return false;
            }

            // The read-only check comes after the question, so a read-only table can still show it
            // before refusing.
            if (ReadOnly)
            {
                // Shouldn't come here. Just in case
                return false;
            }

            ISheetInfo sheet;
            int rowIndex = row.Index;
            int colIndex = column.Index;
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);

            if (provider == null)
            {
                return false;
            }

            // By default the whole range goes to the provider in one call between the begin and
            // end hooks, so derived models can group the change as one command. The cell-by-cell
            // path skips null entries and reports a change if any cell changed.
            if (SetBulkValueInSingleCommand)
            {
                BeginSetBulkValue(sheet);
                bool result = provider.SetRangeValue(rowIndex, colIndex, values);
                EndSetBulkValue(sheet);

                return result;
            }
            else
            {
                bool changed = false;
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (values[i, j] != null)
                        {
                            // Cell coordinates are offsets from the provider-local start, so a
                            // paste that runs past this sheet is still sent to the same provider.
                            changed |= provider.SetCellValue(rowIndex + i, colIndex + j, values[i, j]);
                        }
                    }
                } 

                return changed;
            }
        }

        /// <summary>
        /// Provides an opportunity to adjust the UI state that has been retrieved from the view, 
        /// or adjusting the UI state that will be set in the view.
        /// </summary>
        /// <param name="view">view UI state to adjust</param>
        /// <param name="forModelHook">Flag to indicate restore pending.</param>
        protected internal override void AdjustSavedUIState(View view, bool forModelHook)
        {
            TableViewUIState tableUIState = UIState as TableViewUIState;
            // A pending focus from GetRows/GetColumns is applied only when the saved selection is
            // the header cell just above or just to the left of it, so a selection the user moved
            // elsewhere is kept. It is cleared afterwards either way.
            if (_focusedRow >= 0)
            {
                if ((tableUIState.SelectedCell.X == 0 && tableUIState.SelectedCell.Y == _focusedColumn + 1) ||
                    (tableUIState.SelectedCell.X == _focusedRow - 1 && tableUIState.SelectedCell.Y == _focusedColumn))
                {
                    tableUIState.SetFocusedCell(_focusedRow, _focusedColumn, null, string.Empty);
                }

                _focusedRow = -1;
                _focusedColumn = -1;
            }
            else if (tableUIState.LastFocusedCell.X == -1 && ValueRowStartIndex >= 0 && _tabularData != null && _sheetProviders != null)
            {
                int rowIndex = ValueRowStartIndex, colIndex = 0;
                ISheetInfo sheet;
                TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
                if (provider != null)
                {
                    if (provider.ValueRowStartIndex >= 0)
                    {
                        rowIndex = ValueRowStartIndex + provider.ValueRowStartIndex;
                    }
                    else if (provider.NewRowIndex >= 0)
                    {
                        rowIndex = ValueRowStartIndex + provider.NewRowIndex;
                    }
                }

                tableUIState.SetFocusedCell(rowIndex, colIndex, null, null);
            }

            base.AdjustSavedUIState(view, forModelHook);
        }

        /// <summary>
        /// Generate the <see cref="DataSpec"/> for the variable.
        /// </summary>
        /// <param name="variable"> The variable info. </param>
        /// <returns> The data spec for the variable. </returns>
        protected internal virtual DataSpec GenerateSpecForVariable(ISheetInfo sheet, IVariableInfo varInfo)
        {
            // Returns null for any data type not listed, so callers must handle a missing spec.
            DataSpec spec = null;

            bool varReadOnly = IsVariableReadOnly(sheet, varInfo);

            switch (varInfo.DataType)
            {
                case DatamType.DMT_SWITCH:
                    {
                        spec = new BooleanSpec();
                        // A cell is editable only when neither the whole table nor the variable is
                        // read-only.
                        spec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                    }
                    break;
                case DatamType.DMT_DISCRETE:
                case DatamType.DMT_REAL:
                    {
                        RealSpec<double> doubleSpec = new RealSpec<double>();
                        doubleSpec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                        doubleSpec.UndefinedValue = UndefinedDoubleValue;

                        spec = doubleSpec;
                    }
                    break;
                case DatamType.DMT_INTEGER:
                    {
                        spec = new IntegerSpec<int>();
                        spec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

                        (spec as IntegerSpec<int>).UndefinedValue = UndefinedIntValue;
                    }
                    break;
                case DatamType.DMT_QUANTITY:
                    {
                        QuantitySpec quantitySpec = new QuantitySpec();
                        quantitySpec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

                        // Without a unit, the undefined marker is a plain double; with one, it is
                        // a Quantity in that unit, so it can match values carried with units.
                        if (string.IsNullOrEmpty(varInfo.Unit))
                        {
                            quantitySpec.UndefinedValue = UndefinedDoubleValue;
                        }
                        else
                        {
                            quantitySpec.UndefinedValue = new Quantity(UndefinedDoubleValue, varInfo.Unit);
                        }

                        quantitySpec.QuantityName = varInfo.QuantityType;
                        spec = quantitySpec;
                    }
                    break;
                case DatamType.DMT_STRING:
                    {
                        spec = new StringSpec();
                        spec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                        break;
                    }
                case DatamType.DMT_COUNTER:
                    {
                        spec = new IntegerSpec<uint>();
                        spec.Access = (_isReadOnly || varReadOnly) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                        (spec as IntegerSpec<uint>).UndefinedValue = UndefinedIntValue;
                        break;
                    }
            }

            return spec;
        }

        /// <summary>
        /// Always returns true, even when no provider changed its unit. When stacked vertically,
        /// all sheets share the column layout, so the unit is applied to every sheet.
        /// </summary>
        protected internal virtual bool SetUnitForColumn(Column column, string value)
        {
            if (ArrangeSheetsVeritcally)
            {
                foreach (TabularDataSheetProvider provider in _sheetProviders)
                {
                    BeginSetBulkValue(provider.SheetInfo);
                    if (provider.SetCurrentUnitForColumn(column.Index, value))
                    {
                        NotifyObservers(TableModelEvent.CELLCHANGE);
                    }
                    EndSetBulkValue(provider.SheetInfo);
                }
            }
            else
            {
                ISheetInfo sheet;
                int rowIndex = 0;
                int colIndex = column.Index;
                // to be optimized
                TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);

                if (provider != null)
                {
                    BeginSetBulkValue(provider.SheetInfo);
                    if (provider.SetCurrentUnitForColumn(colIndex, value))
                    {
                        NotifyObservers(TableModelEvent.CELLCHANGE);
                    }
                    EndSetBulkValue(provider.SheetInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Indicate if all the cells in the column has the same unit. For unit editing that may supported as coloumn operation.
        /// </summary>
        /// <param name="column"> The column to check. </param>
        /// <returns> True if all cells in the column should have the same unit. </returns>
        internal bool SameUnitForColumn(Column column)
        {
            // When stacked vertically, the first sheet's variable stands for the column in all
            // sheets.
            if (ArrangeSheetsVeritcally)
            {
                if (_sheetProviders.Count > 0)
                {
                    IVariableInfo varInfo = _sheetProviders[0].GetVariableInfo(column.Index);
                    return _sheetProviders[0].SameUnitInVariable(varInfo);
                }
            }
            else
            {
                ISheetInfo sheet;
                int rowIndex = 0;
                int colIndex = column.Index;
                // to be optimized
                TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);

                if (provider != null)
                {
                    IVariableInfo varInfo = provider.GetVariableInfo(colIndex);
                    return provider.SameUnitInVariable(varInfo);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a Flag indicating if the specified operation is supported.
        /// </summary>
        /// <remarks> An override of the <see cref="TableModel"/> method. </remarks>
        /// <param name="operation">Model operation.</param>
        /// <param name="row">Table row.</param>
        /// <param name="column">Table column.</param>
        /// <returns>A Flag indicating if the specified operation is supported.</returns>
        public override bool IsOperationSupported(TableModelOptions operation, Row row, Column column)
        {
            switch (operation)
            {
                case TableModelOptions.toAllowDeleteRow:
                    {
                        if (!AllowDeleteRow)
                        {
                            return false;
                        }

                        // Deleting a row is refused for read-only sheets, for the new-row
                        // placeholder and for header rows above the sheet's first value row.
                        int rowIndex = row.Index;
                        int colIndex = column.Index;
                        ISheetInfo sheet;
                        TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
                        if (sheet != null)
                        {
                            if (provider.ReadOnly)
                            {
                                return false;
                            }
                            if (rowIndex == provider.NewRowIndex)
                            {
                                return false;
                            }
                            // rowIndex is local to the sheet at this point, so it is compared with
                            // the provider's own value start.
                            return rowIndex >= provider.ValueRowStartIndex;
                        }
                        else
                        {
                            return false;
                        }
                    }
            }
            return base.IsOperationSupported(operation, row, column);
        }

        /// <summary>
        /// Delete an entire row of data form the table.
        /// </summary>
        /// <param name="row"> The row to delete. </param>
        public override bool DeleteRow(Row row, int count)
        {

            ISheetInfo sheet;
            int rowIndex = row.Index;
            int colIndex = 0;
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);

            if (provider != null)
            {
                // The row index passed on is local to the provider.
                provider.DeleteRow(new Row(rowIndex), count);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Compare two value cells.
        /// </summary>
        /// <param name="data1"> First data. </param>
        /// <param name="data2"> Second data. </param>
        /// <returns> 1 if data1 > data2, 0 if they are equal, -1 if data 1 less than data2. </returns>
        protected internal override int Compare(int rowIndex1, int rowIndex2, int column, object data1, object data2)
        {
            // FindSheetProviderByLocation changes rowIndex1 and column in place. Rows from
            // different sheets keep their table order, using the table row indexes taken before
            // conversion.
            ISheetInfo sheet1 = null;
            int tableRow1 = rowIndex1;
            int tableRow2 = rowIndex2;
            int column2 = column;
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex1, ref column, out sheet1);
            ISheetInfo sheet2 = null;
            // Each call converts its own copy of the table column.
            if ((provider == null) ||
                (provider != FindSheetProviderByLocation(ref rowIndex2, ref column2, out sheet2)))
                return tableRow1.CompareTo(tableRow2);

            return provider.CompareCells(rowIndex1, rowIndex2, column, data1, data2);
        }

        /// <summary>
        /// Find the sheet provider according to the row and row index.
        /// </summary>
        /// <param name="rowIndex"> The row index on input of the start location of the provider.
        ///  On output, the row index from the provider's perspective. </param>
        /// <param name="colIndex">  The column index on input of the start location of the provider.
        ///  On output, the row column from the provider's perspective. </param>
        /// <param name="sheet"> On output, the sheet the provider is providing. </param>
        /// <returns> The sheet provider. </returns>
        internal TabularDataSheetProvider FindSheetProviderByLocation(ref int rowIndex, ref int colIndex, out ISheetInfo sheet)
        {
            // Walks the providers in order and returns the one whose start index (row when stacked
            // vertically, column otherwise) is the last one not greater than the location. Each
            // provider is tested only once its successor is reached, because the successor's start
            // bounds its range; the final provider takes everything past its start. On return the
            // indexes are made relative to that provider, and in side-by-side mode the shared
            // header rows are removed from the row index as well.
            TabularDataSheetProvider lastSheet = null;

            foreach (TabularDataSheetProvider provider in _sheetProviders)
            {
                if (lastSheet != null)
                {
                    if (ArrangeSheetsVeritcally)
                    {
                        // The start indexes come from GetRows (vertical) or GetColumns (side by
                        // side). Until those have run, every entry is still -1 from
                        // SetTabularDataInstance, so no range test matches and the fallback below
                        // picks the last provider.
                        if (_sheetLocationIndexes[lastSheet] <= rowIndex && _sheetLocationIndexes[provider] > rowIndex)
                        {
                            rowIndex -= _sheetLocationIndexes[lastSheet];
                            sheet = lastSheet.SheetInfo;
                            return lastSheet;
                        }
                    }
                    else
                    {
                        if (_sheetLocationIndexes[lastSheet] <= colIndex && _sheetLocationIndexes[provider] > colIndex)
                        {
                            colIndex -= _sheetLocationIndexes[lastSheet];
                            rowIndex -= _sheetRowStartIndex;
                            sheet = lastSheet.SheetInfo;
                            return lastSheet;
                        }
                    }
                }
                lastSheet = provider;
            }
            // Any location beyond the last start falls to the last provider, so a location below
            // the first start also ends up here when there is only one provider, and the adjusted
            // index can then be negative.
            if (lastSheet != null)
            {
                if (ArrangeSheetsVeritcally)
                {
                    rowIndex -= _sheetLocationIndexes[lastSheet];
                    sheet = lastSheet.SheetInfo;
                    return lastSheet;
                }
                else
                {
                    colIndex -= _sheetLocationIndexes[lastSheet];
                    rowIndex -= _sheetRowStartIndex;
                    sheet = lastSheet.SheetInfo;
                    return lastSheet;
                }
            }

            // Reached only when there are no providers; callers must check for a null result.
            sheet = null;
            return null;
        }

        /// <summary>
        /// Only the sheet is returned; the converted indexes are discarded.
        /// </summary>
        protected ISheetInfo FindSheetByLocation(int rowIndex, int colIndex)
        {
            ISheetInfo sheet;
            FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
            return sheet;
        }

        /// <summary>
        /// The sorted columns.
        /// </summary>
        protected internal override string SortedColumns
        {
            get
            {
                // Should be sorted when separate the sorted column in sheets
                if ((_tabularData == null) || (_sheetProviders == null))
                {
                    return string.Empty;
                }
                // When stacked vertically, sorting is held by the first provider only.
                if (ArrangeSheetsVeritcally)
                {
                    if (_sheetProviders.Count > 0)
                    {
                        return _sheetProviders[0].SortedColumns;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // Side-by-side sort strings are joined with ';'. Column indexes are shifted by
                    // each provider's start column to give table columns.
                    string result = string.Empty;
                    foreach (TabularDataSheetProvider provider in _sheetProviders)
                    {
                        string sorted = OffsetSortedColumns(provider.SortedColumns, _sheetLocationIndexes[provider]);
                        // Once result is non-empty, a provider with no sort adds nothing. While
                        // result is still empty, the provider's string, which may itself be empty,
                        // replaces it.
                        if (result != string.Empty)
                        {
                            // Ending with a dilimiter.
                            if (sorted != string.Empty)
                            {
                                result += ";" + sorted;
                            }
                        }
                        else
                        {
                            result = sorted;
                        }
                    }
                    return result;
                }
            }

            set
            {
                if (_sheetProviders == null)
                {
                    return;
                }

                if (ArrangeSheetsVeritcally)
                {
                    if (_sheetProviders.Count > 0)
                    {
                        _sheetProviders[0].SortedColumns = value;
                    }
                }
                else
                {
                    // Clear before setting.
                    foreach (TabularDataSheetProvider provider in _sheetProviders)
                    {
                        provider.SortedColumns = string.Empty;
                    }

                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }

                    int rowIndex = 0;
                    ISheetInfo sheet = null;

                    // Each entry is a table column index with an optional trailing '+' or '-' for
                    // the order; for example "4-" means column 4, descending. A non-numeric entry
                    // makes int.Parse throw.
                    string[] columnSortInfo = value.Split(new char[] { ';' });
                    foreach (string info in columnSortInfo)
                    {
                        int columnIndex = 0;
                        string sortOrder = null;
                        if (info.EndsWith("+") || info.EndsWith("-"))
                        {
                            columnIndex = int.Parse(info.Substring(0, info.Length - 1));
                            sortOrder = info[info.Length - 1].ToString();
                        }
                        else
                        {
                            columnIndex = int.Parse(info);
                        }

                        // rowIndex is shared across loop passes and is shifted by the header
                        // offset on each call. Only the column matters here, and it becomes local
                        // to the sheet.
                        TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref columnIndex, out sheet);
                        if (provider != null)
                        {
                            if (provider.SortedColumns == string.Empty)
                            {
                                provider.SortedColumns = columnIndex.ToString() + (sortOrder != null ? sortOrder : string.Empty);
                            }
                            else
                            {
                                provider.SortedColumns += ";" + columnIndex.ToString() + (sortOrder != null ? sortOrder : string.Empty);
                            }
                        }
                    }
                }
            }
        }

        private static string OffsetSortedColumns(string sortedColumns, int offset)
        {
            if (string.IsNullOrEmpty(sortedColumns) || offset <= 0)
            {
                return sortedColumns;
            }
            string[] parts = sortedColumns.Split(new char[] { ';' });
            for (int i = 0; i < parts.Length; i++)
            {
                string info = parts[i];
                if (info.Length == 0)
                {
                    continue;
                }
                string sortOrder = string.Empty;
                if (info.EndsWith("+") || info.EndsWith("-"))
                {
                    sortOrder = info.Substring(info.Length - 1);
                    info = info.Substring(0, info.Length - 1);
                }
                parts[i] = (int.Parse(info) + offset).ToString() + sortOrder;
            }
            return string.Join(";", parts);
        }

        /// <summary>
        ///  Test a specific column to see if it is sorted.
        /// </summary>
        /// <param name="colIndex"> Index of the column to test. </param>
        /// <returns> True if the column is the sorted columns, and any of its sorted column, otherwise false. </returns>
        internal override bool IsSortedColumn(int colIndex)
        {
            ISheetInfo sheet;
            int rowIndex = 0;
            // to be optimized
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
            return (provider != null && provider.IsSortedColumn(colIndex));
        }

        /// <summary>
        /// Test a specific colum to see if the sorting is assending.
        /// </summary>
        /// <param name="colIndex"> Index of the column to test. </param>
        /// <returns>  True if the column is sorted by ascending, otherwise false. </returns>
        internal override bool IsSortByAscending(int colIndex)
        {
            ISheetInfo sheet;
            int rowIndex = 0;
            // to be optimized
            TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
            return provider != null && provider.IsSortByAscending(colIndex);
        }

        /// <summary>
        /// Get the special variable info cell in the first column or the unit row.
        /// </summary>
        /// <param name="row"> The row to test. </param>
        /// <param name="column"> The column to test. </param>
        /// <returns> The cell if row is name/type/unit row, otherwise null. </returns>
        protected TableCellInfo GetVariableInfoCell(Row row, Column column)
        {
            int localRowIndex = row.Index;
            int localColIndex = column.Index;
            TabularDataSheetProvider provder = null;

            // to be optimzied
            if (ArrangeSheetsVeritcally)
            {
                if (_sheetProviders.Count > 0)
                {
                    provder = _sheetProviders[0];
                }
            }
            else
            {
                ISheetInfo sheet;
                provder = FindSheetProviderByLocation(ref localRowIndex, ref localColIndex, out sheet);
            }

            if (provder != null)
            {
                // Row 0 is always the variable name row.
                if (row.Index == 0)
                {
                    return provder.GetVariableNameCell(localColIndex);
                }
                else if (row.Index == _unitRow)
                {
                    return provder.GetUnitCell(localColIndex);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the current unit for the data in the column.
        /// </summary>
        /// <param name="column"> The column to test. </param>
        /// <returns> The current unit for the data in the column. </returns>
        internal string GetCurrentUnitForColumn(Column column)
        {
            int localRowIndex = 0;
            int localColIndex = column.Index;
            TabularDataSheetProvider provder = null;

            // to be optimzied
            if (ArrangeSheetsVeritcally)
            {
                if (_sheetProviders.Count > 0)
                {
                    provder = _sheetProviders[0];
                }
            }
            else
            {
                ISheetInfo sheet;
                provder = FindSheetProviderByLocation(ref localRowIndex, ref localColIndex, out sheet);
            }

            if (provder != null)
            {
                return provder.GetCurrentUnitForColumn(localColIndex);
            }
            else
            {
                return string.Empty;
            }
        }

        internal virtual bool AllowChangeUnit(Column column)
        {
            int localRowIndex = 0;
            int localColIndex = column.Index;
            TabularDataSheetProvider provder = null;

            // to be optimzied
            if (ArrangeSheetsVeritcally)
            {
                if (_sheetProviders.Count > 0)
                {
                    provder = _sheetProviders[0];
                }
            }
            else
            {
                ISheetInfo sheet;
                provder = FindSheetProviderByLocation(ref localRowIndex, ref localColIndex, out sheet);
            }

            // There is no null check here, so this needs at least one provider.
            IVariableInfo varInfo = provder.GetVariableInfo(localColIndex);
            if (IsVariableReadOnly(provder.SheetInfo, varInfo))
            {
                return false;
            }
            return AllowChangeUnit(varInfo);
        }

        /// <summary>
        /// Indicate if the variable unit can be changed.
        /// </summary>
        /// <param name="varInfo"> The variable to test. </param>
        /// <returns></returns>
        protected virtual bool AllowChangeUnit(IVariableInfo varInfo)
        {
            // Units cannot be changed per column while the project unit system is in use.
            return !OptionsHelper.UseProjectUnit;
        }

        /// <summary>
        /// Get the customized unit.
        /// </summary>
        /// <param name="varInfo"> The variable to test. </param>
        /// <returns></returns>
        protected internal virtual string GetCustomizedUnit(IVariableInfo varInfo)
        {
            return null;
        }

        /// <summary>
        /// Fill drop down content.
        /// </summary>
        /// <param name="qualifier"> The qualifier belongs to. </param>
        /// <param name="values"> Fill the values avaiable in the drop down. </param>
        /// <param name="labels"> Fill the labels display for values in the drop down. </param>
        protected void FillQualifierDropDown(IQualifier qualifier, ref List<string> values, ref List<string> labels, int level)
        {
        }

        /// <summary>
        /// Get the variable info for the sheet and particular index.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="columnIndex"> The column index to test. </param>
        /// <returns> The varible found. </returns>
        protected internal IVariableInfo GetVariableInfo(ISheetInfo sheet, int columnIndex)
        {
            // It should be moved to sheet provider
            if (ArrangeSheetsVeritcally)
            {
                foreach (TabularDataSheetProvider provider in _sheetProviders)
                {
                    // A null sheet means the first provider is used.
                    if (sheet == null)
                    {
                        return provider.GetVariableInfo(columnIndex);
                    }
                    if (provider.SheetInfo == sheet)
                    {
                        return provider.GetVariableInfo(columnIndex);
                    }
                }
            }
            else
            {
                int rowIndex = 0;
                ISheetInfo sheetInfo;
                TabularDataSheetProvider provider = FindSheetProviderByLocation(ref rowIndex, ref columnIndex, out sheetInfo);
                if (provider != null)
                {
                    return provider.GetVariableInfo(columnIndex);
                }
            }

            return null;
        }

        /// <summary>
        /// Determine if a specific double value is treated as an undefined value.
        /// </summary>
        /// <param name="value"> The value to test. </param>
        /// <returns> True if it is a undefined value. </returns>
        protected internal virtual bool IsUndefinedValue(double value)
        {
            // Zero is never treated as undefined, so a relative comparison is never made against
            // zero. Any other value within the relative tolerance of the undefined marker counts
            // as undefined.
            return value != 0 && Melmedex.Math.Compare.EqualRelative(value, _undefinedDoubleValue);
        }

        /// <summary>
        /// Receives and handles an Event.
        /// </summary>
        /// <param name="eventInfo"> An Event to handle.</param>
        public virtual void Receive(IEvent eventInfo)
        {
            if (DoProcessEvent(eventInfo))
            {
                // A model with no data that is still the view's current model is unhooked when
                // allowed; a model that is not on the view is left alone.
                if (_tabularDataRef == null || (_view != null && this._view.TableModel != this))
                {
                    if (_tabularDataRef == null && _view != null && this._view.TableModel == this && CanUnHookTableModel)
                    {
                        _view.UnhookViewModel(this);
                    }
                }
            }
        }

        /// <summary>
        /// Process a specific event.
        /// </summary>
        /// <param name="eventInfo"> The event to process. </param>
        /// <returns> True if the event is processed and the processing should be canceled, otherwise false. </returns>
        protected virtual bool DoProcessEvent(IEvent eventInfo)
        {
            if (DoProcessSelection(eventInfo))
            {
                return true;
            }

            StandardDataEvent standardDataEvent = eventInfo as StandardDataEvent;

            if (standardDataEvent != null && _tabularDataRef != null)
            {
                if (standardDataEvent.Name == "EntitiesDeleted")
                {
                    // Clears the model only when its own data entity is no longer alive.
                    if (!_tabularDataRef.IsAlive)
                    {
                        SetTabularData(null, null);

                        return true;
                    }
                }
                else if (standardDataEvent.Name == "EntityModified")
                {
                    // A modification that keeps the same set of sheets leaves the model as it is.
                    // Only a change in count or membership rebuilds the providers.
                    if (standardDataEvent.GetDataEntities().Contains(this._tabularDataRef))
                    {
                        // The tabular data has been modified, so the available sheets may have changed.
                        bool bChanged = false;

                        // List the available sheets again (like SetTabularData).
                        List<ISheetInfo> newSheets = new List<ISheetInfo>(GetAvailableSheets(this._tabularDataRef));

                        // Then, test any difference comparing the new sheets(available sheets) with the old _sheets(available sheets).

                        if (newSheets.Count != _sheets.Count)
                            bChanged = true;
                        else
                        {
                            for (int i = 0; i < newSheets.Count; i++)
                            {
                                if (!_sheets.Contains(newSheets[i]))
                                {
                                    bChanged = true;
                                    break;
                                }
                            }
                        }

                        // If the sheets changed, reset all data from the tabular data.
                        if (bChanged)
                        {
                            SetTabularData(this._tabularDataRef, newSheets);

                            return true;
                        }
                    }
                }
                else if (eventInfo.Name == TableModelEvent.ACTIVEFILTERCHANGE && _tabularDataRef != null && eventInfo.Source == _tabularDataRef.ToString())
                {
                    FilterChanged();
                }
            }
            else if (eventInfo.Name == "DesignPointChanged" && _tabularDataRef != null)
            {
                // Design point changes are not handled here.
            }
            else if (eventInfo.Source == "Units")
            {
                if (eventInfo.Topic == "UnitsDisplaySettingsChanged" ||
                    eventInfo.Topic == "ProjectUnitSystemChanged")
                {
                    // A change of unit system also clears per-column units and the cached units,
                    // before all cells are rebuilt.
                    if (eventInfo.Topic == "ProjectUnitSystemChanged")
                    {
                        ResetVariableUnits();
                        if (UseFilterTable)
                            FilterTableModel.ResetVariableUnits();
                        OptionsHelper.ClearUnitCache();
                    }

                    ClearCacheData(true, true);
                    NotifyObservers(TableModelEvent.UPDATE);
                    NotifyFilterTableToRefresh();

                    // Returns false so that Receive can still run its unhook check.
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Process a specific event type as user selection event.
        /// </summary>
        /// <param name="eventInfo"> The event to process. </param>
        /// <returns> True if it is a selection event and the processing should be canceled, otherwise false. </returns>
        /// <see cref="IUISelectionEvent"/>
        protected virtual bool DoProcessSelection(IEvent eventInfo)
        {
            IUISelectionEvent<DataReference> selectionEvent = eventInfo as IUISelectionEvent<DataReference>;
            if (selectionEvent == null)
            {
                return false;
            }

            if (this._view == null)
            {
                // The view is found lazily from the first selection event. Until it exists, every
                // selection event is consumed without changing anything.
                this._view = selectionEvent.UISelection.View.Workspace.GetView("TabularDataView") as TabularView;

                if (this._view == null)
                {
                    return true;
                }
            }

            if (selectionEvent.Name == "Selection Changed" && selectionEvent.Topic == "SELECTION")
            {
                // Add a condition to pay attention to only observed the selection for particular name.
                if (!string.IsNullOrEmpty(ObservedView) && selectionEvent.UISelection.View.Name != ObservedView)
                {
                    return true;
                }

                // An empty selection clears the data only while this model is the one shown.
                if (selectionEvent.UISelection.Items.Count == 0)
                {
                    if (this._view.TableModel == this)
                    {
                        this.SetTabularData(null, null);

                        return true;
                    }
                }
                else
                {
                    // Only the first selected item that has tabular data is used; the coordinate
                    // is reset so the label drops any earlier outline reference.
                    _dvCoord = new Melmedex.UI.Coordinate();
                    DataReference dataRef = null;

                    foreach (DataReference item in selectionEvent.UISelection.Items)
                    {
                        ISheetInfo[] tempSheets;

                        dataRef = this.FindAssociatedTabularDataReference(item, out tempSheets);

                        if (dataRef != null)
                        {
                            this.SetTabularData(dataRef, tempSheets);
                            if (this._tabularData != null)
                            {
                                if (selectionEvent.UISelection.View != null)
                                {
                                    Melmedex.UI.Toolkit.GridView viewControl = selectionEvent.UISelection.View.Control as Melmedex.UI.Toolkit.GridView;
                                    if (viewControl != null)
                                    {
                                        // Row is stored one-based and column zero-based, to match
                                        // the label formatter.
                                        _dvCoord.Row = viewControl.SelectedCells[0].StartRowIndex + 1;
                                        _dvCoord.Column = viewControl.SelectedCells[0].StartColumnIndex;
                                    }
                                }
                            }

                            return true;
                        }
                    }

                    // After the loop dataRef can only be null, so a selection with no tabular data
                    // always clears the model.
                    if (dataRef == null)
                    {
                        this.SetTabularData(null, null);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Find reference of <see cref="ITabularData"/> associated to a particular <see cref="DataReference"/>.
        /// </summary>
        /// <param name="dataRef"> The user selected data. </param>
        /// <param name="sheets"> Output the associated sheets. </param>
        /// <returns> Reference of <see cref="ITabularData"/>. </returns>
        protected virtual DataReference FindAssociatedTabularDataReference(DataReference dataRef, out ISheetInfo[] sheets)
        {
            sheets = null;

            if (!dataRef.IsAlive || dataRef.Container == null || !dataRef.Container.IsAlive)
            {
                return null;
            }

            IQueryContext context = UIManager.SafeQueryContext;
            // The project is queried under the container's read lock, and the lock is released by
            // the using block.
            using (context.ContainerReadLock(dataRef.Container))
            {
                if (context.Project.Implements<ITabularData>(dataRef))
                {
                    return dataRef;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Determine if a particular variable in a sheet is visible.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="varInfo"> The variable to test. </param>
        /// <returns> True for can be shown (visible), false otherwise. </returns>
        protected internal virtual bool IsVariableVisible(ISheetInfo sheet, IVariableInfo varInfo)
        {
            // While filtering, only dependent variables and the sheet's primary variable are
            // shown.
            if (UseFilterTable)
            {
                if (varInfo.Dependent)
                {
                    return true;
                }
                IVariableInfo primaryVariable = _tabularData.GetPrimaryVariableInfo(sheet);
                return (primaryVariable != null && varInfo == primaryVariable);
            }
            return true;
        }

        /// <summary>
        /// Determine if a particular row in a sheet is visible.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="rowIndex"> The row index to test. </param>
        protected internal virtual bool IsRowVisible(ISheetInfo sheet, int rowIndex)
        {
            return true;
        }

        /// <summary>
        /// Determine whether allow to add new rows.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <returns> True if new rows are allowed, false otherwise. </returns>
        public virtual bool AllowAddNewRow(ISheetInfo sheet)
        {
            // When filters exist but none is active, new rows are refused.
            if (UseFilterTable && FilterTableModel.ActiveFilterIndex == -1) // it still needs to allow "New Row" without filtering
                return false; // Return false to avoid subsequent "Action of creating new row".
            return sheet != null && !IsSheetReadOnly(sheet);
        }

        /// <summary>
        /// Sets the tabular data and sheet infos for displaying.
        /// </summary>
        /// <param name="tabularData"> The tabular data interface. </param>
        /// <param name="sheetInfo"> The sheet information interface. </param>
        /// 
        public virtual void SetTabularDataInterface(ITabularData tabularData, IEnumerable<ISheetInfo> sheetInfo)
        {
            SetTabularDataInstance(null, tabularData, sheetInfo);
        }

        /// <summary>
        /// Sets the tabular data and sheet infos for displaying.
        /// </summary>
        /// <param name="tabularDataRef">The tabular data container reference.</param>
        /// <param name="sheetInfo">The sheet info collction to show.</param>
        public virtual void SetTabularData(DataReference tabularDataRef, IEnumerable<ISheetInfo> sheetInfo)
        {
            // Skips the rebuild only when the reference, the bound data instance and the set of
            // sheets are all unchanged. A null sheet list is compared against the available
            // sheets.
            if (_tabularDataRef == tabularDataRef)
            {
                if (tabularDataRef == null)
                {
                    return;
                }

                if (UIManager.SafeQueryContext.Project.Bind<ITabularData>(tabularDataRef) == this._tabularData)
                {
                    if (sheetInfo == null)
                    {
                        // A null sheet list with no current sheets is taken as unchanged.
                        if (_sheets == null || _sheets.Count == 0)
                        {
                            return;
                        }
                    }

                    int count = 0;
                    bool same = true;
                    if (sheetInfo == null)
                    {
                        sheetInfo = GetAvailableSheets(_tabularDataRef);
                    }
                    foreach (ISheetInfo info in sheetInfo)
                    {
                        if (!_sheets.Contains(info))
                        {
                            same = false;
                            break;
                        }

                        count++;
                    }

                    // Containment plus an equal count means the same set, as long as there are no
                    // duplicates.
                    if (same && count == _sheets.Count)
                    {
                        return;
                    }
                }
            }

            SetTabularDataInstance(tabularDataRef, null, sheetInfo);
        }

        private void SetTabularDataInstance(DataReference tabularDataRef, ITabularData tabularData, IEnumerable<ISheetInfo> sheetInfo)
        {
            // The old caches are marked dirty before the data is swapped.
            ClearCacheData(true, true);
            _tabularDataRef = tabularDataRef;

            if (_tabularDataRef != null)
            {
                IQueryContext context = UIManager.SafeQueryContext;
                _tabularData = context.Project.Bind<ITabularData>(_tabularDataRef);
            }
            else
            {
                _tabularData = tabularData;
            }
            _sheets = new List<ISheetInfo>();

            if (sheetInfo == null)
            {
                if (_tabularData != null)
                {
                    if (tabularDataRef == null)
                    {
                        _sheets = new List<ISheetInfo>(GetAvailableSheets(null, tabularData));
                    }
                    else
                    {
                        _sheets = new List<ISheetInfo>(GetAvailableSheets(tabularDataRef));
                    }
                }
                else
                {
                    _sheets = new List<ISheetInfo>();
                }
            }
            else
            {
                _sheets = new List<ISheetInfo>(sheetInfo);
            }

            // Data with no sheets is dropped, so a model with data always has at least one sheet.
            if (_tabularData != null && _sheets.Count == 0)
            {
                _tabularDataRef = null;
                _tabularData = null;
            }

            // The old providers are disposed before new ones replace them, which releases their
            // resources.
            if (_sheetProviders != null)
            {
                foreach (TabularDataSheetProvider provider in _sheetProviders)
                {
                    provider.Dispose();
                }
            }

            _sheetProviders = new List<TabularDataSheetProvider>();
            _sheetLocationIndexes = new Dictionary<TabularDataSheetProvider, int>();

            int sheetIndex = 1;
            foreach (ISheetInfo info in _sheets)
            {
                TabularDataSheetProvider provider = GenerateSheetProvider(info);

                if (ShowSheetIndex)
                {
                    provider.GroupLabelPrefix = sheetIndex.ToString();
                }
                else
                {
                    provider.GroupLabelPrefix = string.Empty;
                }
                sheetIndex++;

                _sheetProviders.Add(provider);
                // Each start index is -1 until GetRows or GetColumns sets the real value.
                _sheetLocationIndexes.Add(provider, -1);
            }

            _focusedRow = -1;
            _focusedColumn = -1;

            // The options and the filter table are set after the providers exist, because
            // SetupFilterTable marks the first provider.
            ResetOptions();
            SetupFilterTable();

            // A model that is not yet on the view hooks itself up instead of sending an update to
            // observers.
            if (_tabularData != null && _view != null && _view.TableModel != this)
            {
                HookupToTabularView();
            }
            else
            {
                this.NotifyObservers(TableModelEvent.UPDATE);
                this.NotifyObservers(TableModelEvent.SORTINVALID);
            }
        }

        /// <summary>
        /// Generate a <see cref="TabularDataSheetProvider"/> for a specific <see cref="ISheetInfo"/>.
        /// </summary>
        /// <param name="info"> The sheet to generate the provider for. </param>
        /// <returns> The <see cref="TabularDataSheetProvider"/> generated. </returns>
        internal virtual TabularDataSheetProvider GenerateSheetProvider(ISheetInfo info)
        {
            // Built from the reference when there is one, otherwise from the data instance passed
            // in directly.
            if (TabularDataRef == null)
            {
                return new TabularDataSheetProvider(this, _tabularData, info);
            }
            else
            {
                return new TabularDataSheetProvider(this, _tabularDataRef, info);
            }
        }

        /// <summary>
        /// Order the rows of the model based on data in a column. A toggle is used for descending vs. ascending ordering.
        /// </summary>
        /// <remarks>
        /// To replace this function, the <see cref="TabularDataTableModel.SortedColumns"/> should also be overriden.
        /// </remarks>
        /// <param name="columns">A list of columns to order the rows by.</param>
        /// <param name="ascending">Indicate if the corresponding column is sorted in ascending, invalid for extra columns.</param>
        /// <returns></returns>
        protected bool SetOrderBy(List<Column> columns, List<bool> ascending)
        {
            _sortedColumns = columns;
            _sortAscending = ascending;
            ClearCacheData(false, false);
            return true;
        }

        /// <summary>
        /// Hooks the TableModel into the View
        /// </summary>
        protected void HookupToTabularView()
        {
            if (CanHookTableModel)
            {
                _view.TableModel = this;
            }
        }

        /// <summary>
        /// Get the available sheets in the tabular data.
        /// </summary>
        /// <param name="tabularDataRef"> The tabular data container. </param>
        /// <returns> The available sheet. </returns>
        protected virtual IEnumerable<ISheetInfo> GetAvailableSheets(DataReference tabularDataRef)
        {
            // Returns nothing when there is no reference, so a reference-less model gets its
            // sheets through the two-argument overload.
            if (tabularDataRef == null)
            {
                yield break;
            }
            else
            {
                foreach (ISheetInfo info in GetAvailableSheets(tabularDataRef, null))
                {
                    yield return info;
                }
            }
        }

        /// <summary>
        /// Get the available sheets in the tabular data.
        /// </summary>
        /// <param name="tabularDataRef"> The tabular data container, it has higher piority to get the tabular data. </param>
        /// <param name="tabularData"> The tabular data to show, <paramref name="tabularDataRef"/> overrides it. </param>
        /// <returns> The available sheet. </returns>
        protected IEnumerable<ISheetInfo> GetAvailableSheets(DataReference tabularDataRef, ITabularData tabularData)
        {
            // A reference, when given, overrides the tabular data passed in.
            if (tabularDataRef != null)
            {
                IQueryContext context = UIManager.SafeQueryContext;
                tabularData = context.Project.Bind<ITabularData>(tabularDataRef);
            }

            ISheetInfoIter sheetInfoIter = tabularData.GetSheetInfoIter();
            ISheetInfo firstSheet = null;
            // The first visible sheet is always returned. A later sheet is returned only if it has
            // exactly the same number of variables.
            while (sheetInfoIter.MoveNext())
            {
                if (IsSheetVisible(tabularDataRef, sheetInfoIter.Current))
                {
                    if (firstSheet == null)
                    {
                        firstSheet = sheetInfoIter.Current;
                        yield return firstSheet;
                    }
                    else
                    {
                        // Test all Columns the same.
                        IVariableInfoIter varInfoIter = tabularData.GetVariableInfoIter(firstSheet);
                        IVariableInfoIter sheetVarInfoIter = tabularData.GetVariableInfoIter(sheetInfoIter.Current);
                        bool headerMatch = true;
                        // headerMatch stays true only if every pair of variables matches in name,
                        // dependency, type and quantity.
                        while (varInfoIter.MoveNext())
                        {
                            if (!sheetVarInfoIter.MoveNext())
                            {
                                headerMatch = false;
                                break;
                            }
                            if (!(sheetVarInfoIter.Current.Name == varInfoIter.Current.Name &&
                                sheetVarInfoIter.Current.Dependent == varInfoIter.Current.Dependent &&
                                sheetVarInfoIter.Current.DataType == varInfoIter.Current.DataType &&
                                sheetVarInfoIter.Current.QuantityType == varInfoIter.Current.QuantityType))
                            {
                                headerMatch = false;
                                break;
                            }
                        }

                        // Should reach the end.
                        if (headerMatch && !sheetVarInfoIter.MoveNext())
                        {
                            yield return sheetInfoIter.Current;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indicate wether the table model can be hooked up to a view.
        /// </summary>
        protected virtual bool CanHookTableModel
        {
            get { return true; }
        }

        /// <summary>
        /// Indicate wether the table model can be unhooked from a view.
        /// </summary>
        protected virtual bool CanUnHookTableModel
        {
            get { return true; }
        }

        /// <summary>
        /// Test a specific sheet to see if it is visible.
        /// </summary>
        /// <param name="tabularDataRef"> The data container holding the sheet. </param>
        /// <param name="sheet"> The sheet to test. </param>
        /// <returns> True if the sheet is visible, false otherwise. </returns>
        protected internal virtual bool IsSheetVisible(DataReference tabularDataRef, ISheetInfo sheet)
        {
            return true;
        }

        /// <summary>
        /// Test a specific sheet is readonly.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <returns> True if it is readonly. </returns>
        protected internal virtual bool IsSheetReadOnly(ISheetInfo sheet)
        {
            return ReadOnly;
        }

        /// <summary>
        /// Test the container and the sheet info.
        /// </summary>
        /// <param name="tabularDataRef"> The container reference to test. </param>
        /// <param name="sheetInfo"> The sheet info to test. </param>
        /// <returns> True if result accepted and data can be shown. </returns>
        protected virtual bool AcceptTabularData(DataReference tabularDataRef, ISheetInfo sheetInfo)
        {
            return true;
        }

        /// <summary>
        /// Reset display options.
        /// </summary>
        protected virtual void ResetOptions()
        {
            if (_view != null && _sheets != null)
            {
                _view.ProcessGroups = (_sheets.Count > 1);
            }
        }

        /// <summary>
        /// Reset variable units for each sheet.
        /// </summary>
        protected void ResetVariableUnits()
        {
            if (_sheetProviders != null)
            {
                foreach (TabularDataSheetProvider provider in _sheetProviders)
                {
                    provider.ResetUnit();
                }
            }
        }

        /// <summary>
        /// Determine if a valid value cell.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="cell"> The cell to test. </param>
        /// <param name="varInfo"> The variable to test. </param>
        /// <param name="dataItr"> The variable data to test. </param>
        /// <param name="rowIndex"> The row to test. </param>
        /// <returns> True if the value cell is valid, otherwise false. </returns>
        protected internal virtual bool IsValueCellValid(ISheetInfo sheet, TableCellInfo cell, IVariableInfo varInfo, IVariableDataIter dataItr, int rowIndex)
        {
            switch (varInfo.DataType)
            {
                case DatamType.DMT_DISCRETE:
                case DatamType.DMT_REAL:
                {
                    // Real, discrete and quantity values equal to the undefined marker are
                    // invalid; other types are always valid.
                    return !IsUndefinedValue(dataItr.GetAsDouble());
                }
                case DatamType.DMT_QUANTITY:
                    return !IsUndefinedValue(dataItr.GetAsDouble());
                default:
                    return true;
            }
        }

        /// <summary>
        /// Test if a new value can be accepted.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="varInfo"> The variable info to test. </param>
        /// <param name="index"> The row index of value. </param>
        /// <param name="value"> The new value. </param>
        /// <returns> True if the new value is acceptable, otherwise flase. </returns>
        protected internal virtual bool IsValueAcceptable(ISheetInfo sheet, IVariableInfo varInfo, int index, string value)
        {
            return true;
        }

        /// <summary>
        /// Process a new value type in UI and convert to valid internal data.
        /// </summary>
        /// <param name="sheet"> The sheet where this is happening. </param>
        /// <param name="varInfo"> The variable info to test. </param>
        /// <param name="value"> The new value. </param>        
        /// <param name="spec"> The corresponding data spec, if available. </param>
        /// <returns> The processed new value. If current we don't have any news about that. just return the original new value. </returns>
        protected internal virtual object ProcessOutOfSheetNewValue(ISheetInfo sheet, IVariableInfo varInfo, object value, DataSpec spec)
        {
            if (spec == null)
            {
                spec = GenerateSpecForVariable(sheet, varInfo);
            }

            switch (varInfo.DataType)
            {
                case DatamType.DMT_DISCRETE:
                case DatamType.DMT_REAL:
                    value = OptionsHelper.ConvertInputDoubleValueString(value as string);
                    break;
                case DatamType.DMT_INTEGER:
                    value = OptionsHelper.ConvertInputIntegerValueString(value as string);
                    break;
                case DatamType.DMT_QUANTITY:
                    // A quantity that does not parse is kept as the original text instead of
                    // failing.
                    try
                    {
                        value = OptionsHelper.ConvertInputDoubleValueString(value as string);
                    }
                    catch
                    { }
                    break;
                case DatamType.DMT_STRING:
                    {
                        // For option strings the displayed label is mapped back to its stored
                        // option; a label that is not found is kept as typed.
                        if (spec is OptionSpec)
                        {
                            OptionSpec optionSpec = spec as OptionSpec;
                            if (optionSpec.OptionLabels != null)
                            {
                                int optionIndex = Array.IndexOf(optionSpec.OptionLabels, value.ToString());
                                if (optionIndex >= 0)
                                {
                                    return optionSpec.Options[optionIndex];
                                }
                            }
                        }
                    }
                    break;
            }

            return value;
        }

        /// <summary>
        /// Determine if a particular variable in a sheet is readonly.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="varInfo"> The variable to test. </param>
        /// <returns> True if it is readonly. </returns>
        protected internal virtual bool IsVariableReadOnly(ISheetInfo sheet, IVariableInfo varInfo)
        {
            return IsSheetReadOnly(sheet);
        }

        /// <summary>
        /// Determine if a particular value cell in a sheet is readonly.
        /// </summary>
        /// <param name="sheet"> The sheet to test. </param>
        /// <param name="varInfo"> The variable to test. </param>
        /// <param name="dataItr"> The value to test. </param>
        /// <param name="rowIndex"> The row to test. </param>
        /// <returns> True if it is readonly. </returns>
        protected internal virtual bool IsValueCellReadOnly(ISheetInfo sheet, IVariableInfo varInfo, IVariableDataIter dataItr, int rowIndex)
        {
            return ReadOnly || IsVariableReadOnly(sheet, varInfo);
        }

        /// <summary>
        /// Process text from the internal form to be displayed in UI.
        /// </summary>
        /// <param name="text"> The text to translate. </param>
        /// <returns> The translated text. </returns>
        protected internal virtual string TranslateText(string text)
        {
            return text;
        }

        /// <summary>
        /// Process the value in double type.
        /// </summary>
        /// <param name="value"> The value to process. </param>
        /// <returns> The result text. </returns>
        protected internal virtual string GetDisplayText(double value)
        {
            if (OptionsHelper.UseSystemNumericFormat)
            {
                return OptionsHelper.GetDisplayString(value);
            }
            else
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

       protected internal virtual void CustomizeDataCell(ISheetInfo sheet, IVariableInfo variable, IVariableDataIter varDataIter, int rowIndexInTable, TableCellInfo cell)
        {
        }


       protected void RefreshCacheData()
       {
           // Nothing happens when the cache is clean; otherwise the options are reset and the
           // dirty flag is cleared.
           if (!_cacheDirty)
               return;
           ResetOptions();
           _cacheDirty = false;
       }

       protected void ClearCacheData(bool cleanRows, bool cleanColumns)
       {
           // The flag is set even when there are no providers, so the next GetColumns resets the
           // options.
           _cacheDirty = true;

           if (_sheetProviders != null)
           {
               foreach (TabularDataSheetProvider provider in _sheetProviders)
               {
                   provider.ClearCacheData(cleanRows, cleanColumns);
               }
           }
       }

        // Filter the view in the way of *Table*

        internal TabularDataFilterTableModel FilterTableModel
        {
            get
            {
                return this._filterTable;
            }
        }

        protected internal virtual bool ShowFilterTable
        {
            get
            {
                return true;
            }
        }

        protected internal bool UseFilterTable
        {
            get
            {
                return FilterTableModel != null && FilterTableModel.HasFilterToShow;
            }
        }

        protected virtual void SetupFilterTable(TabularDataFilterTableModel filterTable = null)
        {
            // An explicit filter table replaces the current one. Otherwise the existing one is
            // reused, or created on first use, and then reloaded for the current data.
            this._filterTable = filterTable ?? this._filterTable;

            if (_filterTable == null)
                _filterTable = new TabularDataFilterTableModel(this);
            
            this._filterTable.RetrieveFilterTable(_tabularDataRef, _tabularData, _sheets);

            if (UseFilterTable)
            {
                // Filtering works through the first provider only, so it is flagged to refilter.
                _sheetProviders[0].NeedRefilter = true;
            }
        }

        internal void RegenerateFilter()
        {
            if (UseFilterTable)
            {
                this._filterTable.RegenerateFilterTable();
                _sheetProviders[0].NeedRefilter = true;
            }
        }

        internal void FilterChanged()
        {
            // Can make this behavior more sophisticated to take care of the instances where "filter in table" is considered different but the filter type is same. 
            // But so far filters from UI would have same values for different filter in table, so we seem to be OK for this release.
            if (UseFilterTable)
            {
                // A filter change marks both this model and the first provider dirty, so the rows
                // are rebuilt on the next update.
                TabularDataSheetProvider provider = _sheetProviders[0];
                provider.NeedRefilter = true;
                _cacheDirty = true; provider.CacheDirty = true;
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

        protected ITabularData GetFilterData(ISheetInfo sheet)
        {
            if (UseFilterTable)
            {
                return FilterTableModel.Filters;
            }
            return null;
        }

        public string TabularDataFilterString
        {
            get
            {
                if (UseFilterTable)
                {
                    return FilterTableModel.ActiveFilter;
                }
                return null;
            }
            set
            {
                if (UseFilterTable)
                {
                    FilterTableModel.ActiveFilter = value;
                }
            }
        }

        public string GetFilteringValue(IVariableInfo variable)
        {
            if (UseFilterTable)
            {
                return FilterTableModel.GetActiveFilteringValue(variable);
            }
            return null;
        }

        protected internal virtual bool AllowAddNewFilter(ITabularData uniqueData, ISheetInfo sheet)
        {
            return sheet != null && !IsSheetReadOnly(sheet);
        }

        protected internal virtual bool AllowDeleteFilter(ITabularData uniqueData, ISheetInfo sheet, int filterIndex, string filter)
        {
            return UseFilterTable && sheet != null;
        }

        protected internal ITabularData GetDisplayedTabularDataForSheet(ISheetInfo sheetInfo)
        {
            if (UseFilterTable)
            {
                var filter = FilterTableModel.ActiveFilter;
                // This requires the data to implement IFilterTabularData whenever filters are in
                // use.
                return (this._tabularData as IFilterTabularData).FilterSheet(sheetInfo, filter);
            }
            return this._tabularData;
        }

       protected void NotifyFilterTableToRefresh()
       {
           if (UseFilterTable)
           {
               FilterTableModel.ClearCacheData(true, true);
               FilterTableModel.NotifyObservers(TableModelEvent.UPDATE);
           }
       }
    }
}
