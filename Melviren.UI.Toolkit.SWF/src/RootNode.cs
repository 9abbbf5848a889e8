/*
 * Stands for a tree view's top level: it reports no parent or WinForms node, and its children go
 * straight into the owning control's Nodes.
 */
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SD;

namespace Melmedex.UI.Toolkit.SWF
{
    class RootNode : TreeNode
    {
        TreeView _owner;

        internal RootNode(TreeView owner)
        {
            _owner = owner;
            // Undoes the node built by the base constructor, so members that read _node do not
            // work on a root.
            _node = null;
        }

        public override ITreeNode Parent
        {
            get { return null; }
        }

        internal override System.Windows.Forms.TreeNode InternalObject
        {
            get { return null; }
        }

        internal override System.Windows.Forms.TreeNodeCollection InternalTreeNodeCollection
        {
            get { return _owner.InternalObject.Nodes; }
        }
    }
}
