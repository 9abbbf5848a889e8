/*
 * Presents a hierarchical TreeModel as a TreeTableModel. Tree queries, edits, drag and drop,
 * selection and clipboard calls are forwarded to the tree model, and its ModelChanged event
 * becomes a table UPDATE notification. Around saving and restoring view state, tree-specific data
 * (path replacements, explicit focus, collapse states) is merged into the table's
 * TableViewUIState, and the replacements are cleared once a restore finishes. The file also
 * defines ViewModelEvent subclasses for cell, row, column and region updates, each keyed by source
 * plus indices or by Row and Column objects. Their Equals and GetHashCode let equal updates be
 * recognised as the same event.
 */
using System;
using System.Collections.Generic;

using Melmedex.Utilities;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
    public class TreeTableAdapter : TreeTableModel
    {
        /// <summary>
        /// May be null. Most members check for null first, but GetChildren, SetCellData, the drag
        /// handlers and the state methods use it directly.
        /// </summary>
        protected TreeModel _treeModel;
        /// <summary>
        /// public constructor
        /// </summary>
        public TreeTableAdapter()
        {
        }
        /// <summary>
        /// Setter/Getter for referenced tree model
        /// </summary>
        public TreeModel TreeModel
        {
            get
            {
                return _treeModel;
            }
            set
            {
                // Unsubscribes from the previous model before switching, so a replaced model no
                // longer triggers table updates. A new non-null model also renames the adapter
                // after itself and the model.
                if (_treeModel != null) { _treeModel.ModelChanged -= TreeModelChanged; }
                _treeModel = value;
                if (_treeModel != null) { _treeModel.ModelChanged += TreeModelChanged; Name = ToString() + "." + _treeModel.ToString(); }
            }
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public override void Dispose()
        {
            if (_treeModel != null) 
            { 
                // The handler is detached before the model is disposed, so disposal cannot call
                // back into this adapter.
                _treeModel.ModelChanged -= TreeModelChanged;
                ((IDisposable)_treeModel)?.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Set/Get method for the TreeContext
        /// </summary>
        public object TreeContext
        {
            get
            {
                // Without a model the context reads as null, and a value being set is dropped.
                if (_treeModel == null) { return null; }
                return _treeModel.TreeContext;
            }
            set
            {
                if (_treeModel !=null) { _treeModel.TreeContext = value; }
            }
        }

        /// <summary>
        /// Column labels
        /// </summary>
        public override List<string> ColumnLabels
        {
            get
            {
                // A fresh empty list is returned without a model, so callers can enumerate it
                // without a null check.
                if (_treeModel == null) { return new List<string>(); }
                return _treeModel.ColumnLabels;
            }
        }

        /// <summary>
        /// Container to tree children of given parent tree node. 
        /// Forward to internap tree model
        /// </summary>
        /// <param name="parent"></param>
        public override IEnumerable<TreeNodeInfo> GetChildren(TreeNodeInfo parent)
        {
            // The method is an iterator, so none of this runs until the result is enumerated.
            // Roots are first collected into a list so their count is known before any is yielded.
            if (parent == null)
            {
                List<TreeNodeInfo> roots = new List<TreeNodeInfo>();
                foreach (TreeNodeInfo node in _treeModel.GetRoots(TreeModel.TreeContext))
                {
                    // Nodes that come back without a model are stamped with this adapter's tree
                    // model; later calls such as GetSelectedObject rely on node.Model.
                    if (node.Model == null)
                    { node.Model = _treeModel; }
                    roots.Add(node);
                }

                // A single root loses its group spec. For example, one root whose Spec.Group is
                // set ends up with Group null, while two or more roots keep theirs.
                if (roots.Count == 1)
                {
                    if (roots[0].Spec != null)
                    {
                        // if there is just one root with group specified, get rid of it
                        roots[0].Spec.Group = null;
                    }
                }

                foreach (TreeNodeInfo root in roots)
                {
                    yield return root;
                }
            }
            else
            {
                foreach (TreeNodeInfo child in _treeModel.GetChildren(parent))
                {
                    if (child.Model == null)
                    { child.Model = _treeModel; }
                    // Each child is linked back to the parent it was requested for, overwriting
                    // any Parent the model set.
                    child.Parent = parent;
                    yield return child;
                }
            }
        }

        // DnD support forwardings
        public override bool OnDragEnter(Melmedex.UI.Toolkit.DragEventArgs args, View view, Row row, Column column)
        {
            // Without both a row and a column there is no node to target, so the drag is refused.
            if (row == null || column == null) { return false; }
            int col = column.Index;
            // The column index is passed by reference, so BindNode can change it while mapping the
            // table position to a tree node.
            TreeNodeInfo node = BindNode(row.Index, ref col);

            return _treeModel.OnDragEnter(args, view, node);
        }

        public override void OnDragMove(Melmedex.UI.Toolkit.DragEventArgs args, View view, Row row, Column column)
        {
            // Outside a cell the drag effect is set to None, so the drop is shown as not allowed.
            if (row == null || column == null) { args.Effect = Melmedex.UI.Toolkit.DragDropEffects.None; return; }
            int col = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref col);

            _treeModel.OnDragMove(args, view, node);
        }

        public override void OnDragDrop(Melmedex.UI.Toolkit.DragEventArgs args, View view, Row row, Column column)
        {
            // A drop outside a cell also sets the effect to None and skips the model.
            if (row == null || column == null) { args.Effect = Melmedex.UI.Toolkit.DragDropEffects.None; return; }
            int col = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref col);

            _treeModel.OnDragDrop(args, view, node);
        }

        /// <summary>
        /// For given node valid at current context, return the TableCell content at cellIndex column
        /// </summary>
        /// <param name="node"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        public override TableCellInfo GetCellData(TreeNodeInfo node, int cellIndex)
        {
            // EmptyReadOnlyCell is a single instance reached through the type, so tagging it would
            // change every empty cell. Only real cells receive the node's tag, and only when they
            // have none of their own.
            TableCellInfo cell = base.GetCellData(node, cellIndex);
            if (cell != null && cell != TableModel.EmptyReadOnlyCell)
            {
                if (node.Tag != null && cell.Tag == null)
                {
                    cell.Tag = node.Tag;
                }
            }
            return cell;
        }

        /// <summary>
        /// Change the value of given node and column to value
        /// </summary>
        /// <param name="node">tree node to change valye</param>
        /// <param name="index">index/column to change</param>
        /// <param name="value">new value</param>
        /// <returns>True for succeeds</returns>
        public override bool SetCellData(TreeNodeInfo node, int index, string value)
        {
            // Edits go straight to the tree model; its result is reported as success or failure.
            return _treeModel.SetCellValue(node, index, value);
        }

        /// <summary>
        /// Callback when tree model changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeModelChanged(object sender, EventArgs e)
        {
            // Any tree change becomes one coarse UPDATE notification to table observers, not a
            // per-cell event.
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// Dispatche selected tag/node according to row/column
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="tag"></param>
        /// <param name="replaceCellTag"></param>
        /// <returns></returns>
        public override object GetSelectedObject(Row row, Column column, object tag, out bool replaceCellTag)
        {
            // Resolution order: no bound node falls back to the base, a node without a model uses
            // the adapter's tree model, and otherwise the node's own model decides.
            int col = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref col);
            if (node == null)
            { return base.GetSelectedObject(row, column, tag, out replaceCellTag); }

            if (node.Model == null)
            {
                return _treeModel.GetSelectedObject(tag, out replaceCellTag);
            }
            return node.Model.GetSelectedObject(tag, out replaceCellTag);
        }

        #region Support Saving/Restoring States

        /// <summary>
        /// This is a callback provided for concrete class to change the UI states accroding to application logic.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="forModelHook">True if called for model (by model for saving UIState)</param>
        protected internal override void AdjustSavedUIState(View view, bool forModelHook)
        {
            // The base adjustment runs first, then the tree model's, and the tree model's
            // resulting UIState is then folded into the table's UI state.
            base.AdjustSavedUIState(view, forModelHook);

            _treeModel.AdjustUIState(view, forModelHook);
            TableViewUIState tableUIState = UIState as TableViewUIState;
            TreeViewUIState state = _treeModel.UIState;
            if (state != null)
            {
                foreach (string path in state.TreePathReplacement.Keys)
                {
                    // Each recorded tree path replacement renames the matching row path in the
                    // table state, so saved state follows nodes whose paths changed.
                    tableUIState.UpdateRowPath(path, state.TreePathReplacement[path]);
                }

                // set the focus
                if ((state.FocusedNodeSpecifiedExplictly == true)&&(state.SelectedTags.Count>0))
                {
                    tableUIState.ClearCurrentFocusedCells();
                    for (int i = 0; i < state.SelectedNodes.Count; ++i)
                    {
                        // Converts the node's cell index into a table column index before
                        // recording the focused cell.
                        tableUIState.AddFocusedCell(state.SelectedRows[i], GetColumnIndexInTable(state.SelectedNodes[i], state.SelectedCellIndices[i]), state.SelectedTags[i], state.SelectedTexts[i]);
                    }
                }

                foreach (string path in state.CollapsedNodes.Keys)
                {
                    // Collapsed and Expanded write an explicit flag. Default removes the entry, so
                    // the table falls back to its own default for that path.
                    switch (state.CollapsedNodes[path])
                    {
                        case TreeViewUIState.NodeCollapsedState.Collapsed:
                            tableUIState.CollapsedRows[path] = true;
                            break;
                        case TreeViewUIState.NodeCollapsedState.Expanded:
                            tableUIState.CollapsedRows[path] = false;
                            break;
                        case TreeViewUIState.NodeCollapsedState.Default:
                            if (tableUIState.CollapsedRows.ContainsKey(path)) { tableUIState.CollapsedRows.Remove(path); }
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Separated callback for view in order to save appropriate states base on context
        /// </summary>
        /// <param name="view"></param>
        /// <param name="args"></param>
        protected internal override void SaveUIStatus(View view, object args)
        {
            // The base status is saved before the tree model saves its part.
            base.SaveUIStatus(view, args);
            _treeModel.SaveUIStatus(view as TableView, this);
        }

        /// <summary>
        /// Separated callback for view in order to restore UI states on managed context
        /// </summary>
        /// <param name="view"></param>
        /// <param name="args"></param>
        protected internal override void RestoreUIStatus(View view, object args)
        {
            // The tree model restores first, then the base. The path replacements are cleared
            // afterwards, so they apply to this restore only.
            _treeModel.RestoreUIStatus(view as TableView, this);
            base.RestoreUIStatus(view, args);
            _treeModel.UIState.ClearRowPathReplacement();
        }

        /// <summary>
        /// Separated method for view to save customerized context specific data
        /// </summary>
        /// <param name="view"></param>
        /// <param name="dict"></param>
        protected internal override void SaveForContext(View view, IDictionary<string, object> dict)
        {
            // Context data from the tree model is written into dict before the base adds its own;
            // restore keeps the same order.
            _treeModel.SaveForContext(view, dict);
            base.SaveForContext(view, dict);
        }
		/// <summary>
        /// Separated method for view to restore customerized context specific data
        /// </summary>
        /// <param name="view"></param>
        /// <param name="dict"></param>
        protected internal override void RestoreContext(View view, IDictionary<string, object> dict)
        {
            _treeModel.RestoreContext(view, dict);
            base.RestoreContext(view, dict);
        }
        #endregion

        #region Support Copy/Paste

        protected override void GetCopyOption(TreeModelClipboardOperationArgs args)
        {
            // Without a model, copying is reported as NotSupported instead of being forwarded.
            if (_treeModel == null) { args.AllowedOperation = ClipboardOption.NotSupported; return; }
            _treeModel.GetCopyOption(args);
        }

        protected override bool CopyToClipboard(TreeModelClipboardOperationArgs args)
        {
            // The copy reports failure without a model.
            return (_treeModel == null) ? false : _treeModel.CopyToClipboard(args);
        }

        public override void GetPasteOption(TreeModelClipboardOperationArgs args)
        {
            // Without a model, pasting is reported as NotSupported as well.
            if (_treeModel == null) { args.AllowedOperation = ClipboardOption.NotSupported; return; }
            _treeModel.GetPasteOption(args);
        }

        public override bool PasteFromClipboard(TreeModelClipboardOperationArgs args)
        {
            // The paste reports failure without a model.
            return (_treeModel == null) ? false : _treeModel.PasteFromClipboard(args);
        }
        #endregion
    }

    public class UpdateTableCellEvent : ViewModelEvent
    {
        /// <summary>
        /// The row and column indices of the updated cell.
        /// </summary>
        protected int _row, _col;
        /// <summary>
        /// Fields are set directly and the hash computed once. Setting the Row or Column property
        /// afterwards recomputes the cached hash.
        /// </summary>
        public UpdateTableCellEvent(TableModel source, int row, int col) : base(TableModelEvent.CELLUPDATE, source.Name)
        {
            _row = row;
            _col = col;
            GenerateHashcode();
        }

        /// <summary>
        /// Cached hash; it has to be regenerated on every index change or lookups in hashed
        /// collections would miss.
        /// </summary>
        int _hashCode;
        private void GenerateHashcode()
        {
            // The "Cell" tag keeps this hash apart from row and column events built from the same
            // indices.
            _hashCode = CombineHashCodes.Combine("Cell", Source, Row, Column);
        }

        public int Row 
        { 
            get { return _row; }
            set
            {
                _row = value;
                GenerateHashcode();
            }
        }
        public int Column 
        { 
            get { return _col; }
            set
            {
                _col = value;
                GenerateHashcode();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateTableCellEvent)
            {
                UpdateTableCellEvent e = obj as UpdateTableCellEvent;
                // Equal when the source and both indices match, the same fields that feed the
                // hash.
                return (Source == e.Source) && (_row == e.Row) && (_col == e.Column);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }

    /// <summary>
    /// Row update that can be limited to a column range. The short constructor passes -1 for both
    /// ends.
    /// </summary>
    public class UpdateTableRowEvent : ViewModelEvent
    {
        protected int _row;

        public UpdateTableRowEvent(TableModel source, int row)
            : this(source, row, -1, -1)
        {
        }
        protected int _startCol = -1;
        protected int _endCol = -1;

        /// <summary>
        /// Also raised as CELLUPDATE; the row and range go through the property setters.
        /// </summary>
        public UpdateTableRowEvent(TableModel source, int row, int startingCol, int endCol)
            : base(TableModelEvent.CELLUPDATE, source.Name)
        {
            Row = row;
            StartCol = startingCol;
            EndCol = endCol;
        }

        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public int StartCol
        {
            get
            {
                return _startCol;
            }
            set
            {
                _startCol = value;
            }
        }

        public int EndCol
        {
            get
            {
                return _endCol;
            }
            set
            {
                _endCol = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateTableRowEvent)
            {
                UpdateTableRowEvent e = obj as UpdateTableRowEvent;
                // Equality ignores StartCol and EndCol, so two updates for the same row with
                // different column ranges compare equal.
                return (Source == e.Source) && (_row == e.Row);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Like Equals, the hash leaves out the column range.
            return CombineHashCodes.Combine("Row", Source, Row);
        }
    }

    /// <summary>
    /// Column update that can be limited to a row range. The short constructor passes -1 for both
    /// ends.
    /// </summary>
    public class UpdateTableColumnEvent : ViewModelEvent
    {
        protected int _col;

        public UpdateTableColumnEvent(TableModel source, int column)
            : this(source, column, -1, -1)
        {
        }
        protected int _startRow = -1;
        protected int _endRow = -1;

        public UpdateTableColumnEvent(TableModel source, int column, int startRow, int endRow)
            : base(TableModelEvent.CELLUPDATE, source.Name)
        {
            Column = column;
            StartRow = startRow;
            EndRow = endRow;
        }

        public int Column
        {
            get { return _col; }
            set { _col = value; }
        }

        public int StartRow
        {
            get
            {
                return _startRow;
            }
            set
            {
                _startRow = value;
            }
        }

        public int EndRow
        {
            get
            {
                return _endRow;
            }
            set
            {
                _endRow = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateTableColumnEvent)
            {
                UpdateTableColumnEvent e = obj as UpdateTableColumnEvent;
                // Equality ignores StartRow and EndRow, so updates for the same column with
                // different row ranges compare equal.
                return (Source == e.Source) && (_col == e.Column);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The "Column" tag separates this hash from row and cell events on the same source.
            return CombineHashCodes.Combine("Column", Source, Column);
        }
    }

    /// <summary>
    /// Rectangular update given by start and end rows and columns. It does not override Equals or
    /// GetHashCode, so equality is whatever ViewModelEvent defines.
    /// </summary>
    public class UpdateTableRegionEvent : ViewModelEvent
    {
        protected int _startRow;
        protected int _endRow;
        protected int _startCol;
        protected int _endCol;

        public UpdateTableRegionEvent(TableModel source, int startRow, int endRow, int startColumn, int endColumn)
            : base(TableModelEvent.CELLUPDATE, source.Name)
        {
            StartRow = startRow;
            EndRow = endRow;
            StartColumn = startColumn;
            EndColumn = endColumn;
        }
        
        public int StartRow 
        { 
            get { return _startRow; }
            set { _startRow = value; }
        }
        public int EndRow 
        { 
            get { return _endRow; }
            set { _endRow = value; }
        }
        public int StartColumn
        { 
            get { return _startCol; }
            set { _startCol = value; }
        }
        public int EndColumn 
        { 
            get { return _endCol; }
            set { _endCol = value; }
        }


    }

    /// <summary>
    /// View Event that has not assigned the index of either one of this row and column
    /// it will be the responsible for view (which owns the event)
    /// to find the appropriate indices according to underlying model and eventTarget.
    /// </summary>
    public class UpdateRowEventWithoutIndex : ViewModelEvent
    {
        private Row _row;
        private List<Column> _columns;
        /// <summary>
        /// Keeps the Row object and column list as given; the owning view resolves indices later.
        /// </summary>
        public UpdateRowEventWithoutIndex(TableModel source, Row row, List<Column> columns) : base("UpdateRowWithoutIndex", source.Name)
        {
            _row = row;
            _columns = columns;
        }
        public Row Row
        {
            get { return _row; }
        }
        public List<Column> Columns
        {
            get { return _columns; }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateRowEventWithoutIndex)
            {
                UpdateRowEventWithoutIndex e = obj as UpdateRowEventWithoutIndex;
                // The column list is compared by reference, so two events holding distinct lists
                // with the same columns are not equal.
                return (Source == e.Source) && (_row == e.Row)&&(_columns == e.Columns);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The hash uses only the source and row, which stays consistent with Equals because
            // equal events share both.
            return CombineHashCodes.Combine("Row", Source, Row);
        }
    }

    /// <summary>
    /// View Event that has not assigned the index of either one of this row and column
    /// it will be the responsible for view (which owns the event)
    /// to find the appropriate indices according to underlying model and eventTarget.
    /// </summary>
    public class UpdateColumnEventWithoutIndex : ViewModelEvent
    {
        private Column _column;
        private List<Row> _rows;
        /// <summary>
        /// Keeps the Column object and row list as given; the owning view resolves indices later.
        /// </summary>
        public UpdateColumnEventWithoutIndex(TableModel source, Column column, List<Row> rows) : base("UpdateColumnWithoutIndex", source.Name)
        {
            _column = column;
            _rows = rows;
        }
        public Column Column
        {
            get { return _column; }
        }
        public List<Row> Rows
        {
            get { return _rows; }
            // Rows can be replaced after construction. The hash leaves rows out, so replacing them
            // does not change it.
            set { _rows = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateColumnEventWithoutIndex)
            {
                UpdateColumnEventWithoutIndex e = obj as UpdateColumnEventWithoutIndex;
                // The row list is compared by reference, as with the column list in the row
                // variant.
                return (Source == e.Source) && (_column == e.Column)&&(_rows == e.Rows);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return CombineHashCodes.Combine("Column", Source, Column);
        }
    }

    /// <summary>
    /// View Event that has not assigned the index of either one of this row and column
    /// it will be the responsible for view (which owns the event)
    /// to find the appropriate indices according to underlying model and eventTarget.
    /// </summary>
    class UpdateCellEventWithoutIndex : ViewModelEvent
    {
        private Row _row;
        private Column _col;

        /// <summary>
        /// Fields are set directly, then the hash is cached. The Row and Column setters regenerate
        /// it on change.
        /// </summary>
        public UpdateCellEventWithoutIndex(TableModel source, Row row, Column col)
            : base("UpdateCellWithoutIndex", source.Name)
        {
            _row = row;
            _col = col;
            GenerateHashcode();
        }

        int _hashCode;
        private void GenerateHashcode()
        {
            // Built from the Row and Column objects under the "Cell" tag, the same scheme as
            // UpdateTableCellEvent.
            _hashCode = CombineHashCodes.Combine("Cell", Source, Row, Column);
        }

        public Row Row
        {
            get { return _row; }
            set
            {
                _row = value;
                GenerateHashcode();
            }
        }
        public Column Column
        {
            get { return _col; }
            set
            {
                _col = value;
                GenerateHashcode();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is UpdateCellEventWithoutIndex)
            {
                UpdateCellEventWithoutIndex e = obj as UpdateCellEventWithoutIndex;
                // Equal when the source and the same Row and Column match.
                return (Source == e.Source) && (_row == e.Row) && (_col == e.Column);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
