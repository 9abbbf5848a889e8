using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Thin wrapper over a backend ITreeNodeCollection; the elements are recovered as TreeNode
    /// wrappers through each backend node's Tag.
    /// </summary>
    [Published]
	/// <summary>
	/// Developer can use this to add new tree nodes
	/// </summary>
	public class TreeNodeCollection : IToolkitList<TreeNode>
	{
		private ITreeNodeCollection _treeNodeCollection;

		/// <summary>
		/// Use this to add new tree nodes
		/// </summary>
		/// <param name="treeNodeCollection"></param>
		public TreeNodeCollection ( ITreeNodeCollection treeNodeCollection )
		{
			this._treeNodeCollection = treeNodeCollection;
		}

		/// <summary>
		/// Add a new node to current tree view
		/// </summary>
		/// <param name="node"></param>
        [Published]
        public void Add(TreeNode node)
		{
            this._treeNodeCollection.Add(node.InternalNode);
		}

		/// <summary>
		/// Add a range of new node to current tree view
		/// </summary>
		/// <param name="nodes"></param>
        [Published]
        public void AddRange(System.Collections.Generic.IEnumerable<TreeNode> nodes)
		{
            // Nodes are added one by one; if one add throws, the nodes before it stay added. A
            // null sequence throws here.
            foreach(TreeNode node in nodes)
            {
                this._treeNodeCollection.Add(node.InternalNode);
            }
		}

		/// <summary>
		/// Removes the specified tree node from this tree view
		/// </summary>
		/// <param name="node"></param>
        [Published]
        public void Remove(TreeNode node)
		{
            this._treeNodeCollection.Remove(node.InternalNode);
		}

        /// <summary>
        /// Removes the specified tree node from this tree view
        /// </summary>
        /// <param name="index"></param>
        [Published]
        public void RemoveAt(int index)
        {
            this._treeNodeCollection.RemoveAt(index);
        }

        /// <summary>
        /// Inserts a new node at a specific location in the collection
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        [Published]
        public void Insert(int index, TreeNode node)
        {
            this._treeNodeCollection.Insert(index, node.InternalNode);
        }

        /// <summary>
        /// Clears this collection, removes all nodes from parent tree view
        /// </summary>
        [Published]
        public void Clear()
        {
            this._treeNodeCollection.Clear();
        }

        /// <summary>
        /// Clears this collection, removes all nodes from parent tree view
        /// </summary>
        [Published]
        public void Clear(bool dispose)
        {
            _treeNodeCollection.Clear(dispose);
        }

        /// <summary>
        /// Determine whether this collection contains a specific item.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        [Published]
        public bool Contains(TreeNode node)
        {
            return ((System.Collections.IList)this._treeNodeCollection).Contains(node.InternalNode);
        }

        /// <summary>
        /// Determine whether this collection contains an item with a Text that matches the input string.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [Published]
        public bool ContainsKey(string key)
        {
            // Null or empty keys never match, so this returns false even if a node has empty text.
            if (String.IsNullOrEmpty(key))
            {
                return false;
            }

            foreach (ITreeNode node in this._treeNodeCollection)
            {
                // Ordinal, case-sensitive match on the direct children only; a node whose Text is
                // null throws here.
                if (node.Text.Equals(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Find all tree node which contains exactly the same string as the input
        /// </summary>
        /// <param name="key"></param>
        /// <param name="searchAllChildren"></param>
        /// <returns></returns>
        [Published]
        public TreeNode[] Find(string key, bool searchAllChildren)
        {
            // Matches from this level come first; then, if requested, children are searched
            // depth-first in collection order.
            ArrayList foundTreeNodes =  FindInternal(key, searchAllChildren, this, new ArrayList());
            TreeNode[] itemCollection = new TreeNode[foundTreeNodes.Count];
            foundTreeNodes.CopyTo(itemCollection, 0);
            return itemCollection;
        }

        /// <summary>
        /// Each level appends to the shared list that is passed in and returns that same list; null
        /// inputs give null.
        /// </summary>
        private ArrayList FindInternal(string key, bool searchAllChildren, TreeNodeCollection treeNodeCollectionToLookIn, ArrayList foundTreeNodes)
        {
            if ((treeNodeCollectionToLookIn == null) || (foundTreeNodes == null))
            {
                return null;
            }

            // Perform the search on the current level.
            for (int i = 0; i < treeNodeCollectionToLookIn.Count; i++)
            {
                // Text.Equals is an exact, case-sensitive match, and a null key never matches a
                // node.
                if ((treeNodeCollectionToLookIn[i] != null) && treeNodeCollectionToLookIn[i].Text.Equals(key))
                {
                    foundTreeNodes.Add(treeNodeCollectionToLookIn[i]);
                }
            }

            // Optional recursive search for controls in child collections.
            if (searchAllChildren)
            {
                for (int i = 0; i < treeNodeCollectionToLookIn.Count; i++)
                {
                    // Only nodes with at least one child are searched further, which avoids extra
                    // calls on leaf nodes.
                    if ((treeNodeCollectionToLookIn[i] != null) && (treeNodeCollectionToLookIn[i].Nodes != null) && (treeNodeCollectionToLookIn[i].Nodes.Count > 0))
                    {
                        // If it has any TreeNodes, then recurse deeper.
                        foundTreeNodes = FindInternal(key, searchAllChildren, treeNodeCollectionToLookIn[i].Nodes, foundTreeNodes);
                    }
                }
            }

            return foundTreeNodes;
        }

        /// <summary>
        /// Retrieves the index of the specified tree node in the collection
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        [Published]
        public Int32 IndexOf(TreeNode node)
        {
            return ((System.Collections.IList)_treeNodeCollection).IndexOf(node.InternalNode);
        }

        /// <summary>
        /// The number of direct child nodes
        /// </summary>
        [Published]
        public int Count
        {
            get
            {
                return _treeNodeCollection.Count;
            }
        }

        [Published]
        public IEnumerator<TreeNode> GetEnumerator()
        {
            return new TagEnumerator<TreeNode>(_treeNodeCollection.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TagEnumerator<TreeNode>(_treeNodeCollection.GetEnumerator());
        }

        [Published]
        public TreeNode this[int index]
        {
            get
            {
                // Gives null when the backend node's Tag is not a TreeNode.
                return _treeNodeCollection[index].Tag as TreeNode;
            }
        }

        #region IList Members

        int IList.Add(object value)
        {
            TreeNode item = value as TreeNode;
            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            Add(item);
            // The position comes from a second search after the add, so a node that appears twice
            // reports its first index.
            return IndexOf(item);
        }

        bool IList.Contains(object value)
        {
            TreeNode item = value as TreeNode;
            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            return Contains(item);
        }

        int IList.IndexOf(object value)
        {
            TreeNode item = value as TreeNode;
            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            return IndexOf(item);
        }

        void IList.Insert(int index, object value)
        {
            TreeNode item = value as TreeNode;
            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            Insert(index, item);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            TreeNode item = value as TreeNode;
            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            Remove(item);
        }

        object IList.this[int index]
        {
            get { return this[index]; }

            // Elements cannot be replaced by index; remove and insert instead.
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // Throws rather than returning a lock object, so callers must not lock on SyncRoot.
            get { throw new NotSupportedException(); }
        }
        #endregion
    }
}
