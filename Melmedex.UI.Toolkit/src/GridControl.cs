/*
 * Wraps a native grid control and exposes its columns and rows as toolkit collections. The
 * constructor creates the native grid, attaches a callback, wraps the native column and row
 * collections once, then initializes the base control, so Columns and Rows always return the same
 * wrapper instances. Cell changes reported by the native grid reach subscribers through the
 * callback as GridCellItemChanged.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class GridControl : Control
    {
        private class Callback : Control.ControlCallback, IGridControlCallback
        {
            GridControl _callback;
            internal Callback(GridControl callback) : base(callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Forwards cell changes to the protected virtual handler, so subclasses can intercept
            /// them by overriding it.
            /// </summary>
            public void OnGridCellItemChanged(GridCellItemChangedEventArgs args)
            {
                _callback.OnGridCellItemChanged(args);
            }
        }

        private IGridControl _gridCtrl;
        private GridColumnCollection _columns;
        private GridRowCollection _rows;

        public event GridCellItemChangedDelegate GridCellItemChanged;
        
        public GridControl()
        {
            _gridCtrl = UIFactory.newGridControl();
            _gridCtrl.SetCallbackObject( new Callback(this));
            _columns = new GridColumnCollection(_gridCtrl.Columns);
            _rows = new GridRowCollection(_gridCtrl.Rows);
            InitializeControl();
        }

        public override void Dispose()
        {
            _gridCtrl.Dispose();
        }
        public GridColumnCollection Columns
        {
            get
            {
                return _columns;
            }
        }

        public GridRowCollection Rows
        {
            get 
            {
                return _rows;
            }
        }

        /// <summary>
        /// Clears through the native grid directly; the cached column and row wrappers stay in
        /// place.
        /// </summary>
        public void Clear()
        {
            _gridCtrl.Clear();
        }

        public bool RowHeadersVisible
        {
            get
            {
                return _gridCtrl.RowHeadersVisible;
            }
            set
            {
                _gridCtrl.RowHeadersVisible = value;
            }
        }

        public bool ColumnHeadersVisible
        {
            get
            {
                return _gridCtrl.ColumnHeadersVisible;
            }
            set
            {
                _gridCtrl.ColumnHeadersVisible = value;
            }
        }

        internal override IControl InternalControl
        {
            get { return _gridCtrl; }
        }
        
        /// <summary>
        /// Raises GridCellItemChanged with the native args unchanged; with no subscribers nothing
        /// happens.
        /// </summary>
        protected virtual void OnGridCellItemChanged(GridCellItemChangedEventArgs args)
        {
            if( GridCellItemChanged != null )
            {
                GridCellItemChanged(this, args);
            }
        }
    } // class GridControl
} // namespace Melmedex.UI.Toolkit
