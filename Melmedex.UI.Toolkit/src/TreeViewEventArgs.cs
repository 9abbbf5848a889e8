/*
 * Carries the TreeNode affected by a tree view event, built either directly from a wrapper node or
 * from toolkit interface args.
 */
using System;

using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
	public class TreeViewEventArgs : EventArgs
	{
        private TreeNode _node;

		public TreeViewEventArgs(TreeNode node)
		{
            this._node = node;
		}

        internal TreeViewEventArgs(Melmedex.UI.Toolkit.Interfaces.TreeViewEventArgs oldArgs)
		{
            // Node ends up null if the interface node's Tag is not a TreeNode.
            this._node = oldArgs.Node.Tag as TreeNode;
		}

        [Published]
		public TreeNode Node
		{
			get
			{
                return this._node;
			}
		}
	}
}
