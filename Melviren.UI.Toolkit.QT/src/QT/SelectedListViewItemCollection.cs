using System;
using System.Collections;
using Melmedex.UI.Toolkit.Interfaces;
using System.Collections.Generic;
using ListViewAPI = Melmedex.UI.Toolkit.QTC.ListView;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// This represents a collection of <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> objects
    /// that are in an Melmedex.UI.Toolkit.QT.ListView.
    /// </summary>
    public class SelectedListViewItemCollection : ISelectedListViewItemCollection
    {
        // The listview that owns this collection.
        private ListView listView;

        /// <summary>
        /// Constructor
        /// </summary>
        internal SelectedListViewItemCollection(ListView parent)
        {
            this.listView = parent;
        }

        object _tag;
        /// <summary>
        /// Gets or sets the Tag associated with this SelectedListViewItemCollection.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets the total number of items contained in the list view collection.
        /// </summary>
        public int Count
        {
            get
            {
                // The count comes from the selected indices, not from the mapped items, so it can
                // be larger than the number of items the indexer resolves.
                return this.listView.SelectedIndices.Count;
            }
        }

        /// <summary>
        /// Gets the index of a specified <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> in the collection.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>The zero-based index of the item in the collection; otherwise, –1 if the item is not found in the collection.</returns>
        public int IndexOf(IListViewItem item)
        {
            int i = 0;
            // Search by reference over the enumerator; the result is the position within the
            // current selection, or -1 if the item is not selected.
            foreach (IListViewItem testItem in this)
            {
                if (testItem == item)
                {
                    return i;
                }
                ++i;
            }
            return -1;
        }

        int IList.IndexOf(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (lvItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            return IndexOf(lvItem);
        }

        /// <summary>
        /// Removes all <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> objects from this collection.
        /// </summary>
        public void Clear()
        {
            this.listView.SelectedIndices.Clear();
            // Bumping the version makes every enumerator created before the clear throw on its
            // next step.
            _version++;
        }

        /// <summary>
        /// Specifies whether the collection includes the ListViewItem indicated.
        /// </summary>
        /// <param name="item">The item to locate in the collection.</param>
        /// <returns>true to specify the collection includes the specified item; otherwise, false.</returns>
        public bool Contains(IListViewItem item)
        {
            foreach (IListViewItem testItem in this)
            {
                if (testItem == item)
                {
                    return true;
                }
            }
            return false;
        }

        bool IList.Contains(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (lvItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            }
            return Contains(lvItem);
        }

        /// <summary>
        /// Returns an enumerator that enumerates all elements of the collection.
        /// </summary>
        /// <returns>An enumerator that enumerates over all ListViewItem in the SelectedListViewItemCollection.</returns>
        public IEnumerator<IListViewItem> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns the selected list view item at a specified index.
        /// </summary>
        public IListViewItem this[int index]
        {
            get
            {
                // Each indexed access rebuilds the whole selected item array from the native side,
                // so enumerating n items costs n full rebuilds.
                return SelectedItems[index];
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IToolkitList<IListViewItem>.Add(IListViewItem item)
        {
            throw new NotSupportedException();
        }

        void IToolkitList<IListViewItem>.Insert(int index, IListViewItem item)
        {
            throw new NotSupportedException();
        }

        void IToolkitList<IListViewItem>.Remove(IListViewItem item)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void IToolkitList<IListViewItem>.AddRange(IEnumerable<IListViewItem> items)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { throw new NotSupportedException(); }
        }


        // Version numbers are used to determine if the collection has been modified.  If the
        // collection is modified then the version is bumped and it 'orphans' all enumerators
        // that might be running at the time.  These enumerators will all check the version number
        // w/ a call to CheckVersions() before any operation.  CheckVersions will
        // throw an exception if the version has changed.
        int _version;

        /// <summary>
        /// A struct enumerator that walks the selection by index through the owning collection and
        /// checks the version on every step.
        /// </summary>
        struct Enumerator : IEnumerator<IListViewItem>
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public Enumerator(SelectedListViewItemCollection parent)
            {
                this.parent = parent;
                _version = parent._version;
                index = -1;
            }

            /// <summary>
            /// Gets the current ListViewItem in the SelectedListViewItemCollection.
            /// </summary>
            /// <value>The current element in the collection.</value>
            public IListViewItem Current
            {
                get
                {
                    CheckVersions();
                    return parent[index];
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
            public bool MoveNext()
            {
                CheckVersions();

                // The bound is re-read from the native selection on each step, so a selection
                // change that did not bump the version changes the length mid-walk.
                if (++index < parent.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public void Reset()
            {
                CheckVersions();
                index = -1;
            }

            public void Dispose()
            {
            }

            private void CheckVersions()
            {
                if (this._version != parent._version)
                {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
                }
            }

            private SelectedListViewItemCollection parent; // owning collection
            private int _version;                          // parent version at the time of creation.
            private int index;                          // user's index to current.
        }

        private ListViewItem[] SelectedItems
        {
            get
            {
                IntPtr pSelectedItemArray = ListViewAPI.melviren_qt_ListView_getSelectedItems(listView.InternalQtControl);
                // Native item pointers are copied into a managed array and mapped to wrappers;
                // pointers with no matching wrapper are dropped.
                IntPtr[] pSelectedItems = CustomMarshalers.IntPtrArray.MarshalNativeToManaged(pSelectedItemArray) as IntPtr[];
                CustomMarshalers.IntPtrArray.CleanUpNativeData(pSelectedItemArray);

                List<ListViewItem> selectedItems = new List<ListViewItem>();

                foreach (IntPtr pListViewItem in pSelectedItems)
                {
                    ListViewItem item = ((ListViewItemCollection)listView.Items).ItemFromIntPtr(pListViewItem);
                    if (item != null)
                    {
                        selectedItems.Add(item);
                    }
                }
                return selectedItems.ToArray();
            }
        }
    }
}
