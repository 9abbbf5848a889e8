using System;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// TableLayoutPanel class is a collection of rows and columns which holds
    /// various controls.
    /// </summary>
    public class TableLayoutPanel : Control, Interfaces.ITableLayoutPanel
    {
        #region Private fields

        /// <summary>
        /// The System.Windows.Forms.TableLayoutPanel instance
        /// to which this melmedex class is wrapping.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel _tableLayout;

        /// <summary>
        /// The panel callback instance which will be used to
        /// callback when an event is raised from this control.
        /// </summary>
        private Interfaces.ITableLayoutPanelCallback _callbackObj;

        /// <summary>
        /// Class which holds all the child controls within their cell spans.
        /// </summary>
        private Melmedex.Utilities.DynamicMatrix<ChildControlInfo> _cells;

        /// <summary>
        /// To store the total width of all absolutely sized columns
        /// </summary>
        private int _totalWidthOfAbsoluteCols;

        /// <summary>
        /// To store the total height of all absolutely sized rows
        /// </summary>
        private int _totalHeightOfAbsoluteRows;
        #endregion Private fields

        #region Constructor
        /// <summary>
        /// Constructor for TableLayoutPanel.
        /// </summary>
        public TableLayoutPanel()
        {
            // The Windows Forms panel and the cell matrix must stay in step: every row or column
            // change below is applied to both, so RowCount and ColumnCount report the matrix, not
            // the panel.
            _tableLayout = new System.Windows.Forms.TableLayoutPanel();
            // The matrix has room for five rows by five columns to start, but RowCount and
            // ColumnCount are zero, like the panel's style collections, until AddRow or AddColumn.
            _cells = new Melmedex.Utilities.DynamicMatrix<ChildControlInfo>(
                5, 5);
            // The wrapped panel must exist before InitializeControl runs, since the base class
            // reaches it through InternalSWFControl.
            InitializeControl();
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// Number of rows in the panel.
        /// </summary>
        public int RowCount
        {
            get { return _cells.RowCount; }
        }

        /// <summary>
        /// Number of columns in the panel.
        /// </summary>
        public int ColumnCount
        {
            get { return _cells.ColumnCount; }
        }

        /// <summary>
        /// The minimum width of the control.
        /// </summary>
        public int MinimumWidth
        {
            get
            {
                return _tableLayout.MinimumSize.Width;
            }
            set
            {
                // Only the width is replaced; the current minimum height is carried over
                // unchanged.
                _tableLayout.MinimumSize =
                    new System.Drawing.Size(value, _tableLayout.MinimumSize.Height);
            }
        }

        /// <summary>
        /// The minimum height of the control.
        /// </summary>
        public int MinimumHeight
        {
            get
            {
                return _tableLayout.MinimumSize.Height;
            }
            set
            {
                // Only the height is replaced; the current minimum width is carried over
                // unchanged.
                _tableLayout.MinimumSize =
                    new System.Drawing.Size(_tableLayout.MinimumSize.Width, value);
            }
        }

        /// <summary>
        /// The maximum width of the control.
        /// </summary>
        public int MaximumWidth
        {
            get
            {
                return _tableLayout.MaximumSize.Width;
            }
            set
            {
                // Only the width is replaced; the current maximum height is carried over
                // unchanged.
                _tableLayout.MaximumSize =
                    new System.Drawing.Size(value, _tableLayout.MaximumSize.Height);
            }
        }

        /// <summary>
        /// Maximum height of the control.
        /// </summary>
        public int MaximumHeight
        {
            get
            {
                return _tableLayout.MaximumSize.Height;
            }
            set
            {
                _tableLayout.MaximumSize =
                    new System.Drawing.Size(_tableLayout.MaximumSize.Width, value);
            }
        }

        /// <summary>
        /// Border Style
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                // Any border style other than FixedSingle and None reads back as Fixed3D.
                switch (_tableLayout.BorderStyle)
                {
                    case System.Windows.Forms.BorderStyle.FixedSingle:
                        return BorderStyle.SingleLine;
                    case System.Windows.Forms.BorderStyle.None:
                        return BorderStyle.NoBorder;
                    default:
                        return BorderStyle.Fixed3D;
                }
            }
            set
            {
                // Any value other than NoBorder and SingleLine, including Fixed3D, maps to a
                // three-dimensional border.
                switch (value)
                {
                    case BorderStyle.NoBorder:
                        _tableLayout.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        break;
                    case BorderStyle.SingleLine:
                        _tableLayout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        break;
                    default:
                        _tableLayout.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        break;
                }
            }
        }

        public override void Dispose()
        {
            _tableLayout.Dispose();
        }

        /// <summary>
        /// Adds a column to this panel.
        /// </summary>
        /// <param name="sizeType">Type of column to add</param>
        /// <param name="value">Value of the column (width of the col or % width)</param>
        public void AddColumn(SizeType sizeType, int value)
        {
            // Every size type other than Absolute becomes Percent, so the value is read as a
            // percentage share of the remaining width.
            System.Windows.Forms.SizeType colSizeType;

            if (sizeType == SizeType.Absolute)
            {
                colSizeType = System.Windows.Forms.SizeType.Absolute;
            }
            else
            {
                colSizeType = System.Windows.Forms.SizeType.Percent;
            }

            // The style is added to the panel before the matrix grows, so both gain their column
            // in the same call.
            _tableLayout.ColumnStyles.Add(
                new System.Windows.Forms.ColumnStyle(
                colSizeType, value));
            _cells.AddColumn();

            // Only absolute columns add to the running width total; percent columns take a share
            // of whatever space is left.
            if (sizeType == SizeType.Absolute)
            {
                this.CheckWidthForNewColumn(value);
            }
        }

        /// <summary>
        /// Inserts a column at the location specified.
        /// </summary>
        /// <param name="index">Index of the column</param>
        /// <param name="sizeType">Type of column to insert</param>
        /// <param name="value">Value of the column (width of the col or % width)</param>
        public void InsertColumn(int index, SizeType sizeType, int value)
        {
            // An index at or past the end appends instead, so an out-of-range index never reaches
            // ColumnStyles.Insert.
            if (index >= _cells.ColumnCount)
            {
                this.AddColumn(sizeType, value);
                return;
            }

            System.Windows.Forms.SizeType colSizeType;

            if (sizeType == SizeType.Absolute)
            {
                colSizeType = System.Windows.Forms.SizeType.Absolute;
            }
            else
            {
                colSizeType = System.Windows.Forms.SizeType.Percent;
            }

            _tableLayout.ColumnStyles.Insert(index,
                new System.Windows.Forms.ColumnStyle(
                colSizeType, value));
            // The matrix column is inserted at the same index as the style, which keeps existing
            // children aligned with their styles.
            _cells.InsertColumn(index);

            if (sizeType == SizeType.Absolute)
            {
                this.CheckWidthForNewColumn(value);
            }
        }

        /// <summary>
        /// Checks if the control needs to expand because of the width of the new col
        /// </summary>
        /// <param name="newColWidth">New column width</param>
        private void CheckWidthForNewColumn(int newColWidth)
        {
            // The total only grows and is never reduced, so the panel is widened to fit all
            // absolute columns added so far. For example, columns of 100 and 150 on an 200-wide
            // panel widen it to 250.
            _totalWidthOfAbsoluteCols += newColWidth;
            // The panel is only ever widened here, never narrowed.
            if (_totalWidthOfAbsoluteCols > _tableLayout.Width)
            {
                _tableLayout.Width = _totalWidthOfAbsoluteCols;
            }
        }

        /// <summary>
        /// Adds a Row to this panel.
        /// </summary>
        /// <param name="sizeType">Type of row to add</param>
        /// <param name="value">Value of the row (height of the row or % height)</param>
        public void AddRow(SizeType sizeType, int value)
        {
            System.Windows.Forms.SizeType rowSizeType;

            // Every size type other than Absolute becomes Percent, so the value is read as a
            // percentage share of the remaining height.
            if (sizeType == SizeType.Absolute)
            {
                rowSizeType = System.Windows.Forms.SizeType.Absolute;
            }
            else
            {
                rowSizeType = System.Windows.Forms.SizeType.Percent;
            }

            _tableLayout.RowStyles.Add(
                new System.Windows.Forms.RowStyle(
                rowSizeType, value));
            _cells.AddRow();

            if (sizeType == SizeType.Absolute)
            {
                this.CheckHeightForNewRow(value);
            }
        }

        /// <summary>
        /// Inserts a row at the location specified.
        /// </summary>
        /// <param name="index">Index of the row</param>
        /// <param name="sizeType">Type of row to add</param>
        /// <param name="value">Value of the row (height of the row or % height)</param>
        public void InsertRow(int index, SizeType sizeType, int value)
        {
            // An index at or past the end appends instead, so an out-of-range index never reaches
            // RowStyles.Insert.
            if (index >= _cells.RowCount)
            {
                this.AddRow(sizeType, value);
                return;
            }

            System.Windows.Forms.SizeType rowSizeType;

            if (sizeType == SizeType.Absolute)
            {
                rowSizeType = System.Windows.Forms.SizeType.Absolute;
            }
            else
            {
                rowSizeType = System.Windows.Forms.SizeType.Percent;
            }

            // Unlike AddRow, this path also raises the panel's own row count before the style is
            // inserted.
            _tableLayout.RowCount++;

            _tableLayout.RowStyles.Insert(index,
                new System.Windows.Forms.RowStyle(
                rowSizeType, value));
            // The matrix row is inserted at the same index as the style, which keeps existing
            // children aligned with their styles.
            _cells.InsertRow(index);

            if (sizeType == SizeType.Absolute)
            {
                this.CheckHeightForNewRow(value);
            }
        }

        /// <summary>
        /// Checks if the control has to expland because of the height of the new row
        /// </summary>
        /// <param name="newRowHeight">Height of the new row</param>
        private void CheckHeightForNewRow(int newRowHeight)
        {
            // The total only grows and is never reduced. For example, rows of 40 and 60 on an
            // 80-high panel raise it to 100.
            _totalHeightOfAbsoluteRows += newRowHeight;
            // The panel is only ever made taller here, never shorter.
            if (_totalHeightOfAbsoluteRows > _tableLayout.Height)
            {
                _tableLayout.Height = _totalHeightOfAbsoluteRows;
            }
        }

        /// <summary>
        /// Sets the control in the specified cell
        /// </summary>
        /// <param name="ctrl">Control to be inserted to the cell</param>
        /// <param name="row">Row number of the cell</param>
        /// <param name="column">Column number of the cell</param>
        public void SetCell(Interfaces.IControl ctrl, int row, int column)
        {
            this.SetCell(ctrl, row, column, 1, 1);
        }

        /// <summary>
        /// Sets the control in the specified cell and adds controls to other
        /// adjacent cells if row span and col span are greater than 1.
        /// </summary>
        /// <param name="ctrl">Control to be inserted to the cell</param>
        /// <param name="row">Row number of the cell</param>
        /// <param name="column">Column number of the cell</param>
        /// <param name="rowSpan">How many rows should this control span</param>
        /// <param name="colSpan">How many cols should this control span</param>
        public void SetCell(Interfaces.IControl ctrl, int row, int column,
            int rowSpan, int colSpan)
        {
            // A zero span would cover no cell, so the call does nothing and leaves existing
            // controls in place.
            if (rowSpan == 0 || colSpan == 0)
            {
                // Invalid row/col span
                return;
            }

            // Every control overlapping the target area is removed first, together with all of the
            // cells it spans, even the ones outside this area.
            for (int i = row; i < row + rowSpan; i++)
            {
                for (int j = column; j < column + colSpan; j++)
                {
                    if (_cells[i, j] != null)
                    {
                        // Clear this cell
                        this.ClearCoordinate(i, j);
                    }
                }
            }

            // A null control leaves the area cleared, which makes SetCell with null the way to
            // empty cells.
            if (ctrl == null)
            {
                return;
            }

            System.Windows.Forms.Control swfCtrl = null;
            // The control is expected to be this toolkit's Control type, because only that type
            // exposes the wrapped Windows Forms control.
            swfCtrl = (ctrl as Control).InternalSWFControl;
            // Filling the cell makes the child stretch across its whole span rather than keep its
            // own size.
            swfCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            ChildControlInfo cci = new ChildControlInfo(ctrl, row, column, rowSpan, colSpan);
            // The same info object is stored in every spanned cell, so clearing any one of them
            // finds the start and span of the whole control.
            for (int i = row; i < row + rowSpan; i++)
            {
                for (int j = column; j < column + colSpan; j++)
                {
                    _cells[i, j] = cci;
                }
            }
            // The control is added at its top-left cell; the span calls after it stretch it over
            // the remaining cells.
            _tableLayout.Controls.Add(swfCtrl, column, row);
            _tableLayout.SetRowSpan(swfCtrl, rowSpan);
            _tableLayout.SetColumnSpan(swfCtrl, colSpan);
        }

        /// <summary>
        /// Sets the callback object to callback on events.
        /// </summary>
        /// <param name="obj">Callback object.</param>
        public void SetCallbackObject(Interfaces.ITableLayoutPanelCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion Public Members

        #region Protected Members and Properties
        /// <summary>
        /// Property for the System.Windows.Forms.TableLayoutPanel control.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _tableLayout; }
        }

        /// <summary>
        /// Callback object for the TableLayoutPanel control.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion Protected Members and Properties

        #region Private members
        /// <summary>
        /// Clears and removed a control and resets the coordinates to null.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="col">Col index.</param>
        private void ClearCoordinate(int row, int col)
        {
            // The stored info gives the control's full area, so any covered cell clears the whole
            // control and not just this cell.
            ChildControlInfo cci = _cells[row, col];
            if (cci == null)
            {
                return;
            }

            // Set all the coordinates to null
            for (int i = cci.StartRow; i < cci.StartRow + cci.RowSpan; i++)
            {
                for (int j = cci.StartColumn; j < cci.StartColumn + cci.ColumnSpan; j++)
                {
                    _cells[i, j] = null;
                }
            }

            // Remove the control
            if (cci.Control == null)
            {
                return;
            }

            // Only the Windows Forms control is taken off the panel; it is not disposed here.
            _tableLayout.Controls.Remove((cci.Control as Control).InternalSWFControl);
        }
        #endregion Private Members

        /// <summary>
        /// Class which stores all the information of the child control.
        /// </summary>
        private class ChildControlInfo
        {
            #region Priovate fields
            /// <summary>
            /// Control instance.
            /// </summary>
            private Interfaces.IControl _ctrl;

            /// <summary>
            /// The starting row of this control.
            /// </summary>
            private int _startRow;

            /// <summary>
            /// The starting column of this control.
            /// </summary>
            private int _startCol;

            /// <summary>
            /// The row span of this control.
            /// </summary>
            private int _rowSpan;

            /// <summary>
            /// The col span of this control.
            /// </summary>
            private int _colSpan;
            #endregion Private fields

            #region Public Members
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="ctrl">Control.</param>
            /// <param name="startRow">Starting row.</param>
            /// <param name="startCol">Starting column.</param>
            /// <param name="rowSpan">Row span.</param>
            /// <param name="colSpan">Col span.</param>
            public ChildControlInfo(Interfaces.IControl ctrl, int startRow,
                int startCol, int rowSpan, int colSpan)
            {
                _ctrl = ctrl;
                _startRow = startRow;
                _startCol = startCol;
                _rowSpan = rowSpan;
                _colSpan = colSpan;
            }

            /// <summary>
            /// The control.
            /// </summary>
            public Interfaces.IControl Control
            {
                get { return _ctrl; }
            }

            /// <summary>
            /// The starting row.
            /// </summary>
            public int StartRow
            {
                get { return _startRow; }
            }

            /// <summary>
            /// The starting column.
            /// </summary>
            public int StartColumn
            {
                get { return _startCol; }
            }

            /// <summary>
            /// Row span.
            /// </summary>
            public int RowSpan
            {
                get { return _rowSpan; }
            }

            /// <summary>
            /// Column span.
            /// </summary>
            public int ColumnSpan
            {
                get { return _colSpan; }
            }
            #endregion Public Members
        }
   }
} // namespace Melmedex.UI.Toolkit.SWF
