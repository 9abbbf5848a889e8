using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities.Table;
using System;

namespace Melmedex.UI.Dialogs
{
  /// <summary>
  /// This view allows the user to specify the columns to sort in a more user friendly way.
  /// </summary>
  internal class SortSettingView : UI.Views.TableView
  {
    /// <summary>
    /// The unique name of this view.
    /// </summary>
    public const string ViewName = "SortSettings";

    /// <summary>
    /// Create the sort settings view.
    /// </summary>
    public SortSettingView()
      : base("SortSettings")
    {
      _showContextMenu = false;
    }

    /// <summary>
    /// Assign column properties.
    /// </summary>
    /// <param name="columns">Columns.</param>
    protected override void AssignColumnProperties(UI.Toolkit.GridViewColumnCollection columns)
    {
      columns[0].ResizeToContents();
      columns[0].Resizable = false;
      columns[1].AutoSizeMode = UI.Toolkit.GridViewAutoSizeMode.All;
      columns[2].ResizeToContents();
      columns[2].Resizable = false;
    }
  } // class SortSettingView

  /// <summary>
  /// This table model is used by the sort settings view.
  /// </summary>
  public class SortSettingTableModel : UI.Views.TableModel
  {
    private UI.Views.TableView _sortedView = null;
    private UI.Views.TableView _settingView = null;
    private List<Column>       _columns;
    private List<Row>          _rows;
    private UI.Views.TableCellInfo[,] _cells;
    private List<string> _columnNames = new List<string>();
    private Dictionary<string, int> _unusedColumns;
    private OptionSpec _ascendingSpec;
    private string _columnsToSort;
    private List<Column> _viewColumns;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SortSettingTableModel()
      : base()
    {
      _ascendingSpec = new OptionSpec();
      _ascendingSpec.Options = new string[] { "Ascending", "Descending" };
      _ascendingSpec.OptionLabels = new string[] { Core.Locale.Message.Format("Ascending"),
                                                   Core.Locale.Message.Format("Descending")};
    }

    /// <summary>
    /// The table view we manipulating the column sorting.
    /// </summary>
    public UI.Views.TableView SortedView
    {
      get { return _sortedView; }
      set 
      { 
        _sortedView = value;
        _cells      = null;
        
        // Reading the sort string before building labels matters, because FillCells later indexes
        // _columnNames by the column numbers found in that string.
        _columnsToSort = _sortedView.TableModel.SortedColumns;
        // GetColumnLabels walks this list, so it has to be assigned before that call.
        _viewColumns   = _sortedView._columns;
        GetColumnLabels();
      }
    }

    /// <summary>
    /// The view where the settings are selected
    /// </summary>
    public UI.Views.TableView SettingView
    {
      get { return _settingView; }
      set { _settingView = value; }
    }

    /// <summary>
    /// Fills _columnNames with one entry per column of the sorted view. It prefers the text of a
    /// header row when the first row has the Header style and falls back to Column.Header
    /// otherwise.
    /// </summary>
    private void GetColumnLabels()
    {
      _columnNames.Clear();
      if( _sortedView._rows.Count > 0 && _sortedView._rows[0].Style == Row.RowStyle.Header )
      {
        for( int i=0; i<_viewColumns.Count; i++ )
          _columnNames.Add( _sortedView.GridView.Cells[0,i].Text );

      }
      else
      {
        for( int i=0; i<_viewColumns.Count; i++ )
          _columnNames.Add( _viewColumns[i].Header );
      }
    }

    /// <summary>
    /// Adds Hidden properties to adjust the insertion of "+" row
    /// </summary>
    /// <param name="view">View.</param>
    /// <param name="forModelHook">Whether the state is adjusted for a model hook.</param>
    protected override internal void AdjustSavedUIState(UI.Views.View view, bool forModelHook)
    {
      base.AdjustSavedUIState(view, forModelHook);

      if (UIState.InitRefresh)
      {
        UI.Views.TableViewUIState tableViewUIState = UIState as UI.Views.TableViewUIState;
        if (tableViewUIState.ColumnWidth.Count == 0)
          tableViewUIState.ColumnWidth.Add(35);
        if (tableViewUIState.ColumnResizable.Count == 0)
          tableViewUIState.ColumnResizable.Add(false);
      }
    }

    /// <summary>
    /// Create rows.
    /// </summary>
    /// <returns>Generated rows.</returns>
    public override List<Row> GetRows()
    {
      // Builds one Info row per entry in the sort string, numbered from 1. While some sortable
      // column is still unused, a trailing Click row is added for picking another column.
      _rows = new List<Row>();

      int sortableColCount = 0;
      foreach (Column column in _viewColumns)
      {
        if (column.IsSortable)
          sortableColCount++;
      }

      if (!String.IsNullOrEmpty(_columnsToSort))
      {
        // The split keeps empty entries, so "2;;3" yields three rows. FillCells drops those empty
        // entries, which can leave the last row without cells.
        string[] cols = _columnsToSort.Split(';');
        for (int i = 0; i < cols.Length; i++)
          _rows.Add(new Row((i+1).ToString(), i){Style = Row.RowStyle.Info});
      }

      // Example: 3 sortable columns and the sort string "0+;2" give two Info rows plus one Click
      // row. With "0;1;2" no Click row is added.
      if (sortableColCount > _rows.Count)
        _rows.Add(new Row(_rows.Count){Style = Row.RowStyle.Click});

      return _rows;
    }

    /// <summary>
    /// Builds the cell grid for every row at once. The grid is rebuilt lazily whenever _cells has
    /// been set back to null.
    /// </summary>
    private void FillCells()
    {
      _cells = new UI.Views.TableCellInfo[_rows.Count, _columns.Count];
      _unusedColumns = new Dictionary<string, int>();

      int i = 0;
      if (!String.IsNullOrEmpty(_columnsToSort))
      {
        // Each entry is a column index, optionally followed by "+" (ascending) or "-"
        // (descending). A bare index counts as ascending, so "4-" means column 4 sorted
        // descending.
        string[] colsToSort = _columnsToSort.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
        for (i = 0; i < colsToSort.Length; i++)
        {
          int colIndex = -1;
          if (colsToSort[i].EndsWith("+") || colsToSort[i].EndsWith("-"))
            colIndex = int.Parse(colsToSort[i].Remove(colsToSort[i].Length - 1));
          else
            colIndex = int.Parse(colsToSort[i]);

          UI.Views.TableCellInfo cell = new UI.Views.TableCellInfo(String.Empty, true);
          // The Tag holds the sorted view's column index. OnEditButtonClick and SetCellValue read
          // it back to find which entry to change.
          cell.Tag = colIndex;
          cell.ShowEditButton = true;
          cell.ButtonImage = UIManager.Instance.ImageLibrary["delete"];
          cell.ButtonToolTip = Core.Locale.Message.Format("Delete");
          _cells[i, 0] = cell;
          cell = new UI.Views.TableCellInfo(_columnNames[colIndex], true);
          cell.ToolTipText = Core.Locale.Message.Format("Sorted by {0}", _columnNames[colIndex]);
          _cells[i, 1] = cell;

          if (OptionsHelper.NewLookAndFeel)
            cell = new UI.Views.TableCellInfo(_ascendingSpec, (colsToSort[i].EndsWith("-") ? "Descending" : "Ascending"));
          else
            cell = new UI.Views.TableCellInfo(!colsToSort[i].EndsWith("-"), false);
          cell.ToolTipText = Core.Locale.Message.Format("Ascending");
          cell.Tag = colIndex;
          _cells[i, 2] = cell;
        }
      }

      // Here i equals the number of parsed entries, so this targets the Click row that GetRows
      // appended.
      if (i < _rows.Count)
      {
        _cells[i, 0] = UI.Views.TableModel.EmptyReadOnlyCell;
        OptionSpec item = new OptionSpec();
        List<string> availableCols = new List<string>();
        // This must be kept in step with the suffix checks below, because an entry may carry "+",
        // "-" or no suffix at all.
        List<string> existingCols = new List<string>(_columnsToSort.Split(';'));

        availableCols.Add(Core.Locale.Message.Format("<Select a new column to sort>"));
        foreach (Column column in _viewColumns)
        {
          string indexInString = column.Index.ToString();
          if (column.IsSortable && !existingCols.Contains(indexInString) &&
              !existingCols.Contains(indexInString + "+") && !existingCols.Contains(indexInString + "-"))
          {
            availableCols.Add(_columnNames[column.Index]);
            // This maps the display label back to a column index so that SetCellValue can turn the
            // chosen option text into an entry. If two columns share a label, the later one wins.
            _unusedColumns[_columnNames[column.Index]] = column.Index;
          }
        }

        item.OptionLabels = availableCols.ToArray();
        item.Options = availableCols.ToArray();
        _cells[i, 1] = new UI.Views.TableCellInfo(item, availableCols[0]);
        _cells[i, 2] = UI.Views.TableModel.EmptyReadOnlyCell;
      }
    }

    /// <summary>
    /// Create columns.
    /// </summary>
    /// <returns>Generated columns.</returns>
    public override List<Column> GetColumns()
    {
      if (_columns == null)
      {
        _columns = new List<Column>();
        _columns.Add(new Column(" ", 0));
        _columns.Add(new Column(Core.Locale.Message.Format("Column"), 1));
        _columns.Add(new Column(Core.Locale.Message.Format("Ascending"), 2));
      }
      return _columns;
    }

    /// <summary>
    /// Called when the view is asking about the visual representation of a cell given its (row,column) index.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <returns>Cell.</returns>
    public override UI.Views.TableCellInfo GetCellData(Row row, Column column)
    {
      // The grid is filled on the first query after SortedView or ColumnsToSort has cleared it.
      if (_cells == null)
        FillCells();

      return _cells[row.Index, column.Index];
    }

    /// <summary>
    /// Sets up a new cell value when a user has changed it.
    /// </summary>
    /// <param name="row">Row index for this cell.</param>
    /// <param name="column">Column index for this cell.</param>
    /// <param name="value">Value new value.</param>
    /// <returns>
    /// true indicates success, in which case the view will query for the cell
    /// again so that the display will be updated accordingly; otherwise, false.
    /// </returns>
    public override bool SetCellValue(Row row, Column column, string value)
    {
      if (_rows[row.Index].Style == Row.RowStyle.Click)
      {
        // The placeholder "<Select a new column to sort>" is never added to _unusedColumns, so
        // choosing it leaves the sort string unchanged.
        if (column.Index == 1 && _unusedColumns.ContainsKey(value) )
        {
          int i = _unusedColumns[value];
          if (i >= 0) //...just a tad paranoid :)
          {
            if (String.IsNullOrEmpty(_columnsToSort))
              ColumnsToSort = i.ToString();
            else
              ColumnsToSort = ColumnsToSort + ';' + i.ToString();
          }
        }
      }
      else
      {
        bool ascending;
        if (OptionsHelper.NewLookAndFeel)
          ascending = (value == _ascendingSpec.Options[0]);
        else
          ascending = bool.Parse(value);

        // The value argument is read here but never used. Each click flips the stored direction: a
        // bare index or "+" becomes "-", and "-" becomes a bare index. Example: "3;5-" becomes
        // "3-;5-" after clicking row 0.
        int columnIndex = int.Parse(_cells[row.Index, column.Index].Tag.ToString());
        string[] colsToSort = _columnsToSort.Split(';');
        string colsValues = null;
        for (int i = 0; i < colsToSort.Length; i++)
        {
          string entry;
          if (colsToSort[i] == columnIndex.ToString() || colsToSort[i] == columnIndex.ToString() + "+")
            entry = columnIndex.ToString() + '-';
          else if (colsToSort[i] == columnIndex.ToString() + "-")
            entry = columnIndex.ToString();
          else
            entry = colsToSort[i];

          if (colsValues == null)
            colsValues = entry;
          else
            colsValues += ';' + entry;
        }

        ColumnsToSort = colsValues;
      }

      return true;
    }

    /// <summary>
    /// Called when someone hit the edit button for some cell.
    /// </summary>
    /// <param name="row">Row index.</param>
    /// <param name="column">Column index.</param>
    /// <param name="value">Current value.</param>
    /// <returns>
    /// A new value for this cell, this valus should have passed all validations.
    /// </returns>
    public override string OnEditButtonClick(Row row, Column column, string value)
    {
      // This drops every entry for the deleted column, whatever its suffix, and keeps the order of
      // the rest. Example: deleting 5 from "3;5-;7+" gives "3;7+".
      string columnIndex = _cells[row.Index, column.Index].Tag.ToString();
      string[] colsToSort = _columnsToSort.Split(';');
      string colsValues = string.Empty;
      for (int i = 0; i < colsToSort.Length; i++)
      {
        if (colsToSort[i] != columnIndex &&
            colsToSort[i] != columnIndex + "+" && colsToSort[i] != columnIndex + "-")
        {
          if (colsValues == string.Empty)
            colsValues = colsToSort[i];
          else
            colsValues += ';' + colsToSort[i];
        }
      }

      ColumnsToSort = colsValues;
      return value;
    }

    /// <summary>
    /// Clear the selected columns to be sorted.
    /// </summary>
    public void Clear()
    {
      ColumnsToSort = string.Empty;
    }

    /// <summary>
    /// Get/set the columns to be sorted.
    /// </summary>
    public string ColumnsToSort
    {
      get
      {
        return _columnsToSort;
      }
      set
      {
        // Every change clears the cell cache, notifies observers and refreshes _settingView.
        // SettingView must therefore be assigned before this setter runs.
        _columnsToSort = value;

        _cells = null;
        NotifyObservers(UI.Views.TableModelEvent.UPDATE);
        _settingView.Refresh();
      }
    }
  } // class SortSettingTableModel
}
