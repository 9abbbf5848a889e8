using Melmedex.UI.Toolkit.Interfaces;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents the collection of <see cref="ListViewSubItem"/> in a <see cref="ListView"/> item.
    /// </summary>
    public class ListViewSubItemCollection : IListViewSubItemCollection
    {
        private ListViewItem _owner;
        /// <summary>
        /// Mirror of the native SubItems list. Index 0 always holds the first subitem passed in,
        /// matching the native item's own first subitem.
        /// </summary>
        private List<IListViewSubItem> _subItems;
        private object _tag;
        internal ListViewSubItemCollection(ListViewItem owner, ListViewSubItem firstItem)
        {
            _owner = owner;
            _subItems = new List<IListViewSubItem>();

            // The native ListViewItem always has a first subitem holding the item text, so the
            // mirror starts with one entry to keep the indexes aligned.
            _subItems.Add(firstItem);
        }

        /// <summary>
        /// Gets or sets the user information about this collection.
        /// </summary>
        /// <returns>
        /// A reference to data defined by a developer. This information is not
        /// used or modified by the system.
        /// </returns>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        /// <returns>
        /// The number of items in the collection.
        /// </returns>
        public int Count
        {
            get { return _subItems.Count; }
        }

        /// <summary>
        /// Adds a new subitem to the collection.
        /// </summary>
        /// <returns>
        /// The <see cref="ListViewSubItem">ListView Subitem</see>
        /// </returns>
        public IListViewSubItem Add()
        {
            ListViewSubItem svi = new ListViewSubItem();
            // The new subitem is appended to the native list and to the mirror, so the two lists
            // stay the same length and order.
            _owner.InternalObject.SubItems.Add(svi.InternalObject);
            _subItems.Add(svi);
            return svi;
        }

        /// <summary>
        /// Gets the index of the subitem in the collection.
        /// </summary>
        /// <param name="subItem">
        /// A <see cref="ListViewSubItem"/> object
        /// representing the location of the subitem in the collection.
        /// </param>
        /// <returns>
        /// The index of the subitem.
        /// </returns>
        public int IndexOf(IListViewSubItem subItem)
        {
            ListViewSubItem svi = subItem as ListViewSubItem;

            if (null == svi)
                throw new System.ArgumentException("Type mismatch. Incorrect ListViewSubItem type.");

            return _subItems.IndexOf(svi);
        }

        /// <summary>
        /// Gets or sets an item in the collection.
        /// </summary>
        /// <returns>
        /// The subitem in the specified indexed location.
        /// </returns>
        public IListViewSubItem this[int index]
        {
            get { return _subItems[index]; }
            set
            {
                // Assigning the same object is a no-op, so a wrong-typed value only throws when it
                // actually replaces a different subitem.
                if (value != _subItems[index])
                {
                    ListViewSubItem svi = value as ListViewSubItem;
                    if (null == svi)
                        throw new System.ArgumentException("Type mismatch. Incorrect ListViewSubItem type.");

                    // The native slot is replaced first, and the mirror is then updated at the
                    // same index.
                    _owner.InternalObject.SubItems[index] = svi.InternalObject;
                    _subItems[index] = svi;
                }
            }
        }

        public IEnumerator<IListViewSubItem> GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }
    }
}
