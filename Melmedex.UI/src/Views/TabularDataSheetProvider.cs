/*
 * Presents one sheet of a tabular data source as a grid: GetColumns turns the visible variables
 * into columns, GetRows lays out optional header rows (variable names, units, qualifiers), then
 * one row per datum and an optional footer row for new entries, and GetCellData fills a
 * two-dimensional cell cache on first use. Edits, pastes, deletes and unit changes are parsed by
 * data type and sent as named commands whose calls block until they finish. Data events arriving
 * through Receive mark the cache dirty and tell the owning table model to redraw. GetColumns must
 * run before the other methods, because it builds _varColumns, which GetVariableInfo and cell
 * filling read. GetRows sets _valueRowStartIndex, which every grid-to-cache index conversion
 * subtracts. Sort strings and remembered units are kept in static dictionaries shared by all
 * instances.
 */
namespace Melmedex.UI.Views
{
    using System.Collections.Generic;
    using DataModel = Melmedex.Core.DataModel;
    using TabularData = Melviren.TabularData;
    using Events = Melmedex.Core.Events;
    using Melmedex.Core;
    using Melmedex.Core.Units;
    using Melmedex.Core.DataSpecs;
    using Melmedex.Core.Commands;
    using System.Globalization;
    using Melmedex.Utilities.Table;
    using Melmedex.Core.Locale;
    using System.Collections.ObjectModel;
    using System;

    /// <summary>
    /// Implements IEventObserver so the UI event manager can deliver data events to Receive.
    /// Dispose only removes that subscription; both constructors add it once the data has been
    /// bound.
    /// </summary>
    internal class TabularDataSheetProvider : Events.IEventObserver, IDisposable
    {
        /// <summary>
        /// Owning model that supplies options, permissions, customization hooks, the filter table
        /// and observer notification; nearly every member calls into it.
        /// </summary>
        protected TabularDataTableModel _tableModel;
        /// <summary>
        /// Reference used as the target of every command; when it is null (second constructor with
        /// no reference), SetSingleDatumValue, DoSetRangeValueBySingleCommand, DoDeleteRows and the
        /// unit setters return without writing anything.
        /// </summary>
        protected DataModel.DataReference _tabularDataRef;
        protected TabularData.ISheetInfo _sheetInfo;
        /// <summary>
        /// Data read for display; SubstituteDisplayTabularData can swap it for a filtered view
        /// while _tabularDataRef keeps pointing at the stored data.
        /// </summary>
        protected TabularData.ITabularData _tabularData;

        /// <summary>
        /// Tokens split from the semicolon-separated sort string, each a column index optionally
        /// followed by "+" or "-", for example "0;2-".
        /// </summary>
        protected string[] _sortedColumnsArray = new string[0];
        /// <summary>
        /// _columns and _varColumns are built together in GetColumns and stay parallel: entry i of
        /// _varColumns is the variable shown in grid column i, and a variable can occupy two
        /// adjacent entries when it gets a separate unit column.
        /// </summary>
        protected List<Column> _columns;
        protected List<TabularData.IVariableInfo> _varColumns;
        protected Dictionary<TabularData.IVariableInfo, bool> _sameUnitForVar;

        /// <summary>
        /// Cached grid rows; null means GetRows must rebuild them.
        /// </summary>
        protected List<Row> _rows;
        /// <summary>
        /// Total grid row count including header and footer rows; SetCellValue compares against it
        /// and the Increase/Decrease helpers adjust it for pending new-row writes.
        /// </summary>
        protected int _rowCount;

        /// <summary>
        /// Cell cache indexed [row - _valueRowStartIndex, column]; it holds one row per datum plus
        /// a final new-entry row when adding is allowed, and null means it must be built.
        /// </summary>
        protected TableCellInfo[,] _valCells;
        /// <summary>
        /// Set when data changes; GetCellData then refreshes the cache before reading it, and
        /// ClearCacheData resets it.
        /// </summary>
        private bool _cacheDirty;

        protected List<TabularData.IVariableInfo> _sortedVariables;
        protected List<bool> _sortAscending;
        /// <summary>
        /// Maps a datum's position in the data to its row in the cache; SortSheet currently fills
        /// it with the identity mapping.
        /// </summary>
        protected int[] _sortedIndex;

        protected bool _allowAddNew = true;
        protected bool _allowDeleteRow = true;
        protected bool _isReadOnly;
        protected bool _showUnit;
        protected bool _persistUnitChange = true;
        protected bool _showQualifier;
        protected bool _showUnitInEachCell;
        private bool _showSheetHeader;
        private bool _showSheetNameRow;

        /// <summary>
        /// Index of the first value row in the grid, which equals the number of header rows placed
        /// above the data.
        /// </summary>
        private int _valueRowStartIndex;
        /// <summary>
        /// Grid positions of the footer and header rows; a negative value marks the row as absent,
        /// and GetRows resets all of them before laying the rows out again.
        /// </summary>
        private int _newRowIndex = -999;
        private int _unitRow = -999;
        private int _sheetNameRow = -999;
        private int _varNameRow = -999;
        private int _qualifierRow = -999;
        /// <summary>
        /// Distinct qualifier names found across the sheet's variables, one grid row each when
        /// qualifier rows are shown.
        /// </summary>
        private List<string> _qualifiers = new List<string>();
        /// <summary>
        /// When non-empty, UpdateValueCell wraps it in brackets ahead of the sheet description in
        /// each cell spec's group label.
        /// </summary>
        private string _groupLabelPrefix = string.Empty;

        /// <summary>
        /// Set by SetCellValue when an edit lands on the last grid row, so the view can keep the
        /// caret on the new-entry row; cleared when the data is rebound.
        /// </summary>
        private bool _stayOnNewDataRow;
        /// <summary>
        /// Set to request that GetRows fetch the model's displayed (filtered) data before laying
        /// out rows.
        /// </summary>
        protected bool _needRefilter;
        /// <summary>
        /// Per-variable spec cache used by GenerateSpecForVariable; ClearCacheData removes the
        /// entries of the current columns when columns are cleared.
        /// </summary>
        private Dictionary<TabularData.IVariableInfo, DataSpec> _varSpecs = new Dictionary<TabularData.IVariableInfo, DataSpec>();
        /// <summary>
        /// Grid column the view should focus after a new-row edit; -1 means none has been chosen
        /// yet.
        /// </summary>
        private int _columnToFocus = -1;

        /// <summary>
        /// Sort strings keyed by ContentIdentifier and shared by every instance, so a sort order
        /// survives rebinding or a new provider for the same data and sheet names.
        /// </summary>
        protected static Dictionary<string, string> _sortedColumns = new Dictionary<string, string>();

        /// <summary>
        /// Binds through a data reference, so edits made in the grid can be sent as commands
        /// against it.
        /// </summary>
        public TabularDataSheetProvider(TabularDataTableModel tableModel, DataModel.DataReference tabularDataRef, TabularData.ISheetInfo sheet)
        {
            _tableModel = tableModel;
            SetTabularData(tabularDataRef, sheet);
            UIManager.Instance.EventManager.Subscribe(this);
        }

        /// <summary>
        /// Binds directly to a data object with no reference; the grid can display it, but the
        /// command paths return false because TabularDataRef stays null.
        /// </summary>
        public TabularDataSheetProvider(TabularDataTableModel tableModel, TabularData.ITabularData tabularData, TabularData.ISheetInfo sheet)
        {
            _tableModel = tableModel;
            SetTabularData(null, tabularData, sheet);
            UIManager.Instance.EventManager.Subscribe(this);
        }

        public TabularDataTableModel TableModel
        {
            get { return _tableModel; }
            protected set { _tableModel = value; }
        }

        /// <summary>
        /// The setter acts only on a real change, then clears rows and cells and raises UPDATE; the
        /// Internal variant below does the same without notifying, for callers that raise the event
        /// themselves.
        /// </summary>
        internal bool ShowSheetHeaderRows
        {
            get { return _showSheetHeader; }
            set
            {
                if (_showSheetHeader != value)
                {
                    InternalSetShowSheetHeaderRows(value);
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        /// <summary>
        /// Clears rows and cells but keeps the columns, because toggling the name row shifts
        /// _valueRowStartIndex and with it every cached row position.
        /// </summary>
        internal void InternalSetShowSheetHeaderRows(bool showSheetHeader)
        {
            _showSheetHeader = showSheetHeader;
            ClearCacheData(true, false);
        }

        internal bool ShowGroupName
        {
            get { return _showSheetNameRow; }
            set
            {
                if (_showSheetNameRow != value)
                {
                    InternalSetShowGroupName(value);
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        internal void InternalSetShowGroupName(bool showGroupName)
        {
            _showSheetNameRow = showGroupName;
            ClearCacheData(true, false);
        }

        internal string GroupLabelPrefix
        {
            get { return _groupLabelPrefix; }
            set { _groupLabelPrefix = value; }
        }

        /// <summary>
        /// True when both this provider's flag and the model's flag are set, or whenever the model
        /// reports this sheet as read-only; the setter only changes the local flag and rebuilds the
        /// rows.
        /// </summary>
        internal bool ReadOnly
        {
            get { return _isReadOnly && _tableModel.ReadOnly || _tableModel.IsSheetReadOnly(_sheetInfo); }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    ClearCacheData(true, false);                    
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        /// <summary>
        /// The setter clears rows and raises DELETEROW; GetRows also recomputes the backing field
        /// directly from ReadOnly and the model's permission without raising any event.
        /// </summary>
        private bool AllowAddNewRow
        {
            get { return _allowAddNew; }
            set
            {
                if (_allowAddNew != value)
                {
                    _allowAddNew = value;
                    ClearCacheData(true, false);
                    _tableModel.NotifyObservers(TableModelEvent.DELETEROW);
                }
            }
        }

        /// <summary>
        /// The getter also requires the sheet to be writable, but DeleteRow itself checks only the
        /// stored flag.
        /// </summary>
        public bool AllowDeleteRow
        {
            get { return _allowDeleteRow && !ReadOnly; }
            set { _allowDeleteRow = value; }
        }

        public double UndefinedDoubleValue
        {
            get
            {
                return _tableModel.UndefinedDoubleValue;
            }
        }

        public int UndefinedIntValue
        {
            get
            {
                return _tableModel.UndefinedIntValue;
            }
        }

        public string UndefinedUnit
        {
            get
            {
                return _tableModel.UndefinedUnit;
            }
        }

        /// <summary>
        /// Valid only after GetRows has laid out the rows; before that it is 0.
        /// </summary>
        public int ValueRowStartIndex
        {
            get { return _valueRowStartIndex; }
        }

        public int NewRowIndex
        {
            get { return _newRowIndex; }
        }

        public bool ShowUnitRow
        {
            get { return _showUnit; }
            set
            {
                if (_showUnit != value)
                {
                    InternalSetShowUnitRow(value);
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        internal void InternalSetShowUnitRow(bool showUnitRow)
        {
            _showUnit = showUnitRow;
            ClearCacheData(true, false);
        }

        /// <summary>
        /// When true, a unit change converts and rewrites the stored values and the default unit
        /// comes from the variable; when false, the unit chosen in _varUnits is kept only for
        /// display.
        /// </summary>
        public bool PersistUnitChange
        {
            get { return _persistUnitChange; }
            set { _persistUnitChange = value; }
        }

        public bool ShowQualifierRow
        {
            get { return _showQualifier; }
            set
            {
                if (_showQualifier != value)
                {
                    _showQualifier = value;
                    ClearCacheData(true, false);
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        public string Label
        {
            get { return _sheetInfo.Name; }
        }

        public DataModel.DataReference TabularDataRef
        {
            get { return _tabularDataRef; }
        }

        public TabularData.ISheetInfo SheetInfo
        {
            get { return _sheetInfo; }
        }

        /// <summary>
        /// Exposed to the table model so it can force a refresh on the next GetCellData.
        /// </summary>
        protected internal bool CacheDirty
        {
            get { return _cacheDirty; }
            set { _cacheDirty = value; }
        }

        private bool HasCachedData
        {
            get { return _valCells != null; }
        }

        /// <summary>
        /// Header rows are produced on demand by row kind; value rows come from the cache. Example:
        /// with the name and unit rows shown, _valueRowStartIndex is 2 and grid row 5 reads
        /// _valCells[3, column]. Qualifier rows and other header positions fall through and return
        /// null.
        /// </summary>
        public TableCellInfo GetCellData(int row, int column)
        {
            TableCellInfo result = null;
            if (row < _valueRowStartIndex)
            {
                if (row == _varNameRow)
                {
                    result = GetVariableNameCell(column);
                }
                else if (row == _unitRow)
                {
                    TabularData.IVariableInfo varInfo = GetVariableInfo(column);
                    // SameUnitInVariable returns true for every variable, so a unit-row request
                    // always yields the column's shared unit cell; the later branches serve
                    // variables split into value and unit columns.
                    if (_tableModel.UseSingleUnitForColumn || SameUnitInVariable(varInfo))
                    {
                        result = GetUnitCell(column);
                    }
                    else if (IsValueColumn(column))
                        result = new TableCellInfo(Message.Format("Value"), true);
                    else if (IsUnitColumn(column))
                        result = new TableCellInfo(Message.Format("Unit"), true);
                    else if (SameUnitInVariable(varInfo))
                        result = GetUnitCell(column);
                }
            }
            else
            {
                // A dirty cache is refreshed first; RefreshCacheData may drop the cache when the
                // row count changed, and the next check then rebuilds it from scratch.
                if (HasCachedData && CacheDirty)
                    RefreshCacheData();
                if (!HasCachedData)
                     FillValueCells();
                // The cache stays null when GetColumns has not yet produced _varColumns.
                if (_valCells == null)
                    return null;
                result = _valCells[row - _valueRowStartIndex, column];
            }
            return result;
        }

        /// <summary>
        /// Builds the whole cell cache column by column, letting each value column also fill the
        /// unit column to its right.
        /// </summary>
        private void FillValueCells()
        {
            _tabularData.GetVariableInfoIter(_sheetInfo);

            // Sizes _sortedIndex to the current datum count before any cell is placed through it.
            SortSheet();

            if (_varColumns == null)
                return;

            // we need an extra row to display the "new" row
            _valCells = new TableCellInfo[AllowAddNewRow ? ValueRowCount + 1 : ValueRowCount, _varColumns.Count];
            for (int col = 0; col < _varColumns.Count; col++)
            {
                TabularData.IVariableInfo varInfo = _varColumns[col];
                if (IsVariableVisible(varInfo))
                {
                    // fill value and unit col
                    if (IsValueColumn(col))
                        FillValueCells(varInfo, col);
                }
            }
        }

        /// <summary>
        /// Reads and writes the shared sort string for this data and sheet; the setter also raises
        /// SORTINVALID and then CELLCHANGE so the view re-sorts and repaints.
        /// </summary>
        internal string SortedColumns
        {
            get
            {
                if (_sheetInfo != null && _sortedColumns.ContainsKey(ContentIdentifier))
                    return _sortedColumns[ContentIdentifier];
                return string.Empty;
            }
            set
            {
                InternalSetSortedColumns(value);
                if (_sheetInfo != null)
                {
                    _tableModel.NotifyObservers(TableModelEvent.SORTINVALID);
                    _tableModel.NotifyObservers(TableModelEvent.CELLCHANGE);
                }
            }
        }

        /// <summary>
        /// A null string is stored as is but yields an empty token array; nothing happens while no
        /// sheet is bound.
        /// </summary>
        internal void InternalSetSortedColumns(string columns)
        {            
            if (_sheetInfo != null)
            {
                _sortedColumns[ContentIdentifier] = columns;
                if (columns != null)
                    _sortedColumnsArray = columns.Split(';');
                else
                    _sortedColumnsArray = new string[0];
                // Called with both flags false, so it only resets CacheDirty and leaves rows and
                // cells in place.
                ClearCacheData(false, false);
            }
        }

        /// <summary>
        /// Compares two grid cells as numbers for sorting. Empty text sorts before any value and
        /// two empties are equal; text that does not parse compares equal. Parsing is invariant and
        /// allows grouping and a trailing sign, so "1,000" reads as 1000 and "5-" as -5. Units come
        /// from the cache cell to the right of each value.
        /// </summary>
        internal int CompareCells(int rowIndex1, int rowIndex2, int column, object data1, object data2)
        {
            string data1Str = (string)data1;
            string data2Str = (string)data2;
            double data1Val = 0.0;
            double data2Val = 0.0;
            // Empty cells are decided first so the number parsing and cache lookups below only
            // ever see two non-empty strings.
            if (string.IsNullOrEmpty(data1Str))
            {
                if (string.IsNullOrEmpty(data2Str))
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (string.IsNullOrEmpty(data2Str))
                    return 1;
            }            
            if (!double.TryParse(data1Str, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out data1Val))
                return 0;
            if (!double.TryParse(data2Str, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out data2Val))
                return 0;

            // rowIndex1 and rowIndex2 are grid rows, so the header offset is subtracted to reach
            // the cache row.
            string unit1 = _valCells[rowIndex1 - _valueRowStartIndex, column + 1].DisplayText;
            string unit2 = _valCells[rowIndex2 - _valueRowStartIndex, column + 1].DisplayText;
            // With equal units, or no unit on the first cell, the raw numbers are compared;
            // otherwise the first value is converted into the second cell's unit before comparing.
            if (unit1 == unit2 || string.IsNullOrEmpty(unit1))
                return data1Val.CompareTo(data2Val);
            else
                return UnitsManager.ConvertUnit(data1Val, unit1, unit2).CompareTo(data2Val);
        }

        /// <summary>
        /// Rebuilds the cache-position map as the identity, for example [0, 1, 2] for three datums,
        /// reusing the array when its length already matches.
        /// </summary>
        private void SortSheet()
        {
            // fill the row values
            int valCount = ValueRowCount;
            // The array is only reallocated when the datum count has changed.
            if (_sortedIndex == null || _sortedIndex.Length != valCount)
                _sortedIndex = new int[valCount];
            for (int i = 0; i < _sortedIndex.Length; i++)
                _sortedIndex[i] = i;
        }

        /// <summary>
        /// A column counts as sorted when a token names it bare or with "+" or "-"; a unit column
        /// is checked against the value column to its left.
        /// </summary>
        internal bool IsSortedColumn(int colIndex)
        {
            if (IsUnitColumn(colIndex))
                colIndex = colIndex - 1;
            string colIndexStr = colIndex.ToString();
            foreach (string col in _sortedColumnsArray)
            {
                if (col == colIndexStr || col == colIndexStr + "+" || col == colIndexStr + "-")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ascending is a bare index or "+"; a "-" token means descending. Unlike IsSortedColumn, a
        /// unit column is not remapped here.
        /// </summary>
        internal virtual bool IsSortByAscending(int colIndex)
        {
            string colIndexStr = colIndex.ToString();
            foreach (string col in _sortedColumnsArray)
            {
                if (col == colIndexStr || col == colIndexStr + "+")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fills one value column of the cache from the data, one cell per datum, each with its own
        /// spec and display text, placing each at the row _sortedIndex gives. A trailing new-entry
        /// cell is added when adding is allowed. When the variable has its own unit column, that
        /// column is filled row by row at the same time.
        /// </summary>
        protected void FillValueCells(TabularData.IVariableInfo varInfo, int colIndex)
        {
            TabularData.IVariableDataIter valueIter = 
                _tabularData.GetVariableDataIter(_sheetInfo, varInfo);

            TableCellInfo cell = null;
            int rowIndex = 0;
            string curUnit = string.Empty;
            // With a shared unit, every cell is displayed in the column's current unit, converting
            // stored values as needed.
            if (_tableModel.UseSingleUnitForColumn || SameUnitInVariable(varInfo))
            {
                curUnit = GetCurrentUnitForColumn(_columns[colIndex].Index);
            }
            
            // Decided once per column; IsUnitColumn returns false for every column, so each cell
            // uses the column-wide unit chosen above.
            bool hasUnitColumn = IsUnitColumn(colIndex + 1);
            while (valueIter.MoveNext())
            {
                // Every cell gets the variable's spec from GenerateSpecForVariable, which returns
                // a clone on every call after the first.
                cell = new TableCellInfo(GenerateSpecForVariable(varInfo), string.Empty);
                if (hasUnitColumn)
                    curUnit = valueIter.GetUnit();
                // The row is mapped through the filter table so read-only checks and customization
                // see the datum's index in the unfiltered data.
                UpdateValueCell(cell, varInfo, valueIter, GetRowIndexInOriginalTable(rowIndex), curUnit);
                // the cells are maybe cleared
                if (_valCells == null)
                    return;
                // The datum at position rowIndex goes to cache row _sortedIndex[rowIndex], which
                // is rowIndex itself under the identity map.
                _valCells[_sortedIndex[rowIndex], colIndex] = cell;
                if (hasUnitColumn)
                {
                    curUnit = valueIter.GetUnit();
                    cell = GetUnitCellForRow(varInfo, curUnit, valueIter, rowIndex);
                    _valCells[_sortedIndex[rowIndex], colIndex + 1] = cell;
                }
                rowIndex++;                
            }

            // rowIndex now equals the datum count, which is the last cache row reserved for new
            // entries; this row is not mapped through _sortedIndex.
            if (AllowAddNewRow)
            {
                // add a non-restricted TableCellInfo for adding a new row
                cell = new TableCellInfo(GenerateSpecForVariable(varInfo), string.Empty);
                // A negative table row makes UpdateValueCell set only the group label and run the
                // model's customization, leaving the display text empty; the exhausted iterator is
                // passed along only for that hook.
                UpdateValueCell(cell, varInfo, valueIter, -1, curUnit);
                _valCells[rowIndex, colIndex] = cell;
                // add a cell for unit
                if (hasUnitColumn)
                {
                    cell = GetUnitCell(colIndex);
                    // The unit picked for new entries is remembered per variable in a static map,
                    // so it survives cache rebuilds; the first time, the column's default unit is
                    // stored.
                    if (_newValueUnits.ContainsKey(varInfo))
                        cell.DisplayText = _newValueUnits[varInfo];
                    else
                        _newValueUnits[varInfo] = cell.DisplayText;
                    _valCells[rowIndex, colIndex + 1] = cell;
                }
            }
        }

        /// <summary>
        /// The first request for a variable stores the model's generated spec and returns that same
        /// instance; later requests return clones of the stored spec, so those cells can change
        /// their own spec without touching the cached one.
        /// </summary>
        protected DataSpec GenerateSpecForVariable(TabularData.IVariableInfo varInfo)
        {
            DataSpec spec;
            if (_varSpecs.ContainsKey(varInfo))
                spec = _varSpecs[varInfo].Clone();
            else
            {
                spec = _tableModel.GenerateSpecForVariable(_sheetInfo, varInfo);
                _varSpecs[varInfo] = spec;
            }
            return spec;
        }

        /// <summary>
        /// Memoized: it returns the existing list until ClearCacheData drops it. The data's
        /// variables are ordered with independent non-primary variables first, in reverse iteration
        /// order, then the primary variable, then dependent variables in iteration order. Example:
        /// A, P(primary), B, D1(dependent), C gives C, B, A, P, D1. Each visible variable becomes a
        /// column, plus an extra unit column for mixed-unit quantities.
        /// </summary>
        public List<Column> GetColumns()
        {
            // Returning the cached list keeps grid column indexes stable between calls, which
            // _varColumns and the cache depend on.
            if (_columns != null)
                return _columns;
            _columns = new List<Column>();
            _varColumns = new List<TabularData.IVariableInfo>();
            _sameUnitForVar = new Dictionary<TabularData.IVariableInfo, bool>();
            if (_tabularData == null)
                return _columns;
            TabularData.IVariableInfoIter varInfoIter = _tabularData.GetVariableInfoIter(_sheetInfo);
            // get sorted variables
            _sortedVariables = new List<TabularData.IVariableInfo>();
            _sortAscending = new List<bool>();
            // The primary variable is placed first so that independent variables met later are
            // inserted ahead of it and dependent ones are appended after it.
            TabularData.IVariableInfo primaryVariable = _tabularData.GetPrimaryVariableInfo(_sheetInfo);
            List<TabularData.IVariableInfo> varInfos = new List<TabularData.IVariableInfo>();
            if (primaryVariable != null)
                varInfos.Add(primaryVariable);
            while (varInfoIter.MoveNext())
            {
                if (varInfoIter.Current.Dependent)
                    varInfos.Add(varInfoIter.Current);
                else if (varInfoIter.Current != primaryVariable)
                    varInfos.Insert(0, varInfoIter.Current);
            }
            int colIndex = 0;
            int filterVarCount = 0;
            // Column labels continue after the filter table's columns: with 2 filter variables the
            // first data column takes the alphabetic label for index 2.
            if (_tableModel.UseFilterTable)
            {
                filterVarCount = _tableModel.FilterTableModel.FilterVariablesCount;
            }
            foreach (TabularData.IVariableInfo varInfo in varInfos)
            {
                if (IsVariableVisible(varInfo))
                {
                    // colIndex counts grid columns including extra unit columns, so it always
                    // equals the new column's position in _columns.
                    _columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(filterVarCount), colIndex));
                    _columns[colIndex].HasUnit = !string.IsNullOrEmpty(varInfo.Unit);
                    if (!varInfo.Dependent)
                    {
                        // Only when this content has no stored sort string does the first visible
                        // independent variable become the default sort, for example "0"; after
                        // that the key exists and later independents do not replace it.
                        if (SortedColumns == string.Empty && !_sortedColumns.ContainsKey(ContentIdentifier))
                            InternalSetSortedColumns(colIndex.ToString());

                        _columns[colIndex].IsSortable = true;

                        // Picks how the view sorts each independent column: text and boolean
                        // columns compare case-insensitively as tuples, numeric and quantity
                        // columns compare numerically, and any other type keeps the column's
                        // default method.
                        switch (varInfo.DataType)
                        {
                            case TabularData.DatamType.Bool:
                            case TabularData.DatamType.String:
                                {
                                    _columns[colIndex].SortingMethod = Column.ColumnSortingMethod.
                                        CaseInsensitiveTupleComparison;
                                    break;
                                }
                            case TabularData.DatamType.Quantity:
                            case TabularData.DatamType.UnsignedInt:
                            case TabularData.DatamType.Int:
                            case TabularData.DatamType.Float:
                            case TabularData.DatamType.Double:
                                {
                                    // Because SameUnitInVariable returns true, numeric columns
                                    // always get NormalComparison.
                                    if (SameUnitInVariable(varInfo) || _tableModel.UseSingleUnitForColumn)
                                        _columns[colIndex].SortingMethod = Column.ColumnSortingMethod.
                                            NormalComparison;
                                    else
                                        _columns[colIndex].SortingMethod = Column.ColumnSortingMethod.
                                            CaseInsensitiveNomalComparison;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    _varColumns.Add(varInfo);
                    colIndex++;
                    filterVarCount++;
                    // A second grid column for the unit is added only for quantities with mixed
                    // units when the model does not force one unit per column; it maps to the same
                    // variable as its value column.
                    if (!_tableModel.UseSingleUnitForColumn && varInfo.DataType == 
                        TabularData.DatamType.Quantity 
                        && !SameUnitInVariable(varInfo))
                    {
                        _columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(filterVarCount), colIndex));
                        _varColumns.Add(varInfo);
                        colIndex++;
                        filterVarCount++;
                    }
                 }
            }
            return _columns;
        }

        /// <summary>
        /// Returns the grid rows, rebuilding them unless the cached list still matches the datum
        /// count and new-row mode. Example: name and unit rows shown, 3 datums, adding allowed:
        /// rows 0 and 1 are headers, rows 2 to 4 hold the values labelled "3" to "5", the footer is
        /// row 5, _valueRowStartIndex is 2, _newRowIndex is 5 and _rowCount is 6.
        /// </summary>
        public List<Row> GetRows()
        {
            // A pending refilter swaps in the model's displayed data first; that swap clears every
            // cache, so the rows below are rebuilt against the filtered data.
            if (NeedRefilter)
            {
                TabularData.ITabularData tableData = _tableModel.GetDisplayedTabularDataForSheet(_sheetInfo);
                SubstituteDisplayTabularData(tableData);
                NeedRefilter = false;
            }
            int valCount = ValueRowCount;
            // The cache is reused only if the value rows still match the datum count: without a
            // footer the rows minus headers must equal it, with a footer they must exceed it by
            // exactly one.
            if (_rows != null && _tabularData != null)
            {
                if ((_newRowIndex < 0 && _rows.Count - _valueRowStartIndex == valCount && ! AllowAddNewRow)
                    || (_newRowIndex >= 0 && _rows.Count - _valueRowStartIndex - 1 == valCount && AllowAddNewRow))
                {
                    _rowCount = _rows.Count;
                    return _rows;
                }
            }

            // Rebuilding rows also drops the cell cache, because cache rows are positioned
            // relative to the header layout computed below.
            ClearCacheData(true, false);
            _unitRow = -999;
            _sheetNameRow = -999;
            _varNameRow = -999;
            _valueRowStartIndex = 0;
            _newRowIndex = -999;
            _qualifierRow = -999;
            _qualifiers.Clear();
            _rows = new List<Row>();
            
            if (_tabularData == null)
            {
                _rowCount = _rows.Count;
                return _rows;
            }
           
            Row row;
            // Row labels are 1-based text; the post-increment moves the value start below the name
            // row.
            if (ShowSheetHeaderRows)
            {
                _varNameRow = _valueRowStartIndex;
                row = new Row((_valueRowStartIndex + 1).ToString(), _valueRowStartIndex++);
                row.Style = Row.RowStyle.Default;
                _rows.Add(row);
            }

            // The unit row appears only when the option is on and at least one visible quantity
            // variable has a unit to show.
            if (ShowUnitRow && HasUnitToShow)
            {
                _unitRow = _valueRowStartIndex++;
                row = new Row((_unitRow + 1).ToString(), _unitRow);
                row.Style = Row.RowStyle.LargeStyle;
                _rows.Add(row);
            }
            
            // Qualifier rows need the name row as well; one row is added per distinct qualifier
            // name across all of the sheet's variables, visible or not, and each is labelled with
            // its own row index.
            if (ShowSheetHeaderRows && ShowQualifierRow)
            {
                TabularData.IVariableInfoIter varIter = _tabularData.GetVariableInfoIter(_sheetInfo);
                while (varIter.MoveNext())
                {
                    TabularData.IQualifierIter itr = varIter.Current.QualifierList;
                    if (itr == null)
                        continue;
                    while (itr.MoveNext())
                    {
                        string qualifierName = itr.Current.Name;
                        if (!_qualifiers.Contains(qualifierName))
                            _qualifiers.Add(qualifierName);
                    }
                }
                _qualifierRow = _valueRowStartIndex;
                for (int i = 0; i < _qualifiers.Count; i++)
                {
                    _rows.Add(new Row(_valueRowStartIndex.ToString(), _valueRowStartIndex));
                    _valueRowStartIndex++;
                }
            }

            // Value rows are numbered consecutively after the headers, labelled one higher than
            // their index.
            for (int i = 0; i < valCount; i++)
                _rows.Add(new Row((_valueRowStartIndex + i + 1).ToString(), _valueRowStartIndex + i));
            // Adding is recomputed from the current read-only state and the model's permission on
            // every rebuild, through the field, so no event is raised here.
            _allowAddNew = !ReadOnly && _tableModel.AllowAddNewRow(_sheetInfo);
            if (AllowAddNewRow)
            {
                _newRowIndex = _valueRowStartIndex + valCount;
                // The footer gets an index but no label and uses the footer style so it stands
                // apart from data rows.
                row = new Row(_newRowIndex);
                row.Style = Row.RowStyle.Footer;
                _rows.Add(row);
            }
            _rowCount = _rows.Count;
            return _rows;
        }

        internal int ColumnToFocus
        {
            get { return _columnToFocus; }
            set { _columnToFocus = value; }
        }

        /// <summary>
        /// Virtual so derived providers can keep their own state; the view reads it after an edit
        /// to decide whether to stay on the new-entry row.
        /// </summary>
        protected internal virtual bool StayOnNewDataRow
        {
            get { return _stayOnNewDataRow; }
            set { _stayOnNewDataRow = value; }
        }
        
        /// <summary>
        /// Writes one edited cell. In a header, only the unit row is editable: it changes the
        /// column unit, refills that column and raises UPDATE. For the footer row it reserves a
        /// pending new row; a unit-column edit there is only remembered for the next entry.
        /// Everything else goes through SetSingleDatumValue, and a failed new-row write gives the
        /// reserved count back.
        /// </summary>
        public virtual bool SetCellValue(int row, int column, string value)
        {            
            if (ReadOnly)
                return false;
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);

            if (varInfo == null)
                return false;
            string variableName = varInfo.Name;
            
            // Header edits never reach the data; any header other than the unit row is rejected.
            if (row >= 0 && row < _valueRowStartIndex)
            {
                if (row == _unitRow)
                {
                    SetCurrentUnitForColumn(column, value);
                    
                    FillValueCells(varInfo, column);
                    _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                    return true;
                }
                return false;
            }

            // Only the first edit picks the column to focus. Example: with _rowCount 6, an edit on
            // grid row 5, the footer, marks the new-entry row to stay focused.
            if (_columnToFocus < 0 && row >= _rowCount - 1)
            {
                _stayOnNewDataRow = true;
                _columnToFocus = column;
            }

            // From here row is a sheet row; -1 stands for the footer row or any row past the data.
            row = GetRowIndexInSheet(row);
            if (row == -1)
            {
                // add new value row
                if (!_tableModel.AllowAddNewRow(_sheetInfo))
                    return false;
                
                // Counts are raised before the write so the new row is already counted while the
                // command runs; the failure path below lowers them again.
                IncreaseCachedRowCountForNewValue();
                // check if it's for dependent variables
                if (!IsValueColumn(column))
                {
                    _newValueUnits[varInfo] = value;
                    _valCells[_newRowIndex - _valueRowStartIndex, column].DisplayText = value;
                    _tableModel.NotifyObservers(TableModelEvent.CELLCHANGE);
                    return false;
                }
            }

            bool valueChanged = SetSingleDatumValue(row, 
                GetRowIndexInOriginalTable(row), column, value);
            if (!valueChanged) // restore the varInfo cache
            {
                // row was remapped above, so -1 here means the failed write was for a new row.
                if (row == -1)
                    DecreaseCachedRowCountForNewValue();
            }
            
            return valueChanged;
        }

        /// <summary>
        /// Parses one cell's text by the variable's data type and sends a single SetTabularData
        /// command. A table row of -1 means append a new row, and under a filter that row also
        /// receives every active filter value. Empty text maps to false, the model's undefined
        /// number or an empty string. Non-empty text that does not parse makes the Parse calls
        /// throw, except in the quantity branch, which returns false.
        /// </summary>
        protected bool SetSingleDatumValue(int rowInSheet, int rowInTable, int column, string value)
        {
            if (TabularDataRef == null)
                return false;
            // A new row is identified by the table index, so the sheet index is forced to match
            // for the unit lookups below.
            if (rowInTable == -1)
                rowInSheet = -1;
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            if (varInfo == null)
                return false;
            List<object> values = new List<object>();
            // Each branch puts exactly one parsed value in values; values[0] is what the
            // acceptance check and the command use.
            switch (varInfo.DataType)
            {
                case TabularData.DatamType.Bool:
                    {
                        if (string.IsNullOrEmpty(value))
                            values.Add(false);
                        else
                            values.Add(bool.Parse(value));
                        break;
                    }
                case TabularData.DatamType.Double:
                    {
                        // Numbers parse with the invariant culture and may carry an exponent or a
                        // trailing sign, so "1e3" gives 1000 and "2-" gives -2.
                        if (string.IsNullOrEmpty(value))
                            values.Add(UndefinedDoubleValue);
                        else
                            values.Add(double.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture));
                        break;
                    }
                case TabularData.DatamType.Float:
                    {
                        if (string.IsNullOrEmpty(value))
                            values.Add(UndefinedDoubleValue);
                        else
                            values.Add(float.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture));
                        break;
                    }
                // Integer parsing allows float style without naming a culture, so the current
                // culture's separators apply and "1e3" gives 1000.
                case TabularData.DatamType.Int:
                    {
                        if (string.IsNullOrEmpty(value))
                            values.Add(UndefinedIntValue);
                        else
                            values.Add(int.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign));
                        break;
                    }
                // Builds a quantity from a plain number plus the column's unit, or from text that
                // already includes a unit, or, for a unit-column edit, from the new unit plus the
                // number shown to its left. A blank or undefined unit gives a quantity with an
                // empty unit.
                case TabularData.DatamType.Quantity:
                    {
                        Quantity q = null;
                        string unit = string.Empty;
                        double doubleValue = UndefinedDoubleValue;
                        if (IsValueColumn(column))
                        {
                            // Empty text skips both parses and keeps the undefined number; text
                            // that is neither a number nor a quantity rejects the edit.
                            if (value != string.Empty && !double.TryParse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out doubleValue))
                            {
                                if (value != string.Empty && !Quantity.TryParse(value, out q))
                                {
                                     return false;
                                }
                            }
                            // A plain number takes the column's shared unit; with per-row units it
                            // takes the unit shown in the adjacent cache cell, on the new-entry
                            // row when appending.
                            if (q == null)
                            {
                                if (_tableModel.UseSingleUnitForColumn || SameUnitInVariable(varInfo))
                                    unit = GetCurrentUnitForColumn(column);
                                else
                                {
                                    if (rowInSheet == -1)
                                        unit = _valCells[_newRowIndex - _valueRowStartIndex, column + 1].DisplayText;
                                    else
                                        unit = _valCells[rowInSheet, column + 1].DisplayText;
                                }
                            }
                        }
                        else
                        {
                            // Inputting Unit                            
                            unit = value;
                            // The number comes from the value cell's displayed text, parsed
                            // invariantly; an empty display becomes the undefined number.
                            string valueText = _valCells[rowInSheet, column - 1].DisplayText;
                            if (string.IsNullOrEmpty(valueText))
                                doubleValue = UndefinedDoubleValue;
                            else
                                doubleValue = double.Parse(valueText, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture);
                        }
                        // A quantity parsed with its own unit keeps that unit; otherwise one is
                        // built from the number and the unit found above.
                        if (q == null)
                        {
                            if (!string.IsNullOrEmpty(unit) && unit != UndefinedUnit)
                                q = new Quantity(doubleValue, unit);
                            else
                                q = new Quantity(doubleValue, string.Empty);
                        }
                        if (q == null)
                            return false;
                        values.Add(q);
                        break;
                    }
                case TabularData.DatamType.String:
                    {
                        if (string.IsNullOrEmpty(value))
                            values.Add(string.Empty);
                        else
                            values.Add(value.ToString());
                        break;
                    }
                case TabularData.DatamType.UnsignedInt:
                    {
                        if (string.IsNullOrEmpty(value))
                            values.Add(UndefinedIntValue);
                        else
                            values.Add(uint.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign));
                        break;
                    }
                default:
                    return false;
            }
            List<string> variableNames = new List<string>();
            List<List<object>> variableValues = new List<List<object>>();            

            // Under a filter, each filter variable with a non-empty active value is added with a
            // one-element value list, in step with variableNames.
            if (rowInSheet == -1)
            {
                // add new rows
                if (_tableModel.UseFilterTable)
                {
                    // a new row need to be actually added, and the filtering values should be applied.
                    foreach (TabularData.IVariableInfo info in _tableModel.FilterTableModel.Variables)
                    {
                        string filterValue = _tableModel.FilterTableModel.GetActiveFilteringValue(info);
                        if (!string.IsNullOrEmpty(filterValue))
                        {
                            variableNames.Add(info.Name);
                            List<object> filterValues = new List<object>();
                            filterValues.Add(filterValue);
                            variableValues.Add(filterValues);
                        }
                    }
                }
            }

            // The model can veto the value using its string form and the unfiltered row index; a
            // veto returns false before any command is sent.
            if (!_tableModel.IsValueAcceptable(_sheetInfo, varInfo, rowInTable, OptionsHelper.ConvertInputObjectToString(values[0])))
            {
                return false;
            }

            // The edited variable is added last under its unique name; the Variables and Values
            // lists are matched by position.
            variableNames.Add(TabularData.Utils.GetUniqueName(_tabularData, _sheetInfo, varInfo));
            variableValues.Add(values);
            
            CommandManager.ArgDictionary args = new CommandManager.ArgDictionary();
            args.Add("TabularData", TabularDataRef);
            args.Add("SheetName", _sheetInfo.Name);
            Dictionary<string, string> qualifiers = TabularData.Utils.GetQualifiersDictionary(_sheetInfo);
            if (qualifiers != null && qualifiers.Count > 0)
            {
                args.Add("SheetQualifiers", qualifiers);
            }
            args.Add("Variables", variableNames);
            args.Add("Values", variableValues);
            args.Add("Index", rowInTable);
            // Waiting makes the write complete before returning, so the caller and any data events
            // see the new value.
            UIManager.SafeCommandContext.InvokeAsync("SetTabularData", args).Wait();
            return true;            
        }

        /// <summary>
        /// Pastes a block of text starting at a grid cell. Without a filter table one command
        /// covers the whole block. With one, pasted rows are grouped into runs whose original-table
        /// indexes are consecutive, one command per run. Example: sheet rows mapping to table rows
        /// 4, 5, 9, 10 give a 2-row command at index 4 and a 2-row command at index 9.
        /// </summary>
        internal bool SetRangeValue(int startRowIndex, int startColIndex, string[,] values)
        {            
            if (ReadOnly)
                return false;
            int totalRow = values.GetLength(0);
            int totalCol = values.GetLength(1);

            int currentRow = GetRowIndexInSheet(startRowIndex);

            // Without filtering, sheet and table indexes coincide, so the sheet row is passed as
            // both; only this path returns the command result.
            if (!_tableModel.UseFilterTable)
            {
                return DoSetRangeValueBySingleCommand(currentRow, currentRow, startColIndex, values, 0, -1);
            }
            int currentBlockStartRow = 0;

            int currentIndexInTable = GetRowIndexInOriginalTable(currentRow);
            int newIndexInTable = currentIndexInTable;
            // Each step either extends the current run when the next table index is exactly one
            // higher, or sends the finished run and starts a new one at pasted row i.
            for (int i = 1; i < totalRow; i++)
            {
                if (currentIndexInTable == -1)
                    break; // adding multiple new entities is not allowed

                int newRowInSheet = GetRowIndexInSheet(startRowIndex + i);
                int newIndexInOriginalTable = GetRowIndexInOriginalTable(newRowInSheet);

                // Example: the run at table 4 reaches 5, so newIndexInTable becomes 5 and the run
                // continues.
                if (newIndexInOriginalTable - newIndexInTable == 1)
                {
                    newIndexInTable = newIndexInOriginalTable;
                    continue;
                }

                // Example: with the run at table 4 to 5 and the next row at 9, this sends 5 - 4 +
                // 1 = 2 rows starting at pasted row 0.
                DoSetRangeValueBySingleCommand(currentRow, currentIndexInTable, startColIndex, values, currentBlockStartRow, newIndexInTable - currentIndexInTable + 1);

                currentIndexInTable = newIndexInOriginalTable;
                newIndexInTable = currentIndexInTable;
                currentRow = newRowInSheet;
                currentBlockStartRow = i;
            }
            // A count of -1 sends every remaining pasted row from the last run's start; when the
            // paste begins on the new-entry row, the loop stops at once and all rows go here with
            // table index -1.
            DoSetRangeValueBySingleCommand(currentRow, currentIndexInTable, startColIndex, values, currentBlockStartRow, -1);
            return true;            
        }

        /// <summary>
        /// Turns rows startRow to startRow + rowCount - 1 of the pasted block into one column list
        /// per distinct variable and sends them as one SetTabularData command at
        /// startRowIndexInTable. Empty, unparseable or rejected cells fall back to the existing
        /// datum or a type default, so one bad cell does not block the paste. A quantity cell that
        /// is not a number aborts with false, and so do other unsupported types.
        /// </summary>
        private bool DoSetRangeValueBySingleCommand(int startRowIndex, int startRowIndexInTable, 
            int startColIndex, string[,] values, int startRow, int rowCount)
        {
            if (TabularDataRef == null)
                return false;
            // -1 means take every pasted row from startRow to the end of the block.
            if (rowCount == -1)
                rowCount = values.GetLength(0) - startRow;
            int colCount = values.GetLength(1);
            int validRowCount = ValueRowCount;

            List<string> variableNames = new List<string>();
            List<List<object>> variableValues = new List<List<object>>();

            for (int col = 0; col < colCount; col++)
            {
                // Pasted columns that run past the grid's last column are dropped.
                if (startColIndex + col >= _varColumns.Count)
                    break;

                TabularData.IVariableInfo varInfo = GetVariableInfo(startColIndex + col);
                if (varInfo == null)
                    return false;

                // Skips a variable already collected, such as a unit column next to its value
                // column, so each variable appears once in the command.
                if (variableNames.Contains(varInfo.Name))
                    continue;

                // With a single unit per column, the unit looked up once here is used for every
                // pasted row of the variable.
                bool sameUnit = _tableModel.UseSingleUnitForColumn;
                string unit = string.Empty;
                if (varInfo.DataType == TabularData.DatamType.Quantity)
                {
                    sameUnit = sameUnit || SameUnitInVariable(varInfo);
                    unit = GetCurrentUnitForColumn(startColIndex + col);
                }

                List<object> columnValues = new List<object>(rowCount);
                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    string value = values[startRow + rowIndex, col];
                    // The cache height, including the new-entry row; rows at or past it lie
                    // outside the current sheet.
                    int rowCountInTable = _valCells != null ? _valCells.GetLength(0) : 0;
                    // Cells that would create rows, whether every row after the first when pasting
                    // into the new-entry row or rows past the cache, are first passed through the
                    // model's hook with the variable's cached spec; a non-string result becomes
                    // null and then counts as invalid.
                    if ((startRowIndex == -1 && rowIndex != 0)
                        || (startRowIndex != -1 && 
                         startRowIndex + rowIndex >= rowCountInTable))
                    {
                        value = _tableModel.ProcessOutOfSheetNewValue(_sheetInfo, varInfo, value, _varSpecs[varInfo]) as string;
                    }
                    bool valueInvalid = false;
                    // A placeholder is added first so the parsed value, or the fallback below, can
                    // be stored by index.
                    columnValues.Add(null);
                    try
                    {
                        // Empty text is never sent; it is replaced by the fallback value below.
                        if (string.IsNullOrEmpty(value))
                            valueInvalid = true;
                        else switch (varInfo.DataType)
                            {
                                case TabularData.DatamType.Bool:
                                    {
                                        columnValues[rowIndex] = bool.Parse(value);
                                        break;
                                    }
                                case TabularData.DatamType.Double:
                                    {
                                        double parsedDouble;
                                        if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out parsedDouble))
                                            columnValues[rowIndex] = parsedDouble;
                                        else
                                            valueInvalid = true;
                                        break;
                                    }
                                case TabularData.DatamType.Float:
                                    {
                                        columnValues[rowIndex] = float.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture);
                                        break;
                                    }
                                case TabularData.DatamType.Int:
                                    {
                                        columnValues[rowIndex] = int.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign);
                                        break;
                                    }
                                case TabularData.DatamType.Quantity:
                                    {
                                        Quantity q = null;
                                        double doubleValue = UndefinedDoubleValue;
                                        if (IsValueColumn(startColIndex + col))
                                        {
                                            // A quantity value that is not a plain number aborts
                                            // the whole command with false; pasted quantities with
                                            // units attached are not parsed here.
                                            if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out doubleValue))
                                            {
                                                return false;
                                            }
                                            // With per-row units, the unit comes from the pasted
                                            // column to the right when the block has one, or else
                                            // from the unit cell shown in the cache.
                                            if (!sameUnit)
                                            {
                                                if ((startColIndex + col) < (colCount - 1))
                                                    unit = values[startRow + rowIndex, col + 1];
                                                else
                                                {
                                                    if (startRowIndexInTable == -1)
                                                        unit = _valCells[_newRowIndex - _valueRowStartIndex, startColIndex + col + 1].DisplayText;
                                                    else
                                                        unit = _valCells[startRowIndex + rowIndex, startColIndex + col + 1].DisplayText;
                                                }
                                            }
                                                
                                        }
                                        else
                                        {
                                            // Inputting Unit
                                            unit = value;
                                            string valueText = _valCells[startRowIndex + rowIndex, startColIndex + col - 1].DisplayText;
                                            if (string.IsNullOrEmpty(valueText))
                                                doubleValue = UndefinedDoubleValue;
                                            else
                                                doubleValue = double.Parse(valueText, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture);
                                        }
                                        if (!string.IsNullOrEmpty(unit) && unit != UndefinedUnit)
                                            q = new Quantity(doubleValue, unit);
                                        else
                                            q = new Quantity(doubleValue, string.Empty);
                                        if (q == null)
                                            return false;
                                        columnValues[rowIndex] = q;
                                        break;
                                    }
                                case TabularData.DatamType.String:
                                    {
                                        columnValues[rowIndex] = value.ToString();
                                        break;
                                    }
                                case TabularData.DatamType.UnsignedInt:
                                    {
                                        columnValues[rowIndex] = uint.Parse(value, NumberStyles.Float | NumberStyles.AllowTrailingSign);
                                        break;
                                    }
                                default:
                                    return false;
                            }
                    }
                    catch (FormatException)
                    {
                        // Only FormatException marks the cell invalid; other exceptions from the
                        // Parse calls leave the method.
                        valueInvalid = true;
                    }
                    // A valid value that the model accepts is kept; anything else falls through to
                    // the fallback below.
                    if (!valueInvalid)
                    {
                        if (_tableModel.IsValueAcceptable(_sheetInfo, varInfo,
                            startRowIndexInTable == -1 ? -1 : startRowIndexInTable + rowIndex, OptionsHelper.ConvertInputObjectToString(columnValues[rowIndex])))
                            continue;
                    }
                    // restore the default value for invalid cells
                    bool attachRow = startRowIndexInTable == -1 || (startRowIndex + rowIndex >= validRowCount);
                    if (attachRow)
                        IncreaseCachedRowCountForNewValue();
                    switch (varInfo.DataType)
                    {
                        case TabularData.DatamType.Bool:
                            {
                                // Booleans are restored from the cache's display text rather than
                                // read from the data.
                                if (attachRow)
                                    columnValues[rowIndex] = false;
                                else
                                    columnValues[rowIndex] = bool.Parse(_valCells[startRowIndex + rowIndex, startColIndex + col].DisplayText);
                                break;
                            }
                        case TabularData.DatamType.Double:
                            {
                                if (attachRow)
                                    columnValues[rowIndex] = UndefinedDoubleValue;
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                    
                                break;
                            }
                        case TabularData.DatamType.Float:
                            {
                                if (attachRow)
                                    columnValues[rowIndex] = UndefinedDoubleValue;
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                break;
                            }
                        case TabularData.DatamType.Int:
                            {
                                if (attachRow)
                                    columnValues[rowIndex] = UndefinedIntValue;
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                break;
                            }
                        case TabularData.DatamType.Quantity:
                            {
                                if (attachRow)
                                {
                                    if (!sameUnit)
                                    {
                                        if ((startColIndex + col) < (colCount - 1))
                                            unit = values[startRow + rowIndex, col + 1];
                                        else
                                        {
                                            if (startRowIndexInTable == -1)
                                                unit = _valCells[_newRowIndex - _valueRowStartIndex, startColIndex + col + 1].DisplayText;
                                            else
                                                unit = _valCells[startRowIndex + rowIndex, startColIndex + col + 1].DisplayText;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(unit) && unit != UndefinedUnit)
                                        columnValues[rowIndex] = new Quantity(UndefinedDoubleValue, unit);
                                    else
                                        columnValues[rowIndex] = new Quantity(UndefinedDoubleValue, string.Empty);
                                }
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                break;
                            }
                        case TabularData.DatamType.String:
                            {
                                if (attachRow)
                                    columnValues[rowIndex] = string.Empty;
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                break;
                            }
                        case TabularData.DatamType.UnsignedInt:
                            {
                                if (attachRow)
                                    columnValues[rowIndex] = UndefinedIntValue;
                                else
                                    columnValues[rowIndex] = GetDatumValueAt(varInfo, startRowIndex + rowIndex);
                                break;
                            }
                        default:
                            return false;
                    }
                }
                // Columns are sent under the variable's unique name, with one value list per
                // variable, each rowCount long.
                variableNames.Add(TabularData.Utils.GetUniqueName(_tabularData, _sheetInfo, varInfo));
                variableValues.Add(columnValues);
            }

            // Each active filter value is repeated once per row so every value list has the same
            // length and the pasted rows match the filter.
            if (_tableModel.UseFilterTable)
            {
                foreach (TabularData.IVariableInfo info in _tableModel.FilterTableModel.Variables)
                {
                    string filterValue = _tableModel.FilterTableModel.GetActiveFilteringValue(info);
                    if (!string.IsNullOrEmpty(filterValue))
                    {
                        List<object> filterValues = new List<object>();
                        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                            filterValues.Add(filterValue);
                        variableNames.Add(info.Name);
                        variableValues.Add(filterValues);
                    }
                }
            }
            CommandManager.ArgDictionary args = new CommandManager.ArgDictionary();
            args.Add("TabularData", TabularDataRef);
            args.Add("SheetName", _sheetInfo.Name);
            Dictionary<string, string> qualifiers = TabularData.Utils.GetQualifiersDictionary(_sheetInfo);
            if (qualifiers != null && qualifiers.Count > 0)
            {
                args.Add("SheetQualifiers", qualifiers);
            }
            args.Add("Variables", variableNames);
            args.Add("Values", variableValues);
            // -1 appends starting at the end of the data; otherwise the write starts at this table
            // row.
            args.Add("Index", startRowIndexInTable);
            UIManager.SafeCommandContext.InvokeAsync("SetTabularData", args).Wait();
            
            return true;
        }

        /// <summary>
        /// Deletes count rows starting at a grid row. Header rows and the footer are ignored,
        /// collection stops at the end of the data or at an unmapped row, and indexes are
        /// translated to the unfiltered table. They are sorted descending so each deletion leaves
        /// the indexes still pending unchanged. Example: rows 3, 5, 4 are deleted as 5, 4, 3.
        /// </summary>
        public virtual void DeleteRow(Row row, int count)
        {
            if (!_allowDeleteRow)
                return;
            // Header rows and the new-entry row hold no datum, so they cannot be deleted.
            if (row.Index < _valueRowStartIndex || row.Index == _newRowIndex)
                return;
            List<int> rows = new List<int>();
            int indexInUI = row.Index - _valueRowStartIndex;
            for (int i = 0; i < count; i++)
            {
                if (indexInUI + i >= ValueRowCount)
                    break;
                // A negative mapping means the row has no datum in the original table, which ends
                // the range.
                int toBeDeletedRowIndex = GetRowIndexInOriginalTable(indexInUI + i);
                if (toBeDeletedRowIndex < 0)
                    break;
                rows.Add(toBeDeletedRowIndex);
            }

            if (rows.Count == 0)
                return;

            rows.Sort();
            rows.Reverse();            

            DoDeleteRows(rows);
        }

        /// <summary>
        /// Deletes the given table rows, expected in descending order, with one command each. It
        /// then tells the filter model about each run of consecutive indexes so its row map can
        /// shift. Example: 7, 6, 5, 2 gives updates for (5, 3) and (2, 1).
        /// </summary>
        protected virtual void DoDeleteRows(List<int> rows)
        {
            
            if (TabularDataRef == null)
                return;
            CommandManager.ArgDictionary args = new CommandManager.ArgDictionary();
            args.Add("TabularData", TabularDataRef);
            args.Add("SheetName", _sheetInfo.Name);
            Dictionary<string, string> qualifiers = TabularData.Utils.GetQualifiersDictionary(_sheetInfo);
            if (qualifiers != null && qualifiers.Count > 0)
            {
                args.Add("SheetQualifiers", qualifiers);
            }
            int startIndex = -1;
            int lastIndex = -1;
            IQueryContext context = UIManager.SafeCommandContext;
            // Each command finishes before the next starts, so indexes are removed in the given
            // order.
            for (int i = 0; i < rows.Count; i++)
            {
                args["Index"] = rows[i];
                context.InvokeAsync("DeleteTabularDataRow", args).Wait();

                // The run is tracked as startIndex down to lastIndex + 1; lastIndex is the value
                // the next row must equal to extend it.
                if (startIndex == -1)
                {
                    startIndex = rows[i];
                    lastIndex = startIndex - 1;
                }
                else
                {
                    if (rows[i] == lastIndex)
                        lastIndex--;
                    else
                    {
                        UpdateRowIndexesMapAfterDeletion(lastIndex + 1, startIndex - lastIndex);
                        startIndex = rows[i];
                        lastIndex = startIndex - 1;
                    }
                }
            }

            // Reports the final run, provided at least one row was deleted.
            if (startIndex > -1)
                UpdateRowIndexesMapAfterDeletion(lastIndex + 1, startIndex - lastIndex);
        }

        /// <summary>
        /// Only the filter table keeps a row map; without one there is nothing to update.
        /// </summary>
        protected internal virtual void UpdateRowIndexesMapAfterDeletion(int startRow, int count)
        {
            if (_tableModel.UseFilterTable)
                _tableModel.FilterTableModel.UpdateRowMapAfterRowDeletion(startRow, count);
        }

        /// <summary>
        /// Builds the header cell for a column: the translated variable name, with the unit in
        /// parentheses for quantities when project units are used or the variable has one unit. The
        /// model can then customize the cell, which it receives with row -2, set apart from -1 for
        /// new-entry cells and -3 for unit header cells.
        /// </summary>
        internal TableCellInfo GetVariableNameCell(int column)
        {
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            if (varInfo != null)
            {                
                TableCellInfo cell = null;                
                if (varInfo.DataType == TabularData.DatamType.Quantity)
                {
                    // if this column has different units, in other words, if 
                    // this variable has inconsistent units, then the unit should
                    // be displayed inside the cell along with the var name.
                    if (OptionsHelper.UseProjectUnit || SameUnitInVariable(varInfo))
                    {
                        // An empty unit gives the bare name; otherwise the name reads like "Name
                        // (unit)".
                        string unit = GetCurrentUnitForColumn(column);
                        if (string.IsNullOrEmpty(unit))
                            cell = new TableCellInfo(TranslateText(varInfo.Name), true);
                        else
                            cell = new TableCellInfo(TranslateText(varInfo.Name) + " (" + unit + ")", true);                        
                    }
                    else
                    {
                        cell = new TableCellInfo(TranslateText(varInfo.Name), true);
                        if (!SameUnitInVariable(varInfo))
                            cell.ColSpan = 2;
                    }
                }
                else
                {
                    cell = new TableCellInfo(TranslateText(varInfo.Name), true);
                }

                _tableModel.CustomizeDataCell(_sheetInfo, varInfo, null, -2, cell);
                
                return cell;
            }
            return null;
        }

        /// <summary>
        /// Builds one row's unit cell: a drop-down of the variable's allowed units when there is
        /// more than one and the datum is writable, otherwise plain read-only text showing
        /// defaultUnit. A null variable counts as read-only.
        /// </summary>
        internal TableCellInfo GetUnitCellForRow(TabularData.IVariableInfo varInfo, string defaultUnit, TabularData.IVariableDataIter dataItr, int rowIndex)
        {
            List<string> unitLabels;
            FillUnitsForColumn(varInfo, out unitLabels);
            // The row is mapped to the unfiltered table so the model's per-datum read-only rule
            // sees the right index.
            bool readOnly = varInfo == null || IsVariableDatumReadOnly(varInfo, dataItr, GetRowIndexInOriginalTable(rowIndex));
            TableCellInfo cell = null;
            // A single allowed unit or a read-only datum gives a fixed text cell; the
            // non-short-circuit operator evaluates both sides.
            if (unitLabels.Count == 1 | readOnly)
            {
                cell = new TableCellInfo(defaultUnit, true);
            }
            else
            {
                if (unitLabels.Count > 1)
                {
                    OptionSpec spec = new OptionSpec();
                    spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                    spec.OptionLabels = unitLabels.ToArray();
                    spec.Options = unitLabels.ToArray();
                    spec.IsMultiSelect = false;
                    cell = new TableCellInfo(spec, defaultUnit);
                }
                else
                {
                    if (defaultUnit == string.Empty)
                        cell = new TableCellInfo(string.Empty, true);
                    else if (defaultUnit == UndefinedUnit)
                        cell = new TableCellInfo(UndefinedUnit, true);
                    else
                        cell = new TableCellInfo(defaultUnit, true);
                }
            }
            return cell;
        }

        /// <summary>
        /// Builds the unit header cell for a grid column. It also records the column's default unit
        /// in the static _varUnits the first time, so later GetCurrentUnitForColumn calls return
        /// that unit instead of computing it again.
        /// </summary>
        internal TableCellInfo GetUnitCell(int column)
        {
            List<string> unitLabels;
            string defaultUnit = FillUnitsForColumn(column, out unitLabels);
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);            
            TableCellInfo cell = GetUnitCell(varInfo, defaultUnit, unitLabels);
            TabularData.IVariableInfo varInfo_ = GetVariableInfo(column);
            // An existing entry is never replaced here; SetCurrentUnitForColumn and
            // GetCurrentUnitForColumn change it.
            if (varInfo_ != null && !_varUnits.ContainsKey(varInfo_))
                _varUnits.Add(varInfo_, defaultUnit);
            return cell;
        }

        internal TableCellInfo GetUnitCell(TabularData.IVariableInfo varInfo, string defaultUnit)
        {
            List<string> unitLabels;
            FillUnitsForColumn(varInfo, out unitLabels);
            return GetUnitCell(varInfo, defaultUnit, unitLabels);
        }

        /// <summary>
        /// Shared unit-cell builder: project units or a read-only variable give fixed text, several
        /// allowed units give a drop-down, otherwise the default unit is shown as text. The model
        /// then customizes the cell, which it receives with row -3.
        /// </summary>
        internal TableCellInfo GetUnitCell(TabularData.IVariableInfo varInfo, 
            string defaultUnit, List<string> unitLabels)
        {
            TableCellInfo cell = null;
            // With project units, the user cannot pick a unit, and the shown unit is the project's
            // choice for this default.
            bool readOnly = OptionsHelper.UseProjectUnit ||
                (varInfo != null && IsVariableReadOnly(varInfo));
            if (OptionsHelper.UseProjectUnit)
                defaultUnit = OptionsHelper.GetProjectUnit(defaultUnit);
            if (unitLabels.Count == 1 | readOnly)
            {
                cell = new TableCellInfo(defaultUnit, true);
            }
            else
            {
                if (unitLabels.Count > 1)
                {
                    OptionSpec spec = new OptionSpec();
                    spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;
                    spec.OptionLabels = unitLabels.ToArray();
                    spec.Options = unitLabels.ToArray();
                    spec.IsMultiSelect = false;
                    cell = new TableCellInfo(spec, defaultUnit);
                }
                else
                {
                    if (defaultUnit == string.Empty)
                        cell = new TableCellInfo(string.Empty, true);
                    else if (defaultUnit == UndefinedUnit)
                        cell = new TableCellInfo(UndefinedUnit, true);
                    else
                        cell = new TableCellInfo(defaultUnit, true);
                }
            }
            // Row -3 tells the customization hook this is a unit cell, distinct from the -2 used
            // for name headers.
            _tableModel.CustomizeDataCell(_sheetInfo, varInfo, null, -3, cell);
            return cell;
        }

        /// <summary>
        /// True when some visible quantity variable declares a unit or, failing that, has a unit on
        /// its first datum; only that first datum is checked. It rescans the data on every call, so
        /// GetRows pays for it on each rebuild.
        /// </summary>
        protected internal bool HasUnitToShow
        {
            get
            {
                TabularData.IVariableInfoIter varInfoIter = _tabularData.
                    GetVariableInfoIter(_sheetInfo);
                bool result = false;
                    while (varInfoIter.MoveNext())
                    {
                        if (!IsVariableVisible(varInfoIter.Current))
                            continue;
                        if (varInfoIter.Current.DataType == TabularData.DatamType.Quantity)
                        {
                            if (!string.IsNullOrEmpty(varInfoIter.Current.Unit))
                            {
                                result = true;
                            }
                            else
                            {
                            TabularData.IVariableDataIter dataItr = 
                                _tabularData.GetVariableDataIter(_sheetInfo, varInfoIter.Current);
                                // The loop breaks on the first datum either way, so only its unit
                                // decides for a variable with no declared unit.
                                while (dataItr.MoveNext())
                                {
                                    if (string.IsNullOrEmpty(dataItr.GetUnit()))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                            if (result)
                                break;
                        }
                    }
                return result;
            }
        }

        /// <summary>
        /// Returns true for every variable, so every caller treats each variable as having one unit
        /// and the paths for separate unit columns are not taken.
        /// </summary>
        protected internal bool SameUnitInVariable(TabularData.IVariableInfo varInfo)
        {
            return true;
        }

        /// <summary>
        /// Every column counts as a value column.
        /// </summary>
        protected bool IsValueColumn(int column)
        {
            return true;
        }

        /// <summary>
        /// No column counts as a unit column, so the per-row unit cells are never created by the
        /// fill methods.
        /// </summary>
        protected bool IsUnitColumn(int column)
        {
            return false;
        }

       private string FillUnitsForColumn(int column, out List<string> unitLabels)
        {
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            if (varInfo == null)
            {
                unitLabels = new List<string>();
                return string.Empty;
            }
            return FillUnitsForColumn(varInfo, out unitLabels);
        }

        /// <summary>
        /// Works out a variable's default unit and the unit choices to offer. The default is the
        /// variable's unit, or the remembered one when changes are not persisted; the undefined
        /// unit is replaced by the first datum's unit. Choices come from the quantity type's unit
        /// list, or just the default when there is no type, and the default is always added to
        /// them.
        /// </summary>
        private string FillUnitsForColumn(TabularData.IVariableInfo varInfo, out List<string> unitLabels)
        {            
            string defaultUnit = string.Empty;
            // When persisting, the stored variable unit is authoritative; otherwise a remembered
            // display unit takes priority.
            if (PersistUnitChange)
                defaultUnit = varInfo.Unit;
            else 
            {
                if (_varUnits.ContainsKey(varInfo))
                    defaultUnit = _varUnits[varInfo];
                else
                    defaultUnit = varInfo.Unit;
            }
            // Only the first datum is consulted; with no data the default stays the undefined
            // unit.
            if (defaultUnit == UndefinedUnit)
            {
                // find the first valid value as unit
                TabularData.IVariableDataIter valueIter =
                    _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
                while (valueIter.MoveNext())
                {
                    defaultUnit = valueIter.GetUnit();
                    break;
                }
            }
            // Example: a variable with a quantity type offers that type's whole unit list; one
            // without a type but with unit U offers just U.
            ReadOnlyCollection<string> units = null;
            string dimension = varInfo.QuantityType;
            if (!string.IsNullOrEmpty(dimension))
                units = OptionsHelper.GetQuantityUnits(dimension);
            else 
            {
                if (!string.IsNullOrEmpty(defaultUnit) && defaultUnit != UndefinedUnit)
                    units = new ReadOnlyCollection<string>(new string[] { defaultUnit });
            }
                
            unitLabels = new List<string>();
            if (units != null)
            {
                foreach (string u in units)
                {
                    unitLabels.Add(u.ToString());
                }
            }
            // Example: an empty default with choices [a, b] becomes a; with no choices an empty
            // default stays empty and a null one becomes empty.
            if (!string.IsNullOrEmpty(defaultUnit) && defaultUnit != UndefinedUnit)
            {
                if (!unitLabels.Contains(defaultUnit))
                    unitLabels.Add(defaultUnit);
            }
            else
            {
                // for backward compatibility with 12, we use the first from supported units as default.
                if (unitLabels.Count > 0)
                    defaultUnit = unitLabels[0];
                else if (defaultUnit == null)
                {
                    defaultUnit = string.Empty;
                }            
            }
            return defaultUnit;
        }

        /// <summary>
        /// Remembered display unit per variable, shared by all instances and keyed by the variable
        /// info object; ResetUnit clears it.
        /// </summary>
        private static Dictionary<TabularData.IVariableInfo, string> _varUnits = new Dictionary<TabularData.IVariableInfo, string>();
        /// <summary>
        /// Unit chosen for the new-entry row per variable, also static and cleared by ResetUnit.
        /// </summary>
        private static Dictionary<TabularData.IVariableInfo, string> _newValueUnits = new Dictionary<TabularData.IVariableInfo, string>();
        /// <summary>
        /// Scans the data to the given position; a negative position or one past the end gives the
        /// undefined number.
        /// </summary>
        internal double GetCurrentValForRow(TabularData.IVariableInfo varInfo, int rowIndex)
        {
            if (rowIndex < 0)
                return UndefinedDoubleValue;
            TabularData.IVariableDataIter valueIter =
                _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
            int index = 0;
            while (valueIter.MoveNext())
            {
                if (index == rowIndex)
                    return valueIter.GetAsDouble();
                index++;
            }
            return UndefinedDoubleValue;
        }

        /// <summary>
        /// Same scan as GetCurrentValForRow, returning the unit or UndefinedUnit when the position
        /// is negative or past the end.
        /// </summary>
        internal string GetUnitForRow(TabularData.IVariableInfo varInfo, int rowIndex)
        {
            if (rowIndex < 0)
                return UndefinedUnit;
            TabularData.IVariableDataIter valueIter =
                _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
            int index = 0;
            while (valueIter.MoveNext())
            {
                if (index == rowIndex)
                    return valueIter.GetUnit();
                index++;
            }
            return UndefinedUnit;
        }

        internal string GetCurrentUnitForColumn(int column)
        {
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            if (varInfo == null)
                return string.Empty;
            return GetCurrentUnitForColumn(varInfo);
        }

        /// <summary>
        /// Resolves a variable's current unit in priority order: a non-null unit from the model's
        /// customization, then an empty unit for non-quantities, then the project unit when project
        /// units are on, then the remembered unit, and finally the computed default. A computed
        /// default is not stored here.
        /// </summary>
        internal string GetCurrentUnitForColumn(TabularData.IVariableInfo varInfo)
        {
            // Any non-null value, even empty, overrides everything below.
            string unit = _tableModel.GetCustomizedUnit(varInfo);
            if (unit != null)
                return unit;

            if (varInfo.DataType != TabularData.DatamType.Quantity)
                return string.Empty;
            // Project units are looked up by quantity type when there is one, otherwise by the
            // variable's own unit.
            if (OptionsHelper.UseProjectUnit)
            {
                if (string.IsNullOrEmpty(varInfo.QuantityType))
                    return OptionsHelper.GetProjectUnit(varInfo.Unit);
                else
                    return OptionsHelper.GetProjectUnit(varInfo.QuantityType);
            }

            // When changes are persisted, the remembered unit is brought back in line with the
            // variable's stored unit before it is returned.
            if (_varUnits.ContainsKey(varInfo))
            {
                if (PersistUnitChange && _varUnits[varInfo] != varInfo.Unit)
                {
                    _varUnits[varInfo] = varInfo.Unit;
                }
                return _varUnits[varInfo];
            }
            List<string> units;
            return FillUnitsForColumn(varInfo, out units);            
        }

        /// <summary>
        /// Changes a column's unit. An unchanged unit returns false. Otherwise it is remembered and
        /// the variable's Unit property is set by command. When persisting, the stored values are
        /// converted. Finally the cache is marked dirty so the next GetCellData redisplays the
        /// values in the new unit.
        /// </summary>
        internal bool SetCurrentUnitForColumn(int column, string unit)
        {
            if (TabularDataRef == null)
                return false;
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            if (varInfo == null)
                return false;
            // An unchanged unit sends no command and returns false, which also keeps repeated
            // unit-row edits cheap.
            if (_varUnits.ContainsKey(varInfo) && _varUnits[varInfo] == unit)
                return false;
            // The remembered unit is updated before the command, so it stays even if the later
            // conversion step fails.
            _varUnits[varInfo] = unit;

            CommandManager.ArgDictionary args = new CommandManager.ArgDictionary();
            IQueryContext context = UIManager.SafeCommandContext;
            args.Add("TabularData", TabularDataRef);
            args.Add("SheetName", _sheetInfo.Name);
            Dictionary<string, string> sheetQualifiers = TabularData.Utils.GetQualifiersDictionary(_sheetInfo);
            if (sheetQualifiers != null && sheetQualifiers.Count > 0)
            {
                args.Add("SheetQualifiers", sheetQualifiers);
            }
            args.Add("VariableName", varInfo.Name);
            Dictionary<string, string> varQualirier = TabularData.Utils.GetQualifiersDictionary(varInfo);
            if (varQualirier != null && varQualirier.Count > 0)
            {
                args.Add("VariableQualifiers", varQualirier);
            }
            args.Add("Property", "Unit");
            args.Add("Value", unit);
            context.InvokeAsync("SetTabularDataVariableProperty", args).Wait();

            // When changes are not persisted, only the variable property and the remembered unit
            // change; stored values keep their old units.
            if (PersistUnitChange && !DoChangeCellsUnit(column, unit))
                return false;

            _cacheDirty = true;
            return true;
        }

        /// <summary>
        /// Converts every stored value of a quantity column into the given unit and writes the
        /// whole column back starting at table row 0. It reads from the model's original,
        /// unfiltered data, so rows hidden by a filter are converted too. Undefined values keep
        /// their raw number but take the new unit; a non-quantity variable returns false.
        /// </summary>
        protected virtual bool DoChangeCellsUnit(int column, string unit)
        {
            if (TabularDataRef == null)
                return false;
            TabularData.IVariableInfo varInfo = GetVariableInfo(column);
            List<object> values = new List<object>();
            TabularData.IVariableDataIter dataIter = _tableModel.OriginalTabularData.
                GetVariableDataIter(_sheetInfo, varInfo);
            while (dataIter.MoveNext())
            {
                if (varInfo.DataType == TabularData.DatamType.Quantity)
                {                    
                    double storedValue = dataIter.GetAsDouble();
                    double convertedValue = storedValue;
                    // Values already in the target unit, and undefined ones, are passed through
                    // unconverted.
                    if (!IsUndefinedValue(storedValue) && dataIter.GetUnit() != unit)
                    {
                        convertedValue = UnitsManager.ConvertUnit(storedValue, dataIter.GetUnit(), unit, varInfo.QuantityType);
                    }
                    values.Add(new Quantity(convertedValue, unit));
                }
                else
                    return false;
            }

            if (values.Count > 0)
            {
                List<string> variableNames = new List<string>();
                variableNames.Add(TabularData.Utils.GetUniqueName(_tabularData, _sheetInfo, varInfo));
                List<List<object>> variableValues = new List<List<object>>();
                variableValues.Add(values);
                CommandManager.ArgDictionary args = new CommandManager.ArgDictionary();
                args.Clear();
                args.Add("TabularData", TabularDataRef);
                args.Add("SheetName", _sheetInfo.Name);
                Dictionary<string, string> qualifiers = TabularData.Utils.GetQualifiersDictionary(_sheetInfo);
                if (qualifiers != null && qualifiers.Count > 0)
                {
                    args.Add("SheetQualifiers", qualifiers);
                }
                args.Add("Variables", variableNames);
                args.Add("Values", variableValues);
                // The list covers every stored row in order, so the write starts at the first
                // table row.
                args.Add("Index", 0);
                UIManager.SafeCommandContext.InvokeAsync("SetTabularData", args).Wait();
            }
            return true;
        }

        protected void FillQualifierDropDown(TabularData.IQualifier qualifier, ref List<string> values, ref List<string> labels, int level)
        {
        }

        protected bool IsUndefinedValue(double value)
        {
            return _tableModel.IsUndefinedValue(value);
        }

        /// <summary>
        /// Fills a cell's display text, access and background from one datum, converting quantities
        /// to requestUnit. A negative table row marks the new-entry cell, which gets only its group
        /// label and the model's customization. Numbers print in round-trip form with the invariant
        /// culture, so 0.1 shows as "0.1". Undefined numbers show blank when the option is set. The
        /// model customizes every cell last.
        /// </summary>
        protected void UpdateValueCell(TableCellInfo cell, TabularData.IVariableInfo varInfo, TabularData.IVariableDataIter dataItr, int rowIndexInTable, string requestUnit)
        {
            // Example: prefix P and description D give the group label "[P] D".
            if (cell.Spec != null && ShowGroupName)
            {
                if (!string.IsNullOrEmpty(GroupLabelPrefix))
                    cell.Spec.Group = "[" + GroupLabelPrefix + "] " + TranslateText(_sheetInfo.Description);
                else
                    cell.Spec.Group = TranslateText(_sheetInfo.Description);
            }
            if (dataItr == null)
                return;

            // New-entry cells keep empty text; only the customization hook runs, with row -1.
            if (rowIndexInTable < 0)
            {
                _tableModel.CustomizeDataCell(_sheetInfo, varInfo, dataItr, -1, cell);
                return;
            }

            // Access can only be narrowed: a spec already read-only stays so, and otherwise the
            // per-datum rule decides.
            if (cell.Spec.Access != SpecAccess.ReadOnly)
                cell.Spec.Access = IsVariableDatumReadOnly(varInfo, dataItr, rowIndexInTable) ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            switch (varInfo.DataType)
            {
                case TabularData.DatamType.Bool:
                    {
                        if (dataItr != null)
                            cell.DisplayText = dataItr.GetAsBoolean().ToString();
                        break;
                    }
                case TabularData.DatamType.Float:
                case TabularData.DatamType.Double:
                    {
                        // Undefined covers both the iterator's own flag and the model's undefined
                        // number.
                        if ((dataItr.IsUndefinedValue() || IsUndefinedValue(dataItr.GetAsDouble())) && OptionsHelper.ShowUndefinedAsBlank)
                        {
                            cell.DisplayText = string.Empty;
                        }
                        else
                        {
                            double value = dataItr.GetAsDouble();
                            cell.DisplayText = value.ToString("R", CultureInfo.InvariantCulture);
                        }
                        if (!IsValueCellValid(cell, varInfo, dataItr, rowIndexInTable))
                        {
                            cell.InternalSetBackColor(TableView.UnderdefinedColor);
                        }
                        else
                        {
                            if (cell.BackColor == TableView.UnderdefinedColor)
                                cell.InternalSetBackColor(TableView.ReadWriteCellColor);
                        }
                        break;
                    }
                case TabularData.DatamType.Int:
                    {
                        cell.DisplayText = dataItr.GetAsInteger().ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                case TabularData.DatamType.Quantity:
                    {
                        double value = dataItr.GetAsDouble();
                        if ((dataItr.IsUndefinedValue() || IsUndefinedValue(value)) && OptionsHelper.ShowUndefinedAsBlank)
                        {
                            cell.DisplayText = string.Empty;
                        }
                        else
                        {
                            // The display converts from the datum's stored unit into the requested
                            // one. Quantity specs show the value with its unit, and other specs
                            // show only the number.
                            if (dataItr.GetUnit() != requestUnit)
                            {
                                value = UnitsManager.ConvertUnit(value, dataItr.GetUnit(), requestUnit, varInfo.QuantityType);
                                if (cell.Spec is QuantitySpec)
                                    cell.DisplayText = new Quantity(value, requestUnit).ToString("R");
                                else
                                    cell.DisplayText = value.ToString("R", CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                if (cell.Spec is QuantitySpec)
                                    cell.DisplayText = new Quantity(value, requestUnit).ToString("R");
                                else
                                    cell.DisplayText = value.ToString("R", CultureInfo.InvariantCulture);
                            }
                        }
                        // Invalid values are highlighted; valid quantity cells are given the
                        // read-only or read-write color according to their access.
                        if (!IsValueCellValid(cell, varInfo, dataItr, rowIndexInTable))
                        {
                            cell.BackColor = TableView.UnderdefinedColor;
                        }
                        else
                        {
                            if (cell.Spec.Access == SpecAccess.ReadOnly)
                                cell.BackColor = TableView.ReadOnlyCellColor;
                            else
                                cell.BackColor = TableView.ReadWriteCellColor;
                        }
                    }
                    break;
                case TabularData.DatamType.String:
                    {
                        cell.DisplayText = dataItr.GetAsString();
                        break;
                    }
                case TabularData.DatamType.UnsignedInt:
                    {
                        cell.DisplayText = dataItr.GetAsUnsignedInteger().ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                default:
                    break;
            }
            _tableModel.CustomizeDataCell(_sheetInfo, varInfo, dataItr, rowIndexInTable, cell);
        }
       
        /// <summary>
        /// Maps a grid column to its variable; columns at or past the end of _varColumns give null.
        /// _varColumns must already exist, so GetColumns has to run first.
        /// </summary>
        internal TabularData.IVariableInfo GetVariableInfo(int columnIndex)
        {
            if (_varColumns.Count > columnIndex)
                return _varColumns[columnIndex];
            else
                return null;
        }

        /// <summary>
        /// Uses the data's current count when the cache is dirty or absent, and the built cache's
        /// height otherwise; either way the count includes the new-entry row when adding is
        /// allowed.
        /// </summary>
        internal int DataSheetHeight
        {
            get
            {
                if (_cacheDirty || _valCells == null)
                    return ValueRowCount + (AllowAddNewRow ? 1 : 0);
                else
                    return _valCells.GetLength(0);
            }
        }

        /// <summary>
        /// Asked from the data on every access rather than cached, so it reflects changes before
        /// any event arrives.
        /// </summary>
        protected int ValueRowCount
        {
            get
            {
                return TabularData.Utils.GetRowCount(_tabularData, _sheetInfo);
            }
        }

        /// <summary>
        /// Walks the data to position index and returns its value boxed by data type, or null when
        /// the position is past the end. Quantities come back as their string form.
        /// </summary>
        private object GetDatumValueAt(TabularData.IVariableInfo varInfo, int index)
        {
            TabularData.IVariableDataIter valueIter =
                _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
            int tempIndex = 0;
            bool found = false;
            while (valueIter.MoveNext())
            {
                if (tempIndex == index)
                {
                    found = true;
                    break;
                }
                tempIndex++;
            }
            if (!found)
                return null;
            switch (varInfo.DataType)
            {
                case TabularData.DatamType.Bool:
                    {
                        return valueIter.GetAsBoolean();
                    }
                case TabularData.DatamType.Double:
                    {
                        return valueIter.GetAsDouble();
                    }
                case TabularData.DatamType.Float:
                    {
                        return valueIter.GetAsFloat();
                    }
                case TabularData.DatamType.Int:
                    {
                        return valueIter.GetAsInteger();
                    }
                case TabularData.DatamType.Quantity:
                    {
                        return valueIter.GetAsString();
                    }
                case TabularData.DatamType.String:
                    {
                        return valueIter.GetAsString();
                    }
                case TabularData.DatamType.UnsignedInt:
                    {
                        return valueIter.GetAsUnsignedInteger();
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reacts to data events for the bound data. A deleted, no-longer-alive reference unbinds
        /// the provider. A modification marks the cache dirty and raises UPDATE when the row count,
        /// new-row mode or visible column count changed, CELLCHANGE otherwise, then regenerates the
        /// filter. Example: a cache of 3 datums plus the new row (4 rows) and data now holding 4
        /// datums give 5 ≠ 4, so UPDATE.
        /// </summary>
        public void Receive(Events.IEvent eventInfo)
        {
            DataModel.StandardDataEvent dataEvent = eventInfo as DataModel.StandardDataEvent;
            if (dataEvent != null && _tabularDataRef != null)
            {
                if (dataEvent.Name == "EntitiesDeleted")
                {
                    // Unbinding clears every cache and leaves the provider with no data.
                    if (!_tabularDataRef.IsAlive)
                    {
                        SetTabularData(null, null);
                        return;
                    }
                }
                else if (dataEvent.Name == "EntityModified")
                {
                    // Only a provider that has built rows or cells needs a redraw; one that has
                    // not only regenerates its filter in the branch below.
                    if (_rows != null || _valCells != null)
                    {
                        foreach (DataModel.DataReference dataRef in dataEvent.GetDataEntities())
                        {
                            if (dataRef.IsAlive)
                            {
                                DataModel.DataReference tabularDataRef = FindAssociatedTabularDataReference(dataRef);
                                if (tabularDataRef == _tabularDataRef)
                                {
                                    // Marked dirty first so the redraw triggered below reads fresh
                                    // cells.
                                    CacheDirty = true;
                                    bool allowAdd = AllowAddNewRow;
                                    int newCount = ValueRowCount + (allowAdd ? 1 : 0);
                                    // A changed height means the rows must be laid out again, not
                                    // just repainted.
                                    if ((_valCells == null && newCount > 0)
                                        || (_valCells != null && _valCells.GetLength(0) != newCount))
                                    {
                                        _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                                    }
                                    else if ((allowAdd && _newRowIndex < 0) || (!allowAdd && _newRowIndex >= 0))
                                    {
                                        // The footer appearing or disappearing also changes the
                                        // layout.
                                        _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                                    }
                                    else
                                    {
                                        // increase/decrease in columns
                                        int varCount = 0;
                                        if (_tabularData != null)
                                        {
                                            TabularData.IVariableInfoIter iter = _tabularData.GetVariableInfoIter(_sheetInfo);
                                            while (iter.MoveNext())
                                            {
                                                if (IsVariableVisible(iter.Current))
                                                    varCount++;
                                            }
                                        }
                                        // A different number of visible variables invalidates the
                                        // columns, so everything is rebuilt.
                                        if (varCount != _varColumns.Count)
                                        {
                                            ClearCacheData(true, true);
                                            _tableModel.NotifyObservers(TableModelEvent.UPDATE);
                                        }
                                        else
                                        {
                                            _tableModel.NotifyObservers(TableModelEvent.CELLCHANGE);
                                        }
                                    }
                                    // Handles only the first entity that matches the bound data;
                                    // later entities in the same event are not checked.
                                    _tableModel.RegenerateFilter();
                                    return;
                                }
                            }
                        }
                    }
                    else if (_tableModel.UseFilterTable)
                    {
                        // regenerate the filter table
                        foreach (DataModel.DataReference dataRef in dataEvent.GetDataEntities())
                        {
                            if (dataRef.IsAlive)
                            {
                                DataModel.DataReference tabularDataRef = FindAssociatedTabularDataReference(dataRef);
                                if (tabularDataRef == _tabularDataRef)
                                {
                                    _tableModel.RegenerateFilter();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves which tabular data a changed entity belongs to; here that is the entity itself
        /// when it implements the tabular data interface, checked under a read lock on its
        /// container, and null otherwise.
        /// </summary>
        protected virtual DataModel.DataReference FindAssociatedTabularDataReference(DataModel.DataReference dataRef)
        {
            IQueryContext context = UIManager.SafeQueryContext;
            using (var lock_ = context.ContainerReadLock(dataRef.Container))
            {
                if (context.Project.Implements<TabularData.ITabularData>(dataRef))
                    return dataRef;
                return null;
            }
        }

        protected bool IsVariableVisible(TabularData.IVariableInfo varInfo)
        {
            return _tableModel.IsVariableVisible(_sheetInfo, varInfo);
        }

        #region misc

        /// <summary>
        /// Does nothing when both the reference and the sheet are unchanged, so rebinding to the
        /// same data keeps the caches.
        /// </summary>
        internal virtual void SetTabularData(DataModel.DataReference tabularDataRef,
            TabularData.ISheetInfo sheetInfo)
        {
            if (_tabularDataRef == tabularDataRef && _sheetInfo == sheetInfo)
                return;
            SetTabularData(tabularDataRef, null, sheetInfo);
        }

        /// <summary>
        /// Clears every cache, then binds the data through the project when a reference is given or
        /// uses the object passed otherwise. It then restores the stored sort order for the new
        /// ContentIdentifier and resets the new-row focus state.
        /// </summary>
        protected void SetTabularData(DataModel.DataReference tabularDataRef, TabularData.ITabularData tabularData, TabularData.ISheetInfo sheetInfo)
        {
            ClearCacheData(true, true);
            _tabularDataRef = tabularDataRef;
            if (_tabularDataRef != null)
            {
                IQueryContext context = UIManager.SafeQueryContext;
                // Binding goes through the query context's project so the data object matches the
                // reference that commands target.
                _tabularData = context.Project.Bind<TabularData.ITabularData>(_tabularDataRef);
            }
            else
                _tabularData = tabularData;
            _sheetInfo = sheetInfo;
            // ContentIdentifier is read after the data and sheet are assigned, so the sort key
            // belongs to the new content.
            if (_sheetInfo != null && _sortedColumns.ContainsKey(ContentIdentifier))
                _sortedColumnsArray = _sortedColumns[ContentIdentifier].Split(';');
            else
                _sortedColumnsArray = new string[0];
            _stayOnNewDataRow = false;
            _columnToFocus = -1;
        }

        /// <summary>
        /// Setting it true clears every cache right away; GetRows then swaps in the displayed data
        /// and sets it false again.
        /// </summary>
        internal bool NeedRefilter
        {
            get { return _needRefilter; }
            set
            {                
                if (_needRefilter != value)
                {
                    _needRefilter = value;
                    if (value)
                        ClearCacheData(true, true);
                }
            }
        }

        /// <summary>
        /// Only the data read for display changes; _tabularDataRef is kept, so commands still write
        /// to the referenced data.
        /// </summary>
        internal virtual void SubstituteDisplayTabularData(TabularData.ITabularData tabularData)
        {
            _tabularData = tabularData;
            ClearCacheData(true, true);
        }

        protected virtual void ResetOptions()
        {
        }

        /// <summary>
        /// Clears both static unit maps, which affects every instance, not only this one.
        /// </summary>
        internal void ResetUnit()
        {
            _varUnits.Clear();
            _newValueUnits.Clear();
        }

        protected bool IsValueCellValid(TableCellInfo cell, TabularData.IVariableInfo varInfo, TabularData.IVariableDataIter dataItr, int rowIndex)
        {
            return _tableModel.IsValueCellValid(_sheetInfo, cell, varInfo, dataItr, rowIndex);
        }

        protected bool IsVariableReadOnly(TabularData.IVariableInfo varInfo)
        {
            return ReadOnly || _tableModel.IsVariableReadOnly(_sheetInfo, varInfo);
        }

        protected bool IsVariableDatumReadOnly(TabularData.IVariableInfo varInfo, TabularData.IVariableDataIter dataItr, int rowIndex)
        {
            return IsVariableReadOnly(varInfo) || _tableModel.IsValueCellReadOnly(_sheetInfo, varInfo, dataItr, rowIndex);
        }

        protected string TranslateText(string text)
        {
            return _tableModel.TranslateText(text);
        }

        /// <summary>
        /// Brings a dirty cache up to date: a changed row count drops rows and cells so they are
        /// rebuilt at the right size, otherwise the existing cells are refilled in place.
        /// </summary>
        protected void RefreshCacheData()
        {            
            if (!HasCachedData || !CacheDirty)
                return;
            ResetOptions();
            // Includes the new-entry row so the count is compared with the cache height on equal
            // terms.
            int newCount = ValueRowCount + (AllowAddNewRow ? 1 : 0);
            if ((_valCells == null && newCount > 0)
                || (_valCells != null && _valCells.GetLength(0) != newCount))
                ClearCacheData(true, false);
            else
                UpdateValueCellsCache();
            CacheDirty = false;
        }

        /// <summary>
        /// Clearing columns also clears rows and cells, because cache columns follow the column
        /// list; it also drops the cached specs of the current columns. Every call resets
        /// CacheDirty.
        /// </summary>
        protected internal void ClearCacheData(bool cleanRows, bool cleanColumns)
        {
            if (cleanColumns)
            {
                _columns = null;
                _sortedVariables = null;
                _sortAscending = null;
                // _varColumns is emptied rather than set to null, so GetVariableInfo keeps working
                // until GetColumns replaces the list.
                if (_varColumns != null)
                {
                    foreach (TabularData.IVariableInfo info in _varColumns)
                    {
                        if (info != null && _varSpecs.ContainsKey(info))
                            _varSpecs.Remove(info);
                    }
                    _varColumns.Clear();
                }
                _rows = null;
                _valCells = null;
            }
            else if (cleanRows)
            {
                _rows = null;
                _valCells = null;
            }
            CacheDirty = false;
        }

        /// <summary>
        /// Refills every value column of the existing cache without reallocating it: each value
        /// cell gets a fresh spec and display text, while unit cells are rebuilt. It assumes the
        /// cache height still matches the data, which RefreshCacheData checks before calling it.
        /// </summary>
        protected void UpdateValueCellsCache()
        {
            if (!HasCachedData)
                return;
            SortSheet();
            for (int c = 0; c < _valCells.GetLength(1); c++)
            {
                if (IsValueColumn(c))
                {
                    TabularData.IVariableInfo varInfo = GetVariableInfo(c);
                    TabularData.IVariableDataIter valueIter =
                        _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
                    int rowIndex = 0;
                    string curUnit = string.Empty;
                    if (_tableModel.UseSingleUnitForColumn || SameUnitInVariable(varInfo))
                    {
                        curUnit = GetCurrentUnitForColumn(_columns[c].Index);
                    }
                    bool unitCol = IsUnitColumn(c + 1);
                    while (valueIter.MoveNext())
                    {
                        if (unitCol)
                            curUnit = valueIter.GetUnit();
                        // Existing cell objects are reused, so only their spec and content change.
                        TableCellInfo cell = _valCells[_sortedIndex[rowIndex], c];
                        cell.Spec = GenerateSpecForVariable(varInfo);
                        UpdateValueCell(cell, varInfo, valueIter, GetRowIndexInOriginalTable(rowIndex), curUnit);
                        if (unitCol)
                            _valCells[_sortedIndex[rowIndex], c + 1] = GetUnitCellForRow(varInfo, curUnit, valueIter, rowIndex);
                        rowIndex++;

                    }
                    // The new-entry cell sits at the row just past the datums, the same slot
                    // FillValueCells used.
                    if (AllowAddNewRow)
                    {
                        // the last row is reserved for the new row
                        TableCellInfo cell = _valCells[rowIndex, c];
                        cell.Spec = GenerateSpecForVariable(varInfo);
                        UpdateValueCell(cell, varInfo, valueIter, -1, curUnit);
                        if (unitCol)
                        {
                            cell = GetUnitCell(c);
                            if (_newValueUnits.ContainsKey(varInfo))
                                cell.DisplayText = _newValueUnits[varInfo];
                            else
                                _newValueUnits[varInfo] = cell.DisplayText;
                            _valCells[rowIndex, c + 1] = cell;
                        }
                    }
                }
            }
            CacheDirty = false;
        }

        protected void AddNewValueRow()
        {
        }

        protected void RemoveNewValueRow()
        {
        }

        /// <summary>
        /// Reserves room for a row being added: the footer index moves down only if a footer
        /// exists, and the total row count always grows.
        /// </summary>
        private void IncreaseCachedRowCountForNewValue()
        {
            if (_newRowIndex >= 0)
                _newRowIndex++;
            _rowCount++;
        }

        private void DecreaseCachedRowCountForNewValue()
        {
            if (_newRowIndex >= 0)
                _newRowIndex--;
            _rowCount--;
        }

        /// <summary>
        /// Converts a grid row to a datum position. The footer, rows past the end and header rows
        /// give -1. Otherwise the header offset is removed and the position is looked up in
        /// _sortedIndex. Example: with 2 header rows, grid row 4 becomes position 2.
        /// </summary>
        protected virtual int GetRowIndexInSheet(int rowIndexInView)
        {
            // Checked before removing the offset, so both the footer and anything at or past
            // _rowCount map to -1.
            if ((_newRowIndex >= 0 && rowIndexInView >= _newRowIndex) || rowIndexInView >= _rowCount)
                return -1;
            rowIndexInView -= _valueRowStartIndex;
            if (rowIndexInView < 0)
                return -1;
            // Looks for the sort slot holding this row; if none matches, the offset value is
            // returned unchanged.
            for (int i = 0; i < _sortedIndex.Length; i++)
            {
                if (_sortedIndex[i] == rowIndexInView)
                {
                    rowIndexInView = i;
                    break;
                }
            }
            return rowIndexInView;
        }

        /// <summary>
        /// Negative values, such as -1 for a new row, pass through unchanged so callers keep their
        /// meaning.
        /// </summary>
        protected virtual int GetRowIndexInOriginalTable(int rowIndexInSheet)
        {
            if (rowIndexInSheet < 0)
                 return rowIndexInSheet;
            // Without a filter table, sheet rows and table rows are the same.
            if (!_tableModel.UseFilterTable)
                return rowIndexInSheet;
            return _tableModel.FilterTableModel.GetRowIndexInOriginalTable(rowIndexInSheet);
        }

        /// <summary>
        /// Key for the shared sort dictionary: the data's name followed directly by the sheet's
        /// name, or whichever of the two is available. Example: data "T" and sheet "S1" give "TS1".
        /// </summary>
        protected virtual string ContentIdentifier
        {
            get
            {
                if (_tabularData != null && _sheetInfo != null)
                    return _tabularData.Name + _sheetInfo.Name;
                else if (_tabularData != null)
                    return _tabularData.Name;
                else if (_sheetInfo != null)
                    return _sheetInfo.Name;
                return string.Empty;
            }
        }

        #endregion misc
        /// <summary>
        /// Unsubscribes only while still subscribed, so a second call finds nothing to remove and
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (UIManager.Instance.EventManager != null && UIManager.Instance.EventManager.IsObserverSubscribed(this))
            {
                UIManager.Instance.EventManager.Unsubscribe(this);
            }
        }
    }
}
