/*
 * Presents the toolkit's interface-level list of status bar items as a list of StatusBarItem
 * wrappers, both generically and through the non-generic IList. Writes unwrap each wrapper to its
 * internal item before reaching the inner list. Reads map each stored internal item back through
 * its Tag, which the item classes set to their own wrapper. The non-generic members check the
 * object's type first and then call the typed members, so both paths share the same conversion and
 * null rules.
 */
#region Using Directives

using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;
using System.Collections.Generic;
using System.Collections;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a list of StatusBarItem
    /// </summary>
    [Published]
    public class StatusBarItemCollection : IToolkitList<StatusBarItem>, IList
    {
        /// <summary>
        /// The inner list holds the real items and this class keeps no copy, so Count and indices
        /// are those of the inner list.
        /// </summary>
        private IStatusBarItemCollection _itemCollection;

        internal StatusBarItemCollection(IStatusBarItemCollection itemCollection)
        {
            _itemCollection = itemCollection;
        }

        /// <summary>
        /// Gets the Count.
        /// </summary>
        [Published]
        public int Count
        {
            get
            {
                return _itemCollection.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return _itemCollection.IsSynchronized;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return _itemCollection.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return _itemCollection.IsReadOnly;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return _itemCollection.SyncRoot;
            }
        }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        [Published]
        public void Add(StatusBarItem item)
        {
            _itemCollection.Add(ConvertStatusBarItemToIStatusBarItem(item));
        }

        /// <summary>
        /// The returned position comes from IndexOf run after the add, not from the inner Add.
        /// </summary>
        int IList.Add(object obj)
        {
            StatusBarItem item = ConvertObjectToStatusBarItem(obj);
            Add(item);
            return IndexOf(item);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">The items.</param>
        [Published]
        public void AddRange(IEnumerable<StatusBarItem> items)
        {
            // A null sequence is ignored. Each item is converted before the inner AddRange runs,
            // so a null element throws before any item is added.
            if (items != null)
            {
                List<IStatusBarItem> itemList = new List<IStatusBarItem>();
                foreach (StatusBarItem item in items)
                {
                    itemList.Add(ConvertStatusBarItemToIStatusBarItem(item));
                }
                _itemCollection.AddRange(itemList);
            }
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        [Published]
        public void Insert(int index, StatusBarItem item)
        {
            _itemCollection.Insert(index, ConvertStatusBarItemToIStatusBarItem(item));
        }

        void IList.Insert(int index, object obj)
        {
            StatusBarItem item = ConvertObjectToStatusBarItem(obj);
            Insert(index, item);
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        [Published]
        public void Remove(StatusBarItem item)
        {
            _itemCollection.Remove(ConvertStatusBarItemToIStatusBarItem(item));
        }

        void IList.Remove(object obj)
        {
            StatusBarItem item = ConvertObjectToStatusBarItem(obj);
            Remove(item);
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        [Published]
        public void RemoveAt(int index)
        {
            // The index goes to the inner list unchanged, and range checking is left to that list.
            _itemCollection.RemoveAt(index);
        }

        /// <summary>
        /// Removes all items.
        /// </summary>
        [Published]
        public void Clear()
        {
            _itemCollection.Clear();
        }


        /// <summary>
        /// Gets the index of the item, or -1 if the item is not in the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        [Published]
        public int IndexOf(StatusBarItem item)
        {
            return _itemCollection.IndexOf(ConvertStatusBarItemToIStatusBarItem(item));
        }

        int IList.IndexOf(object obj)
        {
            StatusBarItem item = ConvertObjectToStatusBarItem(obj);
            return IndexOf(item);
        }

        /// <summary>
        /// Determines whether [contains item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// 	<c>true</c> if [contains item] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        [Published]
        public bool Contains(StatusBarItem item)
        {
            return _itemCollection.Contains(ConvertStatusBarItemToIStatusBarItem(item));
        }

        bool IList.Contains(System.Object obj)
        {
            StatusBarItem item = ConvertObjectToStatusBarItem(obj);
            return Contains(item);
        }

        /// <summary>
        /// Copies wrappers into the array starting at the given index. Each slot goes through the
        /// indexer, back to its internal item and again through its Tag, so the values match what
        /// the indexer returns. The array needs room for Count elements from index on, or SetValue
        /// throws partway through.
        /// </summary>
        void ICollection.CopyTo(System.Array array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue(ConvertIStatusBarItemToStatusBarItem(this[i].InternalStatusBarItem), index);
                index++;
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        [Published]
        public IEnumerator<StatusBarItem> GetEnumerator()
        {
            return new TagEnumerator<StatusBarItem>(_itemCollection.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Null is rejected with ArgumentNullException. Add, Insert, Remove, IndexOf and Contains
        /// therefore all throw for a null item; Contains(null) does not return false.
        /// </summary>
        static private IStatusBarItem ConvertStatusBarItemToIStatusBarItem(StatusBarItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return item.InternalStatusBarItem;
        }

        /// <summary>
        /// A null slot maps to null. A stored item whose Tag is not a StatusBarItem throws
        /// ArgumentException, so this relies on each item class setting its internal item's Tag to
        /// itself.
        /// </summary>
        static private StatusBarItem ConvertIStatusBarItemToStatusBarItem(IStatusBarItem iItem)
        {
            if (iItem == null)
            {
                return null;
            }

            StatusBarItem item = iItem.Tag as StatusBarItem;

            if (item == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }
            return item;
        }

        /// <summary>
        /// The type is checked before the cast, so a foreign object gives ArgumentException instead
        /// of a null item being passed on. For example, IList.Contains("x") throws rather than
        /// returning false.
        /// </summary>
        static private StatusBarItem ConvertObjectToStatusBarItem(Object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if (!(obj is StatusBarItem))
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }
            return obj as StatusBarItem;
        }

        /// <summary>
        /// Gets the <see cref="StatusBarItem"/> at the specified index.
        /// </summary>
        [Published]
        public StatusBarItem this[int index]
        {
            get
            {
                return ConvertIStatusBarItemToStatusBarItem(_itemCollection[index]);
            }
        }

        /// <summary>
        /// Through IList the getter returns the typed wrapper, while the setter throws
        /// NotSupportedException whatever IsReadOnly reports.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

}
