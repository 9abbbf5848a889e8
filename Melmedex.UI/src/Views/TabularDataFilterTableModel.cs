/*
 * Drives a table that lists the distinct value combinations (filter rows) of a master table and
 * lets one of them be chosen as the active filter. RetrieveFilterTable fetches the unique data for
 * a single sheet from an IFilterTabularData owner. SetFilterTable then binds it through the base
 * model, whose GenerateSheetProvider override yields the VariableInfoUniqueDataSheetProvider held
 * in _provider. The provider maps each filter row to the list of master rows sharing its values,
 * so edits, unit changes and deletions on one filter row fan out to all of those master rows.
 * Choosing an active row publishes an event to the master and marks its sort stale, while
 * validation, read-only checks, display text and bulk-edit brackets are delegated to the master
 * model. Most filter queries return neutral values (false, 0, -1, empty, null) when no filter
 * table is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melviren.TabularData;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Units;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
	/// <summary>
	/// To manage a filtered table, could be generated from command DESCRIBE FILTERS
	/// </summary>
    public class TabularDataFilterTableModel : TabularDataTableModel
    {
        /// <summary>
        /// Supplies the rules this model defers to and the data reference used when binding and
        /// publishing events. It is set once by the constructor.
        /// </summary>
        internal TabularDataTableModel _masterModel;
        /// <summary>
        /// Null whenever no filter table is bound; nearly every member checks it and falls back to
        /// a neutral value.
        /// </summary>
        VariableInfoUniqueDataSheetProvider _provider;

        public TabularDataFilterTableModel(TabularDataTableModel owner)
        {
            _masterModel = owner;
            // Capacity one: this model shows a single sheet, and RetrieveFilterTable rejects any
            // other count.
            _sheets = new List<ISheetInfo>(1);
            // Removes this model from the event manager's observers if it is registered at this
            // point, so published data events do not reach it directly.
            if (UIManager.Instance.EventManager.IsObserverSubscribed(this))
            {
                UIManager.Instance.EventManager.Unsubscribe(this);
            }
        }

		/// <summary>
		/// Update related tabular data to this filter table model which contains all filters
		/// </summary>
		/// <param name="ownerTableRef"></param>
		/// <param name="ownerTable"></param>
		/// <param name="sheets"></param>
        public void RetrieveFilterTable(DataReference ownerTableRef, ITabularData ownerTable, List<ISheetInfo> sheets)
        {
            // A filter is shown for exactly one sheet. Zero or several sheets, or no owner table,
            // clear the model instead.
            if ((sheets == null) || sheets.Count != 1 || (ownerTable == null))
            {
                SetFilterTable(null, null);
                return;
            }
            
            ITabularData filters = GetFilterTabularData(ownerTable, sheets[0]);
            if( filters == null)
            {
                SetFilterTable(null, null);
                return;
            }

            SetFilterTable(ownerTableRef, filters);
            // UPDATE is sent only when the bound unique data has at least one filter column; the
            // clearing paths send nothing.
            if (HasFilterToShow)
            {
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

		/// <summary>
		/// It happened when change the filtering criteria table (excluded invalid) value
		/// </summary>
        public void RegenerateFilterTable()
        {
            // This only marks the provider stale. The rebuild happens in GetRows on the next read,
            // after this UPDATE makes observers ask for rows.
            if (_provider != null)
            {
                _provider.InvalidFilter();
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

		/// <summary>
		/// It can be extended by modification to get filter to display
		/// </summary>
		/// <param name="ownerTable"></param>
		/// <param name="sheet"></param>
		/// <returns></returns>
        ITabularData GetFilterTabularData(ITabularData ownerTable, ISheetInfo sheet)
        {
            // Returns null (nothing to show) if the owner cannot produce unique data, produces
            // none for this sheet, or produces a table without any variables in that sheet.
            if (!(ownerTable is IFilterTabularData))
                return null;

            ITabularData tableToShow = (ownerTable as IFilterTabularData).GetUniqueData(sheet);
            if (tableToShow == null)
                return null;

            IVariableInfoIter iter = tableToShow.GetVariableInfoIter(sheet);
            if (!iter.MoveNext())
                return null;
            return tableToShow;
        }

        void SetFilterTable(DataReference filterTableDataRef, ITabularData filterTable)
        {
            // Clearing resets the provider, sheets, sheet providers and both caches, so the model
            // shows an empty table.
            if (filterTable == null)
            {
                _provider = null;
                if (_sheets != null)
                    _sheets.Clear();
                if (_sheetProviders != null)
                    _sheetProviders.Clear();
                ClearCacheData(true, true);
                return;
            }

            // Only the first sheet of the filter table is used; a table with no sheets clears the
            // model the same way a null table does.
            ISheetInfoIter iter = filterTable.GetSheetInfoIter();
            ISheetInfo  sheet = null;
            if (iter.MoveNext())
                sheet = iter.Current;
            
            if( sheet == null)
            {
                _provider = null;
                if (_sheets != null)
                    _sheets.Clear();
                if (_sheetProviders != null)
                    _sheetProviders.Clear();
                ClearCacheData(true, true);
                return;
            }

            // When the master has no data reference, the filter table itself is bound; otherwise
            // binding goes through the master's reference with the filter's sheet. Either way the
            // base creates sheet providers through GenerateSheetProvider.
            if (_masterModel.TabularDataRef == null)
                SetTabularDataInterface(filterTable, new ISheetInfo[] { sheet });
            else
                SetTabularData(_masterModel.TabularDataRef, new ISheetInfo[] { sheet });

            // Exactly one provider is expected. Its displayed data is swapped to the filter table,
            // then the caches are cleared so rows are rebuilt from it.
            if (_sheetProviders.Count == 1)
            {
                _provider = _sheetProviders[0] as VariableInfoUniqueDataSheetProvider;
                _provider.SubstituteDisplayTabularData(filterTable);
                ClearCacheData(true, true);
            }
            else
            {
                _provider = null;
                if (_sheets != null)
                    _sheets.Clear();
                if (_sheetProviders != null)
                    _sheetProviders.Clear(); 
            }
        }

        #region Public interfaces to involve filter fucntionality
        /// <summary>
        /// True only when a provider exists and its data has at least one filter column.
        /// </summary>
        public bool HasFilterToShow
        {
            get
            {
                if (_provider == null)
                    return false;
                return _provider.HasFilter;
            }
        }

		/// <summary>
		/// Filter table columns
		/// </summary>
        protected internal int FilterVariablesCount
        {
            get
            {
                if (_provider == null)
                    return 0;
                return _provider.Variables.Count;
            }
        }

		/// <summary>
		/// Active filter line index in filter table, could be -1 if no filter is active
		/// </summary>
        internal int ActiveFilterIndex
        {
            // Holds the sheet row chosen through SetActiveFilteringRow.
            get
            {
                if (_provider == null)
                    return -1;
                return _provider.ActiveFilterIndex;
            }
        }
        /// <summary>
        /// String generated from active filter row
        /// </summary>
        internal string ActiveFilter
        {
            get
            {
                if (_provider == null)
                    return string.Empty;
                return _provider.ActiveValue;
            }
            set
            {
                if (_provider != null)
                    _provider.ActiveValue = value;
            }
        }
        /// <summary>
        /// Filter table
        /// </summary>
        internal ITabularData Filters
        {
            // The unique-value table bound to the provider, as opposed to the master's data.
            get
            {
                if (_provider == null)
                    return null;
                return _provider.UniqueDataSet;
            }
        }
        /// <summary>
        /// Filter columns
        /// </summary>
        internal List<IVariableInfo> Variables
        {
            get
            {
                if (_provider == null)
                    return null;
                return _provider.Variables;
            }
        }
        /// <summary>
        /// Value string of the given variable in the active filter row
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        protected internal string GetActiveFilteringValue(IVariableInfo variable)
        {
            if (_provider == null)
                return string.Empty;
            return _provider.GetActiveValue(variable);
        }
        /// <summary>
        /// To find corresponding row in sheet of the input row at filter table
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected internal int GetRowIndexInOriginalTable(int rowIndex)
        {
            // Without a filter the index passes through unchanged; otherwise it is looked up in
            // the active filter's row list, giving -1 past its end.
            if (_provider == null)
                return rowIndex;
            return _provider.GetOriginalRowIndexForFilteredTable(rowIndex);
        }

        #endregion

        /// <summary>
        /// Keeps the provider's filter-to-master row lists in step after master rows are deleted;
        /// does nothing without a filter.
        /// </summary>
        internal void UpdateRowMapAfterRowDeletion(int rowInTable, int count)
        {
            if (_provider == null)
                return;

            _provider.UpdateRowIndexesMapAfterDeletion(rowInTable, count);
        }

        /// <summary>
        /// Expects a bound filter, since the provider is used without a null check. The index is a
        /// table row, which the provider converts to a sheet row.
        /// </summary>
        internal void SetActiveFilteringRow(int rowIndex)
        {
            _provider.ActiveFilterIndex = rowIndex;
        }

        /// <summary>
        /// Publishes only when the master has a data reference. The event is named by the caller,
        /// keyed by that reference's string, and carries the reference and the current active
        /// filter string.
        /// </summary>
        internal void NotifyMasterTable(string eventName)
        {
            if (_masterModel.TabularDataRef != null)
            {
                StandardDataEvent ev = new StandardDataEvent(eventName, _masterModel.TabularDataRef.ToString());
                ev.AddData("TabularData", _masterModel.TabularDataRef);
                ev.AddData("NewActiveFilter", ActiveFilter);
                UIManager.Instance.EventManager.Publish(ev);
            }
        }

        #region Overrides of base (TabularDataTableModel) methods

        /// <summary>
        /// Empty, so a filter model never sets up a further filter table of its own.
        /// </summary>
        protected override void SetupFilterTable(TabularDataFilterTableModel filterTable = null)
        {
            // nothing needs to be done
        }

        public override List<Row> GetRows()
        {
            // A stale provider (see RegenerateFilterTable) gets fresh unique data for the single
            // sheet before the base builds rows. SubstituteDisplayTabularData clears the stale
            // flag, so this runs once per invalidation.
            if(_provider != null && _provider.NeedRegenerate)
            {
                ClearCacheData(true, true);

                ITabularData sourceTable = (_tabularData as IFilterTabularData).GetUniqueData(_sheets[0]);
                _provider.SubstituteDisplayTabularData(sourceTable);
            }
            return base.GetRows();
        }

        public override void NotifyObservers(ViewModelEvent tableModelEvent)
        {
            // VIEWFILTERCHANGE is passed on as a plain UPDATE with the same source. Every
            // notification, whatever its name, is followed by an ACTIVEFILTERCHANGE event to the
            // master.
            if (tableModelEvent.Name == TableModelEvent.VIEWFILTERCHANGE)
            {
                tableModelEvent = new TableModelEvent(TableModelEvent.UPDATE, tableModelEvent.Source);
            }
            base.NotifyObservers(tableModelEvent);
            NotifyMasterTable(TableModelEvent.ACTIVEFILTERCHANGE);
        }

        /// <summary>
        /// Called by the base when sheets are set, so each sheet of this model gets the unique-data
        /// provider that SetFilterTable then picks from _sheetProviders.
        /// </summary>
        internal override TabularDataSheetProvider GenerateSheetProvider(ISheetInfo sheet)
        {
            return new VariableInfoUniqueDataSheetProvider(this, TabularDataRef, sheet);
        }

        public override Column.ColumnFilter FilterOption(int columnIndex)
        {
            // Every column gets the numeric filter option, whatever its index.
            return Column.ColumnFilter.FILTER_NUMERIC;
        }

        /// <summary>
        /// This override and the similar ones below hand visibility, read-only, validity,
        /// translation and display questions to the master, so filter cells follow the master
        /// sheet's rules.
        /// </summary>
        protected internal override bool IsSheetVisible(DataReference tabularDataRef, ISheetInfo sheet)
        {
            return _masterModel.IsSheetVisible(tabularDataRef, sheet);
        }

        protected internal override bool IsSheetReadOnly(ISheetInfo sheet)
        {
            return _masterModel.IsSheetReadOnly(sheet);
        }

        public override bool AllowAddNewRow(ISheetInfo sheet)
        {
            // The master decides from the bound unique data set; this needs a bound provider.
            return _masterModel.AllowAddNewFilter(_provider.UniqueDataSet, sheet);
        }

        protected internal override bool IsValueCellValid(ISheetInfo sheet, TableCellInfo cell, IVariableInfo varInfo, IVariableDataIter dataItr, int rowIndex)
        {
            return _masterModel.IsValueCellValid(sheet, cell, varInfo, dataItr, rowIndex);
        }

        protected internal override bool IsUndefinedValue(double value)
        {
            return _masterModel.IsUndefinedValue(value);
        }

        protected internal override bool IsValueAcceptable(ISheetInfo sheet, IVariableInfo varInfo, int index, string value)
        {
            return _masterModel.IsValueAcceptable(sheet, varInfo, index, value);
        }

        protected internal override bool IsValueCellReadOnly(ISheetInfo sheet, IVariableInfo varInfo, IVariableDataIter dataItr, int rowIndex)
        {
            return _masterModel.IsValueCellReadOnly(sheet, varInfo, dataItr, rowIndex);
        }

        protected internal override bool IsVariableReadOnly(ISheetInfo sheet, IVariableInfo varInfo)
        {
            return _masterModel.IsVariableReadOnly(sheet, varInfo);
        }

        protected internal override string TranslateText(string text)
        {
            return _masterModel.TranslateText(text);
        }

        protected internal override string GetDisplayText(double value)
        {
            return _masterModel.GetDisplayText(value);
        }

        /// <summary>
        /// False, so bulk edits here are not gathered into one command; the Begin/End pair below is
        /// forwarded to the master instead.
        /// </summary>
        protected override bool SetBulkValueInSingleCommand
        {
            get
            {
                return false;
            }
        }
        protected internal override void  BeginSetBulkValue(ISheetInfo sheet)
        {
 	        _masterModel.BeginSetBulkValue(sheet);
        }

        protected internal override void EndSetBulkValue(ISheetInfo sheet)
        {
 	        _masterModel.EndSetBulkValue(sheet);
        }
 

		public override bool SetRangeValue(Row row, Column column, string[,] values)
		{
			// Each range edit is bracketed by the master's bulk-edit calls on the single shown
			// sheet, because one filter cell can write to many master rows.
			BeginSetBulkValue(_sheets[0]);
			bool res = base.SetRangeValue(row, column, values);
			EndSetBulkValue(_sheets[0]);
			return res;
		}

		public override bool SetCellValue(Row row, Column column, string value)
		{
			// The same bracket is used for a single cell, which the provider may still fan out to
			// several master rows.
			BeginSetBulkValue(_sheets[0]);
			bool res = base.SetCellValue(row, column, value);
			EndSetBulkValue(_sheets[0]);
			return res;
		}

		protected internal override void AdjustSavedUIState(View view, bool forModelHook)
		{
			base.AdjustSavedUIState(view, forModelHook);

			// if saved UIState placed (0, 0) it is better to set to first row
			TableViewUIState uiState = UIState as TableViewUIState;
			// Only an unmodified state is moved; a position the user changed is kept even at (0,
			// 0).
			if(!uiState.HasModifiedUIState && uiState.SelectedCell.X == 0 && uiState.SelectedCell.Y == 0)
			{
				uiState.SetFocusedCell(_provider.ValueRowStartIndex, 0, null, null);
			}
		}

		protected internal override void CustomizeDataCell(ISheetInfo sheet, IVariableInfo variable, IVariableDataIter varDataIter, int rowIndexInTable, TableCellInfo cell)
		{
			_masterModel.CustomizeDataCell(sheet, variable, varDataIter, rowIndexInTable, cell);
		}

		public override bool IsOperationSupported(TableModelOptions operation, Row row, Column column)
		{
			if (operation == TableModelOptions.toAllowDeleteRow)
			{
				// Find corresponding sheet provider
				int rowIndex = row.Index;
				int colIndex = column.Index;
				ISheetInfo sheet;
				// Turns the table position into a position within the owning sheet and returns
				// that sheet's provider; both indexes are updated in place.
				TabularDataSheetProvider prov = FindSheetProviderByLocation(ref rowIndex, ref colIndex, out sheet);
				if (prov == null)
					return false;

				// Header rows before ValueRowStartIndex cannot be deleted, nor can the new-row
				// slot at or after NewRowIndex (when that is positive), nor anything on a
				// read-only model or sheet.
				if (ReadOnly || IsSheetReadOnly(sheet) || rowIndex < _provider.ValueRowStartIndex || (_provider.NewRowIndex > 0 && rowIndex >= _provider.NewRowIndex))
					return false;

				// The master receives the zero-based filter row and its filter string. For
				// example, with ValueRowStartIndex 1, sheet row 3 is filter row 2.
				return _masterModel.AllowDeleteFilter(_provider.UniqueDataSet, sheet, rowIndex - _provider.ValueRowStartIndex, _provider.GetFilterString(rowIndex - _provider.ValueRowStartIndex));
			}
			return base.IsOperationSupported(operation, row, column);
		}

        #endregion
	}

	/// <summary>
	/// If this provider is applied, the column in first several
	///     columns is filterable, others are editable, and input value is a string with format of "filter columns name : value" joining by ';'
	/// </summary>
    internal class VariableInfoUniqueDataSheetProvider : TabularDataSheetProvider
    {
        /// <summary>
        /// Cached filter columns of the bound data; null until first read and again after
        /// SubstituteDisplayTabularData.
        /// </summary>
        List<IVariableInfo> _variables;
        /// <summary>
        /// Maps each filter row index to the master row indexes that share its values, built lazily
        /// by CollectUniqueRows. UpdateRowIndexesMapAfterDeletion walks each list from its end and
        /// stops at the first index not above the start row, so the lists are expected in ascending
        /// order.
        /// </summary>
        Dictionary<int, List<int>> _uniqueIndexes;
        /// <summary>
        /// Set by InvalidFilter and cleared by SubstituteDisplayTabularData; the model's GetRows
        /// checks it.
        /// </summary>
        bool _regenerateUniqueSet;
        /// <summary>
        /// -1 means no row is the active filter.
        /// </summary>
        int _activeRowIndex = -1;

        public VariableInfoUniqueDataSheetProvider(TabularDataTableModel tableModel, DataReference tabularDataRef, ISheetInfo sheet)
            : base(tableModel, tabularDataRef, sheet)
        {
            // Removes this provider from the event manager's observers if it is registered at
            // construction.
            if (UIManager.Instance.EventManager.IsObserverSubscribed(this))
            {
                UIManager.Instance.EventManager.Unsubscribe(this);
            }
        }

        /// <summary>
        /// Reads every variable of the bound data in this provider's sheet. With no data the list
        /// stays empty, so HasFilter reports false.
        /// </summary>
        void CollectVariables()
        {
            _variables = new List<IVariableInfo>();
            if (_tabularData == null)
                return;

            IVariableInfoIter iter = _tabularData.GetVariableInfoIter(_sheetInfo);
            while (iter.MoveNext())
            {
                _variables.Add(iter.Current);
            }
        }

        internal bool HasFilter
        {
            get
            {
                if (_variables == null)
                    CollectVariables();
                return _variables.Count > 0;
            }
        }

        protected internal bool IsFilterVariable(ISheetInfo sheet, IVariableInfo variable)
        {
            if (!HasFilter)
                return false;

            // The sheet is compared by reference.
            if (sheet == _sheetInfo && _variables.Contains(variable))
                return true;

            return false;
        }

        internal List<IVariableInfo> Variables
        {
            get
            {
                if (_variables == null)
                    CollectVariables();

                return _variables;
            }
        }

        internal bool NeedRegenerate
        {
            get
            {
                return _regenerateUniqueSet;
            }
        }

        internal void InvalidFilter()
        {
            _regenerateUniqueSet = true;
        }

        internal bool IsVariableVisibleInMasterSheet(IVariableInfo varInfo)
        {
            // The filter's own columns are reported as hidden in the master sheet; any other
            // variable is visible.
            return !IsFilterVariable(_sheetInfo, varInfo);
        }
        internal bool IsRowVisibleInMasterSheet(int rowIndexInSheet)
        {
            // With no active filter this reports false for every row; otherwise a row is visible
            // only if it is in the active filter's list.
            if (ActiveFilterIndex < 0)
                return false;

            CollectUniqueRows();
            return _uniqueIndexes[ActiveFilterIndex].Contains(rowIndexInSheet);
        }

        internal int ActiveFilterIndex
        {
            get
            {
                return _activeRowIndex;
            }
            set
            {
                // The incoming table row is converted to a sheet row before comparing, so setting
                // the same row twice sends nothing the second time.
                int activeRow = GetRowIndexInSheet(value);
                if (_activeRowIndex != activeRow)
                {
                    // On a change the master gets an ACTIVEFILTERCHANGE event and a SORTINVALID
                    // notification. The casts expect the owning model to be a
                    // TabularDataFilterTableModel.
                    _activeRowIndex = activeRow;
                    (_tableModel as TabularDataFilterTableModel).NotifyMasterTable(TableModelEvent.ACTIVEFILTERCHANGE);
                    (_tableModel as TabularDataFilterTableModel)._masterModel.NotifyObservers(TableModelEvent.SORTINVALID);
                }
            }
        }

        /// <summary>
        /// assume input param is absolute row index in filter table. 
        /// but no need to check this
        /// </summary>
        /// <param name="rowIndexInFilteredSheet"></param>
        /// <returns></returns>
        internal int GetOriginalRowIndexForFilteredTable(int rowIndexInFilteredSheet)
        {
            // The n-th row of the filtered master view maps to the n-th entry of the active
            // filter's list: list [4, 7, 9] turns 1 into 7 and 3 into -1. Without an active filter
            // the index is returned unchanged.
            if (ActiveFilterIndex < 0)
                return rowIndexInFilteredSheet;

            CollectUniqueRows();
            List<int> correspondingOriginalRowList = null;
            if (!_uniqueIndexes.TryGetValue(ActiveFilterIndex, out correspondingOriginalRowList))
                return -1;

            if (correspondingOriginalRowList.Count > rowIndexInFilteredSheet)
                return correspondingOriginalRowList[rowIndexInFilteredSheet];

            return -1;
        }

        protected override int GetRowIndexInOriginalTable(int rowIndexInSheet)
        {
            // Negative indexes pass through. A filter row maps to the first master row of its
            // group, so [4, 7, 9] gives 4, and a row with no group gives -1.
            if (rowIndexInSheet < 0)
                return rowIndexInSheet;

            CollectUniqueRows();
            List<int> correspondingOriginalRowList = null;
            if (!_uniqueIndexes.TryGetValue(rowIndexInSheet, out correspondingOriginalRowList))
                return -1;

            if (correspondingOriginalRowList.Count > 0)
                return correspondingOriginalRowList[0];

            return -1;
        }
        /// <summary>
        /// value string of active row
        /// </summary>
        internal string ActiveValue
        {
            get
            {
                return GetFilterString(_activeRowIndex);
            }
            set
            {
            }
        }
        /// <summary>
        /// For each filter column, walks its data to filterRowIndex and appends "Name : value",
        /// joined by ';', such as "A : q;B : s". Doubles are shown as a quantity converted to the
        /// column's unit. A column with fewer rows adds nothing, and a negative index gives an
        /// empty string.
        /// </summary>
        internal string GetFilterString(int filterRowIndex)
        {
            if (filterRowIndex < 0)
                return string.Empty;

            if (_variables == null)
                CollectVariables();

            string piece = string.Empty;
            foreach (IVariableInfo variable in _variables)
            {
                IVariableDataIter dataIter = _tabularData.GetVariableDataIter(_sheetInfo, variable);
                int n = 0;
                while (dataIter.MoveNext())
                {
                    if (n++ == filterRowIndex)
                    {
                        if (variable.DataType == DatamType.dtDouble)
                        {
                            Quantity q = new Quantity(dataIter.GetAsDouble(), dataIter.GetUnit());
                            if (q.Unit != variable.Unit)
                                q = q.ConvertUnit(variable.Unit, variable.QuantityType);

                            if (!string.IsNullOrEmpty(piece))
                                piece += ";";
                            piece += string.Format("{0} : {1}", variable.Name, q.ToString());
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(piece))
                                piece += ";";
                            piece += string.Format("{0} : {1}", variable.Name, dataIter.GetAsString());
                        }
                        break;
                    }
                }
            }
            return piece;
        }
        /// <summary>
        /// Reads the variable's value at the active row; unlike GetFilterString, the quantity keeps
        /// its stored unit. Returns empty when nothing is active or the row is past the data.
        /// </summary>
        internal string GetActiveValue(IVariableInfo varInfo)
        {
            if (ActiveFilterIndex < 0)
                return string.Empty;

            IVariableDataIter dataIter = _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
            int n = 0;
            while (dataIter.MoveNext())
            {
                if (n++ == _activeRowIndex)
                {
                    if (varInfo.DataType == DatamType.dtDouble)
                    {
                        Quantity q = new Quantity(dataIter.GetAsDouble(), dataIter.GetUnit());
                        return q.ToString();
                    }
                    return dataIter.GetAsString();
                }
            }
            return string.Empty;
        }

        internal ITabularData UniqueDataSet
        {
            get
            {
                return _tabularData;
            }
        }

        internal override void SubstituteDisplayTabularData(ITabularData tabularData)
        {
            // After the data swap, drops the stale flag and both caches so variables and row
            // groups are rebuilt from the new data on next use.
            base.SubstituteDisplayTabularData(tabularData);
            _regenerateUniqueSet = false;
            _uniqueIndexes = null;
            _variables = null;
        }

        public override void DeleteRow(Row row, int count)
        {
            // Row groups are keyed by sheet row, so the table row is converted first; a row
            // without a group deletes nothing.
            int sheetRowIndex = GetRowIndexInSheet(row.Index);
            CollectUniqueRows();
            if (!_uniqueIndexes.ContainsKey(sheetRowIndex))
                return;

            List<int> rowsToDelete = new List<int>();
            // Gathers the master rows of count consecutive filter rows, skipping any without a
            // group.
            for (int n = 0; n < count; n++)
            {
                if (_uniqueIndexes.ContainsKey(sheetRowIndex + n))
                    rowsToDelete.AddRange(_uniqueIndexes[sheetRowIndex + n]);
            }
            if (rowsToDelete.Count == 0)
                return;

            // Deletes from the highest index down so earlier deletions do not shift rows still
            // waiting to be deleted; groups [1, 5] and [3] give 5, 3, 1.
            rowsToDelete.Sort();
            rowsToDelete.Reverse();
            DoDeleteRows(rowsToDelete);
        }

        protected internal override void UpdateRowIndexesMapAfterDeletion(int startRow, int count)
        {
            foreach (int filterRow in _uniqueIndexes.Keys)
            {
                List<int> originalRowList = _uniqueIndexes[filterRow];
                // Each entry above startRow moves down by count: [2, 6, 9] with startRow 5 and
                // count 1 becomes [2, 5, 8].
                for( int n=originalRowList.Count-1; n>=0; n--)
                {
                    int originalRow = originalRowList[n];
                    if (originalRow <= startRow)
                        break;
                    originalRowList[n] = originalRow - count;
                }
            }
        }

        public override bool SetCellValue(int row, int column, string value)
        {
            int sheetRowIndex = GetRowIndexInSheet(row);
            CollectUniqueRows();
            // A filter row with a group writes the value into every master row of that group and
            // reports success; other rows, such as a new-data row, go to the base.
            if (_uniqueIndexes != null && _uniqueIndexes.ContainsKey(sheetRowIndex))
            {
                List<int> rowIndexes = _uniqueIndexes[sheetRowIndex];
                for (int n = 0; n < rowIndexes.Count; n++)
                {
                    SetSingleDatumValue(sheetRowIndex, rowIndexes[n], column, value);
                }
                return true;
            }

            return base.SetCellValue(row, column, value);
        }

        protected override bool DoChangeCellsUnit(int column, string unit)
        {
            // Walks the column's filter rows in order, so sheetRowIndex matches each datum.
            // Defined doubles in another unit are converted, formatted as a quantity in the new
            // unit and written to every master row of that row's group.
            CollectUniqueRows();

            int sheetRowIndex = 0;
            
            IVariableInfo varInfo = GetVariableInfo(column);
            IVariableDataIter iter = _tabularData.GetVariableDataIter(_sheetInfo, varInfo);
            while (iter.MoveNext())
            {
                // A non-double column stops at its first datum with false, while an empty column
                // returns true.
                if (varInfo.DataType == DatamType.dtDouble)
                {
                    double oldValue = iter.GetAsDouble();
                    if (!IsUndefinedValue(oldValue) && iter.GetUnit() != unit && _uniqueIndexes != null && _uniqueIndexes.ContainsKey(sheetRowIndex))
                    {
                        string s = new Quantity(UnitsManager.ConvertUnit(oldValue, iter.GetUnit(), unit, varInfo.QuantityType), unit).ToString();
                        List<int> rowIndexes = _uniqueIndexes[sheetRowIndex];
                        for (int n = 0; n < rowIndexes.Count; n++)
                        {
                            SetSingleDatumValue(sheetRowIndex, rowIndexes[n], column, s);
                        }
                    }
                }
                else
                    return false;
                sheetRowIndex++;
            }
            return true;
        }
        
        protected internal override bool StayOnNewDataRow
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// prefix "Filter:" to differ from master table in command retriever, and provide info to differ from
        /// filter table even its source is the same mastertable
        /// </summary>
        protected override string ContentIdentifier
        {
            get
            {
                return "Filter:" + base.ContentIdentifier;
            }
        }
        
        void CollectUniqueRows()
        {
            // Built once per bound data, because SubstituteDisplayTabularData resets it to null.
            // Only FilterDataSnapTabularData fills it, with keys 0 to UniqueValueCount-1; other
            // data leaves it empty, so lookups find no group.
            if (_uniqueIndexes == null)
            {
                _uniqueIndexes = new Dictionary<int, List<int>>();
                if (_tabularData is FilterDataSnapTabularData)
                {
                    FilterDataSnapTabularData filterTable = _tabularData as FilterDataSnapTabularData;
                    for (int n = 0; n < filterTable.UniqueValueCount; n++)
                    {
                        _uniqueIndexes[n] = filterTable[n];
                    }
                }
            }
        }
    }
}
