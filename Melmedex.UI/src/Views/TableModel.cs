using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Melmedex.Utilities.Table;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;





namespace Melmedex.UI.Views
{
    public class CellInsertionValue
    {
        public Row Row
        {
            get;
            private set;
        }

        public Column Column
        {
            get;
            private set;
        }

        public string Value
        {
            get;
            private set;
        }

        public CellInsertionValue(Row row, Column column, string value)
        {
            this.Row = row;
            this.Column = column;
            this.Value = value;
        }
    }

    /// <summary>
    /// Defines a set of methods that are used in conjunction with a TableView.
    /// </summary>
    /// <remarks>
    /// Where appropriate, a method returns copies of internal collections and arrays.  This will avoid
    /// problems with concurrency between this TableModel and users of the TableModel.
    /// </remarks>
    public abstract class TableModel : ViewModel
    {
        #region Public Methods

        public TableModel()
        {
            _groupBy = DefaultGroupByColumn;
            _options = TableModelOptions.toChangeCellValue | TableModelOptions.toAllowAddNewRow | TableModelOptions.toAllowDeleteRow | TableModelOptions.toPersistUIStatus | TableModelOptions.toRestoreSelectedCellWhenNotFocused;
            UIState = new TableViewUIState();
        }

        /// <summary>
        /// Gets the rows defined by this model.
        /// </summary>
        /// <remarks>
        /// The returned list is a copy and not a reference to the actual internal data structure being used 
        /// to store row information.
        /// </remarks>
        /// <returns>List of Row objects.</returns>
        public abstract List<Row> GetRows();

        /// <summary>
        /// Gets the columns defined by this model.
        /// </summary>
        /// <remarks>
        /// The returned list is a copy and not a reference to the actual internal data structure being used 
        /// to store column information.
        /// </remarks>
        /// <returns></returns>
        public abstract List<Column> GetColumns();

        /// <summary>
        /// Gets the data in a cell as defined by this model for viewing in a TableView.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>
        /// <returns>TableCellInfo this value of the cell.  Will return null if the cell is empty.</returns>
        /// <remarks>
        /// Note that the data returned from this method is not the actual object held by this model.  The
        /// TableEditor for the TableView will create this object whenever a cell needs it.
        /// </remarks>
        public abstract TableCellInfo GetCellData(Row row, Column column);

        /// <summary>
        /// Sets the value of a cell defined by this model.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>
        /// <param name="value">The new value for the cell.</param>
        /// <returns>true if the values successfully set, false otherwise.</returns>
        public abstract bool SetCellValue(Row row, Column column, string value);

        /// <summary>
        /// Query the cell data for the cell located at the specified row,column index.
        /// </summary>
        /// <remarks>
        /// The main purpose of the method is to provide a mechanism to "update" the cell data stored in the model
        /// so that it reflects the underlying content before getting passed to the View to be rendered.  The underlying
        /// content is application specific and the model is most likely where you want this connection to 
        /// be implemented.'
        /// </remarks>
        /// <param name="column">Column index.</param>
        /// <param name="cell">Current cell data.</param>
        /// <returns>null when the cell data can be used as-is, otherwise return the new cell object.</returns>
        public virtual Object QueryCellData(int column, TableCellInfo cell)
        {
            return null;
        }

        /// <summary>
        /// A property that returns a ViewObject for the given row and column.  The default behavior will return
        /// the tag associated for that cell.  
        /// </summary>
        /// <remarks>
        /// Derived models can override this to provide more complex objects for the view properties.
        /// </remarks>
        /// <param name="row">Row object.</param>
        /// <param name="column">Column object.</param>
        /// <param name="tag">Cell tag object to used as the default.</param>
        /// <param name="replaceCellTag">
        /// True to force the underlying implementation to replace the cell tag by the return value, false otherwise.</param>
        /// <returns>Tag object that to be associated with model.  Implementors must be aware of possible NULL 
        /// return values and handle accordingly.</returns>
        public virtual Object GetSelectedObject(Row row, Column column, Object tag, out bool replaceCellTag)
        {
            replaceCellTag = false;
            return tag;
        }

        internal void RemoveColumnFromSorted(Column columnToRemove, bool sth)
        {
        }

        internal void AddColumnToSorted(Column columnToAdd, bool sth)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the options that this model supports.
        /// </summary>
        public TableModelOptions Options
        {
            get { return _options; }
        }

        protected bool _hasNoApplicableContents;
        public virtual bool HasNoApplicableContents
        {
            get { return _hasNoApplicableContents; }
            set
            {
                if (_hasNoApplicableContents != value)
                {
                    _hasNoApplicableContents = value;
                    if (_hasNoApplicableContents)
                    {
                        Label = View.NoData + " ";
                    }
                    NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        protected TableModelOptions _options;
        protected internal virtual string SortedColumns
        {
            get { return m_sortedcolumnstring; }
            set
            {
                m_sortedcolumnstring = value;

                if (m_sortedcolumnstring != null)
                {
                    _sortedColumnsArray = m_sortedcolumnstring.Split(';');
                }
                else
                {
                    _sortedColumnsArray = new string[0];
                }

                NotifyObservers(TableModelEvent.SORTINVALID);
            }
        }

        internal virtual bool IsSortedColumn(int colIndex)
        {
            string strColIndex = colIndex.ToString();
            foreach (string sortedCol in _sortedColumnsArray)
            {
                if (sortedCol == strColIndex || sortedCol == strColIndex + "+" || sortedCol == strColIndex + "-")
                {
                    return true;
                }
            }
            return false;
        }

        internal virtual bool IsSortByAscending(int colIndex)
        {
            string strColIndex = colIndex.ToString();
            foreach (string sortedCol in _sortedColumnsArray)
            {
                if (sortedCol == strColIndex || sortedCol == strColIndex + "+")
                {
                    return true;
                }
            }
            return false;
        }

        internal virtual int GetColumnSortedIndex(int colIndex)
        {
            string strColIndex = colIndex.ToString();
            for (int i = 0; i < _sortedColumnsArray.Length; i++)
            {
                if (_sortedColumnsArray[i] == strColIndex || _sortedColumnsArray[i] == strColIndex + "+" || _sortedColumnsArray[i] == strColIndex + "-")
                {
                    return i;
                }
            }
            return -1;
        }

        protected internal override void SaveForContext(View view, IDictionary<string, Object> dict)
        {
            base.SaveForContext(view, dict);
            if ((ModelDataUIOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
            {
                view.Workspace.AttachCustomData(view.Name + ":" + Name + ":SortedColumns", SortedColumns);
            }
            else
            {
                if (NewModelDataPerContext && !String.IsNullOrEmpty(SortedColumns))
                {
                    dict["SortedColumns"] = SortedColumns;
                }
            }
        }

        protected internal override void RestoreContext(View view, IDictionary<string, Object> dict)
        {
            base.RestoreContext(view, dict);
            if (NewModelDataPerContext && dict.ContainsKey("SortedColumns"))
            {
                SortedColumns = dict["SortedColumns"].ToString();
            }
        }

        protected string m_sortedcolumnstring = string.Empty;
        protected string[] _sortedColumnsArray = new string[0];
        protected Dictionary<int, string> _filters;
        public Dictionary<int, string> Filters
        {
            get
            {
                if (_filters == null)
                {
                    _filters = new Dictionary<int, string>();
                }
                return _filters;
            }
        }

        internal void SetFilter(int columnIndex, string filter)
        {
            if (string.IsNullOrEmpty(filter))
            {
                if (!this.Filters.ContainsKey(columnIndex))
                {
                    return;
                }
                this.Filters.Remove(columnIndex);
                NotifyObservers(new UpdateTableCellEvent(this, 0, columnIndex));
            }
            else
            {
                if (this.Filters.ContainsKey(columnIndex))
                {
                    if (this.Filters[columnIndex] == filter)
                    {
                        return;
                    }
                }
                this.Filters[columnIndex] = filter;
                NotifyObservers(new UpdateTableCellEvent(this, 0, columnIndex));
            }
            NotifyObservers(TableModelEvent.VIEWFILTERCHANGE);
        }

        internal bool IsFilterableColumn(int columnIndex, out Column.ColumnFilter filter)
        {
            filter = FilterOption(columnIndex);
            return filter != Column.ColumnFilter.Nothing;
        }

        /// <summary>
        /// Relevant filter options for a given column
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public virtual Column.ColumnFilter FilterOption(int columnIndex)
        {
            return Column.ColumnFilter.Nothing;
        }

        public bool IsFilteredColumn(int columnIndex)
        {
            return this.Filters.ContainsKey(columnIndex);
        }

        protected internal virtual bool IsValueFilteredOut(int columnIndex, string value)
        {
            return false;
        }

        protected int _groupBy;
        protected internal virtual int GroupByColumn
        {
            get
            {
                return _groupBy;
            }
            set
            {
                if (_groupBy != value)
                {
                    if (value < 0)
                    {
                        _groupBy = DefaultGroupByColumn;
                        SortedColumns = string.Empty;
                    }
                    else
                    {
                        _groupBy = value;
                        SortedColumns = _groupBy.ToString();
                    }
                    NotifyObservers(TableModelEvent.SORTINVALID);
                }
            }
        }

        protected virtual int DefaultGroupByColumn
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region Cell Factories

        private static TableCellInfo _emptyReadOnlyCell;

        /// <summary>
        /// Gets a shared empty read-only cell.
        /// </summary>
        public static TableCellInfo EmptyReadOnlyCell
        {
            get
            {
                if (_emptyReadOnlyCell == null)
                {
                    _emptyReadOnlyCell = new TableCellInfo(string.Empty, true);
                    if (OptionsHelper.NewLookAndFeel)
                    {
                        _emptyReadOnlyCell.BackColor = TableView.ReadWriteCellColor;
                    }
                    _emptyReadOnlyCell.TabStop = false;
                }
                return _emptyReadOnlyCell;
            }
        }

        public static TableCellInfo CreateEmptyReadOnlyCell(object tag)
        {
            TableCellInfo cell = new TableCellInfo(string.Empty, true);
            cell.TabStop = false;
            cell.Tag = tag;
            return cell;
        }

        public static TableCellInfo CreateUnitCell(QuantitySpec spec, Quantity quantity)
        {
            return CreateUnitCell(spec.QuantityName, quantity.Unit, false);
        }

        public static TableCellInfo CreateUnitCell(string quantityType, string displayedUnit, bool isReadOnly)
        {
            return CreateUnitCell(quantityType, displayedUnit, isReadOnly, false);
        }

        public static TableCellInfo CreateUnitCell(string quantityType, string displayedUnit, bool isReadOnly, bool ignoreUnitDisplaySetting)
        {
            return CreateUnitCell(quantityType, displayedUnit, isReadOnly, ignoreUnitDisplaySetting, null);
        }

        /// <summary>
        /// Creates a cell showing the unit of a quantity; editable cells offer the available units as options.
        /// </summary>
        public static TableCellInfo CreateUnitCell(string quantityType, string displayedUnit, bool isReadOnly, bool ignoreUnitDisplaySetting, IEnumerable<string> additionalUnits)
        {
            if (quantityType == "Dimensionless")
            {
                TableCellInfo emptyCell = CreateEmptyReadOnlyCell(null);
                emptyCell.TabStop = false;
                return emptyCell;
            }

            DataSpec unitSpec = new StringSpec();
            unitSpec.Access = SpecAccess.ReadOnly;

            if (string.IsNullOrEmpty(quantityType))
            {
                if (OptionsHelper.UseProjectUnit && !ignoreUnitDisplaySetting && !string.IsNullOrEmpty(displayedUnit))
                {
                    displayedUnit = OptionsHelper.GetProjectUnit(displayedUnit);
                }
            }
            else if (OptionsHelper.UseProjectUnit && !ignoreUnitDisplaySetting)
            {
                displayedUnit = OptionsHelper.GetProjectUnit(quantityType);
            }
            else if (!isReadOnly)
            {
                List<string> units = new List<string>(OptionsHelper.GetQuantityUnits(quantityType));
                if (additionalUnits != null)
                {
                    foreach (string unit in additionalUnits)
                    {
                        if (!units.Contains(unit) && UnitsManager.IsValidQuantityUnit(quantityType, unit))
                        {
                            units.Add(unit);
                        }
                    }
                }

                if (units.Count > 0)
                {
                    if (string.IsNullOrEmpty(displayedUnit))
                    {
                        displayedUnit = OptionsHelper.GetProjectUnit(quantityType);
                        if (string.IsNullOrEmpty(displayedUnit))
                        {
                            displayedUnit = units[0];
                        }
                    }
                    if (!units.Contains(displayedUnit))
                    {
                        units.Add(displayedUnit);
                    }
                    if (units.Count > 1)
                    {
                        OptionSpec optionSpec = new OptionSpec { OptionLabels = units.ToArray(), Options = units.ToArray() };
                        unitSpec = optionSpec;
                        unitSpec.Access = SpecAccess.ReadWrite;
                    }
                }
            }
            else if (string.IsNullOrEmpty(displayedUnit))
            {
                displayedUnit = UnitsManager.GetUserUnitForQuantity(quantityType);
            }

            if (displayedUnit == null)
            {
                displayedUnit = string.Empty;
            }

            TableCellInfo unitCell = new TableCellInfo(unitSpec, displayedUnit);
            if (unitSpec.Access == SpecAccess.ReadOnly && string.IsNullOrEmpty(displayedUnit))
            {
                unitCell.TabStop = false;
            }
            return unitCell;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the children of a virtual parent row object, which is used for grouping purpose 
        /// (grouping by a dimension), or for hierarchical structure of data.
        /// This function should return rows in the order that they should be displayed.
        /// </summary>
        /// <param name="groupRow">"virtual parent" row.</param>
        /// <returns>Array of Row objects representing children.</returns>
        public virtual List<Row> GetChildRows(Row groupRow)
        {
            return null;
        }


        public virtual bool SetRangeValue(Row row, Column column, string[,] values)
        {
            int numRows = values.GetLength(0);
            int numCols = values.GetLength(1);
            int startRowIndex = row.Index;
            int startColumnIndex = column.Index;

            bool updated = false;
            Row cellrow = new Row(-1);
            Column cellcol = new Column(-1);
            for (int i = 0; i < numRows; i++)
            {
                for (int j = 0; j < numCols; j++)
                {
                    if (values[i, j] != null)
                    {
                        cellrow.Index = startRowIndex + i;
                        cellcol.Index = startColumnIndex + j;
                        if (this.SetCellValue(cellrow, cellcol, values[i, j]))
                        {
                            updated = true;
                        }
                    }
                }
            }
            return updated;
        }

        public virtual bool SetRangeValue(List<CellInsertionValue> values)
        {
            bool updated = false;

            foreach (CellInsertionValue value in values)
            {
                if (value != null && value.Value != null)
                {
                    if (this.SetCellValue(value.Row, value.Column, value.Value))
                    {
                        updated = true;
                    }
                }
            }

            return updated;
        }

        protected internal virtual bool ValidateNewValue(Row row, Column column, Object[,] values)
        {
            return true;
        }

        public virtual bool OnCellDeleted(TableView view, TableCellsKeyEventArgs args)
        {
            return false;
        }

        public virtual void OnCellValueChanging(Row row, Column column, string currentValue)
        {
        }

        public virtual string OnEditButtonClick(Row row, Column column, string value)
        {
            return null;
        }

        public virtual void OnIconButtonClick(Row row, Column column, TableCellInfo cellData)
        {
        }

        public virtual bool DeleteRow(Row row, int count)
        {
            return false;
        }

        public virtual bool IsOperationSupported(TableModelOptions operation, Row row, Column column)
        {
            return false;
        }

        internal protected virtual int Compare(int rowIndex1, int rowIndex2, int column, object data1, object data2)
        {
            return 0;
        }

        #region Drag and Drop

        public virtual void OnDragDrop(DragEventArgs args, View view, Row row, Column column)
        {
            // since sort is not applicable for drag-drop implementation, column and row should not be 
            // view index, and they need to be converted for model. The fact is 
            // converting is not needed in this case. they are, as displayed in the sheet.
            if (row != null && column != null)
            {
                this.PasteFromClipboard(new TableModelClipboardOperationArgs(view as TableView, null, args.Data,
                    new Coordinate[] { new Coordinate(row.Index, column.Index, view as TableView) }, false));
            }
            else
            {
                this.PasteFromClipboard(new TableModelClipboardOperationArgs(view as TableView, null, args.Data, null, false));
            }
            args.Effect = DragDropEffects.None;
        }

        public virtual void OnDragMove(DragEventArgs args, Melmedex.UI.Views.View view, Row row, Column column)
        {
            TableModelClipboardOperationArgs clipargs = null;
            // since sort is not applicable for drag-drop implementation, column and row should not be 
            // view index, and they need to be converted for model. The fact is 
            // converting is not needed in this case. they are, as displayed in the sheet.
            if (row != null && column != null)
            {
                clipargs = new TableModelClipboardOperationArgs(view as TableView, null, args.Data,
                    new Coordinate[] { new Coordinate(row.Index, column.Index, view as TableView) }, false);
            }
            else
            {
                clipargs = new TableModelClipboardOperationArgs(view as TableView, null, args.Data, null, false);
            }
            this.GetPasteOption(clipargs);
            if (clipargs.AllowedOperation > ClipboardOption.Empty)
            {
                args.Effect = DragDropEffects.Copy;
            }
            else
            {
                args.Effect = DragDropEffects.None;
            }
        }

        public virtual bool OnDragEnter(DragEventArgs args, View view, Row row, Column column)
        {
            args.Effect = DragDropEffects.None;
            return false;
        }
        #endregion

        #region Clipboard

        public override void GetCopyOption(ClipboardOperationArgs args)
        {
            if (args is TableModelClipboardOperationArgs)
            {
                GetCopyOption(args as TableModelClipboardOperationArgs);
            }
            else if (args.View is TableView)
            {
                Coordinate[] targetCells = null;
                if (args.Target is Coordinate[])
                {
                    targetCells = args.Target as Coordinate[];
                }
                else
                {
                    targetCells = ViewHelper.ExtractSelectedCoordinates(args.View as TableView, null);
                }
                TableModelClipboardOperationArgs tableArgs = new TableModelClipboardOperationArgs(args.View, args.Source, args.Data, targetCells, args.IsCut);
                GetCopyOption(tableArgs);
                args.AllowedOperation = tableArgs.AllowedOperation;
                args.Text = tableArgs.Text;
                return;
            }
            base.GetCopyOption(args);
        }

        protected internal virtual void GetCopyOption(TableModelClipboardOperationArgs args)
        {
            args.AllowedOperation = args.Cells.Length == 0 ? ClipboardOption.None : ClipboardOption.Empty;
        }

        public override bool CopyToClipboard(ClipboardOperationArgs args)
        {
            if (args is TableModelClipboardOperationArgs)
            {
                CopyToClipboard(args as TableModelClipboardOperationArgs);
            }
            else if (args.View is TableView)
            {
                TableView tableView = args.View as TableView;
                bool isRectangular;
                GridViewCell[] cellMatrix = ViewHelper.ConstructCellMatrixForCopy(tableView.GridView, tableView.GridView.SelectedCells.SelectedCellArray(), out isRectangular);
                Coordinate[] selectedCells = ViewHelper.ExtractSelectedCoordinates(tableView, cellMatrix);
                TableModelClipboardOperationArgs tableArgs = new TableModelClipboardOperationArgs(tableView, args.Source, args.Data, selectedCells, args.IsCut);
                CopyToClipboard(tableArgs);
                return true;
            }
            return base.CopyToClipboard(args);
        }

        protected internal virtual bool CopyToClipboard(TableModelClipboardOperationArgs args)
        {
            return false;
        }

        public override void GetPasteOption(ClipboardOperationArgs args)
        {
            if (args is TableModelClipboardOperationArgs)
            {
                GetPasteOption(args as TableModelClipboardOperationArgs);
            }
            else if (args.View is TableView)
            {
                TableView tableView = args.View as TableView;
                Coordinate[] targetCells = null;
                if (args.Target is Coordinate[])
                {
                    targetCells = args.Target as Coordinate[];
                }
                else
                {
                    targetCells = ViewHelper.ExtractSelectedCoordinates(tableView, null);
                }
                TableModelClipboardOperationArgs tableArgs = new TableModelClipboardOperationArgs(tableView, args.Source, args.Data, targetCells, args.IsCut);
                GetPasteOption(tableArgs);
                args.AllowedOperation = tableArgs.AllowedOperation;
                args.Text = tableArgs.Text;
                return;
            }
            base.GetPasteOption(args);
        }

        protected internal virtual void GetPasteOption(TableModelClipboardOperationArgs args)
        {
            args.Text = null;
            args.AllowedOperation = args.Cells.Length == 0 ? ClipboardOption.None : ClipboardOption.Empty;
        }

        public override bool PasteFromClipboard(ClipboardOperationArgs args)
        {
            if (args is TableModelClipboardOperationArgs)
            {
                return PasteFromClipboard(args as TableModelClipboardOperationArgs);
            }
            else if (args.View is TableView)
            {
                TableView tableView = args.View as TableView;
                Coordinate[] targetCells = null;
                if (args.Target is Coordinate[])
                {
                    targetCells = args.Target as Coordinate[];
                }
                else
                {
                    targetCells = ViewHelper.ExtractSelectedCoordinates(tableView, null);
                }
                TableModelClipboardOperationArgs tableArgs = new TableModelClipboardOperationArgs(tableView, args.Source, args.Data, targetCells, args.IsCut);
                return PasteFromClipboard(tableArgs);
            }
            return base.PasteFromClipboard(args);
        }

        protected internal virtual bool PasteFromClipboard(TableModelClipboardOperationArgs args)
        {
            return false;
        }

        #endregion

        #region UI State

        protected override void InitFromRegistry(RegistryKey modelKey)
        {
            if (_initializedFromRegistry)
            {
                return;
            }
            base.InitFromRegistry(modelKey);
            UIState.InitFromRegistry(modelKey);
            string sortedColumns = UIRegistry.GetRegistryStringValueSilently(modelKey, "SortedColumns");
            if (sortedColumns != null)
            {
                SortedColumns = sortedColumns;
            }
        }

        protected override void SaveToRegistry(RegistryKey modelKey)
        {
            base.SaveToRegistry(modelKey);
            if (UIState != null)
            {
                UIState.SaveToRegistry(modelKey);
            }
            modelKey.SetValue("SortedColumns", SortedColumns);
        }

        protected override ViewModelUIState CreateUIState()
        {
            return new TableViewUIState();
        }

        protected internal override void AdjustSavedUIState(View view, bool forModelHook)
        {
            base.AdjustSavedUIState(view, forModelHook);
            AdjustSavedUIState(view as TableView, forModelHook);
        }

        [Obsolete("AdjustSavedUIState(View, bool)")]
        protected internal virtual void AdjustSavedUIState(TableView view, bool forModelHook)
        {

        }
        #endregion

        #endregion

        #region Internal Classes
        /// <summary>
        /// Identifies an individual cell in a table.
        /// </summary>
        public class Coordinate
        {
            public int Row;
            public int Column;
            public int ViewRowIndex;
            public int ViewColumnIndex;
            private int _hashCode = -1;
            public Melmedex.UI.Widgets.WidgetBase Widget
            {
                get
                {
                    GridViewCell cell = View.GridView.Cells[ViewRowIndex, ViewColumnIndex];
                    if (cell != null && cell.Tag is Melmedex.UI.Widgets.WidgetBase)
                    {
                        return cell.Tag as Melmedex.UI.Widgets.WidgetBase;
                    }
                    return null;
                }
            }
            public TableView View;

            public Coordinate(int row, int column, TableView view)
                : this(row, column, row, column, view)
            {
            }

            public Coordinate(int row, int column, int viewRowIndex, int viewColumnIndex, TableView view)
            {
                Row = row;
                Column = column;
                ViewRowIndex = viewRowIndex;
                ViewColumnIndex = viewColumnIndex;
                this.View = view;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                if (this == obj)
                {
                    return true;
                }
                Coordinate coord = obj as Coordinate;
                if (coord == null)
                {
                    return false;
                }
                return Row == coord.Row && Column == coord.Column && this.View == coord.View;
            }

            public sealed override int GetHashCode()
            {
                if (_hashCode < 0)
                {
                    _hashCode = CombineHashCodes.Combine(new int[] { Row, Column, this.View.GetHashCode() });
                }
                return _hashCode;
            }

            public sealed override string ToString()
            {
                return "Coordinate: " + IDManager.GetAlphabeticLabelFromIndex(ViewRowIndex) + ViewColumnIndex;
            }
        }
        #endregion
    }
}
