using System.Collections.Generic;
using Melmedex.Core.Events;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Base for models that feed a tree view. Subscribes to the event manager on construction and
    /// unsubscribes in Dispose, so an undisposed model keeps receiving events.
    /// </summary>
    public abstract class TreeModel : Melmedex.Core.Events.IEventObserver, IViewModelEvents, System.IDisposable
    {
        internal object _treeContext = null;

        public abstract void OnDragDrop(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse);

        public abstract void OnDragMove(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse);

        public abstract bool OnDragEnter(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse);

        public abstract List<string> ColumnLabels
        {
            get;
        }

        public TreeModel()
        {
            // Construction is skipped silently when no UI manager or event manager exists, and the
            // model then never gets data events.
            if (null != UIManager.Instance && null != UIManager.Instance.EventManager)
            {
                UIManager.Instance.EventManager.Subscribe(this, InitializeEventFilter());
            }
        }
        #region public member functions

        protected virtual Melmedex.Core.Events.IEventFilter InitializeEventFilter()
        {
            // By default only the "Data" and "Project" topics reach Receive.
            return new Melmedex.Core.Events.StandardTopicFilter(new string[] { "Data", "Project" });
        }

        public virtual System.Collections.Generic.IEnumerable<TreeNodeInfo> GetRoots(object treeContext)
        {
            yield break;
        }

        public virtual System.Collections.Generic.IEnumerable<TreeNodeInfo> GetChildren(TreeNodeInfo parent)
        {
            yield break;
        }

        /// <summary>
        /// Called when a node is selected or opened,
        /// update it's state, to reflect a changed data object
        /// </summary>
        public virtual void UpdateState(TreeNodeInfo info)
        {
        }

        public virtual bool SetCellValue(TreeNodeInfo node, int cellindex, string value)
        {
            return false;
        }

        /// <summary>
        /// The event name is not passed on; every notification raises the same parameterless
        /// ModelChanged.
        /// </summary>
        public void NotifyObservers(string eventName)
        {
            if (null != this.ModelChanged)
            {
                ModelChanged(this, new System.EventArgs());
            }
        }

        public void NotifyObservers(string eventName, TreeNodeInfo node)
        {
            NotifyObservers(eventName);
        }

        internal virtual object TreeContext
        {
            get { return _treeContext; }
            set {
                // Assigning an equal context raises no update, so repeated assignments do not
                // refresh the view.
                if (!System.Object.Equals(_treeContext, value))
                {
                    _treeContext = value;
                    NotifyObservers(TableModelEvent.UPDATE);
                }
            }
        }

        public event System.EventHandler ModelChanged;

        public event System.EventHandler ModelStateChanged;

        /// <summary>
        /// Returns a different object based on what is selected at the tag location in a node. To be overriden in derived classes.
        /// </summary>
        /// <param name="tag">tag of node object</param>
        /// <param name="replaceCellTag">Set to true will replace cell tag in ApplyProperties</param>
        /// <returns>Object based on what is selected from node's tag, object</returns>
        public virtual object GetSelectedObject(object tag, out bool replaceCellTag)
        {
            replaceCellTag = false;
            return tag; 
        }

        /// <summary>
        /// Called when the Edit button on a cell editor is pressed.
        /// <para>Override this to support default edit action for this TreeModel</para>
        /// </summary>
        /// <param name="node">the node where the edit button was clicked</param>
        /// <param name="column">the column where the edit button was clicked</param>
        /// <param name="value">the new value to edit</param>
        /// <returns>The edited new value</returns>
        public virtual string OnEditButtonClick(TreeNodeInfo node, int column, string value)
        {
            return value;
        }

        /// <summary>
        /// Handle the event when the user presses the Delete key on a selected node
        /// </summary>
        /// <param name="view">the tree table view where the key press occurs</param>
        /// <param name="args">event arguments</param>
        /// <returns>true if the event is treated as handled</returns>
        public virtual bool OnNodeDeleted(TableView view, TreeNodeKeyEventArgs args)
        {
            return false;
        }

        #endregion

        #region protected members

        protected TreeViewUIState _uiState = new TreeViewUIState();
        private ViewModelUIStateLifeSpanEnum _uiStateOption = ViewModelUIStateLifeSpanEnum.TabContextAndPersisted;

        protected internal TreeViewUIState UIState
        {
            get
            {
                // With the Workspace lifespan flag set, the state is looked up per workspace under
                // "ModelUIState:" plus ToString(), so two models with the same ToString() share
                // one state object.
                if ((_uiStateOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
                {
                    var newUIState = Melmedex.UI.Workspaces.Workspace.GetCurrentCustomData<TreeViewUIState>("ModelUIState:" + ToString());
                    if (null == newUIState)
                    {
                        // First access in a workspace creates and attaches a fresh state, so the
                        // getter never returns null in this mode.
                        newUIState = new TreeViewUIState();
                        Melmedex.UI.Workspaces.Workspace.AttachCustomDataToCurrentWorkspace("ModelUIState:" + ToString(), newUIState);
                    }
                    if (null == _uiState || !System.Object.ReferenceEquals(_uiState, newUIState))
                    {
                        _uiState = newUIState;
                    }
                }
                return _uiState;
            }
            set
            {
                // The setter attaches the value to the current workspace before keeping it
                // locally, so a later getter call finds the same object.
                if ((_uiStateOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
                {
                    Melmedex.UI.Workspaces.Workspace.AttachCustomDataToCurrentWorkspace("ModelUIState:" + ToString(), value);
                }
                _uiState = value;
            }
        }

        protected ViewModelUIStateLifeSpanEnum UIStateOption
        {
            get
            {
                return _uiStateOption;
            }
            set
            {
                _uiStateOption = value;
            }
        }

        protected internal virtual void AdjustUIState(View view, bool forModelHook)
        {
        }

        internal virtual void SaveUIStatus(TableView view, TreeTableModel adapter)
        {
            UIState.SaveUIStatus(view, this);
        }

        internal virtual void RestoreUIStatus(TableView view, TreeTableAdapter adapter)
        {
            UIState.RestoreUIStatus(view, adapter);
        }

        /// <summary>
        /// Builds the key used for expansion state: "Group§Text" when the spec has a group, else
        /// the display text alone. Nodes with equal paths share one remembered state.
        /// </summary>
        static internal string GetPath(TreeNodeInfo node)
        {
            if (node.Spec != null && !string.IsNullOrEmpty(node.Spec.Group))
            {
                return node.Spec.Group + "§" + node.DisplayText;
            }
            else
            {
                return node.DisplayText;
            }
        }

        protected internal virtual void SaveForContext(View view, IDictionary<string, object> dict)
        {
            UIState.SaveForContext(dict);
        }

        protected internal virtual void RestoreContext(View view, IDictionary<string, object> dict)
        {
            UIState.RestoreContext(dict);
        }
        #endregion

        #region public members related to clipboard
        /// <summary>
        /// Called to make judgement on the Copy/Deep Copy Option for this TreeModel of the selected nodes, to which this model holds.
        /// </summary>
        /// <param name="args">the information for Copy/DeepCopy</param>
        public virtual void GetCopyOption(TreeModelClipboardOperationArgs args)
        {
            // The default allows both copy kinds whenever any node is given, and none for an empty
            // list.
            args.AllowedOperation = args.Nodes.Count > 0 ? ClipboardOption.Both : ClipboardOption.No;
        }
        /// <summary>
        /// copy the list of nodes to the clipboard
        /// </summary>
        /// <param name="args">the information to be copied to clipboard</param>
        /// <returns>whether the operation was successful</returns>
        public virtual bool CopyToClipboard(TreeModelClipboardOperationArgs args)
        {
            return false;
        }
        /// <summary>
        /// Called to make judgement on the Paste Option for this TreeModel of the selected nodes, to which this model holds.
        /// </summary>
        /// <param name="args">the information to be pasted</param>
        public virtual void GetPasteOption(TreeModelClipboardOperationArgs args)
        {
            args.AllowedOperation = args.Nodes.Count > 0 ? ClipboardOption.Both : ClipboardOption.No;
        }
        /// <summary>
        /// Paste a tree structure from another source (such as another tree structure).
        /// </summary>
        /// <param name="args">the information to be pasted</param>
        /// <returns>whether the operation was successful</returns>
        public virtual bool PasteFromClipboard(TreeModelClipboardOperationArgs args)
        {
            return false;
        }
        #endregion

        #region IEventObserver Members
        public virtual void Receive(Melmedex.Core.Events.IEvent eventInfo)
        {
            var dataEvent = eventInfo as Melmedex.Core.DataModel.StandardDataEvent;
            if (null != dataEvent)
            {
                //Iterate through the events affectedEntities,
                //if not entity was changed we should ignore the
                //event and return
                ProcessStandardDataEvent(dataEvent);
            }
        }

        protected virtual void ProcessStandardDataEvent(Melmedex.Core.DataModel.StandardDataEvent dataEvent)
        {
            // Events are ignored unless the tree context is a data container reference.
            var dataContainer = this._treeContext as Melmedex.Core.DataModel.ProjectSystem.DataContainerReference;
            if (dataContainer == null)
            {
                return;
            }

            if (dataEvent.Name == "EntitiesDeleted" ||
                dataEvent.Name == "EntityModified" ||
                dataEvent.Name == "EntitiesCreated" ||
                dataEvent.Name == "EntityRenamed")
            {
                foreach (Melmedex.Core.DataModel.DataReference dataRef in dataEvent.GetDataEntities())
                {
                    // One matching entity is enough to raise a single update; the rest are not
                    // examined.
                    if (dataRef.Container == dataContainer)
                    {
                        NotifyObservers(TableModelEvent.UPDATE);
                        break;
                    }
                }
            }
        }
        #endregion

        public void Dispose()
        {
            if (null != UIManager.Instance && null != UIManager.Instance.EventManager)
            {
                UIManager.Instance.EventManager.Unsubscribe(this);
            }
        }
    }
}
