/*
 * Captures a table view's layout and selection so they can be put back onto a freshly built grid.
 * SaveUIStatus reads column sizing, frozen column, group collapse flags, selected cells and scroll
 * positions from the view's GridView, and RestoreUIStatus applies them in the reverse direction.
 * Column widths and collapse flags are also written to and read from a registry key, while
 * selection and collapse state can be handed over through a context dictionary. Copying or
 * restoring a context sets a flag that blocks saving and selection edits until the next
 * RestoreUIStatus, so imported state is not overwritten before it has been applied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Widgets;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;

namespace Melmedex.UI.Views
{
    public class TableViewUIState : ViewModelUIState
    {
        #region Fields
        /// <summary>
        /// False after a save, when the stored points are raw grid indices; true after
        /// SetFocusedCell or AddFocusedCell, when FocusSelectedCell must map the stored table row
        /// back to a grid row.
        /// </summary>
        protected bool _focusedCellSpecified = false;
        /// <summary>
        /// One entry per column: FillWeight for columns saved in a non-None auto-size mode, pixel
        /// width for None columns, and 0 meaning hidden or not yet sized, which RestoreUIStatus
        /// answers with ResizeToContents.
        /// </summary>
        protected List<float> _columnsWidthState = new List<float>();
        /// <summary>
        /// Column widths as they were right after the last restore; IsColumnResized compares
        /// against these to tell whether a width changed since then.
        /// </summary>
        protected List<float> _columnWidthPreview = new List<float>();

        protected List<GridViewAutoSizeMode> _columnsAutoSizeMode = new List<GridViewAutoSizeMode>();
        protected List<bool> _columnsResizable = new List<bool>();
        /// <summary>
        /// Per-column flags filled in by OnColumnResized: true when a column was resized to a width
        /// of its own, false when it was fitted to contents or never touched.
        /// </summary>
        protected List<bool> _customerResized = new List<bool>();
        
        /// <summary>
        /// The four selection lists run in parallel: entry k of each describes the same selected
        /// cell. Points hold the row in X and the column in Y.
        /// </summary>
        protected List<Point> _selectedGridCells = new List<Point>();
        /// <summary>
        /// Same cells as the grid list but passed through TableView.AdjustRowIndex and
        /// AdjustColumnIndex on save.
        /// </summary>
        protected List<Point> _selectedTableCells = new List<Point>();
        protected List<object> _selectedTags = new List<object>();
        protected List<string> _selectedTexts = new List<string>();

        protected string _sortedColumns = string.Empty;
        /// <summary>
        /// Keyed by row path; a value of true means that row's group was collapsed when last saved.
        /// </summary>
        private Dictionary<string, bool> _collapsedRows = new Dictionary<string,bool>();
        /// <summary>
        /// Table coordinates of a cell that FocusSelectedCell selects without firing widget events
        /// or taking focus; PrepareForSave resets it to (-1, -1).
        /// </summary>
        private Point _excludeAutoEditCell;
        protected bool _enableTreeStyle = true;
        protected bool _hasFocus;
        protected int _hscrollValue, _vscrollValue;
        /// <summary>
        /// While true, SaveUIStatus, ClearCurrentFocusedCells, SetFocusedCell and AddFocusedCell do
        /// nothing; set by the copy constructor and RestoreContext, cleared at the end of
        /// RestoreUIStatus.
        /// </summary>
        protected bool _useImportedUISatusSettingForRefresh;
        /// <summary>
        /// Index of the last column found frozen during save, or -1 when none was.
        /// </summary>
        protected int _freezeTillColIndex = -1;
        #endregion

        #region Constructors
        public TableViewUIState()
        {

        }
        /// <summary>
        /// Copies every list and the collapse dictionary into new containers so later edits to the
        /// clone do not reach the original; the tag objects themselves are shared. The clone starts
        /// in imported mode, so its state survives until it is restored onto a view.
        /// </summary>
        public TableViewUIState(TableViewUIState another)
            : base(another)
        {
            _columnsWidthState = new List<float>(another._columnsWidthState);
            _columnWidthPreview = new List<float>(another._columnWidthPreview);
            _columnsAutoSizeMode = new List<GridViewAutoSizeMode>(another._columnsAutoSizeMode);
            _columnsResizable = new List<bool>(another._columnsResizable);
            _customerResized = new List<bool>(another._customerResized);
            _selectedGridCells = new List<Point>(another._selectedGridCells);
            _selectedTableCells = new List<Point>(another._selectedTableCells);
            _selectedTexts = new List<string>(another._selectedTexts);
            _selectedTags = new List<object>(another._selectedTags);
            _hasFocus = another._hasFocus;
            _focusedCellSpecified = another._focusedCellSpecified;
            _excludeAutoEditCell = another._excludeAutoEditCell;
            _hscrollValue = another._hscrollValue;
            _vscrollValue = another._vscrollValue;
            _sortedColumns = another._sortedColumns;
            _enableTreeStyle = another._enableTreeStyle;
            _freezeTillColIndex = another._freezeTillColIndex;
            _collapsedRows = new Dictionary<string, bool>(another.CollapsedRows);
            _useImportedUISatusSettingForRefresh = true;
        }
        #endregion

        /// <summary>
        /// Clones a TableViewUIState object
        /// </summary>
        /// <returns>A TableViewUIState object sharing the same view state information</returns>
        public override ViewModelUIState Clone()
        {
            // Goes through the copy constructor, so the returned state starts with the
            // imported-state flag set.
            return new TableViewUIState(this);
        }

        public List<float> ColumnWidth
        {
            get { return _columnsWidthState; }
        }

        public List<bool> ColumnResizable
        {
            get { return _columnsResizable; }
        }

        public List<GridViewAutoSizeMode> ColumnAutoSizeMode
        {
            get { return _columnsAutoSizeMode; }
        }

        internal List<bool> CustomerResized
        {
            get { return _customerResized; }
        }

        public System.Collections.Generic.Dictionary<string, bool> CollapsedRows
        {
            get { return _collapsedRows; }
        }

        /// <summary>
        /// Returns the last selected cell
        /// </summary>
        public Point SelectedCell
        {
            get
            {
                if (_selectedTableCells.Count == 0)
                    return new Point(-1, -1);
                // Takes the last entry, so with several selected cells this is the most recently
                // recorded one; with none it returns (-1, -1).
                return new Point(_selectedTableCells[_selectedTableCells.Count - 1].X,
                    _selectedTableCells[_selectedTableCells.Count - 1].Y);
            }
        }

        /// <summary>
        /// Returns the last item selected. In multiple selection scenario
        /// all but the first selected tags should match
        /// </summary>
        public object SelectedTag
        {
            get
            {
                if (_selectedTags.Count == 0) return null;
                return _selectedTags[_selectedTags.Count - 1];
            }
        }

        /// <summary>
        /// The text in the last selectecd item. In multiple selection scenario
        /// all but the first selected text should be equal
        /// </summary>
        public string SelectedText
        {
            get
            {
                if (_selectedTexts.Count == 0) return null;
                return _selectedTexts[_selectedTexts.Count - 1];
            }
        }

        /// <summary>
        /// Position of the horizontal scroll bar.
        /// </summary>
        public int HScrollValue
        {
            get { return _hscrollValue; }
            set { _hscrollValue = value; }
        }

        /// <summary>
        /// Position of the vertical scroll bar.
        /// </summary>
        public int VScrollValue
        {
            get { return _vscrollValue; }
            set { _vscrollValue = value; }
        }

        public bool  EnableTreeStyle
        {
            get { return _enableTreeStyle; }
            set { _enableTreeStyle = value; }
        }

        /// <summary>
        /// Rebuilds the stored state from the grid. PrepareForSave pads the per-column lists to the
        /// grid's column count and resets selection, focus and freeze data, so each save starts
        /// from scratch except for widths, modes and collapse flags, which are updated in place.
        /// Marks the state as modified so SaveToRegistry will write it.
        /// </summary>
        public override void SaveUIStatus(View view, object args)
        {
            if (_useImportedUISatusSettingForRefresh)
                return;

            TableView tableView = view as TableView ; 
            if (tableView == null)
                return;

            HasModifiedUIState = true;
        
            GridView tableControl = tableView.GridView;
            // Snapshot of the widths before PrepareForSave pads the list with zeros; the None
            // branch below checks it to keep a stored 0 at 0.
            List<float> prevColWidthState = new List<float>(_columnsWidthState);
            PrepareForSave(tableControl);

            if (tableControl.RowCount > 0)
            {
                GridViewColumnCollection columns = tableControl.Columns;

                // Indexing by i is in range because PrepareForSave has just grown the lists to at
                // least ColumnCount. Auto-size modes other than Fill and None leave the stored
                // width unchanged.
                for (int i = 0; i < tableControl.ColumnCount; i++)
                {
                    _columnsAutoSizeMode[i] = columns[i].AutoSizeMode;
                    _columnsResizable[i] = columns[i].Resizable;
                    if (columns[i].Frozen)
                        _freezeTillColIndex = i;

                    switch (columns[i].AutoSizeMode)
                    {
                        case GridViewAutoSizeMode.Fill:
                            {
                                // Fill columns store their FillWeight, not their pixel
                                // width, so the value only means something together with the
                                // stored AutoSizeMode.
                                if (columns[i].Visible)
                                    _columnsWidthState[i] = columns[i].FillWeight;
                                else
                                    _columnsWidthState[i] = 0.0f; //Store as 0 so that FillWeight is
                                //set as 0 when restore.
                                break;
                            }
                        case GridViewAutoSizeMode.None:
                            if (columns[i].Visible && columns[i].Width > 0)
                            {
                                // Example: a column restored at 120 pixels has preview 120;
                                // dragged to 150 it differs, so 150 is stored. A column stored as
                                // 0 and auto-sized to 87 is unchanged, so it stays 0 and is sized
                                // to contents again on the next restore. Otherwise a positive
                                // stored value is refreshed with the current width.
                                if (IsColumnResized(columns[i], i))
                                    _columnsWidthState[i] = columns[i].Width;
                                else if (prevColWidthState.Count > i && prevColWidthState[i] == 0.0)
                                    _columnsWidthState[i] = 0.0f;
                                else if (_columnsWidthState[i] > 0)
                                    _columnsWidthState[i] = columns[i].Width;
                            }
                            else
                                _columnsWidthState[i] = 0.0f;

                            break;
                    }
                }
            }

            if (tableView.ProcessGroups && tableControl.ColumnCount > 0)
            {
                // args is expected to map row paths to grid rows; for any other type the collapse
                // flags are left as they were.
                IDictionary<string, GridViewRow> rowPathToRowMap = args as IDictionary<string, GridViewRow>;
                if (rowPathToRowMap != null)
                {
                    foreach (KeyValuePair<string, GridViewRow> keyValue in rowPathToRowMap)
                    {
                        if (keyValue.Value != null && keyValue.Value.AssociatedGroups.ParentOf != null)
                            _collapsedRows[keyValue.Key] = keyValue.Value.AssociatedGroups.ParentOf.IsCollapsed;
                    }
                }
            }

            // Records every selected grid cell both in grid indices and in table indices, with the
            // tag of its widget (or null) and its text, so FocusSelectedCell can match cells again
            // later.
            ClearCurrentFocusedCells();
            foreach (GridViewCell cell in tableControl.SelectedCells)
            {
                _selectedGridCells.Add(new Point(cell.StartRowIndex, cell.StartColumnIndex));
                _selectedTableCells.Add(new Point(tableView.AdjustRowIndex(cell.StartRowIndex), tableView.AdjustColumnIndex(cell.StartColumnIndex)));
                if (cell.Tag is WidgetBase)
                    _selectedTags.Add((cell.Tag as WidgetBase).Tag);
                else
                    _selectedTags.Add(null);
                _selectedTexts.Add(cell.Text);
            }

            _hasFocus = (view.Workspace.ActiveView == view);
            // A hidden scroll bar is saved as position 0.
            if (tableControl.IsVerticalScrollBarVisible)
                _vscrollValue = tableControl.VerticalScrollBarValue;
            else
                _vscrollValue = 0;

            if (tableControl.IsHorizontalScrollBarVisible)
                _hscrollValue = tableControl.HorizontalScrollBarValue;
            else
                _hscrollValue = 0;
        }

        /// <summary>
        /// Applies the stored state to the view's grid: resizable flags, auto-size modes, widths,
        /// the frozen column, group expansion, selection and scroll positions, in that order. Ends
        /// by clearing the imported-state flag so later saves read from the grid again.
        /// </summary>
        public override void RestoreUIStatus(View view, object args)
        {
            TableView tableView = view as TableView; 
            if (tableView == null) 
                return;
                
            base.RestoreUIStatus(view, args);
            GridView tableControl = tableView.GridView;
            // Group row text is cleared here and put back by ResetInsertedGroupRowText after the
            // column sizing steps, so those steps run while that text is removed.
            Dictionary<int, string> groupRowsKludge = ViewHelper.ClearInsertedGroupRowText(tableView);

            GridViewColumnCollection columns = tableControl.Columns;

            for (int i = 0; i < tableControl.ColumnCount && i < _columnsResizable.Count; i++)
            {
                columns[i].Resizable = _columnsResizable[i];
            }

            for (int i = 0; i < tableControl.ColumnCount && i < _columnsAutoSizeMode.Count; i++)
            {
                columns[i].AutoSizeMode = _columnsAutoSizeMode[i];
            }

            // Visible columns with no stored entry or a stored 0 are sized to contents. A positive
            // value becomes FillWeight for any mode other than None and a pixel width for None.
            for (int i = 0; i < tableControl.ColumnCount; i++)
            {
                if (columns[i].Hidden == false)
                {
                    if (i >= _columnsWidthState.Count)
                        columns[i].ResizeToContents();
                    else if (_columnsWidthState[i] > 0)
                    {
                        if (columns[i].AutoSizeMode != GridViewAutoSizeMode.None)
                            columns[i].FillWeight = _columnsWidthState[i];
                        else
                            columns[i].Width = _columnsWidthState[i];
                    }
                    else
                        columns[i].ResizeToContents();
                }
            }

            // Records the widths the grid ended up with, as the baseline for IsColumnResized on
            // the next save.
            _columnWidthPreview.Clear();
            for (int i = 0; i < tableControl.ColumnCount; i++)
            {
                _columnWidthPreview.Add(columns[i].Width);
            }

            // Only the one saved column index is marked frozen, and only when it still exists.
            if (_freezeTillColIndex >= 0 && _freezeTillColIndex < tableControl.ColumnCount)
                columns[_freezeTillColIndex].Frozen = true;

            ViewHelper.ResetInsertedGroupRowText(tableView, groupRowsKludge);

            if (tableView.ProcessGroups && tableControl.ColumnCount > 0)
            {
                IDictionary<string, GridViewRow> rowPathToRowMap = args as IDictionary<string, GridViewRow>;
                if (rowPathToRowMap != null)
                {
                    foreach (string path in rowPathToRowMap.Keys)
                    {
                        GridViewRow row = rowPathToRowMap[path];
                        if (row != null && row.AssociatedGroups.ParentOf != null)
                        {
                            // Groups without an expansion box are always expanded; others collapse
                            // only when their path was saved as collapsed, so paths never seen
                            // before open expanded.
                            if (row.AssociatedGroups.ParentOf.HideExpansionBoxForParent)
                                row.AssociatedGroups.ParentOf.Expand();
                            else if (_collapsedRows.ContainsKey(path) && _collapsedRows[path])
                                row.AssociatedGroups.ParentOf.Collapse();
                            else
                                row.AssociatedGroups.ParentOf.Expand();
                        }
                    }
                }
            }
            FocusSelectedCell(tableView); 
        
            // Scroll positions are only applied when no cell ended up selected, so a restored
            // selection decides what is shown; a value at or beyond the bar's maximum is ignored.
            if ((0 == tableControl.SelectedCells.Count) && 
                (tableControl.IsHorizontalScrollBarVisible) && _hscrollValue < tableControl.HorizontalScrollBarMaximum)
                tableControl.HorizontalScrollBarValue = _hscrollValue; 

            if ((0 == tableControl.SelectedCells.Count) &&
                (tableControl.IsVerticalScrollBarVisible) && _vscrollValue < tableControl.VerticalScrollBarMaximum)
                tableControl.VerticalScrollBarValue = _vscrollValue;

            _useImportedUISatusSettingForRefresh = false;
        }

        /// <summary>
        /// Re-selects each stored selection entry k on the grid. With a non-null tag it searches
        /// for a cell whose widget tag and text match: along the stored row, down the stored column
        /// if the row is negative, or across all cells if both are negative. Without a match it
        /// falls back to a position, then moves up to the last visible row if the cell sits inside
        /// a collapsed group.
        /// </summary>
        private void FocusSelectedCell(TableView view)
        {
            GridView tableControl = view.GridView;
            for (int k = 0; k < _selectedGridCells.Count; k++)
            {
                GridViewCell cell = null;
                Point point = _selectedGridCells[k];
                int rowIndex = point.X;
                int colIndex = point.Y;
                // Coordinates given through SetFocusedCell or AddFocusedCell are table
                // coordinates: a non-negative row is converted to a grid row, and negative values
                // are kept as they are.
                if (_focusedCellSpecified == true)
                {                    
                    if (_selectedTableCells[k].X >= 0)                         
                        rowIndex = view.GetViewRowIndex(_selectedTableCells[k].X);
                    else
                        rowIndex = _selectedTableCells[k].X;

                    if (_selectedTableCells[k].Y >=0) 
                        colIndex = _selectedTableCells[k].Y;
                    else
                        colIndex = _selectedTableCells[k].Y;
                }
                if (null != _selectedTags[k])
                {
                    if (rowIndex >= 0)
                    {
                        // The loop condition also checks the row, so a stored row beyond the grid
                        // scans nothing and leaves the cell to the fallback below.
                        for (int j = 0; rowIndex < tableControl.RowCount && j < tableControl.ColumnCount; j++)
                        {
                            GridViewCell temp = tableControl.Cells[rowIndex, j];
                            if (IsDesiredCellToFocus(k, temp))
                            {
                                cell = temp;
                                break;
                            }
                        }
                    }
                    else if (colIndex >= 0)
                    {
                        for (int j = 0; j < tableControl.RowCount; j++)
                        {
                            GridViewCell temp = tableControl.Cells[j, colIndex];
                            if (IsDesiredCellToFocus(k, temp))
                            {
                                cell = temp;
                                break;
                            }
                        }
                    }
                    else if (rowIndex < 0 && colIndex < 0)
                    {
                        foreach (GridViewCell temp in tableControl.Cells)
                        {
                            if (IsDesiredCellToFocus(k, temp))
                            {
                                cell = temp;
                                break;
                            }
                        }
                    }
                }

                if (cell == null)
                {
                    // A row past the end is clamped to the last row, and the column to the last
                    // column when it is also past the end; e.g. row 12 in a grid of 10 rows
                    // becomes row 9.
                    if (rowIndex >= tableControl.RowCount && tableControl.RowCount > 0)
                    {
                        rowIndex = tableControl.RowCount - 1;                        
                        if (colIndex >= tableControl.ColumnCount && tableControl.ColumnCount > 0)
                            colIndex = tableControl.ColumnCount - 1;                        
                        cell = tableControl.Cells[rowIndex, colIndex];
                    }
                    else if (rowIndex >= 0 && rowIndex < tableControl.RowCount && colIndex >= 0 && colIndex < tableControl.ColumnCount && k == 0)
                    {
                        cell = tableControl.Cells[rowIndex, colIndex];
                    }

                    if (cell != null)
                    {
                        GridViewRow visibleRow = ViewHelper.FindLastVisibleRowWithoutExpansion(cell);
                        if (visibleRow != null && visibleRow.Index != cell.StartRowIndex)
                        {
                            cell = tableControl.Cells[visibleRow.Index, colIndex];
                        }
                    }
                }
                else
                {
                    ViewHelper.MakeSureCellIsVisible(cell);
                }
    	        
                // Already-selected cells are left alone, so focus and the clearing of other
                // selected cells only happen for a newly selected cell.
                if (cell != null && !cell.Selected)
                {
                    if (ClearLastSelectionForContextSwitch)
                    {
                        // Iterates a copy because deselecting changes tableControl.SelectedCells.
                        foreach (GridViewCell temp in new List<GridViewCell>(tableControl.SelectedCells))
                        {
                            if (temp != cell)
                                temp.Selected = false;
                        }
                    }

                    // The excluded auto-edit cell is selected with widget event handling switched
                    // off and without taking focus; the finally block switches handling back on
                    // even if selecting throws.
                    if (cell.StartRowIndex == view.GetViewRowIndex(_excludeAutoEditCell.X) && cell.StartColumnIndex == _excludeAutoEditCell.Y)
                    {
                        IActionWidget actionWidget = cell.Tag as IActionWidget;
                        try
                        {
                            if (actionWidget != null)
                                actionWidget.NoEventHandling = true;

                            cell.Selected = true;
                            tableControl.FocusedCell = null;
                        }
                        finally
                        {
                            if (actionWidget != null)
                                actionWidget.NoEventHandling = false;
                        }
                    }
                    else
                    {
                        cell.Selected = true;
                        tableControl.FocusedCell = cell;
                    }
                }
            }
        }

        /// <summary>
        /// Matches a visible cell carrying a WidgetBase tag against stored entry index. With a
        /// stored tag both the widget's tag and the cell text must be equal; with a null stored tag
        /// only the text is compared.
        /// </summary>
        private bool IsDesiredCellToFocus(int index, GridViewCell cell)
        {
            //Widgets are transient. We re-create the "desired" widget
            //by using the stored tag and text. Once we find a match, 
            //we re-focus is in place of the desired one.
            if (cell != null && cell.Tag is WidgetBase && ViewHelper.IsCellVisible(cell))
            {
                if ((null != _selectedTags[index])
                    && _selectedTags[index].Equals((cell.Tag as WidgetBase).Tag))
                {
                    if (_selectedTexts[index] == cell.Text)
                        return true;
                }
                else if ((null == _selectedTags[index])
                    && _selectedTexts[index] == cell.Text)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the last focused cell
        /// </summary>
        internal Point LastFocusedCell
        {
            get
            {
                if (_selectedTableCells.Count == 0)
                    return new Point(-1, -1);
                return new Point(_selectedTableCells[_selectedTableCells.Count - 1].X,
                    _selectedTableCells[_selectedTableCells.Count - 1].Y);
            }
        }

        #region Public specific methods
        /// <summary>
        /// Empties all four parallel selection lists together so they stay the same length; skipped
        /// while imported state is pending.
        /// </summary>
        public void ClearCurrentFocusedCells()
        {
            if (_useImportedUISatusSettingForRefresh)
                return;

            _selectedGridCells.Clear();
            _selectedTableCells.Clear();
            _selectedTags.Clear();
            _selectedTexts.Clear();
        }

        /// <summary>
        /// Replaces the selection with one cell given in table coordinates and marks the
        /// coordinates as specified, so FocusSelectedCell converts the row. Does nothing while
        /// imported state is pending.
        /// </summary>
        public void SetFocusedCell(int row, int column, object tag, string text)
        {
            if (_useImportedUISatusSettingForRefresh)
                return;

            ClearCurrentFocusedCells();
            _selectedTags.Add(tag);
            _selectedTexts.Add(text);
            _focusedCellSpecified = true;
            _selectedTableCells.Add(new Point(row, column));
            _selectedGridCells.Add(new Point(row, column));
        }

        /// <summary>
        /// Like SetFocusedCell but appends to the current selection instead of replacing it.
        /// </summary>
        public void AddFocusedCell(int row, int column, object tag, string text)
        {
            if (_useImportedUISatusSettingForRefresh)
            return;

            _selectedTags.Add(tag);
            _selectedTexts.Add(text);
            _focusedCellSpecified = true;
            _selectedTableCells.Add(new Point(row, column));
            _selectedGridCells.Add(new Point(row, column)); 
        }

        /// <summary>
        /// Coordinates are table coordinates; FocusSelectedCell converts the row with
        /// GetViewRowIndex before comparing.
        /// </summary>
        internal void ExcludeAutoEdit(int row, int column)
        {
            this._excludeAutoEditCell = new Point(row, column);
        }
        #endregion

        #region Private helper methods
        /// <summary>
        /// New columns get mode None, resizable true and width 0, the marker for "size to contents"
        /// on restore; existing entries are kept.
        /// </summary>
        private void PrepareForSave(GridView tableControl)
        {
            //allign the column count
            for (int i = _columnsAutoSizeMode.Count; i < tableControl.ColumnCount; i++)
                _columnsAutoSizeMode.Add(GridViewAutoSizeMode.None);

            for (int i = _columnsResizable.Count; i < tableControl.ColumnCount; i++)
                _columnsResizable.Add(true);

            for (int i = _columnsWidthState.Count; i < tableControl.ColumnCount; i++)
                _columnsWidthState.Add(0);//default = 0 == un-inited

            _focusedCellSpecified = false;
            // Setting X and Y directly works because _excludeAutoEditCell is a field, not a
            // property copy.
            _excludeAutoEditCell.X = _excludeAutoEditCell.Y = -1;
            ClearCurrentFocusedCells();
            _hasFocus = false;
            _freezeTillColIndex = -1;
        }

        /// <summary>
        /// Grows the list with false entries until colIndex is valid; e.g. an empty list and
        /// colIndex 2 adds entries 0 to 2. The column is then marked true unless it was fitted to
        /// contents.
        /// </summary>
        internal void OnColumnResized(int colIndex, bool FitToContents)
        {
            for (int i = _customerResized.Count - 1; i < colIndex; i++)
                _customerResized.Add(false);

            _customerResized[colIndex] = !FitToContents;
        }

        /// <summary>
        /// A column beyond the recorded baseline counts as not resized.
        /// </summary>
        protected bool IsColumnResized(GridViewColumn column, int colIndex)
        {
            return _columnWidthPreview.Count > colIndex && _columnWidthPreview[colIndex] != column.Width;
        }

        /// <summary>
        /// Moves collapse flags from one path prefix to another, e.g. with old "A/B" and new "A/C"
        /// the key "A/B/x" becomes "A/C/x". The key list is copied first because the dictionary is
        /// changed inside the loop; an existing key at the new path is overwritten.
        /// </summary>
        internal void UpdateRowPath(string oldPath, string newPath)
        {
            foreach (string key in new List<string>(_collapsedRows.Keys))
            {
                if (key.StartsWith(oldPath))
                {
                    _collapsedRows[newPath + key.Substring(oldPath.Length)] = _collapsedRows[key];
                    _collapsedRows.Remove(key);
                }
            }
        }
        #endregion

        #region Persistency and Context switching
        /// <summary>
        /// Writes only when a save has marked the state as modified, then clears that mark. Widths
        /// go out as invariant-culture numbers each followed by ";", e.g. 120, 0 and 1.5 give
        /// "120;0;1.5;".
        /// </summary>
        public override void SaveToRegistry(RegistryKey modelKey)
        {
            if (!HasModifiedUIState)
                return;

            StringBuilder builder = null;
            if (_columnsWidthState != null && _columnsWidthState.Count > 0)
            {
                builder = new StringBuilder();
                foreach (float f in _columnsWidthState)
                {
                    builder.Append(f.ToString(CultureInfo.InvariantCulture)).Append(";");
                }

                modelKey.SetValue("Width", builder.ToString());
            }


            // Written as alternating key and True/False separated by tabs, e.g.
            // "A/B\tTrue\tA/C\tFalse\t"; empty keys are skipped.
            if (_collapsedRows != null && _collapsedRows.Count > 0)
            {
                builder = new StringBuilder();
                List<string> keys = new List<string>(_collapsedRows.Keys);
                foreach (string key in keys)
                {
                    if (!string.IsNullOrEmpty(key))
                        builder.Append(key).Append("\t").Append(_collapsedRows[key].ToString()).Append("\t");
                }

                modelKey.SetValue("CollapsedRows", builder.ToString());
            }

            HasModifiedUIState = false;
        }

        /// <summary>
        /// Reads the two registry values written by SaveToRegistry, once only. Parsed widths are
        /// appended to the width list, and parsing uses the invariant culture to match the writer.
        /// </summary>
        public override void InitFromRegistry(RegistryKey modelKey)
        {
            if (InitializedFromRegistry)
                return;

            base.InitFromRegistry(modelKey);

            string val = UIRegistry.GetRegistryStringValueSilently(modelKey, "Width"); ;
            if (!string.IsNullOrEmpty(val))
            {
                string[] widths = val.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < widths.Length; i++)
                {
                    _columnsWidthState.Add(float.Parse(widths[i], CultureInfo.InvariantCulture));
                }
            }

            val = UIRegistry.GetRegistryStringValueSilently(modelKey, "CollapsedRows");
            if (!string.IsNullOrEmpty(val))
            {
                // Entries are read in key and value pairs; reading stops at the first value that
                // is not a valid bool.
                string[] collapsed = val.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                string key;
                bool value;
                for (int i = 0; i < collapsed.Length; i++)
                {
                    key = collapsed[i];
                    if (!bool.TryParse(collapsed[++i], out value))
                        break;

                    _collapsedRows[key] = value;
                }
            }
        }

        /// <summary>
        /// Hands copies of the non-empty selection lists and collapse flags to the context
        /// dictionary; the key strings must stay identical to the ones RestoreContext looks up.
        /// </summary>
        public override void  SaveForContext(IDictionary<string, object> dict)
        {
 	        base.SaveForContext(dict);

            if (_selectedGridCells.Count > 0)
                dict["TableUIState.SelectedGridCells"] = new List<Point>(_selectedGridCells);
            if (_selectedTableCells.Count > 0)
                dict["TableUIState.SelectTableCells"] = new List<Point>(_selectedTableCells);
            if (_selectedTags.Count > 0)
                dict["TableUIState.SelectedTags"] = new List<object>(_selectedTags);
            if (_selectedTexts.Count > 0)
                dict["TableUIState.SelectedTexts"] = new List<string>(_selectedTexts);
            if (_collapsedRows.Count > 0)
                dict["TableUIState.CollapsedRows"] = new Dictionary<string, bool>(_collapsedRows);
        }

        public override void RestoreContext(IDictionary<string, object> dict)
        {
            base.RestoreContext(dict);
            
            // The clear runs before the flag is set, since ClearCurrentFocusedCells does nothing
            // once the flag is true. The flag then protects the imported lists until
            // RestoreUIStatus applies them.
            ClearCurrentFocusedCells();
            _useImportedUISatusSettingForRefresh = true;
            
            if (dict.ContainsKey("TableUIState.SelectedGridCells"))
                _selectedGridCells = new List<Point>(dict["TableUIState.SelectedGridCells"] as List<Point>);
            if (dict.ContainsKey("TableUIState.SelectTableCells"))
                _selectedTableCells = new List<Point>(dict["TableUIState.SelectTableCells"] as List<Point>);
            if (dict.ContainsKey("TableUIState.SelectedTags"))
                _selectedTags = new List<object>(dict["TableUIState.SelectedTags"] as List<object>);
            if (dict.ContainsKey("TableUIState.SelectedTexts"))
                _selectedTexts = new List<string>(dict["TableUIState.SelectedTexts"] as List<string>);
            
            // The dictionary instance from the context is taken as is, not copied.
            if (dict.ContainsKey("TableUIState.CollapsedRows"))
                _collapsedRows = dict["TableUIState.CollapsedRows"] as Dictionary<string, bool>;
        }
        #endregion
    }
}
