/*
 * Keeps a tree view's UI state: the selection, as five parallel lists, and node expansion, as two
 * path-keyed maps, one saved from the view and one set by callers. SaveUIStatus reads the grid's
 * selected cells and the table adapter's collapsed rows. GetNodeCollapsedState then lets a
 * caller-set state win over a saved one. SaveForContext and RestoreContext copy the state to and
 * from a dictionary. RestoreContext also sets an import flag that turns saves, selection changes
 * and clears into no-ops until the next RestoreUIStatus. The expected order is RestoreContext,
 * then the refresh, then RestoreUIStatus. A separate map records row path renames.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Views
{
    using StringDictionary = System.Collections.Generic.Dictionary<string, string>;

    /// <summary>
    /// Remembers selection and expansion of a tree across refreshes. The five selection lists are
    /// parallel: index i in each describes the same selected entry.
    /// </summary>
    public class TreeViewUIState : ViewModelUIState
    {
        #region Public Methods [8], Z Order: 0

        public TreeViewUIState()
        {
        }

        /// <summary>
        /// Makes new lists and maps holding the same node and tag objects. The path replacement map
        /// and both flags start fresh in the copy.
        /// </summary>
        public TreeViewUIState(TreeViewUIState another)
            : base(another)
        {
            _selectedNodes = new List<TreeNodeInfo>(another._selectedNodes);
            _selectedTags = new List<object>(another._selectedTags);
            _selectedTexts = new List<string>(another._selectedTexts);
            _selectedColumns = new List<int>(another._selectedColumns);
            _selectedRows = new List<int>(another._selectedRows);

            _currentNodeCollapsedStates = new Dictionary<string, NodeCollapsedState>(another._currentNodeCollapsedStates);
            _userNodeCollapsedStates = new Dictionary<string, NodeCollapsedState>(another._userNodeCollapsedStates);
        }

        public override ViewModelUIState Clone()
        {
            return new TreeViewUIState(this);
        }

        public void SetFocusedNode(TreeNodeInfo node, int cellIndex)
        {
            // While imported state is pending, selection changes are ignored so the imported
            // selection survives the next refresh.
            if (_useImportedUISatusSettingForRefresh)
            {
                return;
            }

            // Replaces the whole selection with this single entry.
            this.ClearCurrentSelection();
            _selectionSpecified = true;
            AddFocusedNode(node, cellIndex);
        }

        public void SetFocusedNode(IEnumerable<TreeNodeInfo> nodes, IEnumerable<int> cellIndices)
        {
            if (_useImportedUISatusSettingForRefresh)
            {
                return;
            }

            this.ClearCurrentSelection();

            _selectionSpecified = true;
            // Both sequences are copied into lists first. Extra cell indices beyond the node count
            // are ignored.
            List<TreeNodeInfo> nodesToWorkOn = new List<TreeNodeInfo>(nodes);
            List<int> cellIndicesToWorkOn = new List<int>(cellIndices);

            // Indices are paired by position; fewer cell indices than nodes raises an out-of-range
            // exception.
            for (int i = 0; i < nodesToWorkOn.Count; ++i)
            {
                AddFocusedNode(nodesToWorkOn[i], cellIndicesToWorkOn[i]);
            }
        }

        /// <summary>
        /// Appends one entry to each of the five lists, so they stay the same length. A null node
        /// still adds an entry, with a null tag and a null text.
        /// </summary>
        public void AddFocusedNode(TreeNodeInfo node, int cellIndex)
        {
            if (_useImportedUISatusSettingForRefresh)
            {
                return;
            }

            _selectionSpecified = true;

            _selectedNodes.Add(node);
            _selectedTags.Add(null == node ? null : node.Tag);
            if (null != node)
            {
                // Cell index 0 or below means the node's own text; cell N maps to Cells[N-1], so
                // index 2 reads Cells[1].
                if (cellIndex <= 0)
                {
                    _selectedTexts.Add(node.DisplayText);
                }
                else if (null != node.Cells && cellIndex > 0 && cellIndex <= node.Cells.Count)
                {
                    _selectedTexts.Add(node.Cells[cellIndex- 1].DisplayText);
                }
                else
                {
                    _selectedTexts.Add(null);
                }
            }
            else
            {
                _selectedTexts.Add(null);
            }
            _selectedColumns.Add(cellIndex);
            // Row -1 marks a selection set by code rather than read from the grid.
            _selectedRows.Add(-1);
        }

        /// <summary>
        /// Set by any code-driven selection change. SaveUIStatus resets it to false.
        /// </summary>
        public bool FocusedNodeSpecifiedExplictly
        {
            get { return _selectionSpecified;  }
        }

        /// <summary>
        /// These properties return the live lists, not copies, so changes made through them change
        /// this state.
        /// </summary>
        internal List<TreeNodeInfo> SelectedNodes
        {
            get { return _selectedNodes; }
        }

        public List<object> SelectedTags
        {
            get { return _selectedTags; }
        }

        public List<string> SelectedTexts
        {
            get { return _selectedTexts; }
        }

        public List<int> SelectedCellIndices
        {
            get { return _selectedColumns; }
        }

        public List<int> SelectedRows
        {
            get { return _selectedRows; }
        }

        /// <summary>
        /// Exposes only the caller-set states, not the ones saved from the view.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, NodeCollapsedState> CollapsedNodes
        {
            get { return _userNodeCollapsedStates; }
        }

        public override void SaveUIStatus(View view, object args)
        {
            if (_useImportedUISatusSettingForRefresh)
            {
                return;
            }

            TableView tableView = view as TableView;
            if (null == tableView)
            {
                return;
            }
            TreeTableModel adapter = view.Model as TreeTableModel;
            if (null == adapter)
            {
                return;
            }
            // Any args value that is not a TreeModel gives null here, and then only nodes whose
            // Model is null are kept.
            TreeModel model = args as TreeModel;
            // Expansion is copied from the table adapter: true becomes Collapsed, false Expanded.
            // User overrides are then dropped, since the rebuilt tree makes them stale.
            _currentNodeCollapsedStates.Clear();
            foreach (var kp in (adapter.UIState as TableViewUIState).CollapsedRows)
            {
                _currentNodeCollapsedStates[kp.Key] = kp.Value ? NodeCollapsedState.Collapsed : NodeCollapsedState.Expanded;
            }
            ClearCollapsedState();

            ClearCurrentSelection();
            _selectionSpecified = false;

            foreach (Melmedex.UI.Toolkit.GridViewCell cell in tableView.GridView.SelectedCells)
            {
                // The grid's indices are converted before binding. BindNode may also rewrite
                // cellIndex through ref, but the raw grid column is what gets stored, together
                // with the converted row.
                int cellIndex = tableView.AdjustColumnIndex(cell.StartColumnIndex);
                int rowIndex = tableView.AdjustRowIndex(cell.StartRowIndex);
                TreeNodeInfo node = adapter.BindNode(rowIndex, ref cellIndex);
                // Only cells whose node belongs to the given model are kept, so a composite view
                // saves each model's own selection.
                if (null != node && object.ReferenceEquals(node.Model, model))
                {
                    _selectedNodes.Add(node);
                    _selectedTags.Add(node.Tag);
                    _selectedTexts.Add(node.DisplayText);
                    _selectedColumns.Add(cell.StartColumnIndex);
                    _selectedRows.Add(rowIndex);
                }
            }
        }

        public override void RestoreUIStatus(View view, object args)
        {
            // The base restore runs while the import flag is still set, so anything it triggers
            // here is still ignored.
            base.RestoreUIStatus(view, args);
            
            // Imported state applies to one restore only; later saves and selection changes take
            // effect again.
            _useImportedUISatusSettingForRefresh = false;
        }

        /// <summary>
        /// Each collection is copied, so later changes here do not reach the dictionary. Caller-set
        /// collapsed states and path replacements are not saved.
        /// </summary>
        public override void SaveForContext(IDictionary<string, object> dict)
        {
            // Empty collections are not written, so restoring from such a dictionary leaves the
            // matching fields unchanged.
            if (_currentNodeCollapsedStates.Count > 0)
            {
                dict["TreeModel.Expansion"] = new Dictionary<string, NodeCollapsedState>(_currentNodeCollapsedStates);
            }
            if (_selectedNodes.Count > 0)
            {
                dict["TreeModel.SelectedNodes"] = new List<TreeNodeInfo>(_selectedNodes);
            }
            if (_selectedTags.Count > 0)
            {
                dict["TreeModel.SelectedTags"] = new List<object>(_selectedTags);
            }
            if (_selectedTexts.Count > 0)
            {
                dict["TreeModel.SelectedTexts"] = new List<string>(_selectedTexts);
            }
            if (_selectedRows.Count > 0)
            {
                dict["TreeModel.SelectedRows"] = new List<int>(_selectedRows);
            }
            if (_selectedColumns.Count > 0)
            {
                dict["TreeModel.SelectedColumns"] = new List<int>(_selectedColumns);
            }
        }

        public override void RestoreContext(IDictionary<string, object> dict)
        {
            // The selection is cleared before the import flag is set, because
            // ClearCurrentSelection does nothing once the flag is on.
            this.ClearCurrentSelection();
            _useImportedUISatusSettingForRefresh = true;

            if (dict.ContainsKey("TreeModel.Expansion"))
            {
                // An entry of another type makes the as-cast null, and the constructor then
                // throws. A key that is absent leaves its field as it was.
                _currentNodeCollapsedStates = new Dictionary<string, NodeCollapsedState>(dict["TreeModel.Expansion"] as IDictionary<string, NodeCollapsedState>);
            }
            if (dict.ContainsKey("TreeModel.SelectedNodes"))
            {
                // If the flag was already set by an earlier RestoreContext with no restore in
                // between, the clear above did nothing. Lists whose keys are absent then keep
                // their old entries.
                _selectedNodes = new List<TreeNodeInfo>(dict["TreeModel.SelectedNodes"] as IEnumerable<TreeNodeInfo>);
            }
            if (dict.ContainsKey("TreeModel.SelectedTags"))
            {
                _selectedTags = new List<object>(dict["TreeModel.SelectedTags"] as IEnumerable<object>);
            }
            if (dict.ContainsKey("TreeModel.SelectedTexts"))
            {
                _selectedTexts = new List<string>(dict["TreeModel.SelectedTexts"] as IEnumerable<string>);
            }
            if (dict.ContainsKey("TreeModel.SelectedRows"))
            {
                _selectedRows = new List<int>(dict["TreeModel.SelectedRows"] as IEnumerable<int>);
            }
            if (dict.ContainsKey("TreeModel.SelectedColumns"))
            {
                _selectedColumns = new List<int>(dict["TreeModel.SelectedColumns"] as IEnumerable<int>);
            }
        }

        /// <summary>
        /// Leaves FocusedNodeSpecifiedExplictly unchanged.
        /// </summary>
        public void ClearCurrentSelection()
        {
            if (_useImportedUISatusSettingForRefresh)
            {
                return;
            }
            _selectedNodes.Clear();
            _selectedTags.Clear();
            _selectedTexts.Clear();
            _selectedColumns.Clear();
            _selectedRows.Clear();
        }

        #endregion Public Methods

        #region Types [1]

        /// <summary>
        /// Order matters: SetNodeCollapsedState accepts only values from Collapsed through Default.
        /// </summary>
        public enum NodeCollapsedState { Collapsed, Expanded, ByUserSetting, Default };

        #endregion Types

        #region Member Variables

        protected bool _selectionSpecified = false;
        protected bool _useImportedUISatusSettingForRefresh = false;
        protected List<TreeNodeInfo> _selectedNodes = new List<TreeNodeInfo>();
        protected List<object> _selectedTags = new List<object>();
        protected List<string> _selectedTexts = new List<string>();
        protected List<int> _selectedColumns = new List<int>();
        protected List<int> _selectedRows = new List<int>();

        /// <summary>
        /// Keyed by TreeModel.GetPath. This map holds the states saved from the view; the next one
        /// holds caller-set states, which take precedence.
        /// </summary>
        protected Dictionary<string, NodeCollapsedState> _currentNodeCollapsedStates = new Dictionary<string, NodeCollapsedState>();
        protected Dictionary<string, NodeCollapsedState> _userNodeCollapsedStates = new Dictionary<string, NodeCollapsedState>();
        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Maps an old row path to its new path. UpdateRowPath adds to it and
        /// ClearRowPathReplacement empties it.
        /// </summary>
        internal StringDictionary TreePathReplacement
        {
            get { return _treePathReplacement; }
        }

        StringDictionary _treePathReplacement = new StringDictionary();

        internal void ClearRowPathReplacement()
        {
            _treePathReplacement.Clear();
        }

        internal void UpdateRowPath(TreeNodeInfo node, string newValue)
        {
            // For Group "G" and newValue "x", newPath is "G§x", mapped from the node's current
            // path.
            var oldPath = TreeModel.GetPath(node);
            // Unlike GetPath, this always includes the group prefix, and needs a non-null Spec.
            var newPath = node.Spec.Group + "§" + newValue;
            UpdateRowPath(oldPath, newPath);
        }

        internal void UpdateRowPath(string oldPath, string newPath)
        {
            // A later rename of the same old path overwrites the earlier target.
            _treePathReplacement[oldPath] = newPath;
        }


        /// <summary>
        /// A user-set state wins over the state saved from the view; with neither, Default is
        /// returned.
        /// </summary>
        public NodeCollapsedState GetNodeCollapsedState(TreeNodeInfo node)
        {
            // If path "p" has Expanded saved from the view and Collapsed set by a caller,
            // Collapsed is returned. If it has neither, Default is returned.
            var path = TreeModel.GetPath(node);
            if (_userNodeCollapsedStates.ContainsKey(path))
            {
                return _userNodeCollapsedStates[path];
            }
            if (_currentNodeCollapsedStates.ContainsKey(path))
            {
                return _currentNodeCollapsedStates[path];
            }
            return NodeCollapsedState.Default;
        }

        public void SetNodeCollapsedState(TreeNodeInfo node, NodeCollapsedState state)
        {
            // With overwrite on, the state always goes into the caller-set map.
            SetNodeCollapsedState(node, state, true);
        }

        public void SetNodeCollapsedState(TreeNodeInfo node, NodeCollapsedState state, bool overwriteUISetting)
        {
            SetNodeCollapsedState(TreeModel.GetPath(node), state, overwriteUISetting);
        }

        public void SetNodeCollapsedState(string path, NodeCollapsedState state, bool overwriteUISetting)
        {
            // Values cast from integers outside the enum are dropped without error.
            if (state >= NodeCollapsedState.Collapsed && state <= NodeCollapsedState.Default)
            {
                if (overwriteUISetting)
                {
                    _userNodeCollapsedStates[path] = state;
                }
                else if (!_currentNodeCollapsedStates.ContainsKey(path))
                {
                    _userNodeCollapsedStates[path] = state;
                }
            }
        }

        /// <summary>
        //  This is because that once the application refreshes, all the info stored in _uiState is void.
        /// </summary>
        internal void ClearCollapsedState()
        {
            // SaveUIStatus calls this on every save. The states saved from the view are kept.
            _userNodeCollapsedStates.Clear();
        }

        #endregion Properties
    }
}
