/*
 * Wraps a platform list view, obtained from UIFactory, in toolkit objects that callers use instead
 * of the native interfaces. Each wrapper stores itself in the Tag of the native object it wraps.
 * Lookups such as the indexers, FocusedItem and GetItemAtPoint map native objects back to wrappers
 * by reading that Tag. Native notifications arrive at the nested Callback, which forwards them to
 * protected On* methods that raise the public events, while item comparisons go to the sorter set
 * in ListViewItemSorter. The nested collection classes expose items and selections as lists that
 * convert between wrappers and native objects.
 */
using Melmedex.Utilities.Sdk;
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using System.Collections.ObjectModel;
using Melmedex.UI.Toolkit.Interfaces;
using IListViewColumnHeader = Melmedex.UI.Toolkit.Interfaces.IListViewColumnHeader;
using IListViewItem = Melmedex.UI.Toolkit.Interfaces.IListViewItem;
using IListViewSubItem = Melmedex.UI.Toolkit.Interfaces.IListViewSubItem;

namespace Melmedex.UI.Toolkit
{

    // ListBox Events

    [Published]
    public class ListBoxSelectionChangedEventArgs : EventArgs
    {
        ReadOnlyCollection<int> _selectedIndices;
        ReadOnlyCollection<ListBoxItem> _selectedItems;
        ReadOnlyCollection<String> _selectedItemTexts;
        /// <summary>
        /// Stores the three collections as given, without checks, so a null argument is kept and
        /// later returned by the matching property.
        /// </summary>
        public ListBoxSelectionChangedEventArgs(ReadOnlyCollection<int> selectedIndices, ReadOnlyCollection<ListBoxItem> selectedItems, ReadOnlyCollection<String> selectedItemTexts)
        {
            _selectedIndices = selectedIndices;
            _selectedItems = selectedItems;
            _selectedItemTexts = selectedItemTexts;
        }

        [Published]
        public ReadOnlyCollection<int> SelectedIndices
        {
            get { return _selectedIndices; }
        }

        [Published]
        public ReadOnlyCollection<ListBoxItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        [Published]
        public ReadOnlyCollection<String> SelectedItemTexts
        {
            get { return _selectedItemTexts; }
        }
    }
}

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a <see cref="ListView"/> control
    /// </summary>
    [Published]
    public class ListView : Control
    {
        #region member variables
        /// <summary>
        /// Native control behind every member of ListView; InternalControl also returns it to the
        /// base class.
        /// </summary>
        private IListView _listView;
        /// <summary>
        /// Built once in the constructor, so Columns returns the same wrapper on every read, unlike
        /// SelectedIndices and SelectedItems.
        /// </summary>
        private ListViewColumnHeaderCollection _columnCollection;
        /// <summary>
        /// Built once in the constructor from the native Items list, so Items always returns this
        /// same wrapper.
        /// </summary>
        private ListViewItemCollection _lviCollection;
        /// <summary>
        /// Caller's comparer; null means no custom comparison, and the native comparison callback
        /// is then turned off.
        /// </summary>
        private IListViewItemSorter _itemSorter;
        #endregion

        #region constructor/destructors

        /// <summary>
        /// Construct a new <see cref="ListView"/> object
        /// </summary>
        [Published]
        public ListView()
        {
            // The native list view must exist first, because the callback and both collection
            // wrappers are built from it.
            _listView = UIFactory.newListView();
            // Routes native notifications through Callback to the protected On* methods and
            // OnItemCompare of this instance.
            _listView.SetCallbackObject(new Callback(this));
            _columnCollection = new ListViewColumnHeaderCollection(_listView.Columns);
            _lviCollection = new ListViewItemCollection(_listView.Items);
            // Runs last, once _listView, which InternalControl returns, has been assigned and the
            // collections exist.
            InitializeControl();
        }

        [Published]
        public override void Dispose()
        {
            // Disposes the native list view created in the constructor.
            _listView.Dispose();
        }
        #endregion

        #region public methods/properties

        [Published]
        public SelectedListViewIndicesCollection SelectedIndices
        {
            // Builds a new wrapper on each read, and its constructor points the native
            // collection's Tag at that newest wrapper. Two reads therefore give different objects,
            // so keep the returned one rather than comparing results.
            get { return new SelectedListViewIndicesCollection(_listView.SelectedIndices); }
        }

        [Published]
        public SelectedListViewItemCollection SelectedItems
        {
            // Also a new wrapper per read, whose constructor resets the native selection
            // collection's Tag to itself.
            get { return new SelectedListViewItemCollection(_listView.SelectedItems); }
        }

        [Published]
        public ListViewColumnHeaderCollection Columns
        {
            get { return _columnCollection; }
        }

        [Published]
        public ListViewItemCollection Items
        {
            get { return _lviCollection; }
        }

        [Published]
        public bool IsMultiSelectable
        {
            get { return _listView.MultiSelect; }
            set { _listView.MultiSelect = value; }
        }

        [Published]
        public bool AreColumnsReorderable
        {
            get { return _listView.AreColumnsReorderable; }
            set { _listView.AreColumnsReorderable = value; }
        }

        [Published]
        public bool IsHeaderClickable
        {
            get { return _listView.HeaderClickable; }
            set { _listView.HeaderClickable = value; }
        }

        [Published]
        public bool ContextMenuEventsEnabled
        {
            get { return _listView.ContextMenuEventsEnabled; }
            set { _listView.ContextMenuEventsEnabled = value; }
        }

        [Published]
        public bool AreLabelsEditable
        {
            get { return _listView.LabelEdit; }
            set { _listView.LabelEdit = value; }
        }

        [Published]
        public ListViewItem FocusedItem
        {
            get
            {
                // Returns null when nothing is focused, and also when the native item's Tag does
                // not hold a ListViewItem.
                IListViewItem item = _listView.FocusedItem;
                if (item == null) return null;
                return item.Tag as ListViewItem;
            }
        }

        [Published]
        public SortOrder Sorting
        {
            // Sort direction kept by the native control; separate from ListViewItemSorter, whose
            // setter passes descending order to Sort.
            get { return _listView.Sorting; }
            set { _listView.Sorting = value; }
        }

        [ObsoleteAttribute("ListView.SortingEnabled has been deprecated. Please use the Sorting property instead.")]
        public Boolean SortingEnabled
        {
            get { return _listView.SortingEnabled; }
            set { _listView.SortingEnabled = value; }
        }

        [Published]
        public IListViewItemSorter ListViewItemSorter
        {
            get { return _itemSorter; }
            set
            {
                // Assigning the same sorter again returns here, so it does not start a second
                // sort.
                if (value == _itemSorter) return;
                _itemSorter = value;
                // The native comparison callback is enabled exactly when a sorter is present;
                // comparisons that reach Callback.OnItemCompare are answered by _itemSorter.
                _listView.ComparisonCallbackEnabled = value != null;
                // Starts the sort with column 0 and descending order; setting the sorter to null
                // turns comparisons off without sorting again.
                if (value != null) // start sorting 
                    _listView.Sort(0, SortOrder.Descending);
            }
        }

        [Published]
        public ListViewItem GetItemAtPoint(Melmedex.UI.Toolkit.Drawing.Point point)
        {
            // Asks the native control for the item under the point and maps it back through its
            // Tag. The result is null when no item is there or when the Tag is not a ListViewItem.
            IListViewItem item = _listView.GetItemAt(point);
            if (item == null) return null;
            return item.Tag as ListViewItem;
        }

        [Published]
        public void Sort(int column, SortOrder sortOrder)
        {
            // Passes column and order straight to the native control; comparisons that then reach
            // OnItemCompare use _itemSorter when one is set.
            _listView.Sort(column, sortOrder);
        }

        [Published]
        public void AutoResizeColumn(int column)
        {
            _listView.AutoResizeColumn(column);
        }
       
        #endregion


        #region public ViewItemCollection class

        /// <summary>
        /// Represents the top level ListViewItems of the associated
        /// <see cref="ListView"/> object.
        /// </summary>
        [Published]
        public class ListViewItemCollection : IToolkitList<ListViewItem>
        {
            private IListViewItemCollection _lviCollection;
            /// <summary>
            /// ListView builds this from its native Items list and marks that list's Tag with the
            /// new wrapper.
            /// </summary>
            internal ListViewItemCollection(IListViewItemCollection lviCollection)
            {
                _lviCollection = lviCollection;
                _lviCollection.Tag = this;
            }

            [Published]
            public ListViewItem Add()
            {
                // The native collection creates the native item, and the ListViewItem constructor
                // then sets that item's Tag, which the indexer later reads back.
                return new ListViewItem(_lviCollection.Add());
            }

            [Published]
            public ListViewItem Add(String text)
            {
                // Text is set after the native item has been added, through the new wrapper's Text
                // property.
                ListViewItem item = Add();
                item.Text = text;
                return item;
            }

            [Published]
            public void Add(ListViewItem item)
            {
                // Only the native object is passed on, so a null item throws
                // NullReferenceException when InternalObject is read.
                _lviCollection.Add(item.InternalObject);
            }

            [Published]
            public void AddRange(IEnumerable<ListViewItem> items)
            {
                // Unwraps every item first so the native collection receives them in one AddRange
                // call, in enumeration order. A null entry fails while unwrapping, before anything
                // is added.
                List<IListViewItem> ilvis = new List<IListViewItem>();
                foreach (ListViewItem item in items)
                {
                    ilvis.Add(item.InternalObject);
                }
                _lviCollection.AddRange(ilvis);
            }

            [Published]
            public void Remove(ListViewItem item)
            {
                // Removal matches on the native object behind the wrapper.
                _lviCollection.Remove(item.InternalObject);
            }

            [Published]
            public void RemoveAt(int index)
            {
                _lviCollection.RemoveAt(index);
            }

            [Published]
            public void Clear()
            {
                _lviCollection.Clear();
            }

            [Published]
            public int Count
            {
                get { return _lviCollection.Count; }
            }

            [Published]
            public int IndexOf(ListViewItem item)
            {
                // Looks up the native object through the non-generic IList view of the native
                // collection, so the result is that native item's position.
                return ((IList)_lviCollection).IndexOf(item.InternalObject);
            }

            [Published]
            public void Insert(int index, ListViewItem item)
            {
                _lviCollection.Insert(index, item.InternalObject);
            }

            [Published]
            public ListViewItem this[int index]
            {
                // Maps the native item at index back through its Tag; gives null when that Tag is
                // not a ListViewItem.
                get { return _lviCollection[index].Tag as ListViewItem; }
            }
            
            object IList.this[int index]
            {
                get { return this[index]; }
                // Replacing an item by index is not supported through IList and throws
                // NotSupportedException.
                set { throw new NotSupportedException(); }
            }

            [Published]
            public bool Contains(ListViewItem item)
            {
                // Like IndexOf, this checks membership by the native object, not by the wrapper.
                return ((IList)_lviCollection).Contains(item.InternalObject);
            }

            [Published]
            public IEnumerator<ListViewItem> GetEnumerator()
            {
                // Enumeration wraps the native enumerator in TagEnumerator, as the non-generic
                // version below does.
                return new TagEnumerator<ListViewItem>(_lviCollection.GetEnumerator());
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new TagEnumerator<ListViewItem>(_lviCollection.GetEnumerator());
            }

            int IList.Add(object value)
            {
                // Rejects any value that is not a ListViewItem, null included, with
                // ArgumentException; the other IList members below use the same check.
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                Add(item);
                // Returns the position IndexOf finds after adding; if the native Add appends, a
                // list of three items returns 3.
                return IndexOf(item);
            }

            bool IList.Contains(object value)
            {
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                return Contains(item);
            }

            int IList.IndexOf(object value)
            {
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                return IndexOf(item);
            }

            void IList.Insert(int index, object value)
            {
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                Insert(index, item);
            }

            /// <summary>
            /// Items can be added, inserted and removed, so the list reports neither fixed size nor
            /// read-only.
            /// </summary>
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
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                Remove(item);
            }

            void ICollection.CopyTo(Array array, int index)
            {
                // CopyTo and SyncRoot throw NotSupportedException, and IsSynchronized reports
                // false.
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
        }
        #endregion

        #region public SelectedListViewIndicesCollection class

        /// <summary>
        /// Represents the top level SelectedListViewIndicesCollection of the associated
        /// <see cref="ListView"/> object.
        /// </summary>
        [Published]
        public class SelectedListViewIndicesCollection
        {
            private readonly ISelectedListViewIndicesCollection _selectedIndicesCollection;
            /// <summary>
            /// Created on each read of ListView.SelectedIndices and for each context-menu event;
            /// every construction points the native collection's Tag at the newest wrapper.
            /// </summary>
            internal SelectedListViewIndicesCollection(ISelectedListViewIndicesCollection selectedIndicesCollection)
            {
                _selectedIndicesCollection = selectedIndicesCollection;
                selectedIndicesCollection.Tag = this;
            }

            [Published]
            public int Count
            {
                get { return _selectedIndicesCollection.Count; }
            }

            [Published]
            public void Clear()
            {
                _selectedIndicesCollection.Clear();
            }

            [Published]
            public int this[int index]
            {
                // The index argument counts positions within the selection; the value returned is
                // whatever the native collection stores at that position.
                get { return _selectedIndicesCollection[index]; }
            }
        }
        #endregion

        #region public SelectedListViewItemCollection class

        /// <summary>
        /// Represents the top level SelectedListViewItemCollection of the associated
        /// <see cref="ListView"/> object.
        /// </summary>
        [Published]
        public class SelectedListViewItemCollection : IToolkitList<ListViewItem>
        {
            private ISelectedListViewItemCollection _selectedlviCollection;
            /// <summary>
            /// Read-only view of the native selection. Count, lookups, enumeration and Clear are
            /// forwarded, and every member that would add, insert or remove throws
            /// NotSupportedException.
            /// </summary>
            internal SelectedListViewItemCollection(ISelectedListViewItemCollection selectedlviCollection)
            {
                _selectedlviCollection = selectedlviCollection;
                _selectedlviCollection.Tag = this;
            }

            [Published]
            public int Count
            {
                get { return _selectedlviCollection.Count; }
            }

            [Published]
            public int IndexOf(ListViewItem item)
            {
                // Matches by native object; the result is a position within the selection, not
                // within Items.
                return ((IList)_selectedlviCollection).IndexOf(item.InternalObject);
            }

            int IList.IndexOf(object value)
            {
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                return IndexOf(item);
            }

            [Published]
            public void Clear()
            {
                // Forwarded to the native selection collection; unlike the add and remove members,
                // it is not blocked.
                _selectedlviCollection.Clear();
            }

            [Published]
            public bool Contains(ListViewItem item)
            {
                return ((IList)_selectedlviCollection).Contains(item.InternalObject);
            }

            bool IList.Contains(object value)
            {
                ListViewItem item = value as ListViewItem;
                if (item == null)
                    throw new ArgumentException("Type mismatch. Incorrect ListViewItem type.");
                return Contains(item);
            }

            [Published]
            public IEnumerator<ListViewItem> GetEnumerator()
            {
                return new TagEnumerator<ListViewItem>(_selectedlviCollection.GetEnumerator());
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new TagEnumerator<ListViewItem>(_selectedlviCollection.GetEnumerator());
            }

            [Published]
            public ListViewItem this[Int32 index]
            {
                get
                {
                    // The native element is cast with as, so a non-item element and a Tag that is
                    // not a ListViewItem both give null.
                    IListViewItem item = _selectedlviCollection[index] as IListViewItem;
                    if (item == null) return null;
                    return item.Tag as ListViewItem;
                }
            }

            object IList.this[int index]
            {
                get { return this[index]; }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Reported as fixed-size and read-only because every adding and removing member below
            /// throws.
            /// </summary>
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

            void IToolkitList<ListViewItem>.Add(ListViewItem item)
            {
                throw new NotSupportedException();
            }

            void IToolkitList<ListViewItem>.Insert(int index, ListViewItem item)
            {
                throw new NotSupportedException();
            }

            void IToolkitList<ListViewItem>.Remove(ListViewItem item)
            {
                throw new NotSupportedException();
            }

            void IList.RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            void IToolkitList<ListViewItem>.AddRange(IEnumerable<ListViewItem> items)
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

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { throw new NotSupportedException(); }
            }
        }
        #endregion

        #region public events
        /// <summary>
        /// Occurs when SelectedIndex property changes.
        /// </summary>
        [Published]
        public event ListViewSelectedIndexChangedEventDelegate SelectedIndexChanged;

        /// <summary>
        /// Occurs when ColumnOrder property changes.
        /// </summary>
        [Published]
        public event ListViewColumnReorderedEventDelegate ColumnReordered;

        /// <summary>
        /// Occurs before showing context menu
        /// </summary>
        [Published]
        public event ListViewContextMenuEventDelegate BeforeShowContextMenu;

        /// <summary>
        /// Occurs before editing a label
        /// </summary>
        [Published]
        public event LabelEditEventDelegate BeforeLabelEdit;

        /// <summary>
        /// Occurs after a label is edited
        /// </summary>
        [Published]
        public event LabelEditEventDelegate AfterLabelEdit;

        /// <summary>
        /// Occurs when a column header is clicked
        /// </summary>
        [Published]
        public event ListViewColumnHeaderClickEventDelegate ColumnHeaderClick;

        #endregion

        #region protected methods/properties

        /// <summary>
        /// Base-class code reaches the native control through this property.
        /// </summary>
        internal override IControl InternalControl
        {
            get { return _listView; }
        }

        /// <summary>
        /// The raisers are virtual, so an override that skips the base call stops the matching
        /// event from reaching subscribers.
        /// </summary>
        [Published]
        protected virtual void OnSelectedIndexChanged(ListViewSelectedIndexChangedEventArgs args)
        {
            // Each raiser checks for subscribers first, because invoking a null delegate would
            // throw NullReferenceException.
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, args);
        }

        [Published]
        protected virtual void OnColumnReordered(ListViewColumnReorderedEventArgs args)
        {
            if (ColumnReordered != null)
                ColumnReordered(this, args);
        }

        [Published]
        protected virtual void OnBeforeShowContextMenu(ListViewContextMenuEventArgs args)
        {
            if (BeforeShowContextMenu != null)
                BeforeShowContextMenu(this, args);
        }

        [Published]
        protected virtual void OnBeforeLabelEdit(LabelEditEventArgs args)
        {
            if (BeforeLabelEdit != null)
                BeforeLabelEdit(this, args);
        }

        [Published]
        protected virtual void OnAfterLabelEdit(LabelEditEventArgs args)
        {
            if (AfterLabelEdit != null)
                AfterLabelEdit(this, args);
        }

        [Published]
        protected virtual void OnColumnHeaderClick(ListViewColumnHeaderClickEventArgs args)
        {
            if (ColumnHeaderClick != null)
                ColumnHeaderClick(this, args);
        }


        protected override void SetControlStylesForCurrentTheme()
        {
            base.SetControlStylesForCurrentTheme();
        }

        #endregion

        #region Callbacks
        /// <summary>
        /// Receives native list-view notifications and forwards each to the matching method of the
        /// owning ListView; as a nested class it can reach the protected and private ones.
        /// </summary>
        private class Callback : ControlCallback, IListViewCallback
        {
            private ListView _callback;

            /// <summary>
            /// The owning list view is also handed to ControlCallback through the base constructor.
            /// </summary>
            public Callback(ListView callback)
                :
                base(callback)
            {
                _callback = callback;
            }

            public void OnSelectedIndexChanged(ListViewSelectedIndexChangedEventArgs args)
            {
                _callback.OnSelectedIndexChanged(args);
            }

            public void OnColumnReordered(ListViewColumnReorderedEventArgs args)
            {
                _callback.OnColumnReordered(args);
            }

            public void OnBeforeShowContextMenu(Interfaces.ListViewContextMenuEventArgs args)
            {
                // Native context-menu arguments are converted to the toolkit type, which wraps the
                // native selected indices and copies both points.
                Melmedex.UI.Toolkit.ListViewContextMenuEventArgs newArgs = new ListViewContextMenuEventArgs(args);
                _callback.OnBeforeShowContextMenu(newArgs);
            }

            public void OnBeforeLabelEdit(LabelEditEventArgs args)
            {
                _callback.OnBeforeLabelEdit(args);
            }

            public void OnAfterLabelEdit(LabelEditEventArgs args)
            {
                _callback.OnAfterLabelEdit(args);
            }

            public void OnColumnHeaderClick(ListViewColumnHeaderClickEventArgs args)
            {
                _callback.OnColumnHeaderClick(args);
            }

            public void OnItemCompare(ListViewItemCompareArgs args)
            {
                // Comparison requests go to the private OnItemCompare, not to a public event.
                _callback.OnItemCompare(args);
            }

        }
        /// <summary>
        /// Sets args.Result from the sorter, passing the wrappers found in each native item's Tag;
        /// a Tag that is not a ListViewItem arrives as null. With no sorter, Result is left
        /// untouched.
        /// </summary>
        private void OnItemCompare(ListViewItemCompareArgs args)
        {
            if (_itemSorter != null)
            {
                args.Result = _itemSorter.Compare(args.ItemX.Tag as ListViewItem, args.ItemY.Tag as ListViewItem);
            }

        }
        #endregion
    }
}
