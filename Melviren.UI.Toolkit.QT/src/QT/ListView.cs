/*
 * Wraps a native Qt list view behind IListView. The constructor creates the native widget, builds
 * the item and column collections, and registers managed delegates. Native code calls these back
 * for selection, column reorder, context menu, label edit and header click, and for item
 * comparison once that is enabled. Each callback becomes an event-args object handed to the
 * IListViewCallback set through SetCallbackObject, and is dropped when none is set. Sorting runs
 * on the managed side as a quicksort that moves items within Items, comparing by sub-item text or
 * through the callback. Disposal captures the focused item, drops managed references and deletes
 * the native widget.
 */
using System;
using Melmedex.UI.Toolkit.QTC;
using static Melmedex.UI.Toolkit.QTC.ListView;
using DrawingPoint = Melmedex.UI.Toolkit.Drawing.Point;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;

namespace Melmedex.UI.Toolkit.QT
{
    public class ListView : Control, IListView
    {
        #region Constructor
       
        public ListView() : base()
        {
            // The native constructor also fills _pMelvirenCtrl through the out parameter and
            // receives _deletedDel; neither field is declared in this class, so both are
            // inherited.
            _pListView = new_melviren_qt_ListView(out _pMelvirenCtrl, _deletedDel);
            _columnCollection = new ListViewColumnHeaderCollection(this);
            _lviCollection = new ListViewItemCollection(this);

            // Each delegate is kept in a field as well as passed to native code, so it stays
            // reachable for the garbage collector as long as this ListView is; a function pointer
            // held only by native code would not keep it alive.
            _selectionChangedDel = new melviren_qt_ListView_selectionChangedEvent(OnSelectedIndexChanged);
            melviren_qt_ListView_setSelectionChangedEventCallback(_pListView, _selectionChangedDel);

            _columnReorderedDel = new melviren_qt_ListView_columnReordered(OnColumnReordered);
            melviren_qt_ListView_setColumnReorderedCallback(_pListView, _columnReorderedDel);

            _contextMenuDel = new melviren_qt_ListView_contextMenuEvent(OnBeforeShowContextMenu);
            melviren_qt_ListView_setContextMenuEventCallback(_pListView, _contextMenuDel);

            _beforeLabelEditDel = new melviren_qt_ListView_labelEditEvent(OnBeforeLabelEdit);
            melviren_qt_ListView_setBeforeLabelEditEventCallback(_pListView, _beforeLabelEditDel);

            _afterLabelEditDel = new melviren_qt_ListView_labelEditEvent(OnAfterLabelEdit);
            melviren_qt_ListView_setAfterLabelEditEventCallback(_pListView, _afterLabelEditDel);

            _columnHeaderClickDel = new melviren_qt_ListView_columnHeaderClickEvent(OnColumnHeaderClicked);
            melviren_qt_ListView_setColumnHeaderClickEventCallback(_pListView, _columnHeaderClickDel);

            // The compare delegate is only created here; it is handed to the native widget when
            // ComparisonCallbackEnabled turns true.
            _itemCompareDel = new melviren_qt_ListView_itemCompareEvent(OnItemCompare);

            InitializeControl();
        }

        #endregion

        public IListViewColumnHeaderCollection Columns
        {
            get 
            {
                CheckDisposed();
                return _columnCollection; 
            }
        }
        public IListViewItemCollection Items
        {
            get
            {
                CheckDisposed();
                return _lviCollection;
            }
        }
        /// <summary>
        /// A new collection object is built on every read, given only this ListView.
        /// </summary>
        public ISelectedListViewIndicesCollection SelectedIndices
        {
            get 
            {
                CheckDisposed();
                return new SelectedListViewIndicesCollection(this);
            }
        }
        public ISelectedListViewItemCollection SelectedItems
        {
            get 
            {
                CheckDisposed();
                return new SelectedListViewItemCollection(this);
            }
        }
        public bool MultiSelect
        {
            get 
            {
                CheckDisposed();
                bool ret;
                melviren_qt_ListView_getMultiSelect(_pListView, out ret);
                return ret;
            }
            set 
            {
                CheckDisposed();
                melviren_qt_ListView_setMultiSelect(_pListView, value);
            }
        }
        public bool HeaderClickable
        {
            get
            {
                CheckDisposed();
                bool ret;
                melviren_qt_ListView_getHeaderClickable(_pListView, out ret);
                return ret;
            }
            set
            {
                CheckDisposed();
                melviren_qt_ListView_setHeaderClickable(_pListView, value);
            }
        }
        /// <summary>
        /// Managed-only flag; OnBeforeShowContextMenu drops the native event unless it is true.
        /// </summary>
        public bool ContextMenuEventsEnabled
        {
            get
            {
                CheckDisposed();
                return _contextMenuEventsEnabled;
            }
            set
            {
                CheckDisposed();
                _contextMenuEventsEnabled = value;
            }
        }
        public bool AreColumnsReorderable
        {
            get
            {
                CheckDisposed();
                bool ret;
                melviren_qt_ListView_getAllowColumnReorder(_pListView, out ret);
                return ret;
            }
            set
            {
                CheckDisposed();
                melviren_qt_ListView_setAllowColumnReorder(_pListView, value);
            }
        }
        public bool LabelEdit
        {
            get
            {
                CheckDisposed();
                bool ret;
                melviren_qt_ListView_getLabelEdit(_pListView, out ret);
                return ret;
            }
            set
            {
                CheckDisposed();
                melviren_qt_ListView_setLabelEdit(_pListView, value);
            }
        }
        public bool CheckBoxes
        {
            get
            {
                CheckDisposed();
                bool ret;
                melviren_qt_ListView_getCheckBoxes(_pListView, out ret);
                return ret;
            }
            set
            {
                CheckDisposed();
                melviren_qt_ListView_setCheckBoxes(_pListView, value);
            }
        }
        /// <summary>
        /// After disposal MarkDisposed has zeroed the pointer, so the getter returns the item
        /// captured in Dispose instead of asking native code; unlike most members it never calls
        /// CheckDisposed.
        /// </summary>
        public IListViewItem FocusedItem
        {
            get
            {
                if (_pListView == IntPtr.Zero)
                {
                    return _mirroredFocusedItemValue;
                }
                IntPtr focusedItem = melviren_qt_ListView_getFocusedItem(_pListView);
                return _lviCollection.ItemFromIntPtr(focusedItem);
            }
        }

        /// <summary>
        /// Changing the order turns native sorting on or off and, for Ascending or Descending,
        /// re-sorts at once on _col, which is 0 until Sort sets it. When the change comes from
        /// inside Sort, the in-progress flag skips the nested Sort call. Assigning the current
        /// value does nothing, not even the disposal check.
        /// </summary>
        public SortOrder Sorting
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    CheckDisposed();
                    _sortOrder = value;
                    if (_sortOrder != SortOrder.None)
                    {
                        melviren_qt_ListView_setSortingEnabled(_pListView, true);                 
                        if (!_sort_in_progress)
                            Sort(_col, _sortOrder);
                    }
                    else
                    {
                        melviren_qt_ListView_setSortingEnabled(_pListView, false);
                    }
                }
            }
        }

        /// <summary>
        /// True maps to Ascending; reading reports true for any order other than None.
        /// </summary>
        public bool SortingEnabled
        {
            get { return Sorting != SortOrder.None; }
            set
            {
                if (value)
                    Sorting = SortOrder.Ascending;
                else
                    Sorting = SortOrder.None;
            }
        }

        /// <summary>
        /// Registers or clears the native compare callback only when the value changes. While on,
        /// Sort runs with invert 1 whatever the order, the callback's result decides the order, and
        /// a None order no longer stops Sort.
        /// </summary>
        public bool ComparisonCallbackEnabled
        {
            get
            {
                CheckDisposed();
                return _comparisonCallbackEnabled;
            }
            set
            {
                CheckDisposed();
                if (value != _comparisonCallbackEnabled)
                {
                    if (value)
                    {
                        melviren_qt_ListView_setItemCompareEventCallback(_pListView, _itemCompareDel);
                    }
                    else
                    {
                        melviren_qt_ListView_setItemCompareEventCallback(_pListView, null);
                    }

                    _comparisonCallbackEnabled = value;
                }
            }
        }

        /// <summary>
        /// Native code returns the item pointer under the point, which the item collection maps
        /// back to its managed item.
        /// </summary>
        public IListViewItem GetItemAt(DrawingPoint pt)
        {
            CheckDisposed();
            IntPtr item = melviren_qt_ListView_getItemAt(_pListView, pt);
            return _lviCollection.ItemFromIntPtr(item);
        }

        /// <summary>
        /// Sorts Items in place on column col. Nothing happens while a sort runs, with zero or one
        /// item, or when the order is None and the comparison callback is off. The in-progress flag
        /// stops the Sorting setter reached below from starting a second sort, and makes any other
        /// nested Sort call return at once. For example, Sort(2, Descending) with four items and
        /// the callback off sorts positions 0 to 3 with invert -1 on sub-item 2's text.
        /// </summary>
        public void Sort(int col, SortOrder sortOrder)
        {
            if (_sort_in_progress || _lviCollection.Count <= 1 ||
                (sortOrder == SortOrder.None && !_comparisonCallbackEnabled))
            {
                return;
            }

            CheckDisposed();
            _sort_in_progress = true;
            // The order is only updated when sorting is already on, so a Sort call while Sorting
            // is None leaves it None.
            if (Sorting != SortOrder.None)
            {
                Sorting = sortOrder;
            }

            _col = col;
            // _array is the identity map 0..Count-1 and stays so, because Swap reads it but never
            // writes it; positions passed through it are therefore current positions in Items.
            _array = new int[_lviCollection.Count];
            for (int i = 0; i < _lviCollection.Count; i++)
            {
                _array[i] = i;
            }

            // With the callback on, invert is 1 even for Descending, since the callback's result
            // alone decides the order.
            if (sortOrder == SortOrder.Ascending || _comparisonCallbackEnabled)
            {
                ItemCompareSort(0, _lviCollection.Count - 1, 1);
            }
            else if (sortOrder == SortOrder.Descending)
            {
                ItemCompareSort(0, _lviCollection.Count - 1, -1);
            }

            _sort_in_progress = false;
        }

        public void AutoResizeColumn(int col)
        {
            CheckDisposed();
            melviren_qt_ListView_autoResizeColumn(_pListView, col);
        }
        /// <summary>
        /// The object set here receives the events dispatched below and serves comparisons; null
        /// stops them.
        /// </summary>
        public void SetCallbackObject(IListViewCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }
        /// <summary>
        /// Add a column and create column header.  If column already exists, just sets header text.
        /// </summary>
        /// <param name="column">Zero-based column index.</param>
        /// <param name="header">Text to display in header.</param>
        public void AddColumn(int column, string header)
        {
            // Only the native column text is set; the Columns collection gets no new header
            // object.
            CheckDisposed();
            melviren_qt_ListView_setColumnText(_pListView, column, header);
        }

        /// <summary>
        /// The column header classes reach the native widget through this pointer, so each of their
        /// calls first passes this disposal check.
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pListView;
            }
        }

        /// <summary>
        /// While true, OnSelectedIndexChanged frees the native index array and raises nothing.
        /// </summary>
        internal bool SuppressSelectedIndexChangedEvent
        {
            get
            {
                return _suppressSelectedIndexChangedEvent;
            }
            set
            {
                _suppressSelectedIndexChangedEvent = value;
            }
        }

        /// <summary>
        /// After the native add, Sort(0, Sorting) re-sorts on column 0 when sorting is on, or
        /// through the comparison callback when that is enabled; with both off the item stays where
        /// it was added.
        /// </summary>
        internal void AddItem(ListViewItem item)
        {
            CheckDisposed();
            melviren_qt_ListView_addListViewItem(_pListView, item.InternalObject);
            Sort(0, Sorting);
        }
        internal void AddItemAt(int index, ListViewItem item)
        {
            CheckDisposed();
            melviren_qt_ListView_addListViewItemAt(_pListView, item.InternalObject, index);
            Sort(0, Sorting);
        }
        internal void AddRange(ListViewItem[] items)
        {
            CheckDisposed();

            int n = items.Length;
            // Collects the native pointers of all items so they reach native code in one call.
            IntPtr[] arr = new IntPtr[n];

            for (int i = 0; i < n; i++)
            {
                arr[i] = items[i].InternalObject;
            }

            // With sorting on, native sorting is switched off only around the bulk add and
            // switched on again, so the widget ends matching Sorting.
            if (Sorting != SortOrder.None)
            {
                melviren_qt_ListView_setSortingEnabled(_pListView, false);
                melviren_qt_ListView_addRange(_pListView, n, arr);
                melviren_qt_ListView_setSortingEnabled(_pListView, true);
            }
            else
            {
                melviren_qt_ListView_addRange(_pListView, n, arr);
            }

            // Same re-sort on column 0 as a single add, done once for the whole range.
            Sort(0, Sorting);
        }
        internal void RemoveItem(int index)
        {
            CheckDisposed();
            // Only the native item is removed; no re-sort follows, as removal keeps the remaining
            // order.
            melviren_qt_ListView_removeListViewItem(_pListView, index);
        }

        /// <summary>
        /// Randomised quicksort over positions Left..Right, both inclusive, of Items. invert is 1
        /// or -1 and multiplies every comparison, so -1 sorts descending. Two positions form a base
        /// case: with "b" at Left 0 and "a" at Right 1, ascending, compare is positive and the
        /// items are swapped; with invert -1 they stay.
        /// </summary>
        internal void ItemCompareSort(int Left, int Right, int invert)
        {
            if (Left == Right)
                return;
            else if (Left == Right - 1)
            {
                if (compare(_array[Left], _array[Right]) * invert > 0)
                    Swap(Left, Right);
                return;
            }

            int start = Left;
            int end = Right;

            System.Random rNum = new Random();
            // Random.Next excludes its upper bound, so the pivot comes from Left..Right-1.
            int key = rNum.Next(Left, Right);
            // move the key to the leftmost point for simplicity 
            Swap(key, Left);
            key = Left;
            Left++;

            // Items comparing below the pivot gather on the left and the rest on the right; a pair
            // on the wrong sides is swapped, and the next pass then moves both indices.
            while (Right >= Left)
            {
                int leftCompare = compare(_array[Left], _array[key]) * invert;
                int rightCompare = compare(_array[Right], _array[key]) * invert;
                if (leftCompare >= 0 && rightCompare < 0)
                {
                    Swap(Left, Right);
                }
                else
                {
                    if (leftCompare >= 0)
                    {
                        Right--;
                    }
                    else if (rightCompare < 0)
                    {
                        Left++;
                    }
                    else
                    {
                        Right--;
                        Left++;
                    }
                }
            }

            // The loop ends with Right on the last position below the pivot, or on the pivot
            // itself when there is none, so this swap puts the pivot in its final place.
            Swap(key, Right);
            key = Right;

            // Each side is recursed into only when it holds at least two items besides the pivot;
            // the left call also spans the pivot position.
            if (key > start + 1)
                ItemCompareSort(start, key, invert);
            if (end > key + 1)
                ItemCompareSort(key + 1, end, invert);
        }

        /// <summary>
        /// Goes through OnItemCompare, which writes into the shared _result field.
        /// </summary>
        internal int compare(int x, int y)
        {
            OnItemCompare(x, y, ref _result);
            return _result;
        }
        /// <summary>
        /// Orders the two positions so doSwap gets the smaller first; equal positions do nothing.
        /// </summary>
        internal void Swap(int Left, int Right)
        {
            if (_array[Left] < _array[Right])
                doSwap(_array[Left], _array[Right]);
            else if (_array[Right] < _array[Left])
                doSwap(_array[Right], _array[Left]);
        }
        /// <summary>
        /// Removing the larger position first keeps the smaller one valid, and inserting at the
        /// smaller first restores the larger. E.g. [a,b,c,d] with 1 and 3: remove 3 gives [a,b,c],
        /// remove 1 gives [a,c], insert d at 1 gives [a,d,c], insert b at 3 gives [a,d,c,b].
        /// </summary>
        private void doSwap(int smaller, int larger)
        {
            ListViewItem itemB = _lviCollection[smaller] as ListViewItem;
            ListViewItem itemA = _lviCollection[larger] as ListViewItem;          
            _lviCollection.RemoveAt(larger);
            _lviCollection.RemoveAt(smaller);
            _lviCollection.Insert(smaller, itemA);
            _lviCollection.Insert(larger, itemB);
        }
        #region IDisposable methods
        // Implementation of DispsoableObject

        protected override IntPtr InternalQtDisposableObject 
        {
            get
            {
                return _pListView;
            }
        }
        /// <summary>
        /// Returning _callbackObj here compiles only because IListViewCallback converts to
        /// IControlCallback; the mouse handlers below call through it.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get 
            {
                return _callbackObj;    
            }
        }
        /// <summary>
        /// The zeroed pointer is what FocusedItem checks to switch to the mirrored value.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pListView = IntPtr.Zero;
        }
        /// <summary>
        /// Frees unmanaged objects used by this instance.
        /// </summary>
        /// <param name="explicitCall">True if Dispose() called directly;  false if called via Finalizer.</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            // Only an explicit call touches managed objects, which a finalizer may already have
            // collected. The focused item must be read here, before the native delete below, while
            // the pointer is still valid.
            if (explicitCall)
            {
                // Mirror the item values to keep the behavior consistent
                _mirroredFocusedItemValue = FocusedItem;

                _lviCollection = null;
                _columnCollection = null;
                _callbackObj = null;
                _selectionChangedDel = null;
                _columnReorderedDel = null;
                _contextMenuDel = null;
            }
            // The native widget is deleted on both paths before the base class finishes disposal.
            delete_melviren_qt_ListView(_pListView);
            base.Dispose(explicitCall);
        }
        #endregion

        #region Event dispatchers
        /// <summary>
        /// The native index array is freed on every path, including when the event is suppressed or
        /// no callback is set. Indices reach the callback in ascending order: native [4, 1, 2]
        /// becomes [1, 2, 4].
        /// </summary>
        protected virtual void OnSelectedIndexChanged(IntPtr selectedIndices)
        {
            if (_callbackObj == null || _suppressSelectedIndexChangedEvent)
            {
                IntegerArray.CleanUpNativeData(selectedIndices);
                return;
            }

            int[] sels = IntegerArray.MarshalNativeToManaged(selectedIndices) as int[];
            IntegerArray.CleanUpNativeData(selectedIndices);
            // sort the selections in ascending order
            Array.Sort(sels);
            _callbackObj.OnSelectedIndexChanged(new ListViewSelectedIndexChangedEventArgs(sels));
        }
        protected virtual void OnColumnReordered(int oldIndex, int newIndex)
        {
            if (_callbackObj != null)
                _callbackObj.OnColumnReordered(new ListViewColumnReorderedEventArgs(oldIndex, newIndex));
        }
        /// <summary>
        /// reason is not passed on; the event carries the current selection and both local and
        /// global coordinates.
        /// </summary>
        protected virtual void OnBeforeShowContextMenu(int reason, int x, int y, int globalX, int globalY)
        {
            if (_callbackObj == null || !_contextMenuEventsEnabled)
                return;

            _callbackObj.OnBeforeShowContextMenu(new ListViewContextMenuEventArgs(SelectedIndices, x, y, globalX, globalY));
        }
        /// <summary>
        /// The native label is marshalled and freed, but the args carry a null label; a CancelEdit
        /// set by the callback is copied back through cancel to native code.
        /// </summary>
        protected virtual void OnBeforeLabelEdit(int indexOfItem, IntPtr label, ref bool cancel)
        {
            if (_callbackObj != null)
            {
                CustomMarshalers.String.MarshalNativeToManaged(label);
                CustomMarshalers.String.CleanUpNativeData(label);
                LabelEditEventArgs e = new LabelEditEventArgs(indexOfItem, null);
                _callbackObj.OnBeforeLabelEdit(e);
                cancel = e.CancelEdit;
            }
        }
        /// <summary>
        /// The edited text is copied to a managed string before the native copy is freed; the
        /// callback can veto the edit through CancelEdit.
        /// </summary>
        protected virtual void OnAfterLabelEdit(int indexOfItem, IntPtr label, ref bool cancel)
        {
            if (_callbackObj != null)
            {
                string newLabel = CustomMarshalers.String.MarshalNativeToManaged(label) as string;
                CustomMarshalers.String.CleanUpNativeData(label);
                
                LabelEditEventArgs e = new LabelEditEventArgs(indexOfItem, newLabel);
                _callbackObj.OnAfterLabelEdit(e);
                cancel = e.CancelEdit;
            }

        }
        protected virtual void OnColumnHeaderClicked(int colIndex)
        {
            if (_callbackObj != null)
                _callbackObj.OnColumnHeaderClick(new ListViewColumnHeaderClickEventArgs(colIndex));
        }
        protected override void OnMouseDown(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseDown(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
        }
        protected override void OnMouseUp(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseUp(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
        }
        /// <summary>
        /// The callback sees a MouseDown immediately before each double click, both built from the
        /// same native values.
        /// </summary>
        protected override void OnMouseDoubleClick(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (ControlCallbackObj != null)
            {
                ControlCallbackObj.OnMouseDown(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
                ControlCallbackObj.OnMouseDoubleClick(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
            }
        }
        #endregion

        /// <summary>
        /// Serves both the native compare callback and managed Sort, using x and y as positions in
        /// Items. With the comparison callback on, the callback object's Result is used; otherwise
        /// the sub-items at _col are compared as text with string.Compare, which uses the current
        /// culture. When the callback is on but no callback object is set, result is left
        /// untouched.
        /// </summary>
        private void OnItemCompare(int itemXid, int itemYid, ref int result)
        {
            if (_callbackObj != null || !_comparisonCallbackEnabled)
            {
                ListViewItem X = _lviCollection[itemXid] as ListViewItem;
                ListViewItem Y = _lviCollection[itemYid] as ListViewItem;
                if (_comparisonCallbackEnabled)
                {
                    ListViewItemCompareArgs args = new ListViewItemCompareArgs(X, Y);
                    _callbackObj.OnItemCompare(args);
                    result = args.Result;
                }
                else
                {
                    result = string.Compare(X.SubItems[_col].Text, Y.SubItems[_col].Text);
                }
            }
        }



        private IntPtr _pListView;
        private ListViewColumnHeaderCollection _columnCollection;
        private ListViewItemCollection _lviCollection;
        private IListViewCallback _callbackObj;
        private melviren_qt_ListView_selectionChangedEvent _selectionChangedDel;
        private melviren_qt_ListView_columnReordered _columnReorderedDel;
        private melviren_qt_ListView_contextMenuEvent _contextMenuDel;
        private melviren_qt_ListView_labelEditEvent _beforeLabelEditDel;
        private melviren_qt_ListView_labelEditEvent _afterLabelEditDel;
        private melviren_qt_ListView_columnHeaderClickEvent _columnHeaderClickDel;
        private melviren_qt_ListView_itemCompareEvent _itemCompareDel;
        private SortOrder _sortOrder;
        private bool _comparisonCallbackEnabled;
        private bool _contextMenuEventsEnabled;
        /// <summary>
        /// True for the whole of a Sort call; Sort and the Sorting setter check it to avoid nested
        /// sorts.
        /// </summary>
        private bool _sort_in_progress;
        private IListViewItem _mirroredFocusedItemValue;
        /// <summary>
        /// _col is the column Sort last used, 0 at first; _result holds the last value
        /// OnItemCompare wrote.
        /// </summary>
        private int _result, _col = new int();
        private int[] _array;
        bool _suppressSelectedIndexChangedEvent = new bool();
    }     
}
