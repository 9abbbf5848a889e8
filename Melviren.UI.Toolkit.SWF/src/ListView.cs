/*
 * Wraps a WinForms ListView in details view behind the toolkit's IListView. Its events become
 * calls on a single IListViewCallback set through SetCallbackObject, and each is skipped while no
 * callback is set. Toolkit items and column headers store themselves in the WinForms objects' Tag,
 * which is how FocusedItem, GetItemAt and the callback sorter map back to toolkit objects. Sorting
 * uses two IComparer classes: a text comparer keyed on a column and order, installed by Sort, and
 * a comparer that defers to the callback's OnItemCompare, installed through
 * ComparisonCallbackEnabled. AddItem and AddRange re-sort on column 0 whenever Sorting is not
 * None.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;
using System.Windows.Forms;
using SWFColumnHeaderStyle = System.Windows.Forms.ColumnHeaderStyle;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF
{
    public class ListView : Control, IListView, IContextMenuSupport
    {
        /// <summary>
        /// _listView is the wrapped control that every property and collection delegates to.
        /// _sortOrder holds the toolkit sort state separately from whichever IComparer is currently
        /// installed in _listView.ListViewItemSorter.
        /// </summary>
        private System.Windows.Forms.ListView _listView;
        private ListViewColumnHeaderCollection _columnCollection;
        private ListViewItemCollection _lviCollection;
        private IListViewCallback _callbackObj;
        private DefaultListViewItemSorter _defaultItemComparer;
        private UserImplementedListViewItemSorter _customItemComparer;
        private SortOrder _sortOrder;
        /// <summary>
        /// Tracks whether _customItemComparer is meant to be installed; it changes only through
        /// ComparisonCallbackEnabled.
        /// </summary>
        private bool _comparisonCallbackEnabled;

        public ListView()
        {
            // _listView must exist before the collections are built, because
            // ListViewColumnHeaderCollection reads it back through InternalSWFControl and rejects
            // anything that is not a WinForms ListView.
            _listView = new System.Windows.Forms.ListView();

            // Initialize values
            _listView.View = global::System.Windows.Forms.View.Details;
            // Defaults: single selection, whole-row highlighting, and a selection that stays
            // visible when the control loses focus.
            _listView.MultiSelect = false;
            _listView.FullRowSelect = true;
            _listView.HideSelection = false;

            // Create collections
            _columnCollection = new ListViewColumnHeaderCollection(this);
            _lviCollection = new ListViewItemCollection(this);

            // Subscribe the respective event handlers to the control itself
            _listView.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
            _listView.ColumnReordered += new ColumnReorderedEventHandler(OnColumnReordered);
            _listView.BeforeLabelEdit += new LabelEditEventHandler(OnBeforeLabelEdit);
            _listView.AfterLabelEdit += new LabelEditEventHandler(OnAfterLabelEdit);
            _listView.ColumnClick += new ColumnClickEventHandler(OnColumnHeaderClick);

            // A single default comparer is kept and reconfigured by Sort instead of a new one per
            // sort, so the identity test in the Sorting setter can recognise it.
            _defaultItemComparer = new DefaultListViewItemSorter();

            InitializeControl();
        }

        /// <summary>
        /// Wheel events reach the callback only after conversion to toolkit event arguments; with
        /// no callback they are dropped.
        /// </summary>
        protected override void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseWheel(MouseFunctions.ConvertSWFWheelEvent(e));
            }
        }

        public IListViewColumnHeaderCollection Columns
        {
            get { return _columnCollection; }
        }

        public IListViewItemCollection Items
        {
            get { return _lviCollection; }
        }

        public ISelectedListViewIndicesCollection SelectedIndices
        {
            // A new wrapper over this control is built on each read.
            get { return new SelectedListViewIndicesCollection(this); }
        }

        public ISelectedListViewItemCollection SelectedItems
        {
            get { return new SelectedListViewItemCollection(_listView.SelectedItems); }
        }

        public bool MultiSelect
        {
            get { return _listView.MultiSelect; }
            set { _listView.MultiSelect = value; }
        }

        public bool HeaderClickable
        {
            get
            {
                // Any header style other than Clickable, including hidden headers, reads as false.
                if (_listView.HeaderStyle == SWFColumnHeaderStyle.Clickable)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    _listView.HeaderStyle = SWFColumnHeaderStyle.Clickable;
                }
                else
                {
                    _listView.HeaderStyle = SWFColumnHeaderStyle.Nonclickable;
                }
            }
        }

        public bool ContextMenuEventsEnabled
        {
            get
            {
                // Any context menu strip counts as enabled, not only the DummyContextMenu
                // installed below.
                if (_listView.ContextMenuStrip != null)
                {
                    return true;
                }

                return false;
            }
            set
            {
                if (value)
                {
                    // Enabling keeps an existing strip instead of replacing it, so repeated
                    // enabling creates only one DummyContextMenu. Disabling discards whatever
                    // strip is set.
                    if (!ContextMenuEventsEnabled)
                    {
                        _listView.ContextMenuStrip = new DummyContextMenu(this);
                    }
                }
                else
                {
                    _listView.ContextMenuStrip = null;
                }
            }
        }

        public bool AreColumnsReorderable
        {
            get { return _listView.AllowColumnReorder; }
            set { _listView.AllowColumnReorder = value; }
        }

        public bool LabelEdit
        {
            get { return _listView.LabelEdit; }
            set { _listView.LabelEdit = value; }
        }

        public bool CheckBoxes
        {
            get { return _listView.CheckBoxes; }
            set { _listView.CheckBoxes = value; }
        }

        public IListViewItem FocusedItem
        {
            get
            {
                System.Windows.Forms.ListViewItem item = _listView.FocusedItem;

                if (item == null)
                    return null;

                // Items not created by the toolkit carry no ListViewItem in Tag and yield null,
                // the same as having no focused item.
                return item.Tag as ListViewItem;
            }
        }

        public SortOrder Sorting
        {
            get { return _sortOrder; }
            set
            {
                // Only a change does anything, so assigning the current value never re-sorts.
                // Switching to Ascending or Descending calls Sort, which finds Sorting already
                // equal and so does not re-enter this setter.
                if (_sortOrder != value)
                {
                    _sortOrder = value;

                    if (_sortOrder != SortOrder.None)
                    {
                        // Sort ascending based on the first column. Column index is 0 based.
                        Sort(0, _sortOrder);
                    }
                    else
                    {
                        // If ListView's custom sorter is in use, disable it since we don't
                        // want objects to be sorted by SortOrder.None. Do not set the
                        // ListViewItemSorter to null if its currently set to a custom comparer
                        if (_listView.ListViewItemSorter == _defaultItemComparer)
                        {
                            _listView.ListViewItemSorter = null;
                        }
                    }
                }
            }
        }

        public bool SortingEnabled
        {
            // Derived from Sorting. Setting it true always picks Ascending, so an existing
            // Descending order is replaced.
            get { return (Sorting != SortOrder.None); }
            set
            {
                if (value == true)
                {
                    Sorting = SortOrder.Ascending;
                }
                else
                {
                    Sorting = SortOrder.None;
                }
            }
        }

        public bool ComparisonCallbackEnabled
        {
            get { return _comparisonCallbackEnabled; }
            set
            {
                // Enabling installs the callback comparer in place of any sorter, including the
                // default one, and assigning ListViewItemSorter makes WinForms sort at once.
                // Disabling removes whatever sorter is installed, not only the custom one.
                if (value != _comparisonCallbackEnabled)
                {
                    if (value == true)
                    {
                        // Instantiate ListView's custom sorter only once. Do not
                        // instantiate it at ListView's instantiation.
                        if (_customItemComparer == null)
                        {
                            // Compare calls _callbackObj.OnItemCompare without a null check, so
                            // SetCallbackObject has to come before enabling.
                            _customItemComparer = new UserImplementedListViewItemSorter(this);
                        }

                        _listView.ListViewItemSorter = _customItemComparer;
                    }
                    else
                    {
                        _listView.ListViewItemSorter = null;
                    }

                    _comparisonCallbackEnabled = value;
                }
            }
        }

        public IListViewItem GetItemAt(Point pt)
        {
            // The point is in the wrapped control's client coordinates. A point over no item, or
            // over an item that is not a toolkit item, returns null.
            System.Windows.Forms.ListViewItem item = _listView.GetItemAt(pt.X, pt.Y);

            if (item == null)
                return null;

            return item.Tag as ListViewItem;
        }

        public void Sort(int col, SortOrder sortOrder)
        {
            // None means no sort is requested, so nothing changes, not even the stored column.
            if (sortOrder == SortOrder.None)
            {
                return;
            }

            // While sorting is active, the requested order becomes the stored Sorting. While
            // Sorting is None it stays None, and this call sorts once.
            if (Sorting != SortOrder.None)
            {
                Sorting = sortOrder;
            }

            // Set sorting option
            _defaultItemComparer.Column = col;
            _defaultItemComparer.SortOrder = MiscFunctions.ConvertMelvirenSortOrder(sortOrder);

            // An installed sorter is re-run as it is; if that sorter is the callback comparer, the
            // column and order just set are not consulted. Otherwise, installing the default
            // comparer is what triggers the WinForms sort.
            if (_listView.ListViewItemSorter != null)
            {
                _listView.Sort();
            }
            else
            {
                _listView.ListViewItemSorter = _defaultItemComparer;
                // With Sorting at None the sort is done once: the sorter does not stay installed.
                if (Sorting == SortOrder.None)
                {
                    _listView.ListViewItemSorter = null;
                }
            }
        }

        public void AutoResizeColumn(int col)
        {
            // Width is fitted to the widest cell content of the column, not to the header text.
            _listView.AutoResizeColumn(col, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        public void SetCallbackObject(IListViewCallback obj)
        {
            _callbackObj = obj;
        }

        public override void Dispose()
        {
            // Only the wrapped WinForms control is disposed; items, collections and the callback
            // reference are left as they are.
            _listView.Dispose();
        }

        public void ContextMenuRequested(GenericContextMenuEventArgs args)
        {
            if (_callbackObj != null)
            {
                // The menu position arrives in screen coordinates. It is converted to the list's
                // client coordinates, and both pairs are passed on together with the current
                // selection.
                System.Drawing.Point relPoint = _listView.PointToClient(args.GlobalSWFPoint);
                _callbackObj.OnBeforeShowContextMenu(
                    new ListViewContextMenuEventArgs(SelectedIndices, relPoint.X,
                                                         relPoint.Y, args.GlobalX, args.GlobalY));
            }
        }

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _listView; }
        }

        internal void AddItem(ListViewItem lvi)
        {
            _listView.Items.Add(lvi.InternalObject);
            // The image index can be assigned only once the item belongs to the list, because
            // SetImage reads the owning control's image list; hence the call comes after Add.
            lvi.UpdateImageIndex();

            // Re-sort the items
            Sort(0, Sorting);
        }

        internal void AddRange(ListViewItem []items)
        {
            int count = items.Length;
            System.Windows.Forms.ListViewItem[] lvItems = new System.Windows.Forms.ListViewItem[count];

            for (int index = 0; index < count; index++)
            {
                lvItems[index] = items[index].InternalObject;
            }

            // All WinForms items are added in one call before any image index is set, for the same
            // reason as in AddItem. The Sort(0, Sorting) call afterwards does nothing when Sorting
            // is None.
            _listView.Items.AddRange(lvItems);

            foreach (ListViewItem lvItem in items)
            {
                lvItem.UpdateImageIndex();
            }

            // Re-sort the items
            Sort(0, Sorting);
        }

        internal void RemoveItem(ListViewItem lvi)
        {
            // Removal does not re-sort, since removing an item leaves the others in their order.
            _listView.Items.Remove(lvi.InternalObject);
        }

        internal void ClearItems()
        {
            _listView.Items.Clear();
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj == null)
            {
                return;
            }

            // Get selected indices
            System.Windows.Forms.ListView.SelectedIndexCollection collection =
                                            _listView.SelectedIndices;

            int[] selectedIndices = new int[collection.Count];
            // The indices are copied into a plain array, so the callback receives values
            // independent of the WinForms collection.
            collection.CopyTo(selectedIndices, 0);

            _callbackObj.OnSelectedIndexChanged(
                                new ListViewSelectedIndexChangedEventArgs(selectedIndices));
        }

        protected virtual void OnColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnColumnReordered(
                    new ListViewColumnReorderedEventArgs(e.OldDisplayIndex, e.NewDisplayIndex));
            }
        }

        protected virtual void OnBeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            if (_callbackObj != null)
            {
                // The callback may set CancelEdit on the toolkit arguments; copying it back to e
                // lets the callback veto the edit before it starts.
                LabelEditEventArgs labelEditEventArgs =
                    new LabelEditEventArgs(e.Item, e.Label);

                _callbackObj.OnBeforeLabelEdit(labelEditEventArgs);

                e.CancelEdit = labelEditEventArgs.CancelEdit;
            }
        }

        protected virtual void OnAfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            if (_callbackObj != null)
            {
                // As before the edit, the callback's CancelEdit decides whether WinForms keeps the
                // new label.
                LabelEditEventArgs labelEditEventArgs =
                    new LabelEditEventArgs(e.Item, e.Label);

                _callbackObj.OnAfterLabelEdit(labelEditEventArgs);

                e.CancelEdit = labelEditEventArgs.CancelEdit;
            }
        }

        protected virtual void OnColumnHeaderClick(object sender, ColumnClickEventArgs e)
        {
            if (_callbackObj != null)
            {
                // Only the column index is passed on; a header click does not sort by itself.
                _callbackObj.OnColumnHeaderClick(new ListViewColumnHeaderClickEventArgs(e.Column));
            }
        }

        /// <summary>
        /// Orders WinForms items by the text of one sub-item using the culture-sensitive
        /// String.Compare, reversing the result for Descending.
        /// </summary>
        private class DefaultListViewItemSorter : System.Collections.IComparer
        {
            private int _col;
            private System.Windows.Forms.SortOrder _sortOrder;

            public DefaultListViewItemSorter()
            {
            }

            public DefaultListViewItemSorter(int col, System.Windows.Forms.SortOrder sortOrder)
            {
                _col = col;
                _sortOrder = sortOrder;
            }

            public int Column
            {
                get { return _col; }
                set { _col = value; }
            }

            public System.Windows.Forms.SortOrder SortOrder
            {
                get { return _sortOrder; }
                set { _sortOrder = value; }
            }

            public int Compare(object x, object y)
            {
                System.Windows.Forms.ListViewItem item1 = x as System.Windows.Forms.ListViewItem;
                System.Windows.Forms.ListViewItem item2 = y as System.Windows.Forms.ListViewItem;

                if (item1 == null || item2 == null)
                {
                    throw new ArgumentException("Incorrect type!");
                }

                // Compare by column text
                int retVal = String.Compare(item1.SubItems[_col].Text, item2.SubItems[_col].Text);

                if (_sortOrder == System.Windows.Forms.SortOrder.Descending)
                {
                    // Inverse the sort order
                    retVal *= -1;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Passes each comparison to the callback with the toolkit items found in the WinForms
        /// items' Tag; an item that is not a toolkit item arrives as null in the arguments.
        /// </summary>
        private class UserImplementedListViewItemSorter : System.Collections.IComparer
        {
            private ListView _listView;

            public UserImplementedListViewItemSorter(ListView listView)
            {
                _listView = listView;
            }

            public int Compare(object x, object y)
            {
                System.Windows.Forms.ListViewItem item1 = x as System.Windows.Forms.ListViewItem;
                System.Windows.Forms.ListViewItem item2 = y as System.Windows.Forms.ListViewItem;

                if (item1 == null || item2 == null)
                {
                    throw new ArgumentException("Incorrect type!");
                }

                ListViewItem toolkitItem1 = item1.Tag as ListViewItem;
                ListViewItem toolkitItem2 = item2.Tag as ListViewItem;

                Melmedex.UI.Toolkit.Interfaces.ListViewItemCompareArgs args =
                    new Melmedex.UI.Toolkit.Interfaces.ListViewItemCompareArgs(toolkitItem1,
                                                         toolkitItem2);

                // Call user method
                _listView._callbackObj.OnItemCompare(args);

                // Whatever sign the callback leaves in Result is used directly: a negative value
                // puts the first item earlier.
                return args.Result;
            }
        }
    }
}
