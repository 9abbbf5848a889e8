using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Forwards everything to a backend ITreeView. Backend callbacks come back through Callback,
    /// which turns backend event args into wrapper types.
    /// </summary>
    [Published]
    public class TreeView : Melmedex.UI.Toolkit.Control
    {
        private ITreeView _treeView;
        private TreeNodeCollection _subNodes;

        #region Events
        [Published]
        public event TreeViewContextMenuEventDelegate BeforeShowContextMenu;

        [Published]
        public event TreeViewSelectionChangedEventDelegate SelectionChanged;

        [Published]
        public event TreeViewEventDelegate AfterExpand;

        [Published]
        public event TreeViewEventDelegate AfterCollapse;

        /// <summary>
        /// Occurs when the mouse moves and the item is being dragged.
        /// </summary>
        public event ItemDragEventDelegate ItemDrag;

        [Published]
        public event TreeViewItemDoubleClickedEventDelegate ItemDoubleClicked;
        #endregion

        [Published]
        public TreeView()
        {
            this._treeView = UIFactory.newTreeView();
            // The callback must be registered before any events can be raised; it holds a
            // reference back to this wrapper.
            this._treeView.SetCallbackObject(new Callback(this));
            this._subNodes = new TreeNodeCollection(this._treeView.Nodes);
            // Runs last, once the backend tree view and the root collection both exist.
            this.InitializeControl();
        }

        [Published]
        public void BeginUpdate()
        {
            _treeView.BeginUpdate();
        }

        [Published]
        public void EndUpdate()
        {
            _treeView.EndUpdate();
        }

        /// <summary>
        /// Determines whether more than one tree nodes can be selected at the same time.
        /// </summary>
        [Published]
        public bool IsMultiSelectable
        {
            get
            {
                return _treeView.MultiSelect;
            }

            set
            {
                this._treeView.MultiSelect = value;
            }
        }

        /// <summary>
        /// Determines whether check boxes are displayed next to the tree nodes.
        /// </summary>
        [Published]
        public bool DisplayCheckBoxes
        {
            get
            {
                return _treeView.CheckBoxes;
            }

            set
            {
                _treeView.CheckBoxes = value;
            }
        }

        [Published]
        public TreeViewBorderStyle BorderStyle
        {
            get
            {
                return this._treeView.BorderStyle;
            }

            set
            {
                this._treeView.BorderStyle = value;
            }
        }

        /// <summary>
        /// Specifies whether scroll bars are displayed on the control when needed and can be used by the user to navigate the child controls not immediately visible in the control window.
        /// </summary>
        [Published]
        public bool IsScrollable
        {
            get
            {
                return _treeView.Scrollable;
            }

            set
            {
                _treeView.Scrollable = value;
            }
        }

        /// <summary>
        /// Determines whether the application will be notified when the user opens the context menu (using `Apps -> Context Menu...`) Note that this does not mean using the native right-click options.
        /// </summary>
        [Published]
        public bool ContextMenuEventsEnabled
        {
            get
            {
                return _treeView.ContextMenuEventsEnabled;
            }

            set
            {
                _treeView.ContextMenuEventsEnabled = value;
            }
        }

        /// <summary>
        /// Determines whether tree nodes can be expanded by double-clicking them.
        /// </summary>
        [Published]
        public bool ExpandNodeOnDoubleClickEnabled
        {
            get
            {
                return _treeView.ExpandNodeOnDoubleClickEnabled;
            }

            set
            {
                _treeView.ExpandNodeOnDoubleClickEnabled = value;
            }
        }

        /// <summary>
        /// Gets the root node collection.
        /// </summary>
        [Published]
        public TreeNodeCollection Nodes
        {
            get
            {
                return this._subNodes;
            }
        }

        /// <summary>
        /// Gets all nodes that are selected.
        /// </summary>
        [Published]
        public System.Collections.ObjectModel.ReadOnlyCollection<TreeNode> SelectedNodes
        {
            get
            {
                // Each backend node is mapped to its wrapper through Tag; a node without a
                // TreeNode Tag shows up as a null entry.
                ITreeNode[] selectedNodes = this._treeView.SelectedNodes;
                int numSelectedNodes = selectedNodes.Length;
                TreeNode[] nodes = new TreeNode[numSelectedNodes];
                for (int i = 0; i < numSelectedNodes; i++)
                    nodes[i] = selectedNodes[i].Tag as TreeNode;

                return new System.Collections.ObjectModel.ReadOnlyCollection<TreeNode>(nodes);
            }
        }

        /// <summary>
        /// Changes the selection state of specified nodes to Selected.
        /// </summary>
        /// <param name="nodesToSelect">Nodes to select.</param>
        [Published]
        public void SelectNodes(IEnumerable<TreeNode> nodesToSelect)
        {
            List<ITreeNode> selectedNodes = new List<ITreeNode>();
            // The full set is built first and then assigned in one step, so it replaces the
            // backend selection as a whole; a null sequence throws.
            foreach(TreeNode node in nodesToSelect)
            {
                selectedNodes.Add(node.InternalNode);
            }
            this._treeView.SelectedNodes = selectedNodes.ToArray();
        }

        /// <summary>
        /// Generates a new tree node that undering interface is a tree node
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode GenerateNode()
        {
            // The new node belongs to this view but is not yet in any collection.
            return new TreeNode(this._treeView.GenerateNode());
        }

        /// <summary>
        /// Generates a new tree node that undering interface is a tree node and set up initial text
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode GenerateNode(string text)
        {
            return new TreeNode(this._treeView.GenerateNode(text));
        }

        /// <summary>
        /// Returns the tree node at the specified location.
        /// </summary>
        /// <param name="point">The Point to evaluate, in tree view coordinates.</param>
        /// <returns>The tree node at the specific location if there is one, else return null.</returns>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode GetNodeAtPoint(Point point)
        {
            Melmedex.UI.Toolkit.Interfaces.ITreeNode node = this._treeView.GetNodeAt(point);
            if (node == null) return null;
            return node.Tag as Melmedex.UI.Toolkit.TreeNode;
        }

        public void EnsureTreeNodeIsInVisibleRegion(Melmedex.UI.Toolkit.TreeNode node)
        {
            _treeView.EnsureTreeNodeIsInVisibleRegion(node.InternalNode);
        }

        /// <summary>
        /// Expands all the tree nodes.
        /// </summary>
        [Published]
        public void ExpandAll()
        {
            _treeView.ExpandAll();
        }

        [Published]
        public override void Dispose()
        {
            this._treeView.Dispose();
        }

        internal override Melmedex.UI.Toolkit.Interfaces.IControl InternalControl
        {
            get { return this._treeView; }
        }

        /// <summary>
        /// Used by the public TreeNode constructors, so that a node created through either path is
        /// made by the same backend.
        /// </summary>
        internal ITreeNode GenerateITreeNode()
        {
            return this._treeView.GenerateNode();
        }

        internal ITreeNode GenerateITreeNode(string text)
        {
            return this._treeView.GenerateNode(text);
        }

        #region EventHandlers
        [Published]
        protected virtual void OnBeforeShowContextMenu(Melmedex.UI.Toolkit.Interfaces.TreeViewContextMenuEventArgs args)
        {
            // The args are wrapped only when a handler is subscribed, so nothing is built when no
            // one is listening.
            if (BeforeShowContextMenu != null)
            {
                Melmedex.UI.Toolkit.TreeViewContextMenuEventArgs thisArgs = new TreeViewContextMenuEventArgs(args);
                BeforeShowContextMenu(this, thisArgs);
            }
        }

        /// <summary>
        /// Raises the SelectionChanged event.
        /// </summary>
        /// <param name="args">An TreeViewSelectionChangedEventArgs that contains the event data.</param>
        [Published]
        protected virtual void OnSelectionChanged(Melmedex.UI.Toolkit.Interfaces.TreeViewSelectionChangedEventArgs args)
        {
            if (SelectionChanged != null)
            {
                Melmedex.UI.Toolkit.TreeViewSelectionChangedEventArgs thisArgs = new TreeViewSelectionChangedEventArgs(args);
                SelectionChanged(this, thisArgs);
            }
        }

        /// <summary>
        /// Raises the AfterExpand event.
        /// </summary>
        /// <param name="args">An TreeViewEventArgs that contains the event data.</param>
        [Published]
        protected virtual void OnAfterExpand(Melmedex.UI.Toolkit.TreeViewEventArgs args)
        {
            if (AfterExpand != null)
            {
                AfterExpand(this, args);
            }
        }

        /// <summary>
        /// Raises the AfterCollapse event.
        /// </summary>
        /// <param name="args">An TreeViewEventArgs that contains the event data.</param>
        [Published]
        protected virtual void OnAfterCollapse(Melmedex.UI.Toolkit.TreeViewEventArgs args)
        {
            if (AfterCollapse != null)
            {
                AfterCollapse(this, args);
            }
        }

        /// <summary>
        /// Raises the ItemDrag event.
        /// </summary>
        /// <param name="args">An ItemDragEventArgs that contains the event data.</param>
        protected virtual void OnItemDrag(ItemDragEventArgs args)
        {
            if (ItemDrag != null)
            {
                ItemDrag(this, args);
            }
        }

        /// <summary>
        /// OnItemDoubleClicked event.
        /// </summary>
        /// <param name="args">TreeViewItemDoubleClickedEventArgs event arguments.</param>
        [Published]
        protected virtual void OnItemDoubleClicked(Melmedex.UI.Toolkit.Interfaces.TreeViewItemDoubleClickedEventArgs args)
        {
            if (ItemDoubleClicked != null)
            {
                TreeViewItemDoubleClickedEventArgs thisArgs = new TreeViewItemDoubleClickedEventArgs(args);
                ItemDoubleClicked(this, thisArgs);
            }
        }
        #endregion

        /// <summary>
        /// Adds nothing to the base behaviour; kept as the place for tree-view-specific styling.
        /// </summary>
        protected override void SetControlStylesForCurrentTheme()
        {
            base.SetControlStylesForCurrentTheme();
        }

        /// <summary>
        /// Adapter from the backend callback interface to the protected On* methods of the owning
        /// TreeView.
        /// </summary>
        private class Callback : Control.ControlCallback, ITreeViewCallback
        {
            private TreeView _callback;

            internal Callback(TreeView callback) : base(callback)
            {
                this._callback = callback;
            }

            #region ITreeViewCallback Members

            public void OnBeforeShowContextMenu(Melmedex.UI.Toolkit.Interfaces.TreeViewContextMenuEventArgs args)
            {
                this._callback.OnBeforeShowContextMenu(args);
            }

            public void OnSelectionChanged(Melmedex.UI.Toolkit.Interfaces.TreeViewSelectionChangedEventArgs args)
            {
                this._callback.OnSelectionChanged(args);
            }

            public void OnAfterExpand(Melmedex.UI.Toolkit.Interfaces.TreeViewEventArgs args)
            {
                this._callback.OnAfterExpand(new TreeViewEventArgs(args));
            }

            public void OnAfterCollapse(Melmedex.UI.Toolkit.Interfaces.TreeViewEventArgs args)
            {
                this._callback.OnAfterCollapse(new TreeViewEventArgs(args));
            }

            public void OnItemDrag(ItemDragEventArgs args)
            {
                // Drags of anything other than a tagged tree node are dropped silently and never
                // raise ItemDrag.
                Melmedex.UI.Toolkit.Interfaces.ITreeNode it = args.Item as Melmedex.UI.Toolkit.Interfaces.ITreeNode;
                if (it == null)
                    return;
                Melmedex.UI.Toolkit.TreeNode item = it.Tag as Melmedex.UI.Toolkit.TreeNode;
                if (item == null) 
                    return;
                // The event is raised again with the wrapper TreeNode in place of the backend
                // item, keeping the same mouse button.
                ItemDragEventArgs newArgs = new ItemDragEventArgs(item, args.Button);
                this._callback.OnItemDrag(newArgs);
            }

            public void OnItemDoubleClicked(Melmedex.UI.Toolkit.Interfaces.TreeViewItemDoubleClickedEventArgs args)
            {
                this._callback.OnItemDoubleClicked(args);
            }

            #endregion
        }
    }
}
