namespace Melmedex.UI.Toolkit
{
    using System;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;
    using Melmedex.UI.Toolkit.Interfaces;
    using Melmedex.UI.Toolkit.Drawing;
    using IUITreeViewItemDoubleClickedEventArgs = global::Melmedex.UI.Toolkit.Interfaces.TreeViewItemDoubleClickedEventArgs;
    
    /// <summary>
    /// Arguments for a TreeViewItem double-click event.
    /// </summary>
    [Published]
    public class TreeViewItemDoubleClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Backend arguments are kept so the coordinate properties read straight through to them on
        /// every access.
        /// </summary>
        IUITreeViewItemDoubleClickedEventArgs _oldArgs;
        TreeNode _selectedNode;

        /// <summary>
        /// Assumes oldArgs and its SelectedNode are non-null; a null node makes the cast in
        /// SetSelectedNode throw.
        /// </summary>
        internal TreeViewItemDoubleClickedEventArgs(IUITreeViewItemDoubleClickedEventArgs oldArgs)
        {
            _oldArgs = oldArgs;
            SetSelectedNode(oldArgs.SelectedNode);
        }

        /// <summary>
        /// Gets the selected node.
        /// </summary>
        [Published]
        public TreeNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }
        }

        /// <summary>
        /// Gets the local X.
        /// </summary>
        [Published]
        public int X
        {
            get
            {
                return _oldArgs.X;
            }
        }

        /// <summary>
        /// Gets the local Y.
        /// </summary>
        [Published]
        public int Y
        {
            get
            {
                return _oldArgs.Y;
            }
        }

        /// <summary>
        /// Gets the local location.
        /// </summary>
        [Published]
        public Point Location
        {
            // A new Point is built on each read from the current X and Y values.
            get
            {
                return new Point(_oldArgs.X, _oldArgs.Y);
            }
        }

        /// <summary>
        /// Gets the global X.
        /// </summary>
        [Published]
        public int GlobalX
        {
            get
            {
                return _oldArgs.GlobalX;
            }
        }

        /// <summary>
        /// Gets the global Y.
        /// </summary>
        [Published]
        public int GlobalY
        {
            get
            {
                return _oldArgs.GlobalY;
            }
        }

        /// <summary>
        /// Gets the global location.
        /// </summary>
        [Published]
        public Point GlobalLocation
        {
            get
            {
                return new Point(_oldArgs.GlobalX, _oldArgs.GlobalY);
            }
        }

        /// <summary>
        /// The backend node carries the toolkit TreeNode in its Tag; a node not implementing ITag
        /// throws, and a Tag of another type yields null.
        /// </summary>
        void SetSelectedNode(ITreeNode selectedNode)
        {
            _selectedNode = selectedNode.Tag as TreeNode;
        }
    }
}
