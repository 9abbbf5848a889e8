/*
 * Keeps a managed list of ListViewItem wrappers in step with the native items of the owning
 * ListView. Every add, insert and remove changes both _items and the parent, so a position in
 * _items is the position handed to the parent's RemoveItem. Only concrete ListViewItem instances
 * are accepted: the typed Add, AddRange, Insert and Remove, and every object-typed IList member,
 * reject other implementations with an exception. Reads such as the indexer, Count, IndexOf,
 * Contains and enumeration use only the managed list. ItemFromIntPtr maps a native item pointer
 * back to its wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// This represents a collection of <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> objects
    /// that are in an Melmedex.UI.Toolkit.QT.ListView.
    /// </summary>
    public class ListViewItemCollection : IListViewItemCollection, IToolkitList<IListViewItem>
    {
        #region Constructors
        /// <summary>
        /// Starts empty; the parent is the ListView whose native items this list mirrors.
        /// </summary>
        internal ListViewItemCollection(ListView parent)
        {
            _parent = parent;
            _items = new List<IListViewItem>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds an item to the listview. The item is initialized using default values.
        /// </summary>
        /// <returns>Returns the created <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see>.</returns>
        public IListViewItem Add()
        {
            // The new item keeps its default values and goes to the end of both the managed list
            // and the parent.
            ListViewItem item = new ListViewItem();
            _items.Add(item);
            _parent.AddItem(item);
            return item;
        }

        /// <summary>Adds an item to the listview.</summary>
        /// <param name="item">The <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> to add.</param>
        public void Add(IListViewItem item)
        {
            // Any other IListViewItem implementation, or null, fails this cast and is rejected
            // before either list changes.
            ListViewItem qtListViewItem = item as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            _items.Add(qtListViewItem);
            _parent.AddItem(qtListViewItem);
        }

        /// <summary>
        /// Adds items to a listview.
        /// </summary>
        /// <param name="items">
        /// An array of type <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> containing the items to add.
        /// </param>
        public void AddRange(IEnumerable<IListViewItem> items)
        {
            // Every item is checked before any is added. If one item has the wrong type,
            // InvalidOperationException is thrown and neither the managed list nor the parent
            // changes.
            List<ListViewItem> list = new List<ListViewItem>();
            foreach (IListViewItem item in items)
            {
                ListViewItem qtListViewItem = item as ListViewItem;
                if (qtListViewItem == null)
                {
                    throw new InvalidOperationException("Type mismatch. Incorrect ListViewItem type.");
                }

                list.Add(qtListViewItem);
            }
            // The managed list is extended first and the parent gets the same items in the same
            // order in one call.
            _items.AddRange(list.ToArray());
            _parent.AddRange(list.ToArray());
        }

        /// <summary>
        /// Removes a specific <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> from the collection.
        /// </summary>
        /// <param name="item">The <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> to remove.</param>
        public void Remove(IListViewItem item)
        {
            ListViewItem qtListViewItem = item as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            // The index is taken before the managed removal so it still matches the item's native
            // position. An item not in the list is ignored without error.
            int index = _items.IndexOf(qtListViewItem);
            if (index < 0)
            {
                return;
            }
            // The native item goes first, then the managed entry. Swapping these would shift
            // _items before the index is used.
            _parent.RemoveItem(index);
            _items.Remove(qtListViewItem);
        }

        /// <summary>
        /// Removes an item at a specified index.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            // Valid indices run from 0 to Count-1. For an empty collection every index throws.
            if (index < 0 || index >= _items.Count)
                throw new ArgumentOutOfRangeException("index");

            // Selection-changed notifications from the parent are switched off while one item
            // leaves both lists and switched back on afterwards.
            _parent.SuppressSelectedIndexChangedEvent = true;
            _parent.RemoveItem(index);
            _items.RemoveAt(index);
            _parent.SuppressSelectedIndexChangedEvent = false;
        }

        /// <summary>
        /// Removes all <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> from the collection.
        /// </summary>
        public void Clear()
        {
            // Index 0 is removed until nothing is left, so each removal goes through RemoveAt with
            // its range check and event suppression. Three items take three calls.
            while (_items.Count != 0)
            {
                RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns an enumerator that can be used to iterate through the list view item collection.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        public IEnumerator<IListViewItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }
        #endregion

        #region Private Methods

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Linear search comparing each wrapper's native handle with the given pointer; returns the
        /// first match, or null when the pointer belongs to no item here.
        /// </summary>
        internal ListViewItem ItemFromIntPtr(IntPtr pListViewItem)
        {
            foreach (ListViewItem item in _items)
            {
                if (item.InternalObject == pListViewItem)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Not virtual; the object-typed IList.Insert forwards here after its own type check.
        /// </summary>
        public void Insert(int index, IListViewItem item)
        {
            ListViewItem qtListViewItem = item as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            // An index past the last position appends to the managed list. With Count 3, index 5
            // goes to the end, while index 1 is inserted in place. A negative index reaches
            // List.Insert, which throws before the parent is called.
            if (_items.Count - 1 < index)
            {
                _items.Add(qtListViewItem);
            }
            else
            {
                _items.Insert(index, qtListViewItem);
            }
            // The parent receives the index exactly as the caller gave it.
            _parent.AddItemAt(index, qtListViewItem);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ListViewItem qtListViewItem = value as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            Insert(index, qtListViewItem);
        }

        /// <summary>
        /// Gets a <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> from the
        /// <see cref="T:Melmedex.UI.Toolkit.QT.ListView.ListViewItemCollection">ListViewItemCollection</see> at the specified index.
        /// </summary>
        /// <param name="index">The index of the <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> in the collection.</param>
        /// <returns>A <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> located at the specified index.</returns>
        public IListViewItem this[int index]
        {
            get
            {
                // Out-of-range indices throw from the underlying List.
                return _items[index];
            }
        }

        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            // Items cannot be replaced by index through the non-generic interface.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// No type check here, unlike the object-typed IList.IndexOf; any IListViewItem simply
        /// gives -1 if it is not present.
        /// </summary>
        public int IndexOf(IListViewItem item)
        {
            return _items.IndexOf(item);
        }

        int IList.IndexOf(object value)
        {
            ListViewItem qtListViewItem = value as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            return IndexOf(qtListViewItem);
        }

        public bool Contains(IListViewItem item)
        {
            return _items.Contains(item);
        }

        bool System.Collections.IList.Contains(object value)
        {
            ListViewItem qtListViewItem = value as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            return Contains(qtListViewItem);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        int System.Collections.IList.Add(object value)
        {
            ListViewItem qtListViewItem = value as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            Add(qtListViewItem);
            // Returns the first position of the item, so an item already present earlier reports
            // that earlier index.
            return IndexOf(qtListViewItem);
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
            ListViewItem qtListViewItem = value as ListViewItem;
            if (qtListViewItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            Remove(qtListViewItem);
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Copying into an array is not supported; enumerate instead.
            throw new NotSupportedException();
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            // No synchronisation object is provided.
            get { throw new NotSupportedException(); }
        }


        #endregion

        #region ITag
        object _tag;
        /// <summary>
        /// Gets or sets the Tag associated with this ListViewItemCollection.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// The ListView that receives every native add and remove made here.
        /// </summary>
        private ListView _parent;
        /// <summary>
        /// Same order as the native items of the parent.
        /// </summary>
        private List<IListViewItem> _items;

        #endregion
    }
}
