/*
 * Presents a backend IToolBarItemCollection as a list of ToolBarItem wrappers. Going in, a wrapper
 * is replaced by its InternalToolBarItem. Coming out, a backend item is turned back into its
 * wrapper through the backend Tag, which each item type sets to itself. The explicit non-generic
 * IList members check the object's type and delegate to the typed methods, and every count, lookup
 * and change happens on the backend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class ToolBarItemCollection : IToolkitList<ToolBarItem>
    {
        private IToolBarItemCollection _itemCollection;

        internal ToolBarItemCollection(IToolBarItemCollection itemCollection)
        {
            _itemCollection = itemCollection;
        }

        [PublishedAttribute]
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

        [PublishedAttribute]
        public void Add(ToolBarItem item)
        {
            _itemCollection.Add(ConvertToolBarItemToIToolBarItem(item));
        }

        /// <summary>
        /// Returns the position IndexOf finds after the add, because IList.Add must return an
        /// index.
        /// </summary>
        int IList.Add(object obj)
        {
            ToolBarItem item = ConvertObjectToToolBarItem(obj);
            Add(item);
            return IndexOf(item);
        }

        /// <summary>
        /// A null sequence does nothing. Every item is converted before the backend call, so a null
        /// element throws before anything is added.
        /// </summary>
        [PublishedAttribute]
        public void AddRange(IEnumerable<ToolBarItem> items)
        {
            if (items != null)
            {
                List<IToolBarItem> iItems = new List<IToolBarItem>();
                foreach (ToolBarItem item in items)
                {
                    iItems.Add(ConvertToolBarItemToIToolBarItem(item));
                }
                _itemCollection.AddRange(iItems);
            }
        }

        [PublishedAttribute]
        public void Insert(int index, ToolBarItem item)
        {
            _itemCollection.Insert(index, ConvertToolBarItemToIToolBarItem(item));
        }

        void IList.Insert(int index, object obj)
        {
            ToolBarItem item = ConvertObjectToToolBarItem(obj);
            Insert(index, item);
        }

        [PublishedAttribute]
        public void Remove(ToolBarItem item)
        {
            _itemCollection.Remove(ConvertToolBarItemToIToolBarItem(item));
        }

        void IList.Remove(object obj)
        {
            ToolBarItem item = ConvertObjectToToolBarItem(obj);
            Remove(item);
        }

        [PublishedAttribute]
        public void RemoveAt(int index)
        {
            _itemCollection.RemoveAt(index);
        }

        [PublishedAttribute]
        public void Clear()
        {
            _itemCollection.Clear();
        }

        [PublishedAttribute]
        public int IndexOf(ToolBarItem item)
        {
            return _itemCollection.IndexOf(ConvertToolBarItemToIToolBarItem(item));
        }

        int IList.IndexOf(object obj)
        {
            ToolBarItem item = ConvertObjectToToolBarItem(obj);
            return IndexOf(item);
        }

        [PublishedAttribute]
        public bool Contains(ToolBarItem item)
        {
            return _itemCollection.Contains(ConvertToolBarItemToIToolBarItem(item));
        }

        bool IList.Contains(object obj)
        {
            ToolBarItem item = ConvertObjectToToolBarItem(obj);
            return Contains(item);
        }

        /// <summary>
        /// Copies wrappers one by one starting at index; this[i] already yields the wrapper, and
        /// converting its backend again gives the same wrapper. The bounds of the target array are
        /// checked only by Array.SetValue.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(ConvertIToolBarItemToToolBarItem(this[i].InternalToolBarItem), index);
                index++;
            }
        }

        [PublishedAttribute]
        public IEnumerator<ToolBarItem> GetEnumerator()
        {
            return new TagEnumerator<ToolBarItem>(_itemCollection.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Read-only: the IList setter throws NotSupportedException, so an item is replaced by
        /// RemoveAt followed by Insert.
        /// </summary>
        public ToolBarItem this[int index]
        {
            get
            {
                return ConvertIToolBarItemToToolBarItem(_itemCollection[index]);
            }
        }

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

        /// <summary>
        /// Null is refused with ArgumentNullException, so Add, Remove, IndexOf and Contains throw
        /// on null instead of passing it to the backend.
        /// </summary>
        private static IToolBarItem ConvertToolBarItemToIToolBarItem(ToolBarItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            return item.InternalToolBarItem;
        }

        /// <summary>
        /// A null backend item maps to null. A backend item whose Tag is not a ToolBarItem raises
        /// ArgumentException.
        /// </summary>
        private static ToolBarItem ConvertIToolBarItemToToolBarItem(IToolBarItem iItem)
        {
            if (iItem == null)
                return null;

            ToolBarItem item = iItem.Tag as ToolBarItem;

            if (item == null)
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            return item;
        }

        /// <summary>
        /// Null raises ArgumentNullException and any other type raises ArgumentException, so IList
        /// callers get the same errors for a wrong type.
        /// </summary>
        private static ToolBarItem ConvertObjectToToolBarItem(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            ToolBarItem item = obj as ToolBarItem;
            if (!(obj is ToolBarItem))
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            return item;
        }
    }
}
