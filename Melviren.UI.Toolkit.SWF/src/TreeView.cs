/*
 * Wraps a MultiSelectTreeView so that it can be used through ITreeView and reports its events to
 * one ITreeViewCallback. The constructor builds the inner control, subscribes four of its events
 * and then calls InitializeControl. Each toolkit node is a wrapper that the inner node holds in
 * its Tag. The handlers recover that wrapper from Tag, build toolkit event args and call the
 * callback, but only when a callback is set and the wrapper is found. Almost every property and
 * method simply forwards to the inner control.
 */
using System;
using System.Windows.Forms;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.SD;

using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Wraps a multi-select tree control and passes its events to one callback object; events are
    /// dropped while no callback is set.
    /// </summary>
    public class TreeView : Control, ITreeView
    {
        #region Data members
        /// <summary>
        /// Backing control for all forwarding members; InternalObject and InternalSWFControl both
        /// return this same instance.
        /// </summary>
        private MultiSelectTreeView _treeView;
        private RootNode _rootNode;
        private bool _expandOnNodeDoubleClick;
        /// <summary>
        /// Null until SetCallbackObject is called; every handler checks it first.
        /// </summary>
        private ITreeViewCallback _callbackObj;
        #endregion

        #region Constructor
        public TreeView()
        {
            _treeView = new MultiSelectTreeView();
            _treeView.ShowNodeToolTips = true;
            // The root node routes top-level Nodes to the inner control's node list.
            _rootNode = new RootNode(this);

            // OnMouseWheel is not subscribed here because it overrides a handler in the base
            // class.
            _treeView.ItemDrag += new ItemDragEventHandler(OnItemDrag);
            _treeView.AfterExpand += new TreeViewEventHandler(OnAfterExpand);
            _treeView.AfterCollapse += new TreeViewEventHandler(OnAfterCollapse);
            _treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(OnItemDoubleClicked);
            // Called last, once _treeView exists, since InternalSWFControl returns it.
            InitializeControl();
        }
        #endregion

        #region Public Methods
        public ITreeNodeCollection Nodes
        {
            get { return _rootNode.Nodes; }
        }

        public bool ExpandNodeOnDoubleClickEnabled
        {
            get { return _treeView.ExpandNodeOnDoubleClickEnabled; }
            set { _treeView.ExpandNodeOnDoubleClickEnabled = value; }
        }

        public bool MultiSelect
        {
            get { return _treeView.MultiSelect; }
            set { _treeView.MultiSelect = value; }
        }

        public bool CheckBoxes
        {
            get { return _treeView.CheckBoxes; }
            set { _treeView.CheckBoxes = value; }
        }

        public TreeViewBorderStyle BorderStyle
        {
            // The getter and the setter use a matching pair of MiscFunctions conversions between
            // the toolkit and framework border styles.
            get { return MiscFunctions.ConvertSWFTreeViewBorderStyle(_treeView.BorderStyle); }
            set { _treeView.BorderStyle = MiscFunctions.ConvertMelvirenTreeViewBorderStyle(value); }
        }

        public bool Scrollable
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

        public bool ContextMenuEventsEnabled
        {
            get { return _treeView.ContextMenuEventsEnabled; }
            set { _treeView.ContextMenuEventsEnabled = value; }
        }

        public ITreeNode[] SelectedNodes
        {
            get 
            {
                // Returned straight from the inner control, which already types it as ITreeNode[].
                return _treeView.SelectedNodes;
            }
            set 
            {
                // Each node must be a wrapper TreeNode, as converted by ITreeNodeToTreeNode.
                TreeNode[] nodes = Array.ConvertAll<ITreeNode,TreeNode>(value, MiscFunctions.ITreeNodeToTreeNode);
                _treeView.SelectedNodes = nodes;
            }
        }
        /// <summary>
        /// Forwarded to the framework TreeView, which holds off repainting until EndUpdate; call
        /// both as a pair around bulk node changes.
        /// </summary>
        public void BeginUpdate()
        {
            _treeView.BeginUpdate();
        }

        public void EndUpdate()
        {
            _treeView.EndUpdate();
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Typing this as the framework TreeView requires MultiSelectTreeView to derive from it.
        /// </summary>
        internal System.Windows.Forms.TreeView InternalObject
        {
            get { return _treeView; }
        }
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _treeView; }
        }
        #endregion

        #region Public Methods
        public ITreeNode GenerateNode()
        {
            // The new node is detached; it shows only after the caller adds it to Nodes or to
            // another node's collection.
            return new TreeNode();
        }

        public ITreeNode GenerateNode(string text)
        {
            return new TreeNode(text);
        }

        public ITreeNode GetNodeAt(Point pt)
        {
            // Hit test returns the wrapper through the framework node's Tag; null when no node is
            // at the point.
            System.Windows.Forms.TreeNode node = _treeView.GetNodeAt(DrawingFunctions.ConvertMelvirenPoint(pt));
            if (node == null)
            {
                return null;
            }
            // Also null when the hit node's Tag holds anything other than an ITreeNode.
            return (node.Tag as ITreeNode);
        }   

        public void EnsureTreeNodeIsInVisibleRegion(ITreeNode node)
        {
            // Throws or fails inside the conversion if the node is not this backend's TreeNode;
            // the framework EnsureVisible expands collapsed parents and scrolls as needed.
            TreeNode treeNode = MiscFunctions.ITreeNodeToTreeNode(node);
            treeNode.InternalObject.EnsureVisible();
        }

        public void ExpandAll()
        {
            _treeView.ExpandAll();
        }

        public void SetCallbackObject(ITreeViewCallback obj)
        {
            _callbackObj = obj;
            // The inner control gets the same callback so its own notifications reach the
            // application.
            _treeView.SetCallbackObject(obj);
        }
        #endregion
        
        #region Overrides
        /// <summary>
        /// Disposes only the inner control; the callback object stays with the caller.
        /// </summary>
        public override void Dispose()
        {
            _treeView.Dispose();
        }

        /// <summary>
        /// Hands the base class the same object, so base-class control events reach the tree
        /// callback too.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region Event Handlers
        protected void OnItemDoubleClicked(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_callbackObj != null)
            {
                // Clicks at or left of the node's left edge, such as on the expand glyph or
                // indent, are not reported.
                if (e.X > e.Node.Bounds.X)
                {
                    // With Bounds.X = 40, a click at X = 40 is dropped and one at X = 41 is
                    // reported. Location in MouseEventArgs is built from X and Y, so both
                    // coordinate pairs hold the same values, and the node argument is null if the
                    // Tag is not an ITreeNode.
                    TreeViewItemDoubleClickedEventArgs nodeArgs =
                    new TreeViewItemDoubleClickedEventArgs(e.Node.Tag as ITreeNode, e.X, e.Y, e.Location.X, e.Location.Y);
                    _callbackObj.OnItemDoubleClicked(nodeArgs);
                }
            }
        }

        protected virtual void OnItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            if (_callbackObj != null)
            {
                // The drag item may be something other than a tree node; such drags are ignored.
                System.Windows.Forms.TreeNode treeNode = e.Item as System.Windows.Forms.TreeNode;
                if (treeNode == null)
                {
                    return;
                }
                // Nodes not created through the wrapper have no wrapper Tag and are not reported.
                TreeNode newTreeNode = treeNode.Tag as TreeNode;
                if (newTreeNode == null)
                {
                    return;
                }
                ItemDragEventArgs evntArgs =
                new ItemDragEventArgs(newTreeNode, MouseFunctions.ConvertSWFMouseButton(e.Button));
                _callbackObj.OnItemDrag(evntArgs);
            }
        }
        
        protected virtual void OnAfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (_callbackObj != null)
            {
                // Only nodes that carry a wrapper in Tag produce a callback.
                TreeNode treeNode = e.Node.Tag as TreeNode;
                if (treeNode == null)
                {
                    return;
                }
                _callbackObj.OnAfterExpand(new Melmedex.UI.Toolkit.Interfaces.TreeViewEventArgs(treeNode));
            }
        }

        protected virtual void OnAfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (_callbackObj != null)
            {
                // Same rule as OnAfterExpand: a node without a wrapper in Tag is not reported.
                TreeNode treeNode = e.Node.Tag as TreeNode;
                if (treeNode == null)
                {
                    return;
                }
                _callbackObj.OnAfterCollapse(new Melmedex.UI.Toolkit.Interfaces.TreeViewEventArgs(treeNode));
            }
        }

        protected override void OnMouseWheel(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_callbackObj != null)
            {
                // Wheel data is converted to the toolkit form before being forwarded.
                _callbackObj.OnMouseWheel(MouseFunctions.ConvertSWFWheelEvent(e));
            }
        }

        #endregion
    }
}
