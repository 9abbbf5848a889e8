using System;
using System.Collections.Generic;
using System.Collections;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using ListViewItemAPI = Melmedex.UI.Toolkit.QTC.ListViewItem;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents the collection of <see cref="T:Melmedex.UI.Toolkit.QT.ListViewSubItem">ListViewSubItem</see>
    /// objects in a <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see>.
    /// </summary>
    public class ListViewSubItemCollection : IListViewSubItemCollection
    {
        #region Private Fields

        private ListViewItem _owner;

        #endregion

        #region Constructors
        /// <summary>
        /// A new collection always starts with one subitem, so Count is never below one.
        /// </summary>
        internal ListViewSubItemCollection(ListViewItem owner)
        {
            _owner = owner;
            _subItems = new List<IListViewSubItem>();
            _subItems.Add(new ListViewSubItem(owner));
        }
        #endregion

        #region Public Methods

        object _tag;
        /// <summary>
        /// Gets or sets the Tag associated with this ListViewSubItemCollection.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets the number of objects in a collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _subItems.Count;
            }
        }

        /// <summary>
        /// Adds a new subitem to the collection.
        /// </summary>
        /// <returns>A <see cref="T:Melmedex.UI.Toolkit.QT.ListViewSubItem">ListViewSubItem</see>.</returns>
        public IListViewSubItem Add()
        {
            // A new subitem only joins the managed list; nothing is pushed to the native item
            // until one of its properties is set.
            ListViewSubItem item = new ListViewSubItem(_owner);
            _subItems.Add(item);
            return item;
        }

        /// <summary>
        /// Gets the index of a specified subitem in the collection. 
        /// </summary>
        /// <param name="subItem">The <see cref="T:Melmedex.UI.Toolkit.QT.ListViewSubItem">ListViewSubItem</see> to find.</param>
        /// <returns>The zero-based index of the subitem in the collection.</returns>
        public int IndexOf(IListViewSubItem subItem)
        {
            ListViewSubItem qtItem = subItem as ListViewSubItem;
            if (qtItem == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewSubItem type.");
            }
            return _subItems.IndexOf(qtItem);
        }

        /// <summary>
        /// Gets or sets the subitem at the specified index.
        /// </summary>
        public IListViewSubItem this[int index]
        {
            get
            {
                return _subItems[index];
            }
            set
            {
                // Assigning the subitem already at that index does nothing; otherwise its text is
                // written to the native item before the list slot is replaced.
                if (value != _subItems[index])
                {
                    ListViewSubItem item = value as ListViewSubItem;
                    if (item == null)
                    {
                        throw new ArgumentException("Type mismatch. Incorrect ListViewSubItem type.");
                    }
                    ListViewItemAPI.melviren_qt_ListViewItem_setSubItemText(_owner.InternalObject, index, item.Text);
                    _subItems[index] = item;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection. 
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<IListViewSubItem> GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }

        #endregion

        #region Private Fields
        List<IListViewSubItem> _subItems;
        #endregion
    }
}
