using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents a collection of <see cref="IListViewItem" /> objects in an <see cref="ListView" /> control.  
    /// </summary>
    /// <seealso cref="ListView"/>
    /// <seealso cref="IListViewItem"/>
    public class ListViewItemCollection : IListViewItemCollection
    {
        /// <summary>
        /// Converts the native items yielded by a Windows Forms enumerator back to their toolkit
        /// wrappers, which are found through each native item's Tag.
        /// </summary>
        internal class ListViewItemTagEnumerator : TagEnumerator<System.Windows.Forms.ListViewItem, IListViewItem>
        {
            public ListViewItemTagEnumerator(System.Collections.IEnumerator enumerator) : base(enumerator) { }

            /// <summary>
            /// A null native item maps to null, but a native item whose Tag is not an IListViewItem
            /// throws, so every native item reached this way must carry its wrapper in Tag.
            /// </summary>
            protected override IListViewItem ConvertIncomingToOutgoing(System.Windows.Forms.ListViewItem obj)
            {
                if (null == obj) return null;

                IListViewItem returnObj = obj.Tag as IListViewItem;
                if (null == returnObj)
                    throw new ArgumentException("Type mismatch. Incorrect object Interface");

                return returnObj;
            }
        }
        private ListView _parent;
        /// <summary>
        /// Mirror of the native item list, kept in the same order so that indexes match; every
        /// mutator updates the native control first and then this list.
        /// </summary>
        private List<IListViewItem> _items;
        private object _tag;
        internal ListViewItemCollection(ListView parent)
        {
            _parent = parent;
            _items = new List<IListViewItem>();
        }

        /// <summary>
        /// Add a new <see cref="IListViewItem" />
        /// </summary>
        /// <returns> The list view item added to the collection.</returns>
        public IListViewItem Add()
        {
            var item = new ListViewItem();

            // The native control is updated before the mirror, so if AddItem throws, the mirror is
            // left unchanged.
            _parent.AddItem(item);
            _items.Add(item);
            return item;
        }

        /// <summary>
        /// Gets or sets the <see cref="object"/> containing data 
        /// to associate with the <see cref="ListViewItemCollection" />.
        /// </summary>
        /// <returns> An object containing data to associate with the <see cref="ListViewItemCollection" />. </returns>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// Adds an item to the <see cref="ListViewItemCollection" />.
        /// </summary>
        /// <param name="item">
        /// A <see cref="IListViewItem" />, such as a <see cref="ListViewItem" />,
        /// to add to the collection. 
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="item"/> is null
        /// </exception>
        public void Add(IListViewItem item)
        {
            // Only this toolkit's ListViewItem is accepted, because the native control needs the
            // Windows Forms item that it wraps. A null item also fails this cast and throws.
            ListViewItem lvitem = item as ListViewItem;
            if (null == lvitem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            _parent.AddItem(lvitem);
            _items.Add(lvitem);
        }

        /// <summary>
        /// Gets the number of items in the <see cref="ListView" />.
        /// </summary>
        /// <returns>The number of items in the of items in the <see cref="ListView" />.</returns>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Adds an array of items to the end of the collection
        /// </summary>
        /// <param name="items">
        /// An array of <see cref="IListViewItem" /> objects to add to the 
        /// list view. 
        /// </param>
        public void AddRange(IEnumerable<IListViewItem> items)
        {
            // The whole input is validated before anything is added, so a single wrong-typed
            // element throws before either the native control or the mirror is touched.
            List<ListViewItem> itemList = new List<ListViewItem>();
            foreach (IListViewItem itemObj in items)
            {
                ListViewItem lvi = itemObj as ListViewItem;
                if (null == lvi)
                    throw new InvalidOperationException("Type mismatch. Incorrect ListViewItem type.");

                itemList.Add(lvi);
            }

            // The native control receives the batch first and the mirror then gets the same items
            // in the same order, keeping the indexes aligned.
            _parent.AddRange(itemList.ToArray());

            _items.AddRange(itemList.ToArray());
        }

        public void Remove(IListViewItem item)
        {
            ListViewItem lvItem = item as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            // The index found here is not used afterwards; removal goes through the item
            // reference. If the item is absent, List.Remove simply returns false.
            int index = _items.IndexOf(lvItem);
            _parent.RemoveItem(lvItem);
            _items.Remove(lvItem);
        }

        public void RemoveAt(int index)
        {
            // An out-of-range index throws here, before the native control is changed.
            ListViewItem lvItem = _items[index] as ListViewItem;
            _parent.RemoveItem(lvItem);
            _items.RemoveAt(index);
        }

        public void Clear()
        {
            _parent.ClearItems();
            _items.Clear();
        }

        public int IndexOf(IListViewItem item)
        {
            return _items.IndexOf(item);
        }

        public void Insert(int index, IListViewItem item)
        {
            ListViewItem lvItem = item as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            // This goes straight to the native Items collection rather than through the parent, so
            // the native item is placed at the requested index.
            System.Windows.Forms.ListView listView = _parent.InternalSWFControl as System.Windows.Forms.ListView;
            listView.Items.Insert(index, lvItem.InternalObject);
            _items.Insert(index, item);
            // The list is re-sorted after inserting. If sorting moves the new item, the mirror
            // entry is moved to the position the native control gave it.
            _parent.Sort(0, _parent.Sorting);
            _items.Remove(item);
            _items.Insert(listView.Items.IndexOf(lvItem.InternalObject), item);
        }

        public IListViewItem this[int index]
        {
            get { return _items[index]; }
        }
        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            // Replacing an item by index is refused; callers must remove and insert instead.
            set { throw new NotSupportedException(); }
        }
        public bool Contains(IListViewItem item)
        {
            return _items.Contains(item);
        }
        public IEnumerator<IListViewItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        int System.Collections.IList.Add(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            Add(lvItem);
            // Returns the item's position in the mirror after the add, which is the last slot
            // unless the same item was already present earlier in the list.
            return IndexOf(lvItem);
        }

        bool System.Collections.IList.Contains(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            return Contains(lvItem);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            return IndexOf(lvItem);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");

            Insert(index, lvItem);
        }

        bool System.Collections.IList.IsFixedSize { get { return false; } }

        bool System.Collections.IList.IsReadOnly { get { return false; } }

        void System.Collections.IList.Remove(object value)
        {
            ListViewItem lvItem = value as ListViewItem;
            if (null == lvItem)
                throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
            Remove(lvItem);
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// There is no sync object because this collection offers no thread synchronization.
        /// </summary>
        object System.Collections.ICollection.SyncRoot { get { throw new NotSupportedException(); } }
    }
}
