using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using I = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

using QTC = Melmedex.UI.Toolkit.QTC;
using System.Collections.Generic;
using System;


namespace Melmedex.UI.Toolkit.QT
{
#region Classes
#region TreeNode


    /// <summary>
    /// Managed tree node. It mirrors a native node and keeps the child list, the parent link and
    /// the connection state on the managed side. The native tree holds children only while the node
    /// is connected.
    /// </summary>
    public class TreeNode : I.ITreeNode, ITag
    {
        #region Construction / Destruction

        /**
         * construction
         *
         */
        protected TreeNode() 
        {
            _text = "";
            _id = -1;
            _subNodes = new TreeNodeCollection(this);
            
        }
        public TreeNode(TreeView treeView)
        {
            _parentTreeView = treeView;
            // The id is taken from the owning TreeView before the native node is created, because
            // the native constructor needs it.
            _id = _parentTreeView.GenerateID(this);
            _pTreeNode = QTC.TreeNode.new_melviren_qt_TreeNode(_id);
            _subNodes = new TreeNodeCollection(this); 

        }
        public TreeNode(TreeView treeView, string text)
        {
            _parentTreeView = treeView;
            _text = text;
            _id = _parentTreeView.GenerateID(this);
            _pTreeNode = QTC.TreeNode.new_melviren_qt_TreeNodeWithTxt(_id, text);
            _subNodes = new TreeNodeCollection(this);
        }

        #endregion Construction / Destruction

        #region Public Interface Members

        #region General properties

        /// <summary>
        /// The node text
        /// </summary>
        public string Text
        {
            get
            {
                CheckDisposed();
                return _text;
            }
            set
            {
                CheckDisposed();
                _text = value;
                // The text is cached here and the getter returns the cached copy; it does not read
                // back from the native node.
                QTC.TreeNode.melviren_qt_TreeNode_setText(_pTreeNode, _text);
            }
        }

        /// <summary>
        /// Whether the node is checked. When set ToggleButton has to be on.
        /// </summary>
        public bool Checked
        {
            get
            {
                CheckDisposed();
                bool isChecked;
                QTC.TreeNode.melviren_qt_TreeNode_getChecked(_pTreeNode, out isChecked);
                return isChecked;
            }
            set
            {
                CheckDisposed();
                QTC.TreeNode.melviren_qt_TreeNode_setChecked(_pTreeNode, value);
            }
        }
       

        public Object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Returns the ID of the tree node. Unique for tree nodes within tree. 
        /// </summary>
        public int ID
        {
            get
            {
                CheckDisposed();
                return _id;
            }
        }


        /// <summary>
        /// Returns true if the node is expanded. Expanded means that the node branch is opend. 
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                bool value;
                QTC.TreeNode.melviren_qt_TreeNode_getExpanded(_pTreeNode, out value);
                return value;
            }
        }

        /// <summary>
        /// Returns the back color.
        /// </summary>
        public Color BackColor
        {
            get
            {
                CheckDisposed();
                int alpha;
                int red;
                int green;
                int blue;
                QTC.TreeNode.melviren_qt_TreeNode_getBackColor(_pTreeNode, out alpha, out red, out green, out blue);
                // The native getter gives alpha first, but the Color constructor takes red, green,
                // blue, alpha. The values are truncated to bytes.
                return new Color((byte)red, (byte)green, (byte)blue,(byte) alpha);
            }
            set
            {
                CheckDisposed();
                QTC.TreeNode.melviren_qt_TreeNode_setBackColor(_pTreeNode, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Returns the fore color.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                CheckDisposed();
                int alpha;
                int red;
                int green;
                int blue;
                QTC.TreeNode.melviren_qt_TreeNode_getForeColor(_pTreeNode, out alpha, out red, out green, out blue);
                return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }
            set
            {
                CheckDisposed();
                QTC.TreeNode.melviren_qt_TreeNode_setForeColor(_pTreeNode, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Returns image related to this node. if no image is set this property is null
        /// </summary>
        public I.Drawing.IImage Image
        {
            get
            {
                CheckDisposed();
                return _image;
            }
            // Only images from this toolkit's QT implementation are accepted, because their native
            // pointer is passed on. Null clears the image by passing a zero pointer.
            set
            {
                CheckDisposed();

                QT.Drawing.Image imageImpl = null;
                IntPtr pImage = IntPtr.Zero;
                if (value != null)
                {
                    imageImpl = value as QT.Drawing.Image;
                    if (imageImpl == null)
                    {
                        throw new ArgumentException("Type mismatch. Incorrect Image type."); 
                    }
                    pImage = imageImpl.InternalObject;
                }
                QTC.TreeNode.melviren_qt_TreeNode_setImage(_pTreeNode, pImage);
                // The managed reference is kept so the image object stays alive as long as the
                // native node uses it.
                _image = imageImpl;
            }
        }

        /// <summary>
        /// Returns true if the node is selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                bool value;
                QTC.TreeNode.melviren_qt_TreeNode_getSelected(_pTreeNode, out value);
                return value;
            }

            set
            {
                QTC.TreeNode.melviren_qt_TreeNode_setSelected(_pTreeNode, value);
            }
        }




        /// <summary>
        /// Returns The size of the item
        /// </summary>
        public Size Size
        {
            get
            {
                return QTC.TreeNode.melviren_qt_TreeNode_getSize(_pTreeNode);
            }
        }


        #endregion

        #region Relationships

        /// <summary>
        /// parent node object
        /// </summary>
        public virtual I.ITreeNode Parent
        {
            get
            {
                CheckDisposed();
                return _parentTreeNode;
            }
        }

        /// <summary>
        /// collection of subnodes
        /// </summary>
        public virtual I.ITreeNodeCollection Nodes
        {
            get
            {
                CheckDisposed();
                return _subNodes;
            }
            // Replaces the collection reference only. Nodes already in the native tree are not
            // moved or disconnected.
            set
            {
                CheckDisposed();
                TreeNodeCollection subNodes = value as TreeNodeCollection;
                if (subNodes == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect TreeNodeCollection type.");
                }
                _subNodes = subNodes;
            }
        }

        /// <summary>
        /// first node in node list. Null if there is no nodes within the list.
        /// </summary>
        public I.ITreeNode FirstNode
        {
            get
            {
                CheckDisposed();
                if (_subNodes.Count > 0)
                {
                    return _subNodes[0]; 
                }
                return null;
            }
        }

        /// <summary>
        /// last node of node list. null if there is no nodes within the list.
        /// </summary>
        public I.ITreeNode LastNode
        {
            get
            {
                CheckDisposed();
                if (_subNodes.Count > 0)
                {
                    return _subNodes[_subNodes.Count - 1];
                
                }
                return null;
            }
        }

        /// <summary>
        /// previous node object. If there is no previous, null is returned.
        /// </summary>
        public I.ITreeNode PrevNode
        {
            // Siblings are found through the parent's managed list. A top-level node whose parent
            // was never set returns null.
            get
            {
                CheckDisposed();
                if (_parentTreeNode == null) return null;
                int index = _parentTreeNode.Nodes.IndexOf(this);
                if (index - 1 > -1)
                {
                    return _parentTreeNode.Nodes[index -1];
                }
                return null;
            }
        }
       
        /// <summary>
        /// next node object. If there is no next, null is returned.
        /// </summary>
        public I.ITreeNode NextNode
        {
            get
            {
                CheckDisposed();
                if (_parentTreeNode == null) return null;
                int index = _parentTreeNode.Nodes.IndexOf(this);
                if (index + 1 < _parentTreeNode.Nodes.Count)
                {
                    return _parentTreeNode.Nodes[index + 1];
                }
                return null;
            }
        }
        #endregion

        #region public methods
        public void Expand()
        {
            QTC.TreeNode.melviren_qt_TreeNode_setExpanded(_pTreeNode, true); 
        }

        public void Collapse()
        {
            QTC.TreeNode.melviren_qt_TreeNode_setExpanded(_pTreeNode, false);
        }

        public void BeginEdit()
        {
            QTC.TreeNode.melviren_qt_TreeNode_beginEdit(_pTreeNode);
        }
        
        #region Inherited from IDisposable
        /// <summary>
        /// Children are disposed first, then the node is taken out of the view's list and deleted
        /// natively. Calling Dispose a second time throws.
        /// </summary>
        public void Dispose()
        {
            CheckDisposed();
            if (_parentTreeNode != null)
            {
                _parentTreeNode.Nodes.Remove(this);
            }
            // clear child nodes by removing all of them from memory.
            _subNodes.Clear(true); 
            _parentTreeView.RemoveNodeFromNodeList(this);
            QTC.TreeNode.delete_melviren_qt_TreeNode(_pTreeNode);
            _disposed = true;
            _tag = null;
        }
        #endregion

        #endregion


        #region internal members
        /// <summary>
        /// Returns the owner of the tree node. 
        /// </summary>
        public I.ITreeView ParentTreeView
        {
            // Asks the native node for its view, which can differ from the view passed to the
            // constructor. Control.FromPtr maps the native pointer back to the managed control.
            get { return (ITreeView)Control.FromPtr(QTC.TreeNode.melviren_qt_TreeNode_getParentTreeView(_pTreeNode));}

        }
        

        /// <summary>
        /// Returns status of disposed or not. 
        /// </summary>
        internal bool Disposed
        {
            get
            {
                return _disposed;
            }
        }

        /// <summary>
        /// Sets the parent node. 
        /// </summary>
        internal TreeNode SetParent
        {
            set
            {
                CheckDisposed();
                _parentTreeNode = value;
            }
        }

        /// <summary>
        /// Specifies whether this node is part of the tree structure
        /// </summary>
        internal virtual bool ConnectedToTree
        {
            // True only while this node's native object is attached under a connected parent. A
            // detached subtree keeps its managed children but not its native links.
            get
            {
                CheckDisposed();
                return _connectedToTree;
            }
            set
            {
                CheckDisposed();
                if (_connectedToTree == value) return;
                // it is currently connected to tree and it needs to be disconnected
                if (_connectedToTree)
                {
                    // On disconnect the flag is cleared down the whole subtree. The native
                    // children are not detached here; the caller removes the top native child.
                    foreach (I.ITreeNode child in _subNodes)
                    {
                        (child as TreeNode).ConnectedToTree = false;
                    }
                }
                else
                {
                    // it is currently disconnected and it needs to be connected
                    foreach (TreeNode child in _subNodes)
                    {
                        // On connect each child's native node is attached before the child is
                        // connected, so it can attach its own children the same way. This rebuilds
                        // the native subtree from the managed lists.
                        QTC.TreeNode.melviren_qt_TreeNode_addChild(_pTreeNode, child._pTreeNode);
                        child.ConnectedToTree = true;
                    }
                }
                
                _connectedToTree = value;
          
            }
        }
        /// <summary>
        /// Adds this node as a child to the owner
        /// </summary>
        internal virtual void AddChild(TreeNode childNode)
        {
            CheckDisposed();
            QTC.TreeNode.melviren_qt_TreeNode_addChild(_pTreeNode, childNode._pTreeNode);
        }

        /// <summary>
        /// Removes the specified node
        /// </summary>
        internal virtual void RemoveChild(int indexOfChild)
        {
            CheckDisposed();
            QTC.TreeNode.melviren_qt_TreeNode_removeChild(_pTreeNode, indexOfChild);
        }

        /// <summary>
        /// Inserts a child node at the specified position
        /// </summary>
        internal virtual void InsertChild(int indexOfChild, TreeNode childNode)
        {              
            CheckDisposed();
            QTC.TreeNode.melviren_qt_TreeNode_insertChild(_pTreeNode, indexOfChild, childNode.InternalObject);
        }
        /// <summary>
        /// Returns native qt TreeNode pointer
        /// </summary>
        public System.IntPtr InternalObject
        {
            get
            {
                CheckDisposed();
                return _pTreeNode;
            }
        }
        #endregion

        #region implementation

        /// <summary>
        /// Checks to see that the instance hasn't been disposed.
        /// </summary>
        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new System.ObjectDisposedException("TreeNode");
            }
        }
        #endregion Implementation

        #region private members
        private IntPtr   _pTreeNode;
        protected TreeView         _parentTreeView;
        private string          _text;
        private Object _tag;
        private int             _id;
        private QT.Drawing.Image    _image;
        protected bool              _connectedToTree;
        private TreeNode        _parentTreeNode;
        private TreeNodeCollection  _subNodes;
        private bool            _disposed;
        #endregion
        #endregion Public Interface Members   
    }
#endregion TreeNode

#region RootNode
    /// <summary>
    /// Implements node behavior of root node
    /// </summary>
    class RootNode : QT.TreeNode
    {
        #region Public Interface Members

        /// <summary>
        /// Constructs a RootNode
        /// </summary>
        internal RootNode(TreeView owner)
        {
            _owner = owner;
            _connectedToTree = true;
            _parentTreeView = _owner;
        }

        /// <summary>
        /// Returns the parent node, which is always null
        /// </summary>
        public override I.ITreeNode Parent
            {
                get
                {
                    return null;
                }
            }

        #endregion Public Interface Members

        #region Implementation

        /// <summary>
        /// The root stays connected no matter what, so setting this is ignored.
        /// </summary>
        internal override bool ConnectedToTree
        {
            get
            {
               return _connectedToTree;
            }
            set
            {            //does not make sense
            }
        }

        internal override void AddChild(TreeNode childNode)
        {
            QTC.RootNode.melviren_qt_TreeView_addNode(_owner.InternalQtControl, childNode.InternalObject);
        }

        internal override void RemoveChild(int indexOfChild)
        {
            QTC.RootNode.melviren_qt_TreeView_removeNode(_owner.InternalQtControl, indexOfChild);
        }
        internal override void InsertChild(int indexOfChild, TreeNode childNode)
        {
            QTC.RootNode.melviren_qt_TreeView_insertNode(_owner.InternalQtControl, indexOfChild, childNode.InternalObject);
        }
        #endregion Implementation
    
        #region Private members

        private TreeView _owner;

        #endregion Private members
    }
#endregion rootnode

    #region TreeNodeCollection
    /// <summary>
    /// Child list of a node. The managed list is the reference copy; the native children are
    /// changed only while the owner is connected, and they use the same indexes.
    /// </summary>
    public class TreeNodeCollection : I.ITreeNodeCollection
    {
        #region Construction / Destruction
        /// <summary>
        /// create a new TreeNodeCollection
        /// </summary>
        /// <param name="owner">owner of this collection.</param>
        public TreeNodeCollection(TreeNode owner)
        {
            _owner = owner;
            _items = new List<I.ITreeNode>();
        }

        #endregion Construction / Destruction

        #region Public Interface Members

        #region ICollection Members

        /// <summary>
        /// add node node
        /// </summary>
        /// <param name="node">node to add</param>
        public void Add(I.ITreeNode node)
        {
            TreeNode addedNode = node as TreeNode;
            if (addedNode == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            // The native attach happens before the managed add, so the native child index matches
            // the node's position in the list.
            addedNode.SetParent = _owner;

            if (_owner.ConnectedToTree)
            {
                _owner.AddChild(addedNode);
                addedNode.ConnectedToTree = true;
            }
            
            _items.Add(node);
        }

        /// <summary>
        /// Adds the given nodes to the end of the collection.
        /// </summary>
        /// <param name="nodes">list of nodes</param>
        public void AddRange(IEnumerable<I.ITreeNode> nodes)
        {
            // Each node is attached natively one at a time. If an item has the wrong type, the
            // earlier ones are already attached natively but none have been added to the managed
            // list.
            List<I.ITreeNode> nodeList = new List<I.ITreeNode>(nodes);
            foreach (I.ITreeNode node in nodeList)
            {
                TreeNode addedNode = node as TreeNode;
                if (addedNode == null)
                {
                    throw new InvalidOperationException("Type mismatch. Incorrect TreeNode type.");
                }
                addedNode.SetParent = _owner;
                if (_owner.ConnectedToTree)
                {
                    _owner.AddChild(addedNode);
                    addedNode.ConnectedToTree = true;
                }
            }
            _items.AddRange(nodeList);
        }

        /// <summary>
        /// Removes the specified node from the collection.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Remove(I.ITreeNode node)
        {
            TreeNode removedNode = node as TreeNode;
            if (removedNode == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            removedNode.SetParent = null;
            if (_owner.ConnectedToTree)
            {
                // The index is read before the managed removal, because RemoveChild needs the
                // native position. A node that is not in the list still loses its parent link.
                int childIndex = _items.IndexOf(removedNode);
                if (childIndex > -1)
                {
                    _owner.RemoveChild(childIndex);
                }
                removedNode.ConnectedToTree = false;
            }
            _items.Remove(node);
        }

        /// <summary>
        /// Removes the node at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            TreeNode removedNode = _items[index] as TreeNode;
            if (removedNode == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            removedNode.SetParent = null;
            if (_owner.ConnectedToTree)
            {
                _owner.RemoveChild(index);
                removedNode.ConnectedToTree = false;
            }
            _items.RemoveAt(index);
        }

        /// <summary>
        /// Inserts the node at the specified position. 
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="node">The node.</param>
        public void Insert(int index, I.ITreeNode node)
        {
            TreeNode addedNode = node as TreeNode;
            if (addedNode == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            addedNode.SetParent = _owner;

            if (_owner.ConnectedToTree)
            {
                _owner.InsertChild(index, addedNode);
                addedNode.ConnectedToTree = true;
            }

            _items.Insert(index, node);
        }


        /// <summary>
        /// Gets the number of elements contained in the Array.
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }
        #endregion ICollection Members

        #region Implementation
        /// <summary>
        /// Always removes native child 0, since each removal shifts the rest up. For example, with
        /// 3 children it removes index 0 three times. The managed list is cleared only after the
        /// loop so enumerating it is not disrupted.
        /// </summary>
        public void Clear()
        {
            foreach (TreeNode node in _owner.Nodes)
            {
                node.SetParent = null;
                _owner.RemoveChild(0);
                node.ConnectedToTree = false;
            }
            _items.Clear();
        }

        /// <summary>
        /// gets index of an item
        /// </summary>
        /// <param name="item">item to resolve index of</param>
        /// <returns>index of item</returns>
        public int IndexOf(I.ITreeNode item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// checks if collection contains item
        /// </summary>
        /// <param name="item">item to check if contained</param>
        /// <returns>true if contains, else false.</returns>
        public bool Contains(I.ITreeNode item)
        {
            return _items.Contains(item);
        }

        #endregion Implementation
        #endregion Public Interface Members
        #region Private/internal members

        /// <summary>
        /// returns the generic enumerator
        /// </summary>
        public IEnumerator<I.ITreeNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }
        #endregion Private/internal members

        #region IEnumerable Members

        /// <summary>
        /// returns the enumerator
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// add item using the IList interface
        /// </summary>
        /// <param name="value">item to add</param>
        /// <returns></returns>
        int System.Collections.IList.Add(object value)
        {
            TreeNode node_ = value as TreeNode;
            if (node_ == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            this.Add(node_);
            // Returns the position after the add; if the node is already present, the first
            // occurrence is reported.
            return _items.IndexOf(node_);
        }


        /// <summary>
        /// returns if collection contains object based on the IList interface
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>returns true if contains</returns>
        bool System.Collections.IList.Contains(object value)
        {
            TreeNode node_ = value as TreeNode;
            if (node_ == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            return this.Contains(node_);
        }


        /// <summary>
        /// gets index of an item based on the IList interface
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>index of item </returns>
        int System.Collections.IList.IndexOf(object value)
        {
            TreeNode node_ = value as TreeNode;
            if (node_ == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            return this.IndexOf(node_);
        }


        /// <summary>
        /// inserts a child item using the IList interface
        /// </summary>
        /// <param name="index">index to insert at</param>
        /// <param name="value">item to insert</param>
        void System.Collections.IList.Insert(int index, object value)
        {
            TreeNode node_ = value as TreeNode;
            if (node_ == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            this.Insert(index, node_);
        }


        /// <summary>
        /// specifies that the collection is not fixed in size
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// specifies that the collection is not read onlu
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        ///  removes an item using the IList interface
        /// </summary>
        /// <param name="value">item to remove</param>
        void System.Collections.IList.Remove(object value)
        {
            TreeNode node_ = value as TreeNode;
            if (node_ == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            this.Remove(node_);
        }


        /**
         * indexer using the IList interface
         *
         * @param index index to use
         */
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// copies items of collection using the ICollection interface
        /// </summary>
        /// <param name="array">target array</param>
        /// <param name="index">index to start from in target array</param>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// returns if collection is synchronized
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// There is no sync root; any caller that asks for one gets an exception.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region Private methods/fields

        private TreeNode _owner;
        private List<I.ITreeNode> _items;
        #endregion

        #region ITreeNodeCollection Members

        /// <summary>
        /// gets item with index
        /// </summary>
        /// <param name="index">index of item</param>
        public I.ITreeNode this[int index]
        {
            get
            {
                return _items[index];
            }
        }

        #endregion

        #region ITreeNodeCollection Members

        /// <summary>
        /// Removes all nodes from the collection, optionally disposing them.
        /// </summary>
        /// <param name="dispose">whether the removed nodes are disposed</param>
        public void Clear(bool dispose)
        {
            // Same as Clear, but with dispose set each child (and in turn its own subtree) is
            // disposed after it is detached. The native removal is done unconditionally, even when
            // the owner is not connected.
            foreach (TreeNode node in _owner.Nodes)
            {
                node.SetParent = null;
                _owner.RemoveChild(0);
                node.ConnectedToTree = false;
                if (dispose)
                    node.Dispose();
            }
            _items.Clear();
        }

        #endregion
    }
    #endregion internalTreeNodeCollection

    #endregion Classes
}
