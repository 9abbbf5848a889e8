using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Takes a snapshot of the selection when it is built. Coordinates are read live from the
    /// backend args each time.
    /// </summary>
    [Published]
    public class TreeViewContextMenuEventArgs : EventArgs
    {
        private Melmedex.UI.Toolkit.Interfaces.TreeViewContextMenuEventArgs _oldArgs;
        private TreeNode[] _selectedNodes;

        internal TreeViewContextMenuEventArgs(Melmedex.UI.Toolkit.Interfaces.TreeViewContextMenuEventArgs oldArgs)
        {
            this._oldArgs = oldArgs;
            // Copied once here, so SelectedNodes does not change if the selection changes after
            // the event.
            this.SetSelectedNodes(oldArgs.SelectedNodes);
        }

        /// <summary>
        /// Gets the currently selected nodes at the time of the event.
        /// </summary>
        [Published]
        public System.Collections.ObjectModel.ReadOnlyCollection<TreeNode> SelectedNodes
        {
            get
            {
                // A new read-only view is made on every call, but all of them share the same
                // array.
                return new System.Collections.ObjectModel.ReadOnlyCollection<TreeNode>(this._selectedNodes);
            }
        }


        /// <summary>
        /// Gets the x-coordinate of the point relative to the tree view at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public int X
        {
            get
            {
                return this._oldArgs.X;
            }
        }

        /// <summary>
        /// Gets the y-coordinate of the point relative to the tree view at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public int Y
        {
            get
            {
                return this._oldArgs.Y;
            }
        }

        /// <summary>
        /// Gets the point relative to the tree view at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public Point Location
        {
            get
            {
                int x = this._oldArgs.X;
                int y = this._oldArgs.Y;
                return new Point(x, y);
            }
        }

        /// <summary>
        /// Gets the x-coordinate on the global scale at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public int GlobalX
        {
            get
            {
                return this._oldArgs.GlobalX;
            }
        }

        /// <summary>
        /// Gets the y-coordinate on the global scale at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public int GlobalY
        {
            get
            {
                return this._oldArgs.GlobalY;
            }
        }

        /// <summary>
        /// Gets the point on the global scale at which the context menu is to be positioned.
        /// </summary>
        [Published]
        public Melmedex.UI.Toolkit.Drawing.Point GlobalLocation
        {
            get
            {
                int globalX = this._oldArgs.GlobalX;
                int globalY = this._oldArgs.GlobalY;
                return new Point(globalX, globalY);
            }
        }

        private void SetSelectedNodes(ITreeNode[] selectedNodes)
        {
            // Null backend entries throw here; an entry whose Tag is not a TreeNode becomes a null
            // element.
            int nSelectedNodes = selectedNodes.Length;
            _selectedNodes = new TreeNode[nSelectedNodes];
            for (int i = 0; i < nSelectedNodes; i++)
                _selectedNodes[i] = selectedNodes[i].Tag as TreeNode;
        }
    }
}
