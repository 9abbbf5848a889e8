/*
 * Event arguments that record which tree nodes and cells a user action involves, keyed by node,
 * with column -1 standing for the whole node. The key-event variant also carries the originating
 * key arguments.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Views
{
    public class TreeNodeEventArgs
    {
        private Dictionary<TreeNodeInfo, List<int>> _nodes = new Dictionary<TreeNodeInfo, List<int>>();

        internal TreeNodeEventArgs()
        {
        }

        internal void AddNode(TreeNodeInfo node)
        {
            AddNode(node, -1);
        }

        /// <summary>
        /// Repeated calls append again, so the same column can appear more than once in a node's
        /// list.
        /// </summary>
        internal void AddNode(TreeNodeInfo node, int column)
        {
            if (!_nodes.ContainsKey(node))
            {
                _nodes[node] = new List<int>();
            }
            _nodes[node].Add(column);
        }

        public System.Collections.Generic.IEnumerable<TreeNodeInfo> SelectedNodes
        {
            get { return _nodes.Keys; }
        }

        public bool IsNodeSelected(TreeNodeInfo node)
        {
            // A node added only with specific columns is listed in SelectedNodes but is not
            // counted as selected here.
            return _nodes.ContainsKey(node) && _nodes[node].Contains(-1);
        }

        public int[] SelectedCells(TreeNodeInfo node)
        {
            if (_nodes.ContainsKey(node))
            {
                return _nodes[node].ToArray();
            }
            // An unknown node yields an empty array, never null.
            return new int[0];
        }
    }

    public class TreeNodeKeyEventArgs : TreeNodeEventArgs
    {
        private Melmedex.UI.Toolkit.KeyEventArgs _args;

        internal TreeNodeKeyEventArgs(Melmedex.UI.Toolkit.KeyEventArgs args)
        {
            _args = args;
        }

        public Melmedex.UI.Toolkit.KeyEventArgs KeyArgs
        {
            get { return _args; }
        }
    }
}
