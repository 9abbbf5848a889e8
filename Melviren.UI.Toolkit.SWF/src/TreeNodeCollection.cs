/*
 * Keeps an ordered list of wrapper nodes in step with the owner's native child collection. Every
 * mutator first casts the incoming node to the concrete TreeNode, then changes the native
 * collection reached through the owner's InternalTreeNodeCollection, then sets or clears the
 * node's parent link, and last updates the list. Count, indexing, lookup and enumeration read only
 * the list, so the two stay matched only while every change goes through this class. The
 * non-generic IList members cast their object arguments and forward to the typed methods.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class TreeNodeCollection : ITreeNodeCollection
    {
        private TreeNode _owner;
        /// <summary>
        /// Source for Count, indexing and enumeration; its order must match the native collection
        /// so that Insert and RemoveAt indexes mean the same item in both.
        /// </summary>
        private List<ITreeNode> _items;

        public TreeNodeCollection(TreeNode owner)
        {
            _owner = owner;
            _items = new List<ITreeNode>();
        }

        public void Add(ITreeNode node)
        {
            TreeNode nd = node as TreeNode;
            // A null argument also fails the cast and throws here, before anything changes.
            if (nd == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            // Native side first: if WinForms rejects the node, the list and the parent link stay
            // untouched.
            _owner.InternalTreeNodeCollection.Add(nd.InternalObject);
            nd.SetParent = _owner;
            _items.Add(node);
        }

        public void AddRange(IEnumerable<ITreeNode> nodes)
        {
            // Native nodes are gathered and then added in a single AddRange call rather than one
            // at a time.
            List<System.Windows.Forms.TreeNode> subNodes = new List<System.Windows.Forms.TreeNode>();
            foreach (ITreeNode node in nodes)
            {
                TreeNode nd = node as TreeNode;
                if (nd == null)
                {
                    // Raises InvalidOperationException here, where the single-node methods raise
                    // ArgumentException.
                    throw new InvalidOperationException("Type mismatch. Incorrect TreeNode type.");
                }
                subNodes.Add(nd.InternalObject);
                nd.SetParent = _owner;
            }

            _owner.InternalTreeNodeCollection.AddRange(subNodes.ToArray());
            // Enumerates nodes a second time, so the sequence must yield the same items on both
            // passes.
            _items.AddRange(nodes);
        }

        public void Remove(ITreeNode node)
        {
            TreeNode nd = node as TreeNode;
            if (nd == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }

            _owner.InternalTreeNodeCollection.Remove(nd.InternalObject);
            nd.SetParent = null;
            // List.Remove does nothing when the node is absent.
            _items.Remove(node);
        }

        public void RemoveAt(int index)
        {
            // An out-of-range index throws from the list indexer before either collection changes.
            TreeNode nd = _items[index] as TreeNode;
            if (nd == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            _owner.InternalTreeNodeCollection.Remove(nd.InternalObject);
            nd.SetParent = null;
            _items.RemoveAt(index);
        }

        public void Insert(int index, ITreeNode node)
        {
            TreeNode nd = node as TreeNode;
            if (nd == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            // The same index is used for both collections, which works only while they hold the
            // same items in the same order.
            _owner.InternalTreeNodeCollection.Insert(index, nd.InternalObject);
            nd.SetParent = _owner;
            _items.Insert(index, node);
        }

        public int Count
        {
            // Counts the wrapper list, not the native collection.
            get { return _items.Count; }
        }

        public void Clear()
        {
            // Walks the owner's Nodes, normally this collection, to clear each parent link before
            // both collections are emptied; the cast to TreeNode holds because every adding method
            // checks that type first.
            foreach (TreeNode node in _owner.Nodes)
            {
                node.SetParent = null;
            }
            _owner.InternalTreeNodeCollection.Clear();
            _items.Clear();
        }

        public int IndexOf(ITreeNode item)
        {
            // Returns -1 when absent; TreeNode defines no Equals, so matching is by reference.
            return _items.IndexOf(item);
        }

        public bool Contains(ITreeNode item)
        {
            return _items.Contains(item);
        }

        public IEnumerator<ITreeNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ITreeNode this[int index]
        {
            get { return _items[index]; }
        }

        public void Clear(bool dispose)
        {
            // Performs the same steps as Clear().
            foreach (TreeNode node in _owner.Nodes)
            {
                node.SetParent = null;
            }
            _owner.InternalTreeNodeCollection.Clear();
            _items.Clear();
        }

        #region ListInterface
        int IList.Add(object value)
        {
            TreeNode node = value as TreeNode;
            if (node == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            Add(node);
            // Returns the first index of the node, so a node added twice reports its earlier
            // position.
            return _items.IndexOf(node);
        }

        bool IList.Contains(object value)
        {
            TreeNode node = value as TreeNode;
            if (node == null)
            {
                // A non-TreeNode argument throws instead of returning false.
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            return Contains(node);
        }

        int IList.IndexOf(object value)
        {
            TreeNode node = value as TreeNode;
            if (node == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            return IndexOf(node);
        }

        void IList.Insert(int index, object value)
        {
            TreeNode node = value as TreeNode;
            if (node == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            Insert(index, node);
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
            TreeNode node = value as TreeNode;
            if (node == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect TreeNode type.");
            }
            Remove(node);
        }

        object IList.this[int index]
        {
            get
            {
                return _items[index];
            }
            set
            {
                // Items can be added, inserted and removed, but not replaced through the indexer.
                throw new NotSupportedException();
            }
        }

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
            get { throw new NotSupportedException(); }
        }
        #endregion
    }
}
