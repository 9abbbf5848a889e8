/*
 * Wraps a native Qt grid control and its columns, rows and cells as managed objects. Each wrapper
 * holds a native pointer and forwards Text, ReadOnly and header settings to native calls, while
 * Tag and UIObject exist only on the managed side. Cells are not stored per row. A cell is found
 * natively by row index and column index, and its wrapper is fetched through an id that is written
 * onto the native cell. That id points into one Id2ObjectList, which the GridControl creates and
 * shares with every row. Clearing has to remove the cell ids before the native rows and columns go
 * away, and GridControl.Clear and GridRowCollection.Clear keep that order.
 */
using QTC = Melmedex.UI.Toolkit.QTC;
using System;
using System.Collections.Generic;
using I = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
#region GridCell
    /// <summary>
    /// Text and ReadOnly read and write the native cell on every access. Tag and UIObject live only
    /// in this wrapper, so they survive only as long as the indexer keeps returning this same
    /// instance.
    /// </summary>
    public class GridCell : I.IGridCell
    {
        #region Construction / Destruction

        public GridCell(System.IntPtr pCell)
        {
            _pCell = pCell;
        }
        #endregion Construction / Destruction

        #region I.IGridCell Members

        /**
         * @return string
         */
        public String Text
        {
            // The native getter hands back an unmanaged string buffer. It is copied into a managed
            // string before CleanUpNativeData frees it, so these two steps must stay in this
            // order.
            get
            {
                // call native get method 
                System.IntPtr value = QTC.GridCell.melviren_qt_GridCell_get_Text(_pCell);
                // marshal the string to managed
                System.String str = CustomMarshalers.String.MarshalNativeToManaged(value) as System.String;
                // cleanup the unmanaged memory
                CustomMarshalers.String.CleanUpNativeData(value);
                return str;
            }
            set
            {
                // call native method 
                QTC.GridCell.melviren_qt_GridCell_put_Text(_pCell, value);
            }
        }

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
        }

        /**
         * @return Object
         */
        public Object UIObject
        {
            get
            {
                return _uiObject;

            }
            set
            {
                _uiObject = value;
            }
        }

        /**
         * @return Boolean
         */
        public Boolean ReadOnly
        {
            get
            {
                bool value;
                // call native get method 
                QTC.GridCell.melviren_qt_GridCell_get_ReadOnly(_pCell, out value);
                return value;
            }
            set
            {
                // call native method 
                QTC.GridCell.melviren_qt_GridCell_put_ReadOnly(_pCell, value);
            }
        }
        #endregion I.IGridCell Members

        #region Implementation
        /// <summary>
        /// This is the id stored on the native cell that links it to its wrapper in the shared id
        /// list. The indexer treats a value of -1 as meaning no wrapper exists yet.
        /// </summary>
        internal int QId
        {
            get
            {
                return QTC.GridCell.melviren_qt_GridCell_get_Id(_pCell);

            }
            set
            {
                QTC.GridCell.melviren_qt_GridCell_put_Id(_pCell, value);
            }
        }
        #endregion
        #region Private members
        private System.IntPtr _pCell;
        private Object _tag;
        private Object _uiObject;
        #endregion
    }
    #endregion GridCell

#region GridCellCollection
    /// <summary>
    /// Holds no list of cells of its own. The grid pointer plus the fixed row index locate each
    /// cell natively, and wrappers come from the id list shared by every row.
    /// </summary>
    public class GridCellCollection : I.IGridCellCollection
    {
        #region Construction / Destruction
        public GridCellCollection(System.IntPtr pGridCtrl, int rowIndex, Id2ObjectList<GridCell> cellIdList)
        {
                _pGridCtrl = pGridCtrl;
                _rowIndex = rowIndex;
                _cellIdList = cellIdList;

        }
        #endregion Construction / Destruction


        #region I.IGridCellCollection Members

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
        }

        /**
         * @param index
         */
        public I.IGridCell this[int index]
        {
            // A fresh native lookup runs on each access. The first access to a cell wraps it and
            // stores the new id on the native cell. Later accesses read that id back and return
            // the same wrapper. For example, if AddItem returns 5, the next read of that cell gets
            // 5 and GetItem(5) yields the earlier object with its Tag intact.
            get
            {
                // qt method for Items
                System.IntPtr value = QTC.GridControl.melviren_qt_GridControl_getItem(_pGridCtrl, _rowIndex, index);
                int qId = QTC.GridCell.melviren_qt_GridCell_get_Id(value);
                // A value of -1 means no wrapper has been registered for this native cell yet.
                if (qId==(-1)) // No cell was found with this id (so create one)
                {
                    GridCell cell = new GridCell(value);
                    cell.QId = _cellIdList.AddItem(cell);
                    return cell;
                }
                return _cellIdList.GetItem(qId); 
            }
        }

        /**
         * @return Int32
         */
        public int Count
        {
            // Uses the grid's column count, since a row has one cell per column. There is no
            // per-row query.
            get
            {
                return QTC.GridControl.melviren_qt_GridControl_GridColumnCollection_Count(_pGridCtrl);
            }
        }
        #endregion I.IGridCellCollection Members


    #region Implementation
        /// <summary>
        /// Removes this row's cell wrappers from the shared id list. iCount comes from the native
        /// column count, so this must run while the native columns still exist. Once columns are
        /// cleared the count is 0 and no ids would be removed. Cells that were never accessed still
        /// hold -1 and are skipped.
        /// </summary>
        internal void Clear()
        {
            int iCount = QTC.GridControl.melviren_qt_GridControl_GridColumnCollection_Count(_pGridCtrl);
            for (int i = 0; i < iCount; ++i)
            {
                // qt method for Items
                System.IntPtr value = QTC.GridControl.melviren_qt_GridControl_getItem(_pGridCtrl, _rowIndex, i);
                int qId = QTC.GridCell.melviren_qt_GridCell_get_Id(value);
                if (qId != (-1)) // A cell object exists for this id (so remove it)
                {
                    _cellIdList.RemoveItem(qId);
                }
            }
        }
    #endregion Implementation


        #region Private members

        private System.IntPtr _pGridCtrl;
        private Object _tag;
        private int _rowIndex;
        private Id2ObjectList<GridCell> _cellIdList;
        #endregion Private members
    }
    #endregion GridCellCollection

#region GridColumn
    /// <summary>
    /// Text goes to the native column. Tag and UIObject are kept only in this wrapper.
    /// </summary>
    public class GridColumn : I.IGridColumn
    {
        #region Construction / Destruction

        public GridColumn(System.IntPtr pColumn)
        {
            _pColumn = pColumn;
        }
        #endregion Construction / Destruction

        #region I.IGridColumn Members

        /**
         * @return string
         */
        public String Text
        {
            // Same pattern as the cell text: copy the native buffer into a managed string, then
            // free it.
            get
            {
                // call native get method 
                System.IntPtr value = QTC.GridColumn.melviren_qt_GridColumn_get_Text(_pColumn);
                // marshal the string to managed
                System.String str = CustomMarshalers.String.MarshalNativeToManaged(value) as System.String;
                // cleanup the unmanaged memory
                CustomMarshalers.String.CleanUpNativeData(value);
                return str;
            }
            set
            {
                // call native method 
                QTC.GridColumn.melviren_qt_GridColumn_put_Text(_pColumn, value);
            }
        }

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
        }
        #endregion I.IGridColumn Members



        #region IDisposable Members

        /**
	     * Explicitly calls destructor delete_melviren_qt_GridColumn
	     *  
	     */
        public void Dispose()
        {
            // The pointer is zeroed after the native delete, so the wrapper no longer holds the
            // address of freed memory.
            QTC.GridColumn.delete_melviren_qt_GridColumn(_pColumn);
            _pColumn = System.IntPtr.Zero;
        }

        #endregion
    
        #region Implementation
        public Object UIObject
        {
            get
            {
                return _uiObject;

            }
            set
            {
                _uiObject = value;
            }
        }
        #endregion

        #region Private members
        private System.IntPtr _pColumn;
        private Object _tag;
        private Object _uiObject;
        #endregion
    }
    #endregion GridColumn

#region GridColumnCollection
    /// <summary>
    /// Count is read from the native grid, but the indexer reads the managed list filled by Add.
    /// The two agree only while every column has been created through Add.
    /// </summary>
    public class GridColumnCollection : I.IGridColumnCollection
    {
        #region Construction / Destruction
        public GridColumnCollection(System.IntPtr pGridCtrl)
        {
            _columns = new System.Collections.Generic.List<GridColumn>();
            _pGridCtrl = pGridCtrl;
        }
        #endregion Construction / Destruction


        #region I.IGridColumnCollection Members


        /**
         * @return Int32
         */
        public int Count
        {
            get
            {
                return QTC.GridControl.melviren_qt_GridControl_GridColumnCollection_Count(_pGridCtrl);
            }
        }

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
        }

        /**
         * @return I.IGridColumn
         */
        public I.IGridColumn Add()
        {
            // The native column is created first, then wrapped. Its position in _columns therefore
            // follows the order of Add calls, which is what the indexer relies on.
            System.IntPtr pColumn = QTC.GridControl.melviren_qt_GridControl_GridColumnCollection_Add(_pGridCtrl);
            GridColumn col = new GridColumn(pColumn);
            _columns.Add(col);
            return col;
        }


        /**
         * @param index
         */
        public I.IGridColumn this[int index]
        {
            get
            {
                // An index outside the managed list's range throws ArgumentOutOfRangeException
                // from List.
                return _columns[index];
            }
        }

        #endregion I.IGridColumnCollection Members

        #region IDisposable Members

        /// <summary>
        /// Disposes each column wrapper, which deletes its native column.
        /// </summary>
        public void Dispose()
        {
            foreach (GridColumn column in _columns)
            {
                _tag = null;
                column.Dispose();
            }
        }

        #endregion
        #region Implementation
        public void Clear()
        {
            // Drops the managed wrappers and then clears the native columns. The wrappers are not
            // disposed here.
            _columns.Clear();
            QTC.GridControl.melviren_qt_GridControl_GridColumnCollection_clearColumns(_pGridCtrl);
        }
        #endregion Implementation
        
        #region Private members
        private System.IntPtr   _pGridCtrl;
        private Object _tag;
        private System.Collections.Generic.List<GridColumn> _columns;
        #endregion Private members
    }
    #endregion GridColumnCollection

#region GridControl

    /// <summary>
    /// Owns the native grid pointer, the column and row collections, and the id list that maps
    /// native cells to their wrappers. Native cell-change notifications are forwarded to the
    /// callback object set through SetCallbackObject.
    /// </summary>
    public class GridControl : Control, Melmedex.UI.Toolkit.Interfaces.IGridControl, ITag
    {
        #region Public Interface Members

        #region Construction / Destruction

        public GridControl()
        {
            // The native control is created first because the collections capture _pGridCtrl by
            // value. The single _cellIdList is handed to the rows so that every cell in the grid
            // shares one id space. The callback is registered only after its delegate exists.
            _pGridCtrl = QTC.GridControl.new_melviren_qt_GridControl(out _pMelvirenCtrl, _deletedDel);
            _cellIdList = new Id2ObjectList<GridCell>();
            _columns = new GridColumnCollection(_pGridCtrl);
            _rows = new GridRowCollection(_pGridCtrl, _cellIdList);
            // The delegate is kept in a field because native code holds only a function pointer to
            // it. A delegate referenced only from native code can be collected by the garbage
            // collector, after which a native callback would fail.
            _gridCellItemChangedDel = new QTC.GridControl.melviren_qt_GridControl_gridCellItemChanged(OnGridCellItemChanged);
            QTC.GridControl.melviren_qt_GridControl_setGridCellItemChangedCallback(_pGridCtrl, _gridCellItemChangedDel);
            InitializeControl();

        }

        
        #endregion Construction / Destruction

        #region I.IGridControl Members

        /**
         * @return I.IGridColumnCollection
         */

        public I.IGridColumnCollection Columns
        {
            get
            {

                return _columns;

            }
        }
        /**
         * @return I.IGridRowCollection
         */
        public I.IGridRowCollection Rows
        {
            get
            {
                return _rows;

            }
        }
        /**
         * @return Boolean
         */
        public Boolean RowHeadersVisible
        {
            get
            {
                bool value;
                // call native get method 
                QTC.GridControl.melviren_qt_GridControl_get_RowHeadersVisible(_pGridCtrl, out value);
                return value;
            }
            set
            {
                // call native method 
                QTC.GridControl.melviren_qt_GridControl_put_RowHeadersVisible(_pGridCtrl, value);
            }
        }

        /**
         * @return Boolean
         */
        public Boolean ColumnHeadersVisible
        {
            get
            {
                bool value;
                // call native get method 
                QTC.GridControl.melviren_qt_GridControl_get_ColumnHeadersVisible(_pGridCtrl, out value);
                return value;
            }
            set
            {
                // call native method 
                QTC.GridControl.melviren_qt_GridControl_put_ColumnHeadersVisible(_pGridCtrl, value);
            }
        }

        /// <summary>
        /// Rows are cleared first because their cell cleanup walks the native column count.
        /// Clearing columns first would leave the cell ids behind in the shared id list.
        /// </summary>
        public void Clear()
        {
            _rows.Clear();
            _columns.Clear();
        }

        /// <summary>
        /// Passing null stops cell-change notifications, since OnGridCellItemChanged checks for
        /// null before calling.
        /// </summary>
        public void SetCallbackObject(Melmedex.UI.Toolkit.Interfaces.IGridControlCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion I.IGridControl Members

        #endregion Public Interface Members


        #region Implementation

        /// <summary>
        /// Throws once disposed. InternalQtDisposableObject below deliberately skips this check, so
        /// disposal code can still read the pointer.
        /// </summary>
        internal override System.IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pGridCtrl;
            }
        }

        protected override System.IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pGridCtrl;
            }
        }

        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Zeroing the pointer makes later native calls through this control receive IntPtr.Zero
        /// instead of a freed address.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pGridCtrl = System.IntPtr.Zero;
        }

        /// <summary>
        /// The IsDisposed guard prevents deleting the native control twice. Managed collections are
        /// disposed and released only on an explicit call. The native delete and base.Dispose run
        /// in both cases.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed) return;

            if (explicitCall)
            {
                _columns.Dispose();
                _rows.Dispose();
                _columns = null;
                _rows = null;
                _cellIdList = null;
                _callbackObj = null;
                _gridCellItemChangedDel = null;
            }
            
            /* Call the native method to delete memory associated with this instance. */
            QTC.GridControl.delete_melviren_qt_GridControl(_pGridCtrl);

            /* Finally call the Base class' Dispose implementation. */
            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Invoked from native code with the row first, then the column. The event args are built
        /// with the column first, then the row. Nothing happens when no callback object is set.
        /// </summary>
        protected virtual void OnGridCellItemChanged(int row, int column)
        {
            if (_callbackObj != null)
                _callbackObj.OnGridCellItemChanged(new GridCellItemChangedEventArgs(column, row));
        }
        #endregion Implementation


        #region Private members

        private System.IntPtr _pGridCtrl;
        private GridColumnCollection _columns;
        private GridRowCollection _rows;
        private Id2ObjectList<GridCell> _cellIdList;
        private Melmedex.UI.Toolkit.Interfaces.IGridControlCallback _callbackObj;
        private QTC.GridControl.melviren_qt_GridControl_gridCellItemChanged _gridCellItemChangedDel;

        #endregion Private members
    }

    #endregion GridControl

#region GridRow
    /// <summary>
    /// The cell collection is created once per row and is bound to the row index given at
    /// construction.
    /// </summary>
    public class GridRow : I.IGridRow
    {
        #region Construction / Destruction

        /// <summary>
        /// rowIndex comes from the row collection's count at Add time and never changes afterwards.
        /// </summary>
        public GridRow(System.IntPtr pRow, System.IntPtr pGridCtrl, int rowIndex, Id2ObjectList<GridCell> cellIdList)
        {
            _pRow = pRow;
            _pGridCtrl = pGridCtrl;
            _cellIdList = cellIdList;
            _cells = new GridCellCollection(_pGridCtrl, rowIndex, _cellIdList);
        }
        #endregion Construction / Destruction
    
        #region I.IGridRow Members

        /**
         * @return string
         */
        public String Text
        {
            get
            {
                // call native get method 
                System.IntPtr value = QTC.GridRow.melviren_qt_GridRow_get_Text(_pRow);
                // marshal the string to managed
                System.String str = CustomMarshalers.String.MarshalNativeToManaged(value) as System.String;
                // cleanup the unmanaged memory
                CustomMarshalers.String.CleanUpNativeData(value);
                return str;
            }
            set
            {
                // call native method 
                QTC.GridRow.melviren_qt_GridRow_put_Text(_pRow, value);
            }
        }

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
}

        /**
         * @return Object
         */
        public Object UIObject
        {
            get
            {
                return _uiObject;

            }
            set
            {
                _uiObject = value;
            }
        }
        #endregion I.IGridRowCollection Members

        #region IDisposable Members

        /**
	     * Explicitly calls destructor delete_melviren_qt_GridRow
	     *  
	     */
        public void Dispose()
        {
            // Deletes only the native row. The cell wrappers in the shared id list are not removed
            // here.
            QTC.GridRow.delete_melviren_qt_GridRow(_pRow);
        }

        #endregion

        /// <summary>
        /// Cells and InternalCellsCollection return the same object. The internal one is typed so
        /// GridRowCollection.Clear can reach the cells' Clear method.
        /// </summary>
        public I.IGridCellCollection Cells
        {
            get
            {
                return _cells;
               
            } }
        internal GridCellCollection InternalCellsCollection
        {
            get
            {
                return _cells;        
            } 
        }
        #region Private members

        private System.IntPtr _pRow;
        private Object _uiObject;
        private Object _tag;
        private GridCellCollection _cells;
        private System.IntPtr _pGridCtrl;
        private Id2ObjectList<GridCell> _cellIdList;
        #endregion Private members
    }
    #endregion GridRow

#region GridRowCollection
    /// <summary>
    /// Keeps a managed list of row wrappers in Add order, while Count queries the native grid. Each
    /// new row gets the shared cell id list.
    /// </summary>
    public class GridRowCollection : I.IGridRowCollection
    {
        #region Construction / Destruction
        public GridRowCollection(System.IntPtr pGridCtrl, Id2ObjectList<GridCell> cellIdList)
        {
            _pGridCtrl = pGridCtrl;
            _rows = new System.Collections.Generic.List<GridRow>();
            _cellIdList = cellIdList;
        }
        #endregion Construction / Destruction


        #region I.IGridRowCollection Members

        /**
         * @return Object
         */
        public Object Tag
        {
            get
            {
                return _tag;

            }
            set
            {
                _tag = value;
            }
        }

        /**
         * @return Int32
         */
        public int Count
        {
            get
            {
                // Reads the native count, which can differ from the managed list if rows are added
                // by other means.
                return QTC.GridControl.melviren_qt_GridControl_GridRowCollection_Count(_pGridCtrl);
            }
        }

        /**
         * @return I.IGridRow
         */
        public I.IGridRow Add()
        {
            // The row index is the list size before adding, so the third Add gives index 2. Clear
            // empties the list, so numbering restarts at 0 together with the native clearRows.
            System.IntPtr pRow = QTC.GridControl.melviren_qt_GridControl_GridRowCollection_Add(_pGridCtrl);
            GridRow row = new GridRow(pRow, _pGridCtrl, _rows.Count, _cellIdList);
            _rows.Add(row);
            return row;
        }


        /**
         * @param index
         */
        public I.IGridRow this[int index]
        {
            get
            {
                return _rows[index];
            }
        }

        #endregion I.IGridRowCollection Members

        #region IDisposable Members

        /// <summary>
        /// Deletes each native row through its wrapper. The list itself is left unchanged.
        /// </summary>
        public void Dispose()
        {
            foreach (GridRow row in _rows)
            {
                row.Dispose();
            }
        }

        #endregion
        #region Implementation

        /// <summary>
        /// Each row's cell ids are removed first, because that walk queries native cells through
        /// getItem. Only then are the managed list and the native rows cleared.
        /// </summary>
        public void Clear()
        {
            foreach (GridRow row in _rows)
                row.InternalCellsCollection.Clear();

            _rows.Clear();
            QTC.GridControl.melviren_qt_GridControl_GridRowCollection_clearRows(_pGridCtrl);
        }
        #endregion

        #region Private members

        private System.IntPtr   _pGridCtrl;
        private Object          _tag;
        private System.Collections.Generic.List<GridRow> _rows;
        private Id2ObjectList<GridCell> _cellIdList;
        #endregion
    }

    #endregion GridRowCollection
}
