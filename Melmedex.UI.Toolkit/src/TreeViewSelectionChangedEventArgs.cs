/*
 * Converts a backend tree-selection change into the public event form, translating the selected,
 * added and removed node arrays up front in the constructor. Each backend ITreeNode is mapped back
 * to the public TreeNode stored in its Tag, and each mapped array is a new array built once, so
 * every property read returns that same array instance. A null input array leaves the matching
 * property null rather than empty.
 */
namespace Melmedex.UI.Toolkit
{
    using System;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;
    using Melmedex.UI.Toolkit.Interfaces;
    using IUITreeViewSelectionChangedEventArgs = global::Melmedex.UI.Toolkit.Interfaces.TreeViewSelectionChangedEventArgs;

    /// <summary>
    /// TreeViewSelectionChangedEventArgs is published.
    /// </summary>
    [Published]
    public class TreeViewSelectionChangedEventArgs : EventArgs
    {
        TreeNode[] _selectedNodes;
        /// <summary>
        /// Creates the new args.
        /// </summary>
        /// <param name="oldArgs"></param>
        internal TreeViewSelectionChangedEventArgs(IUITreeViewSelectionChangedEventArgs oldArgs)
        {
            SetSelectedNodes(oldArgs.SelectedNodes);
            SetAddedNodes(oldArgs.AddedNodes);
            SetRemovedNodes(oldArgs.RemovedNodes);
        }
        
        /// <summary>
        /// Returns an array of selected TreeViewItems.
        /// </summary>
        [Published]
        public TreeNode[] SelectedNodes
        {
            get
            {
                return _selectedNodes;
            }
        }

        void SetSelectedNodes(ITreeNode[] selectedNodes)
        {
            // Null means the backend sent no array, and the property then stays null, while an
            // empty backend array yields an empty public array, so callers must check for both.
            if (selectedNodes == null) return;
            var selected = new TreeNode[selectedNodes.Length];
            for (var i = 0; i < selectedNodes.Length; i++)
            {
                // The `as` cast yields null for a node whose Tag is not a TreeNode, so length
                // always matches the input: three backend nodes with one untagged give a
                // three-element array holding one null.
                selected[i] = selectedNodes[i].Tag as TreeNode;
            }
            _selectedNodes = selected;
        }
        
        TreeNode[] _addedNodes;
        /// <summary>
        /// Returns an array of added TreeViewItems.
        /// </summary>
        [Published]
        public TreeNode[] AddedNodes
        {
            get
            {
                return _addedNodes;
            }
        }

        void SetAddedNodes(ITreeNode[] addedNodes)
        {
            if (addedNodes == null) return;
            var added = new TreeNode[addedNodes.Length];
            
            for (var i = 0; i < addedNodes.Length; i++)
            {
                // Same Tag mapping and null handling as for the selected nodes.
                added[i] = addedNodes[i].Tag as TreeNode;
            }
            _addedNodes = added;
        }
        
        TreeNode[] _removedNodes;
        /// <summary>
        /// Returns an array of removed TreeViewItems.
        /// </summary>
        [Published]
        public TreeNode[] RemovedNodes
        {
            get
            {
                return _removedNodes;
            }
        }

        void SetRemovedNodes(ITreeNode[] removedNodes)
        {
            if (removedNodes == null) return;
            var removed = new TreeNode[removedNodes.Length];
            for (var i = 0; i < removedNodes.Length; i++)
            {
                // Same Tag mapping and null handling as for the selected nodes.
                removed[i] = removedNodes[i].Tag as TreeNode;
            }
            _removedNodes = removed;
        }
    }
}
