using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Holds item text and selected states for a listbox
    /// </summary>
    [Published]
    public class ListBoxItemCollection : IToolkitList<ListBoxItem>
    {
        #region Fields (2)

        // parent list box
        private ListBox _listBox;
        private List<ListBoxItem> _items;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the ListBoxItemCollection class
        /// </summary>
        /// <param name="listBox">Parent ListBox</param>
        internal ListBoxItemCollection(ListBox listBox)
        {
            this._listBox = listBox;
            this._items = new List<ListBoxItem>();
        }

        #endregion Constructors

        #region Methods (16)

        /// <summary>
        /// Adds a new item to the end of the list
        /// </summary>
        /// <param name="text">Text for new item</param>
        /// <returns>Added item</returns>
        [Published]
        public ListBoxItem Add(string text)
        {
            ListBoxItem item = new ListBoxItem(text);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Adds a given item to the end of the list
        /// </summary>
        /// <param name="item">Item to add</param>
        [Published]
        public void Add(ListBoxItem item)
        {
            this._items.Add(item);
            // The item is already in the list, so the index passed on is that of the last item.
            this._listBox.ProcessItemAdded(new ListBoxItemCollectionModifiedEventArgs(this._items.Count - 1, item));
        }

        /// <summary>
        /// Gets the index of a ListBoxItem with given text
        /// </summary>
        /// <param name="text">Text to look for</param>
        /// <returns>Index, -1 if not found</returns>
        [Published]
        public int IndexOf(string text)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Text == text)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The index of a given ListBoxItem in the collection.
        /// </summary>
        /// <param name="item">Item to look for</param>
        /// <returns>Index, -1 if not found</returns>
        [Published]
        public int IndexOf(ListBoxItem item)
        {
            return this._items.IndexOf(item);
        }

        /// <summary>
        /// Inserts a new item at the given index
        /// </summary>
        /// <param name="index">Index to insert at</param>
        /// <param name="text">Text for new item</param>
        /// <returns>Added item</returns>
        [Published]
        public ListBoxItem Insert(int index, string text)
        {
            ListBoxItem item = new ListBoxItem(text);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Inserts a given item into the collection at the given index
        /// </summary>
        /// <param name="index">Index to insert at</param>
        /// <param name="item">Item to insert</param>
        [Published]
        public void Insert(int index, ListBoxItem item)
        {
            // Rows after the insertion point move down, and the selected indices are shifted to
            // match.
            this._items.Insert(index, item);
            this._listBox.ProcessItemAdded(new ListBoxItemCollectionModifiedEventArgs(index, item));
        }

        /// <summary>
        /// Removes the item at the given index
        /// </summary>
        /// <param name="index">Index to Remove at</param>
        [Published]
        public void RemoveAt(int index)
        {
            var item = this._items[index];
            // The item is removed before the control is told, so during ProcessItemRemoved the
            // collection no longer holds it.
            this._items.RemoveAt(index);
            this._listBox.ProcessItemRemoved(new ListBoxItemCollectionModifiedEventArgs(index, item));
        }

        /// <summary>
        /// Removes an item with the given text
        /// </summary>
        /// <param name="text">Text to look for</param>
        [Published]
        public void Remove(string text)
        {
            int index = this.IndexOf(text);
            if (index > -1)
            {
                // Only the first item with matching text is removed.
                this.Remove(this[index]);
            }
        }

        /// <summary>
        /// Removes a given ListBoxItem
        /// </summary>
        /// <param name="item">Item to remove</param>
        [Published]
        public void Remove(ListBoxItem item)
        {
            // The index is read before Remove, because after removal the item can no longer be
            // found.
            var index = this._items.IndexOf(item);
            if (this._items.Remove(item))
            {
                this._listBox.ProcessItemRemoved(new ListBoxItemCollectionModifiedEventArgs(index, item));
            }
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        [Published]
        public void Clear()
        {
            this._listBox.BeginUpdate();
            // Removes from the end backwards, so the indices of the items still to be removed do
            // not change during the loop.
            for (int i = this._items.Count; i-- > 0; )
            {
                this.RemoveAt(i);
            }

            this._listBox.EndUpdate();
        }

        /// <summary>
        /// Gets whether the collection contains a ListBoxItem with given text
        /// </summary>
        /// <param name="text">Text to check for</param>
        /// <returns>A value indicating if the collection contains the item</returns>
        [Published]
        public bool Contains(string text)
        {
            return this.IndexOf(text) > -1;
        }

        /// <summary>
        /// Gets whether the collection contains a given item
        /// </summary>
        /// <param name="item">Item to look for</param>
        /// <returns>A value indicating if the collection contains the item</returns>
        [Published]
        public bool Contains(ListBoxItem item)
        {
            return this._items.Contains(item);
        }

        /// <summary>
        /// Gets the amount of items in the collection
        /// </summary>
        [Published]
        public int Count
        {
            get
            {
                return this._items.Count;
            }
        }

        /// <summary>
        /// Gets an enumerator for the collection
        /// </summary>
        [Published]
        public IEnumerator<ListBoxItem> GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        /// <summary>
        /// Gets or sets the item at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [Published]
        public ListBoxItem this[int index]
        {
            get
            {
                return this._items[index];
            }
            set
            {
                // Replacing an item removes the old one and inserts the new one at the same index,
                // so the list box is told about both changes.
                this._listBox.BeginUpdate();
                this.RemoveAt(index);
                this.Insert(index, value);
                this._listBox.EndUpdate();
            }
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the collection.
        /// </summary>
        /// <param name="items">The collection whose elements should be added to the end of the collection. The collection itself cannot be null, but it can contain elements that are null.</param>
        [Published]
        public void AddRange(IEnumerable<ListBoxItem> items)
        {
            this._listBox.BeginUpdate();
            // The sequence is copied once, so a lazy source such as the Select in AddRange(texts)
            // is enumerated only one time.
            var itemsList = new List<ListBoxItem>(items);

            // we need the length of the existing _items collection so that we can calculate where to insert this items
            int length = this._items.Count;

            // All items are in the list before any layout runs, so every row is positioned in a
            // single pass.
            this._items.AddRange(itemsList);
            this._listBox.ProcessItemsAdded(length, itemsList);
            this._listBox.EndUpdate();
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the collection.
        /// </summary>
        /// <param name="texts">The collection whose elements should be added to the end of the collection. The collection itself cannot be null, but it can contain elements that are null.</param>
        [Published]
        public void AddRange(IEnumerable<string> texts)
        {
            this.AddRange(texts.Select(text => new ListBoxItem(text)));
        }

        #region IList Members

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

        int System.Collections.IList.Add(object value)
        {
            var item = value as ListBoxItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
            }

            this.Add(item);
            // Returns the index of the first occurrence, which is not the new item's index if the
            // same item was already in the list.
            return this.IndexOf(item);
        }

        bool System.Collections.IList.Contains(object value)
        {
            var item = value as ListBoxItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
            }

            return this.Contains(item);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            var item = value as ListBoxItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
            }

            return this.IndexOf(item);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            var item = value as ListBoxItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
            }

            this.Insert(index, item);
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        void System.Collections.IList.Remove(object value)
        {
            var item = value as ListBoxItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
            }

            this.Remove(item);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                var item = value as ListBoxItem;

                if (item == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect ListBoxItem type.");
                }

                this[index] = item;
            }
        }

        #endregion

        #endregion Methods
    }
}
