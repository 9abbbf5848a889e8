/*
 * Presents a Windows Forms DataGridView as the toolkit's grid control. The constructor builds the
 * grid with user row adding and deleting turned off and both header strips hidden, and wraps its
 * column and row collections once; callers then add columns and rows through those wrappers. Value
 * changes in data cells become OnGridCellItemChanged calls on the callback object set through
 * SetCallbackObject, and ControlCallbackObj returns that same object.
 */
using System;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;
using WF = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridControl : Control, IGridControl
    {
        private WF.DataGridView _dataGrid;
        private GridColumnCollection _columns;
        private GridRowCollection _rows;
        private IGridControlCallback _callbackObj;

        public GridControl()
        {
            _dataGrid = new WF.DataGridView();
            // With user row adding off the grid has no placeholder new row, so
            // GridRowCollection.Add can take the last row as the one it just added.
            _dataGrid.AllowUserToAddRows = false;
            _dataGrid.AllowUserToDeleteRows = false;
            _dataGrid.BackgroundColor = System.Drawing.Color.White;
            _columns = new GridColumnCollection(_dataGrid.Columns);
            _rows = new GridRowCollection(_dataGrid.Rows);
            _dataGrid.ColumnHeadersVisible = false;
            _dataGrid.RowHeadersVisible = false;
            // The handler forwards edits to the callback object, once one has been set.
            _dataGrid.CellValueChanged += new WF.DataGridViewCellEventHandler(OnCellValueChanged);
            
            this.InitializeControl();

            
        }

        public override void Dispose()
        {
            _dataGrid.Dispose();
        }

        #region IGridControl Members

        public IGridColumnCollection Columns
        {
            get 
            {
                return _columns;
            }
        }

        public IGridRowCollection Rows
        {
            get 
            {
                return _rows;
            }
        }

        /// <summary>
        /// Leaves an empty grid with no columns; the callback object and header visibility settings
        /// are kept.
        /// </summary>
        public void Clear()
        {
            _rows.Clear();
            _columns.Clear();
        }

        public bool RowHeadersVisible
        {
            get
            {
                return _dataGrid.RowHeadersVisible;
            }
            set
            {
                _dataGrid.RowHeadersVisible = value;
            }
        }

        public bool ColumnHeadersVisible
        {
            get
            {
                return _dataGrid.ColumnHeadersVisible;
            }
            set
            {
                _dataGrid.ColumnHeadersVisible = value;
            }
        }

        public void SetCallbackObject(IGridControlCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion

        #region Conceptual Control Members

        /// <summary>
        /// Returns the inner grid as the Windows Forms control that stands for this toolkit
        /// control.
        /// </summary>
        internal override WF.Control InternalSWFControl
        {
            get { return _dataGrid; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion


        protected virtual void OnCellValueChanged(Object sender, WF.DataGridViewCellEventArgs e)
        {
            // An index of -1 marks a header cell, so edits to row or column headers are not
            // forwarded.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;
            // Nothing is forwarded if no callback object has been set.
            if (_callbackObj == null)
                return;
            _callbackObj.OnGridCellItemChanged(new GridCellItemChangedEventArgs(e.ColumnIndex, e.RowIndex));
        }
    }
}
