using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// A read-only wrapper over the native control's live selection. Items map back to their
    /// wrappers through each native item's Tag, and all mutating IList members throw
    /// NotSupportedException.
    /// </summary>
    public class SelectedListViewItemCollection : ISelectedListViewItemCollection
    {
        private System.Windows.Forms.ListView.SelectedListViewItemCollection _selectedlviCollection;
        private object _tag;
        internal SelectedListViewItemCollection(System.Windows.Forms.ListView.SelectedListViewItemCollection selectedlviCollection)
        {
            _selectedlviCollection = selectedlviCollection;
        }

        /// <summary>
        /// Gets or sets the user information about the collection.
        /// </summary>
        /// <returns>
        /// A reference to data defined by a developer. This information is not
        /// used or modified by the system.
        /// </returns>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// Gets the number of selected items in the <see cref="ListView"/> control.
        /// </summary>
        /// <returns>
        /// The number of items in the collection.
        /// </returns>
        public int Count
        {
            get { return _selectedlviCollection.Count; }
        }

        /// <summary>
        /// Gets the index of the item in the collection.
        /// </summary>
        /// <param name="item">
        /// A <see cref="ListViewItem"/>
        /// representing the location of the item in the collection.
        /// </param>
        /// <returns>
        /// The index of the item.
        /// </returns>
        public int IndexOf(IListViewItem item)
        {
            ListViewItem imageListViewItem = item as ListViewItem;
            if (null == imageListViewItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            // The lookup uses the wrapped native item, since the native selection holds native
            // items and not wrappers.
            return _selectedlviCollection.IndexOf(imageListViewItem.InternalObject);
        }

        int IList.IndexOf(object value)
        {
            ListViewItem imageListViewItem = value as ListViewItem;
            if (null == imageListViewItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            return IndexOf(imageListViewItem);
        }

        /// <summary>
        /// Clears the <see cref="ListViewItem" /> of all items.
        /// </summary>
        public void Clear()
        {
            // Deselects every item in the native control; the items themselves stay in the list.
            _selectedlviCollection.Clear();
        }

        /// <summary>
        /// Determines whether a specified item is located in the collection
        /// </summary>
        /// <param name="item">
        /// The <see cref="ListViewItem" /> representing the 
        /// location of the item in the collection
        /// </param>
        /// <returns>
        /// <b>true</b> if the item is in the collection. <b>false</b> otherwise.
        /// </returns>
        public bool Contains(IListViewItem item)
        {
            ListViewItem imageListViewItem = item as ListViewItem;
            if (null == imageListViewItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            return _selectedlviCollection.Contains(imageListViewItem.InternalObject);
        }

        bool IList.Contains(object value)
        {
            ListViewItem imageListViewItem = value as ListViewItem;
            if (null == imageListViewItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            return Contains(imageListViewItem);
        }

        public IEnumerator<IListViewItem> GetEnumerator()
        {
            // The tag enumerator converts each selected native item back to its wrapper, and it
            // throws if an item's Tag is not an IListViewItem.
            return new ListViewItemCollection.ListViewItemTagEnumerator(_selectedlviCollection.GetEnumerator());
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return new ListViewItemCollection.ListViewItemTagEnumerator(_selectedlviCollection.GetEnumerator());
        }

        public IListViewItem this[int index]
        {
            // Unlike the enumerator, the indexer returns null instead of throwing when a selected
            // item's Tag is not an IListViewItem.
            get { return _selectedlviCollection[index].Tag as IListViewItem; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The collection reports itself as fixed-size and read-only to IList callers, in line with
        /// the mutators below that all throw.
        /// </summary>
        bool IList.IsFixedSize { get { return true; } }

        bool IList.IsReadOnly { get { return true; } }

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

        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { throw new NotSupportedException(); } }
    }
}
