/*
 * Presents a tree of TreeNodeInfo nodes as table rows: column 0 holds the node itself and the
 * further columns hold the node's Cells. GetRows walks the tree depth-first from Root and strips
 * each node's cells from the shared regroup separator onward. It then gives each node one row,
 * plus one more per RowBreakerTableCellInfo in its cells, and records every row in _nodeRowMap. An
 * optional title row is inserted at index 0 and shifts all other rows down by one. GetCellData,
 * BindNode and GetCellIndexInNode translate a row and column back to a node and an index into its
 * Cells, and GetChildRows splices a node's children into the map. Editing, deletion and clipboard
 * calls bind their coordinates the same way before handing them to the node's model or to virtual
 * hooks.
 */
using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.Utilities.Table;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Graphics;
using Melmedex.Core.Units;
using Image = Melmedex.UI.Toolkit.Image;
using Melmedex.Core.Locale;


namespace Melmedex.UI.Views
{
    /// <summary>
    /// A table view model class that represents a tree.
    /// </summary>
    public abstract class TreeTableModel : TableModel
    {
        /// <summary>
        /// Maps a row index to the node shown there. A node spanning several rows appears under
        /// each of its consecutive row keys. GetRows rebuilds the map and GetChildRows splices it.
        /// </summary>
        private Dictionary<int, TreeNodeInfo> _nodeRowMap;

        /// <summary>
        /// The root item of the tree.
        /// </summary>
        protected TreeNodeInfo _root;

        /// represents a possible depth limitation for the tree (default no-limitation)
        protected int _depth = -1;
        /// <summary>
        /// Gets or sets the maximal depth this tree should view.
        /// Infinite is the default value 
        /// </summary>
        public int Depth
        {
            get { return _depth; }
            set
            {
                // Observers are notified only on an actual change. Any value of 0 or below means
                // no limit, because FillTreeNodes checks Depth > 0. With Depth 1 only the root's
                // direct children get rows: the recursion into a child reaches level 2 and returns
                // nothing.
                if (_depth != value)
                {
                    _depth = value;
                    NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }


        /// <summary>
        /// Gets or sets the root item of the tree.
        /// </summary>
        public TreeNodeInfo Root
        {
            get { return _root; }
            // Observers are notified on every assignment, even when the same root is set again.
            set { _root = value; NotifyObservers(TableModelEvent.UPDATE); }
        }

        /// <summary>
        /// Get the children of the root level.
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<TreeNodeInfo> GetChildren(TreeNodeInfo parent);

        /// <summary>
        /// Called by the tree view when a node is expanded. Returns the childdren to be placed under 'parent'.
        /// If this function returns null, then the 'GetChildren' function is called instead to retrieve the children (the default behavior).
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual IEnumerable<TreeNodeInfo> ExpeandNode(TreeNodeInfo parent)
        {
            yield break;
        }

        /// <summary>
        /// Gets the TableCellInfo for a cell
        /// </summary>
        /// <param name="node"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        public virtual TableCellInfo GetCellData(TreeNodeInfo node, int cellIndex)
        {
            // An out-of-range index, including -1 for the tree column, yields a fresh empty
            // read-only cell carrying the node's Tag, or null when the node is null.
            if (node != null && node.Cells != null && cellIndex >= 0 && node.Cells.Count > cellIndex)
            {
                return node.Cells[cellIndex];
            }
            return CreateEmptyReadOnlyCell(node != null ? node.Tag : null);
        }
        /// <summary>
        /// Gets a dummy cell with the text '...'
        /// </summary>
        public static TableCellInfo DummyRowHolderCell { get { return _dummyRowHolderCell; } }


        /// <summary>
        /// Called before a node is expanded.
        /// Pass the information to be display in the cells of the node. 
        /// </summary>
        /// <param name="node">node conatins the cells information, the UI attribute,the node row span and the item
        ///</param>
        public virtual void UpdateNode(ref TreeNodeInfo node)
        {
        }


        /// <summary>
        /// Sets the cell data to the specified value
        /// </summary>
        /// <param name="node"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool SetCellData(TreeNodeInfo node, int index, string value)
        {

            // By default every edit is rejected, and SetCellValue passes this result straight
            // back.
            return false;
        }

        /// <summary>
        /// Gets the list of labels to be used in the column header.
        /// This list doesn't include the first column.
        /// </summary>
        public virtual List<string> ColumnLabels { get { return new List<string>(); } }

        /// <summary>
        /// Gets the list of images to be used in the header of each column.
        /// This list doesn't include the first column.
        /// </summary>
        /// <value></value>
        public virtual List<Image> ColumnImages { get { return new List<Image>(); } }

        /// <summary>
        /// Gets the list of ToolTip's.
        /// This list doesn't include the first column.
        /// </summary>
        /// <value></value>
        public virtual List<string> ColumnToolTips { get { return new List<string>(); } }

        /// <summary>
        /// Search the tree for the spec that is represented by this cell
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns>The found node</returns>
        internal TreeNodeInfo BindNode(int rowIndex, ref int colIndex)
        {
            // On success, colIndex is rewritten from a table column to an index into the returned
            // node's Cells, or to -1 for the tree column.
            if (_hasTitleRow && rowIndex == 0)
            {
                return null;
            }
            if (_nodeRowMap == null || !_nodeRowMap.ContainsKey(rowIndex))
            {
                return null;
            }

            TreeNodeInfo node = _nodeRowMap[rowIndex];
            if (colIndex == 0)
            {
                colIndex = -1;
                return node;
            }
            // Walks r back to the first row of the node's block, since every row of a multi-row
            // node maps to the same node.
            int r = rowIndex;
            while (_nodeRowMap.ContainsKey(r - 1) && node == _nodeRowMap[r - 1])
            {
                r--;
            }
            TreeNodeInfo result = node;
            if (node.Cells != null)
            {
                int ch = 0;
                int pos = 0;
                // Counts cells, breakers included, until the target row is reached, then adds the
                // column offset. Example: with Cells [a, b, BR, c, d] starting at row 5, row 6 and
                // column 2, pos reaches 3 after the breaker and r becomes 6. Then pos += 1 gives
                // 4, which is d.
                for (int c = 0; c < node.Cells.Count; c++)
                {//Find correct cell      
                    if (r == rowIndex)
                    {
                        pos += colIndex - 1;
                        break;
                    }

                    TableCellInfo cell = node.Cells[c];
                    pos++;
                    if (cell is RowBreakerTableCellInfo)
                    {
                        r++;
                        // On the shared regroup separator, when it is not the last cell, the
                        // result switches to the node's next child. Counting restarts at -1, and
                        // the cell after the separator is skipped.
                        if (cell == _nodeRegroupRowSeparator && c != node.Cells.Count - 1)
                        {
                            result = node.Children[ch++];
                            pos = -1;
                            c++;
                        }
                    }
                }
                colIndex = pos;
            }
            return result;
        }

        private int GetCellIndexInNode(TreeNodeInfo node, int rowIndex, int colIndex)
        {
            // Gives the same mapping as BindNode from the cell side. r starts as the target row's
            // offset within the node's block, and each breaker moves one row down and resets the
            // column count. With Cells [a, b, BR, c, d], offset 1 and column 2, the breaker brings
            // r to 0 and index 4 is returned. The result is -1 when the row lies past the node's
            // breakers or has fewer cells than the column.
            int r = 0;
            while (_nodeRowMap.ContainsKey(rowIndex - r - 1) && node == _nodeRowMap[rowIndex - r - 1])
            {
                r++;
            }
            int i = 0;
            int lastCol = 0;
            if (node.Cells != null)
            {
                foreach (TableCellInfo cell in node.Cells)
                {
                    if (cell is RowBreakerTableCellInfo)
                    {
                        r--;
                        if (r < 0)
                        {
                            return -1;
                        }
                        lastCol = 0;
                    }
                    else
                    {
                        lastCol++;
                    }
                    if (r == 0 && lastCol == colIndex)
                    {
                        return i;
                    }

                    i++;
                }
            }
            return -1;
        }


        /// <summary>
        /// The tree column, 0, is the grouping column.
        /// </summary>
        protected internal override int GroupByColumn { get { return 0; } }
        /// <summary>
        /// Gets the rows that are currently being displayed, despite the index field.
        /// </summary>
        /// <returns></returns>
        public override List<Row> GetRows()
        {
            // Every call rebuilds the row map and the title flag from scratch, and resets the
            // level counter used by FillTreeNodes.
            _nodeRowMap = new Dictionary<int, TreeNodeInfo>();
            _hasTitleRow = false;
            _currentDepth = 0;
            // Depth-first list of every node below Root, each parent before its children. Root
            // itself gets no row.
            List<TreeNodeInfo> toRegroup = FillTreeNodes(Root);
            // Separators are stripped before rows are built, so the breakers left in each node's
            // cells decide its row span.
            RegroupTreeNodes(toRegroup);
            List<Row> retRows = new List<Row>();
            retRows.AddRange(CreateRowsForTreeNodes(toRegroup));
            // _hasTitleRow is known only after CreateRowsForTreeNodes has run. Example: node A
            // with one breaker and node B fill rows 0, 1 and 2. With a title row they become 1, 2
            // and 3, the map is rebuilt under the new keys, and a read-only row 0 is inserted.
            if (_hasTitleRow)
            {
                // The old map is kept so each shifted row can find its node under its previous
                // index.
                Dictionary<int, TreeNodeInfo> toMove = _nodeRowMap;
                _nodeRowMap = new Dictionary<int, TreeNodeInfo>();
                for (int i = retRows.Count - 1; i >= 0; i--)
                {
                    Row row = retRows[i];
                    row.Index++;
                    _nodeRowMap[row.Index] = toMove[row.Index - 1];
                    row.Header = row.Index.ToString();
                }
                Row toAdd = new Row("0", 0);
                toAdd.Style = Row.RowStyle.ReadOnly;
                retRows.Insert(0, toAdd);
            }
            return retRows;
        }

        /// <summary>
        /// Gets the child rows of a parent row.
        /// </summary>
        /// <param name="groupRow"></param>
        /// <returns></returns>
        public override List<Row> GetChildRows(Row groupRow)
        {
            // Column 0 makes BindNode return the row's node without a cell lookup. The result is
            // null for the title row or an unmapped row.
            int pos = 0;
            TreeNodeInfo parent = BindNode(groupRow.Index, ref pos);
            if (parent == null)
            {
                return null;
            }

            // The old child count tells which map keys belonged to the previous children.
            int oldCount = parent.Children.Count;
            parent.Children.Clear();

            List<Row> retRows = new List<Row>();
            List<TreeNodeInfo> toRegroup = new List<TreeNodeInfo>();
            int rowIndex = groupRow.Index + 1;
            // Child rows are numbered from group index + 1 onward, matching where the map places
            // the children. FillTreeNodes also applies the depth limit,
            // using the current _currentDepth.
            foreach (TreeNodeInfo child in GetChildren(parent))
            {
                // Each child gets a single row here, and breaker cells in its Cells add no rows as
                // they do in CreateRowsForTreeNodes.
                Row r = new Row(rowIndex.ToString(), rowIndex++);
                retRows.Add(r);
                toRegroup.Add(child);
                // Fills the child's own Children, and deeper levels within the depth limit, but
                // creates no rows for them.
                FillTreeNodes(child);
            }
            int count = toRegroup.Count;
            // Row keys after the old children move by the difference in child count. For example,
            // with group row 4, 2 old children and 3 new ones, key 7 becomes 8 and keys 5 and 6
            // are replaced by 5 to 7. The group row's own key, 4, is kept in the new map.
            if (count > 0 || oldCount > 0)
            {
                // The map is rebuilt only when there were old or new children. If neither exists,
                // it is left as it is.
                Dictionary<int, TreeNodeInfo> map = new Dictionary<int, TreeNodeInfo>();
                foreach (int i in _nodeRowMap.Keys)
                {
                    if (i <= groupRow.Index)
                    {
                        map.Add(i, _nodeRowMap[i]);
                    }
                    else if (i > groupRow.Index + oldCount)
                    {
                        map.Add(i + (count - oldCount), _nodeRowMap[i]);
                    }
                }
                for (int i = 0; i < count; i++)
                {
                    map.Add(groupRow.Index + i + 1, toRegroup[i]);
                }
                _nodeRowMap = map;
            }
            return retRows;

        }





        /// <summary>
        /// Nesting level of the FillTreeNodes call in progress. It returns to 0 once a full walk
        /// ends, because each increment is undone.
        /// </summary>
        private int _currentDepth;
        /// <summary>
        /// Whether row 0 is a header row. It is set by CreateRowsForTreeNodes and read by GetRows,
        /// GetCellData and BindNode.
        /// </summary>
        private bool _hasTitleRow;
        private List<TreeNodeInfo> FillTreeNodes(TreeNodeInfo parent)
        {
            // Returns every descendant of parent depth-first, each node followed by its own
            // descendants. A null parent asks GetChildren for the top level and does not count as
            // a level. Each child is attached to parent.Children, given its Parent, and has its
            // Spec.Group set to the parent's path.
            if (parent != null)
            {
                _currentDepth++;
            }
            List<TreeNodeInfo> nodes = new List<TreeNodeInfo>();
            // Past the depth limit nothing is listed and the parent's existing Children are left
            // untouched. The counter is undone before returning, so sibling calls see the same
            // level.
            if (Depth > 0 && _currentDepth > Depth)
            {
                if (parent != null)
                {
                    _currentDepth--;
                }

                return nodes;
            }
            // Cleared so that a repeated walk does not append the same children twice.
            if (parent != null) parent.Children.Clear();
            foreach (TreeNodeInfo child in GetChildren(parent))
            {
                if (parent != null)
                {
                    child.Spec.Group = TreeModel.GetPath(parent);
                    parent.Children.Add(child);
                    child.Parent = parent;
                }
                nodes.Add(child);
                nodes.AddRange(FillTreeNodes(child));
            }
            if (parent != null)
            {
                _currentDepth--;
            }

            return nodes;
        }
        //By design this function only groups one level down, because 
        //this is a cheaper operation then searching for the breaker cell.
        private void RegroupTreeNodes(List<TreeNodeInfo> nodes)
        {
            // For each listed node, the shared separator and every cell after it are given the
            // node's path as their group and then removed from Cells. Only the listed nodes are
            // scanned, one level of cells each.
            for (int i = 0; i < nodes.Count; i++)
            {
                TreeNodeInfo node = nodes[i];
                if (node.Cells != null)
                {
                    int sIndex = node.Cells.IndexOf(_nodeRegroupRowSeparator);
                    if (sIndex >= 0)
                    {
                        for (int c = sIndex; c < node.Cells.Count; c++)
                        {
                            node.Cells[c].Spec.Group = TreeModel.GetPath(node);
                        }
                        node.Cells.RemoveRange(sIndex, node.Cells.Count - sIndex);
                    }
                }

            }
        }
        private List<Row> CreateRowsForTreeNodes(IEnumerable<TreeNodeInfo> nodes)
        {
            // Rows are numbered from 0 in list order. Each node takes one row, plus one per
            // breaker added by AddRowsForCells, which advances rowIndex. New-data nodes get the
            // NewData row style.
            int rowIndex = 0;
            List<Row> retRows = new List<Row>();
            foreach (TreeNodeInfo child in nodes)
            {
                Row r = new Row(rowIndex.ToString(), rowIndex++);
                if (child.IsNewDataNode)
                {
                    r.Style = Row.RowStyle.NewData;
                }
                _nodeRowMap.Add(r.Index, child);
                retRows.Add(r);
                AddRowsForCells(retRows, child, child.Cells, ref rowIndex);
                // For nodes spanning several rows, middle and bottom alignments become top on the
                // same side (left, center or right). Top alignments are left unchanged.
                if (child.RowSpan > 1 && child.Cells != null)
                {
                    foreach (TableCellInfo cell in child.Cells)//use vertical align instead of horizontal align 
                    {
                        switch (cell.TextAlignment)
                        {
                            case Toolkit.Alignment.MiddleLeft: case Toolkit.Alignment.BottomLeft:
                                cell.TextAlignment = Toolkit.Alignment.TopLeft;
                                break;
                            case Toolkit.Alignment.MiddleCenter: case Toolkit.Alignment.BottomCenter:
                                cell.TextAlignment = Toolkit.Alignment.TopCenter;
                                break;
                            case Toolkit.Alignment.MiddleRight: case Toolkit.Alignment.BottomRight:
                                cell.TextAlignment = Toolkit.Alignment.TopRight;
                                break;
                        }
                    }
                }
            }
            // A title row is needed when the tree column title has display text, any column label
            // is non-empty, or any column image is non-null. The checks stop at the first hit.
            if (!_hasTitleRow)
            {
                _hasTitleRow = TreeColumnTitle != null && !string.IsNullOrEmpty(TreeColumnTitle.DisplayText);
                if (!_hasTitleRow)
                {
                    foreach (string label in ColumnLabels)
                    {
                        if (!string.IsNullOrEmpty(label))
                        {
                            _hasTitleRow = true;
                            break;

                        }
                    }
                }
                if (!_hasTitleRow)
                {
                    foreach (Image image in ColumnImages)
                    {
                        if (image != null)
                        {
                            _hasTitleRow = true;
                            break;
                        }
                    }
                }
            }

            return retRows;
        }

        private void AddRowsForCells(List<Row> rows, TreeNodeInfo child, IEnumerable<TableCellInfo> cells, ref int rowIndex)
        {
            // RowSpan is reset on each build, so repeated GetRows calls do not accumulate it.
            // Example: a node with cells [a, BR, b, c] whose own row is 3 gets row 4 mapped to it,
            // RowSpan 2 and TopLeft alignment. Cell b takes the node's group but c does not, since
            // only the first non-breaker cell after each breaker is regrouped.
            child.RowSpan = 1;
            if (cells != null)
            {
                bool seenBreaker = false;
                foreach (TableCellInfo cellInfo in cells)
                {
                    if (cellInfo is RowBreakerTableCellInfo)
                    {
                        Row r = new Row(rowIndex.ToString(), rowIndex++);
                        _nodeRowMap.Add(r.Index, child);
                        rows.Add(r);
                        child.RowSpan++;
                        child.TextAlignment = Toolkit.Alignment.TopLeft;
                        seenBreaker = true;
                    }
                    else if (seenBreaker)
                    {//regroup for cells after a breaker
                        cellInfo.Spec.Group = child.Spec.Group;
                        seenBreaker = false;
                    }

                }
            }
        }
        /// <summary>
        /// Single shared instance returned by DummyRowHolderCell.
        /// </summary>
        private static TableCellInfo _dummyRowHolderCell = new TableCellInfo("...", true);




        /// <summary>
        /// Gets the column index of the cell in the displayed table.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        protected int GetColumnIndexInTable(TreeNodeInfo node, int cellIndex)
        {
            // Inverse of GetCellIndexInNode: the column restarts at 1 after each breaker. For
            // Cells [a, b, BR, c, d], index 4 gives column 2 and index 0 gives column 1. Index -1,
            // the node itself, and out-of-range indexes map to column 0.
            if (cellIndex == -1)
            {
                return 0;
            }

            if (node.Cells == null || node.Cells.Count <= cellIndex)
            {
                return 0;
            }
            int pos = 1;
            for (int i = 0; i < cellIndex; i++)
            {
                if (node.Cells[i] is RowBreakerTableCellInfo)
                {
                    pos = 1;
                }
                else
                {
                    pos++;
                }
            }
            return pos;
        }

        /// <summary>
        /// Gets the columns that are currently being displayed.
        /// </summary>
        /// <returns></returns>
        public override List<Column> GetColumns()
        {
            // Column 0 is the read-only tree column, followed by one column per ColumnLabels
            // entry, so the column count is the label count plus one.
            int i = 0;
            List<Column> columns = new List<Column>();
            columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(i), i++));
            columns[0].Style = Column.ColumnStyle.ReadOnly;
            foreach (string label in ColumnLabels)
            {
                columns.Add(new Column(IDManager.GetAlphabeticLabelFromIndex(i), i++));
            }
            return columns;
        }

        /// <summary>
        /// Shared marker located by IndexOf in RegroupTreeNodes and by comparison in BindNode,
        /// where the cells after it bind to the node's children.
        /// </summary>
        private static RowBreakerTableCellInfo _nodeRegroupRowSeparator = new RowBreakerTableCellInfo();


        /// <summary>
        ///  Gets the data in the cell at the given row/column coordinates.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override TableCellInfo GetCellData(Row row, Column column)
        {
            // Title-row column c shows ColumnLabels[c - 1], because the labels skip the tree
            // column. The image is added only when its list is long enough, and the tooltip only
            // when its list is long enough and the text is non-empty.
            if (_hasTitleRow && row.Index == 0)
            {
                if (column.Index == 0) return TreeColumnTitle;
                TableCellInfo cell = new TableCellInfo(new StringSpec { Access = SpecAccess.ReadOnly }, ColumnLabels[column.Index - 1]);
                if (ColumnImages.Count >= column.Index)
                {
                    cell.Image = ColumnImages[column.Index - 1];
                }
                if (ColumnToolTips.Count >= column.Index && !string.IsNullOrEmpty(ColumnToolTips[column.Index - 1]))
                {
                    cell.ToolTipText = ColumnToolTips[column.Index - 1];
                }
                return cell;
            }

            TreeNodeInfo node = null;
            // Unmapped rows show the shared empty read-only cell.
            if (!_nodeRowMap.TryGetValue(row.Index, out node))
            {//empty cell
                return EmptyReadOnlyCell;
            }
            if (column.Index == 0)
            {
                // UpdateNode lets a subclass fill in the node before it is returned, and the node
                // itself serves as the tree-column cell.
                UpdateNode(ref node);
                return node;
            }

            // Column 0 never reaches GetCellIndexInNode. A -1 from it yields an empty cell through
            // GetCellData.
            return GetCellData(node, GetCellIndexInNode(node, row.Index, column.Index));
        }

        /// <summary>
        /// Gets the cell to hold the first column of the first row.
        /// </summary>
        public virtual TableCellInfo TreeColumnTitle { get { return EmptyReadOnlyCell; } }




        /// <summary>
        /// Invokes when the user requests a cell value change in the view using the keyboard.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool SetCellValue(Row row, Column column, string value)
        {
            // BindNode turns the column into a cell index. In the tree column it becomes -1, which
            // SetCellData receives unchanged.
            int index = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref index);
            if (node == null)
            {
                return false;
            }
            return SetCellData(node, index, value);
        }

        public override string OnEditButtonClick(Row row, Column column, string value)
        {
            int index = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref index);
            // When there is no bound node or model, the edited value is returned unchanged.
            if (node == null || node.Model == null)
            {
                return value;
            }
            return node.Model.OnEditButtonClick(node, index, value);

        }
        public override object GetSelectedObject(Row row, Column column, object tag, out bool replaceCellTag)
        {
            int index = column.Index;
            TreeNodeInfo node = BindNode(row.Index, ref index);
            // Falls back to the base lookup when the row binds to no node or the node has no
            // model. Otherwise the node's model resolves the tag.
            if (node == null || node.Model == null)
            {
                return base.GetSelectedObject(row, column, tag, out replaceCellTag);
            }
            return node.Model.GetSelectedObject(tag, out  replaceCellTag);
        }

        public override bool OnCellDeleted(TableView view, TableCellsKeyEventArgs args)
        {
            // Selected cells are grouped by the model owning each node, so each model receives one
            // TreeNodeKeyEventArgs holding all its nodes and cell indexes.
            Dictionary<TreeModel, TreeNodeKeyEventArgs> cellKeyArgs = new Dictionary<TreeModel, TreeNodeKeyEventArgs>();

            foreach (TableModel.Coordinate index in args.SelectedCells)
            {
                int colIndex = index.Column;
                TreeNodeInfo node = BindNode(index.Row, ref colIndex);
                if (node != null && node.Model != null)
                {
                    if (!cellKeyArgs.ContainsKey(node.Model))
                    {
                        cellKeyArgs[node.Model] = new TreeNodeKeyEventArgs(args.KeyArgs);
                    }
                    cellKeyArgs[node.Model].AddNode(node, colIndex);
                }
            }
            bool refresh = false;
            // Every model is asked even after one has requested a refresh, and the result is true
            // if any did.
            foreach (TreeModel model in cellKeyArgs.Keys)
            {
                if (model.OnNodeDeleted(view, cellKeyArgs[model])) refresh = true;
            }
            return refresh;

        }

        protected internal override void GetCopyOption(TableModelClipboardOperationArgs args)
        {
            // Groups the selected cell indexes by node, then lets the tree-level overload decide
            // and copies its AllowedOperation and Text back. A node spanning several rows collects
            // indexes from all its rows under one entry.
            Dictionary<TreeNodeInfo, List<int>> treeNodes = new Dictionary<TreeNodeInfo, List<int>>();
            foreach (TableModel.Coordinate c in args.Cells)
            {
                int i = c.Column;
                TreeNodeInfo node = BindNode(c.Row, ref i);
                if (node != null)
                {
                    if (!treeNodes.ContainsKey(node))
                    {
                        treeNodes[node] = new List<int>();
                    }
                    treeNodes[node].Add(i);
                }
            }
            List<Pair<TreeNodeInfo, List<int>>> nodes = new List<Pair<TreeNodeInfo, List<int>>>();
            foreach (KeyValuePair<TreeNodeInfo, List<int>> pair in treeNodes)
            {
                nodes.Add(new Pair<TreeNodeInfo, List<int>>(pair.Key, pair.Value));
            }
            TreeModelClipboardOperationArgs treeArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodes, args.IsCut);
            GetCopyOption(treeArgs);
            args.AllowedOperation = treeArgs.AllowedOperation;
            args.Text = treeArgs.Text;
        }

        protected virtual void GetCopyOption(TreeModelClipboardOperationArgs args)
        {
            if (args.Nodes.Count > 0)
            {
                // By default copying is offered whenever at least one selected cell binds to a
                // node.
                args.AllowedOperation = ClipboardOption.DefaultFormat;
            }
            else
            {
                args.AllowedOperation = ClipboardOption.NotSupported;
            }
        }

        protected internal override bool CopyToClipboard(TableModelClipboardOperationArgs args)
        {
            Dictionary<TreeNodeInfo, List<int>> treeNodes = new Dictionary<TreeNodeInfo, List<int>>();
            foreach (TableModel.Coordinate c in args.Cells)
            {
                int i = c.Column;
                TreeNodeInfo node = BindNode(c.Row, ref i);
                if (node != null)
                {
                    if (!treeNodes.ContainsKey(node))
                    {
                        treeNodes[node] = new List<int>();
                    }
                    treeNodes[node].Add(i);
                }
            }
            // Default-format data is written every time, before the tree-level hook runs.
            CopyWithDefaultFormat(args.View, args.Data, args.IsCut);
            List<Pair<TreeNodeInfo, List<int>>> nodes = new List<Pair<TreeNodeInfo, List<int>>>();
            foreach (KeyValuePair<TreeNodeInfo, List<int>> pair in treeNodes)
            {
                nodes.Add(new Pair<TreeNodeInfo, List<int>>(pair.Key, pair.Value));
            }
            TreeModelClipboardOperationArgs treeArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodes, args.IsCut);
            // The tree hook, false by default, takes precedence, and the base copy runs only when
            // it declines.
            if (CopyToClipboard(treeArgs)) return true;
            return base.CopyToClipboard(args);
        }

        protected virtual bool CopyToClipboard(TreeModelClipboardOperationArgs args)
        {
            return false;
        }
        protected internal override void GetPasteOption(TableModelClipboardOperationArgs args)
        {
            // Uses the same node grouping as GetCopyOption, then copies the tree overload's
            // decision back into the table args.
            Dictionary<TreeNodeInfo, List<int>> treeNodes = new Dictionary<TreeNodeInfo, List<int>>();
            foreach (TableModel.Coordinate c in args.Cells)
            {
                int i = c.Column;
                TreeNodeInfo node = BindNode(c.Row, ref i);
                if (node != null)
                {
                    if (!treeNodes.ContainsKey(node))
                    {
                        treeNodes[node] = new List<int>();
                    }
                    treeNodes[node].Add(i);
                }
            }
            List<Pair<TreeNodeInfo, List<int>>> nodes = new List<Pair<TreeNodeInfo, List<int>>>();
            foreach (KeyValuePair<TreeNodeInfo, List<int>> pair in treeNodes)
            {
                nodes.Add(new Pair<TreeNodeInfo, List<int>>(pair.Key, pair.Value));
            }
            TreeModelClipboardOperationArgs treeArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodes, args.IsCut);
            GetPasteOption(treeArgs);
            args.AllowedOperation = treeArgs.AllowedOperation;
            args.Text = treeArgs.Text;
        }

        public virtual void GetPasteOption(TreeModelClipboardOperationArgs args)
        {
            // By default pasting is allowed only onto at least one bound node, and only without
            // changing the content size.
            args.AllowedOperation = args.Nodes.Count > 0 ? ClipboardOption.ContentSizeUnchanged : ClipboardOption.NotSupported;
        }
        protected internal override bool PasteFromClipboard(TableModelClipboardOperationArgs args)
        {
            // Tries the tree-level overload first and falls back to the base paste when it returns
            // false.
            Dictionary<TreeNodeInfo, List<int>> treeNodes = new Dictionary<TreeNodeInfo, List<int>>();
            foreach (TableModel.Coordinate c in args.Cells)
            {
                int i = c.Column;
                TreeNodeInfo node = BindNode(c.Row, ref i);
                if (node != null)
                {
                    if (!treeNodes.ContainsKey(node))
                    {
                        treeNodes[node] = new List<int>();
                    }
                    treeNodes[node].Add(i);
                }
            }
            List<Pair<TreeNodeInfo, List<int>>> nodes = new List<Pair<TreeNodeInfo, List<int>>>();
            foreach (KeyValuePair<TreeNodeInfo, List<int>> pair in treeNodes)
            {
                nodes.Add(new Pair<TreeNodeInfo, List<int>>(pair.Key, pair.Value));
            }
            TreeModelClipboardOperationArgs treeArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodes, args.IsCut);
            if (PasteFromClipboard(treeArgs)) return true;
            return base.PasteFromClipboard(args);
        }
        public virtual bool PasteFromClipboard(TreeModelClipboardOperationArgs args)
        {

            // Declines by default, so the base table paste runs.
            return false;
        }
    }

}
