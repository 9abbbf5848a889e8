/*
 * Wraps a WinForms tree node, keeping its own list of child wrappers and its own parent link
 * beside the native node. Each constructor builds the native node, points its Tag back at the
 * wrapper, creates the child collection and registers the wrapper in a static list that supplies
 * ID. Text, check state, colours, bounds and expansion are read from or written to the native
 * node, while Tag, Selected and Image live only in the wrapper. The child collection sets the
 * parent link through SetParent when it adds or removes a node, and RootNode overrides the
 * internal properties so that top-level children land in the tree view itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Melmedex.Utilities;

using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.SWF
{
    public class TreeNode : ITreeNode, ITag
    {
        #region Data members
        /// <summary>
        /// Shared by every instance; each constructor adds its node here and keeps the number
        /// AddItem returns as ID.
        /// </summary>
        private static Id2ObjectList<TreeNode> _masterNodeList = new Id2ObjectList<TreeNode>();
        protected System.Windows.Forms.TreeNode _node;
        private int _id;
        private object _tag;
        private Melmedex.UI.Toolkit.SD.Image _image;
        private TreeNode _parentTreeNode;
        private TreeNodeCollection _subNodes;
        private bool _selected = false;
        private int _boundsWidthShift = 0;
        #endregion

        #region Constructors
        public TreeNode()
        {
            _node = new System.Windows.Forms.TreeNode();
            // Lets code holding the WinForms node get back to this wrapper; the public Tag
            // property uses a separate field, so this link is left alone.
            _node.Tag = this;
            _subNodes = new TreeNodeCollection(this);
            _id = _masterNodeList.AddItem(this);
        }

        public TreeNode(string text)
        {
            // Same steps as the parameterless constructor, with the native node given its text.
            _node = new System.Windows.Forms.TreeNode(text);
            _node.Tag = this;
            _subNodes = new TreeNodeCollection(this);
            _id = _masterNodeList.AddItem(this);
        }
        #endregion

        #region Public Properties
        public string Text
        {
            get { return _node.Text; }
            set { _node.Text = value; }
        }

        public bool Checked
        {
            get { return _node.Checked; }
            set { _node.Checked = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Rectangle Bounds
        {
            get {
                // Only the width changes; X, Y and Height stay as the native node reports them.
                // Example: native width 80 with shift 20 gives 100; a negative shift narrows it.
                if (_boundsWidthShift != 0)
                {
                    Rectangle bounds = _node.Bounds;
                    return new Rectangle(bounds.X, bounds.Y, bounds.Width + _boundsWidthShift, bounds.Height);
                }
                return _node.Bounds;  
            }
        }

        public int SetBoundsWidthShift
        {
            // Write-only; the value is applied on every later Bounds read until it is set back to
            // 0.
            set { _boundsWidthShift = value; }
        }

        public int ID
        {
            get { return _id; }
        }

        public bool Selected
        {
            get { return _selected; }
            // Kept only in this field; setting it does not select the native node or change the
            // tree view's selection.
            set { _selected = value; }
        }

        public bool IsExpanded
        {
            get { return _node.IsExpanded; }
        }

        public Melmedex.Utilities.Color ForeColor
        {
            get { return DrawingFunctions.ConvertSDColor(_node.ForeColor); }
            set { _node.ForeColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        public Melmedex.Utilities.Color BackColor
        {
            get { return DrawingFunctions.ConvertSDColor(_node.BackColor); }
            set { _node.BackColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        /// <summary>
        /// Get and Set the imge for the node
        /// </summary>
        public IImage Image
        {
            get { return _image; }
            // Stored in the wrapper only; null clears it, and any IImage not of the SD Image type
            // raises ArgumentException without changing the current image.
            set
            {
                if (value == null)
                {
                    _image = null;
                    return;
                }
                Melmedex.UI.Toolkit.SD.Image img = value as Melmedex.UI.Toolkit.SD.Image;
                if (img == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }
                _image = img;
            }
        }

        public Melmedex.UI.Toolkit.Drawing.Size Size
        {
            get { return DrawingFunctions.ConvertSDSize(_node.Bounds.Size); }
        }

        public virtual ITreeNode Parent
        {
            // A node whose parent is a RootNode sits at the top level, so callers see null, just
            // as they do for a node never added.
            get { return (_parentTreeNode is RootNode) ? null : _parentTreeNode; }
        }

        public virtual ITreeNodeCollection Nodes
        {
            get { return _subNodes; }
            // Replaces only the wrapper list; the native children stay where they are. A null
            // value also fails the cast and so throws ArgumentException.
            set
            {
                TreeNodeCollection subNodes = value as TreeNodeCollection;
                if (subNodes == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect TreeNodeCollection type.");
                }
                _subNodes = subNodes;
            }
        }

        public ITreeNode FirstNode
        {
            // An empty collection gives null rather than throwing.
            get { return (_subNodes.Count > 0) ? _subNodes[0] : null; }
        }

        public ITreeNode LastNode
        {
            get { return (_subNodes.Count > 0) ? _subNodes[_subNodes.Count - 1] : null; }
        }

        public ITreeNode PrevNode
        {
            get 
            {
                if (_parentTreeNode == null)
                    return null;

                // Uses the raw parent field, so top-level nodes, whose parent is a RootNode, still
                // find siblings. Example: at index 3 this returns item 2; at index 0, or when not
                // found (-1), the test fails and null is returned.
                int index = _parentTreeNode.Nodes.IndexOf(this);
                if (index - 1 > -1)
                {
                    return _parentTreeNode.Nodes[index - 1];
                }
                return null; 
            }
        }

        public ITreeNode NextNode
        {
            get
            {
                if (_parentTreeNode == null)
                    return null;

                int index = _parentTreeNode.Nodes.IndexOf(this);
                // Example: index 2 in a collection of 3 gives 3, which is not below Count, so the
                // last node returns null.
                if (index + 1 < _parentTreeNode.Nodes.Count)
                {
                    return _parentTreeNode.Nodes[index + 1];
                }
                return null;
            }
        }
        #endregion

        #region Public Methods
        public void Expand()
        {
            _node.Expand();
        }

        public void Collapse()
        {
            _node.Collapse();
        }

        public void BeginEdit()
        {
            // A node not yet placed in a tree view cannot be edited, so this returns quietly.
            if (_node.TreeView == null)
                return;
            // WinForms BeginEdit throws InvalidOperationException unless the tree's LabelEdit is
            // on; this turns it on and leaves it on afterwards.
            if (!(_node.TreeView.LabelEdit)) _node.TreeView.LabelEdit = true;
            _node.BeginEdit();
        }
        #endregion

        #region Public Methods (TEMP)
        public ITreeView ParentTreeView
        {
            // Reads the wrapper the tree view stores in its Tag; the as cast yields null when Tag
            // holds anything else.
            get { return _node.TreeView.Tag as ITreeView; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Ideally, we should simply use the stock SWF mechanisms of setting up parents
        /// But we do not know what SWF control our tree node is finally 'Added' to
        /// So, until we figure out a mechanism out of this problem, we need to explicitly
        /// set the parent node.
        /// </summary>
        internal TreeNode SetParent
        {
            // TreeNodeCollection sets this to its owner on add and insert, and to null on remove
            // and clear.
            set { _parentTreeNode = value; }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Virtual so RootNode can return null and redirect its children to the control;
        /// TreeNodeCollection adds and removes native nodes through these two properties.
        /// </summary>
        internal virtual System.Windows.Forms.TreeNode InternalObject
        {
            get { return _node; }
        }
        internal virtual System.Windows.Forms.TreeNodeCollection InternalTreeNodeCollection
        {
            get { return _node.Nodes; }
        }
        #endregion
    }
}
