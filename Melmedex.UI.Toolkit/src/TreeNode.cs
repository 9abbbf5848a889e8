using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Wraps a backend ITreeNode. The backend node's Tag always points back to this wrapper, and
    /// the navigation properties rely on that to return wrappers.
    /// </summary>
    [Published]
    public class TreeNode
    {
        private ITreeNode _treeNode;
        private TreeNodeCollection _subNodes;
        private object _tag;
        private string _name;

        /// <summary>
        /// Initializes a new instance of the TreeNode class.
        /// </summary>
        /// <param name="treeView">The milui.treeview that this TreeNode will be created on.</param>
        [Published]
        public TreeNode(Melmedex.UI.Toolkit.TreeView treeView)
        {
            // The backend node is created by the tree view, but it is not added to any collection;
            // the caller still has to add it.
            this._treeNode = treeView.GenerateITreeNode();
            this._treeNode.Tag = this;
            // The child collection wrapper is made once here, so Nodes always returns the same
            // instance.
            this._subNodes = new TreeNodeCollection(this._treeNode.Nodes);
            this._tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the TreeNode class.
        /// </summary>
        /// <param name="treeView">The milui.treeview that this TreeNode will be created on.</param>
        /// <param name="text">The text to add as the initial value of the tree node.</param>
        [Published]
        public TreeNode(Melmedex.UI.Toolkit.TreeView treeView, string text)
        {
            this._treeNode = treeView.GenerateITreeNode(text);
            this._treeNode.Tag = this;
            this._subNodes = new TreeNodeCollection(this._treeNode.Nodes);
            this._tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the TreeNode class.
        /// </summary>
        /// <param name="treeNode">The UI.Toolkit CSharp ITreeNode object associated with this TreeNode.</param>
        internal TreeNode(ITreeNode treeNode)
        {
            this._treeNode = treeNode;
            this._treeNode.Tag = this;
            this._subNodes = new TreeNodeCollection(this._treeNode.Nodes);
            this._tag = null;
        }

        /// <summary>
        /// The parent node.
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode Parent
        {
            get
            {
                // A parent whose Tag is not a TreeNode gives null, the same as having no parent.
                ITreeNode parent = _treeNode.Parent;
                if (parent != null)
                    return parent.Tag as Melmedex.UI.Toolkit.TreeNode;
                else
                    return null;
            }
        }

        /// <summary>
        /// The collection of child nodes.
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNodeCollection Nodes
        {
            get
            {
                return this._subNodes;
            }
        }

        /// <summary>
        /// The first child node.
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode FirstNode
        {
            get
            {
                ITreeNode firstNode = _treeNode.FirstNode;
                if (firstNode != null)
                    return firstNode.Tag as Melmedex.UI.Toolkit.TreeNode;
                else
                    return null;
            }
        }

        /// <summary>
        /// The last child node.
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeNode LastNode
        {
            get
            {
                ITreeNode lastNode = _treeNode.LastNode;
                if (lastNode != null)
                    return lastNode.Tag as Melmedex.UI.Toolkit.TreeNode;
                else
                    return null;
            }
        }

		/// <summary>
		/// The previous sibling node.
		/// </summary>
		[Published]
		public Melmedex.UI.Toolkit.TreeNode PreviousNode
		{
			get
			{
				ITreeNode prevNode = _treeNode.PrevNode;
				if ( prevNode != null )
					return prevNode.Tag as Melmedex.UI.Toolkit.TreeNode;
				else
					return null;
			}
		}

		/// <summary>
		/// The next sibling node.
		/// </summary>
		[Published]
		public Melmedex.UI.Toolkit.TreeNode NextNode
		{
			get
			{
				ITreeNode nextNode = _treeNode.NextNode;
				if ( nextNode != null )
					return nextNode.Tag as Melmedex.UI.Toolkit.TreeNode;
				else
					return null;
			}
		}

        /// <summary>
        /// The node's text property (i.e., the text that is displayed for the node).
        /// </summary>
        [Published]
        public string Text
        {
            get
            {
                return _treeNode.Text;
            }
            set
            {
                _treeNode.Text = value;
            }
        }

		/// <summary>
		/// Checked state of the treenode.
		/// </summary>
		[Published]
		public bool IsChecked
		{
			get
			{
				return _treeNode.Checked;
			}
			set
			{
				_treeNode.Checked = value;
			}
		}

        /// <summary>
        /// Not thread safe. Defaulted to null. You can associate this tree node with anything you like.
        /// </summary>
        public object Tag
        {
            // Kept only on the wrapper and never passed to the backend node, whose Tag is kept for
            // the wrapper link.
            get
            {
                return this._tag;
            }
            set
            {
                this._tag = value;
            }
        }

		/// <summary>
		/// Gets or sets the name of the tree node.
		/// </summary>
		[Published]
		public string Name
		{
			get
			{
                // Name is held only on the wrapper; the backend node never sees it.
                return this._name;
			}
			set
            {
                this._name = value;
			}
		}


        /// <summary>
        /// Boolean which tells us if the tree node is expanded in the tree view.
        /// </summary>
        [Published]
        public bool IsExpanded
        {
            get
            {
                return    _treeNode.IsExpanded;
            }
        }

		/// <summary>
		/// The foreground color of the tree node.
		/// </summary>
		[Published]
		public Melmedex.Utilities.Color ForeColor
		{
			get
			{
				return _treeNode.ForeColor;
			}

			set
			{
				_treeNode.ForeColor = value;
			}
		}

        /// <summary>
        /// The background color of the tree node.
        /// </summary>
        [Published]
        public Melmedex.Utilities.Color BackColor
        {
            get
            {
                return _treeNode.BackColor;
            }

            set
            {
                _treeNode.BackColor = value;
            }
        }

        /// <summary>
        /// The image for this tree node. Set to null to unset it.
        /// </summary>
        [Published]
        public Image Image
        {
            get
            {
                // The returned Image is the wrapper found through the backend image's Tag, so an
                // image without a wrapper Tag reads as null.
                Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image = _treeNode.Image;
                if(image == null)
                    return null;
                return image.Tag as Image;
            }
            set
            {
                // Setting null clears the backend image. Any other value passes its internal image
                // on.
                if(value != null)
                    _treeNode.Image = value.InternalImage;
                else
                    _treeNode.Image = null;
            }
        }

        /// <summary>
        /// The size of the tree node.
        /// </summary>
        [Published]
        public Size Size
        {
            get 
            {
                return _treeNode.Size;
            }
        }

        /// <summary>
        /// Expands the tree node.
        /// </summary>
        [Published]
        public void Expand()
        {
            _treeNode.Expand();
        }

        /// <summary>
        /// Collapses the tree node.
        /// </summary>
        [Published]
        public void Collapse()
        {
            _treeNode.Collapse();
        }

        /// <summary>
        /// The underlying interface treenode.
        /// </summary>
        internal ITreeNode InternalNode
        {
            get { return this._treeNode; }
        }

        /// <summary>
        /// Gets the parent treeview (null if the node has not been added yet.)
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.TreeView ParentTreeView
        {
            get
            {
                // Null until the node has been added to a tree view.
                Melmedex.UI.Toolkit.Interfaces.ITreeView parentView = _treeNode.ParentTreeView;
                if (parentView == null) return null;
                return parentView.Tag as Melmedex.UI.Toolkit.TreeView;
            }
        }
    }
}
