/*
 * Wraps a native Qt grid layout as a toolkit control and keeps a managed matrix that records which
 * child occupies each cell. Columns and rows are added one at a time: each sends its size style to
 * native code, is recorded in a list and grows the matrix by one. Placing a control first removes
 * any control that overlaps the target cells, from both the matrix and the native layout. It then
 * stores one shared info object in every covered cell and hands the widget to native code.
 * Explicit disposal disposes the placed children before the native panel is deleted.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.QT
{
	/// <summary>
	/// Holds the size type and value a column was added with; the panel uses the length of its
	/// column list as the next column number.
	/// </summary>
	public class TableLayoutColumn
	{
		public TableLayoutColumn(SizeType sizeType, int value)
		{
			_sizeType = sizeType;
			_value = value;
		}

		#region private data
		private SizeType _sizeType;
		private int _value;
		#endregion
	}

	/// <summary>
	/// Holds the size type and value a row was added with; the panel uses the length of its row
	/// list as the next row number.
	/// </summary>
	public class TableLayoutRow
	{
		public TableLayoutRow(SizeType sizeType, int value)
		{
			_sizeType = sizeType;
			_value = value;
		}

		#region private data
		private SizeType _sizeType;
		private int _value;
		#endregion
	}

	public class TableLayoutPanel : Control, ITableLayoutPanel
	{
		public TableLayoutPanel()
		{
			_pTableLayoutPanel = QTC.TableLayoutPanel.new_melviren_qt_TableLayoutPanel(out _pMelvirenCtrl, _deletedDel);
			_columns = new List<TableLayoutColumn>();
			_rows = new List<TableLayoutRow>();
			_cells = new DynamicMatrix<ChildControlInfo>(5, 5);
			this.InitializeControl();
		}

		/// <summary>
		/// These counts come from the cell matrix, not from the _rows or _columns lists.
		/// </summary>
		public int RowCount
		{
			get { return _cells.RowCount; }
		}

		public int ColumnCount
		{
			get { return _cells.ColumnCount; }
		}

		public int MinimumWidth
		{
			get
			{
				int minWidth;
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_getMinimumWidth(_pTableLayoutPanel, out minWidth);
				return minWidth;
			}
			set { QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setMinimumWidth(_pTableLayoutPanel, value); }
		}

		public int MinimumHeight
		{
			get
			{
				int minHeight;
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_getMinimumHeight(_pTableLayoutPanel, out minHeight);
				return minHeight;
			}
			set { QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setMinimumHeight(_pTableLayoutPanel, value); }
		}

		public int MaximumWidth
		{
			get
			{
				int maxWidth;
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_getMaximumWidth(_pTableLayoutPanel, out maxWidth);
				return maxWidth;
			}
			set { QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setMaximumWidth(_pTableLayoutPanel, value); }
		}

		public int MaximumHeight
		{
			get
			{
				int maxHeight;
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_getMaximumHeight(_pTableLayoutPanel, out maxHeight);
				return maxHeight;
			}
			set { QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setMaximumHeight(_pTableLayoutPanel, value); }
		}

		public BorderStyle BorderStyle
		{
			get
			{
				CheckDisposed();
				return QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_getBorderStyle(_pTableLayoutPanel);
			}
			set
			{
				CheckDisposed();
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setBorderStyle(_pTableLayoutPanel, value);	
			}
		}

		/// <summary>
		/// The new column's number is the current count, so the first column is 0. Until a Percent
		/// column has been added, each AutoSize column also gives the next index, which does not
		/// exist yet, a 100 percent style. For example, adding AutoSize as column 0 styles column 1
		/// at Percent 100, and adding Percent 50 as column 1 then overwrites that style.
		/// </summary>
		public void AddColumn(SizeType sizeType, int value)
		{
			CheckDisposed();

			int columnNumber = _columns.Count;
			if (sizeType == SizeType.Percent)
				_percentColumnExists = true;
			QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setColumnSizeStyle(_pTableLayoutPanel, columnNumber, sizeType, value);
			_columns.Add(new TableLayoutColumn(sizeType, value));
			_cells.AddColumn();

			// If we don't have a percent column, the last column will act as one.
			if (sizeType == SizeType.AutoSize && !_percentColumnExists)
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setColumnSizeStyle(_pTableLayoutPanel, columnNumber + 1, SizeType.Percent, 100);
		}

		public void InsertColumn(int index, SizeType sizeType, int value)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		/// <summary>
		/// Follows the same numbering and filler rule as AddColumn, applied to rows. For example,
		/// an AutoSize row 0 added before any Percent row gives row 1 a Percent 100 style.
		/// </summary>
		public void AddRow(SizeType sizeType, int value)
		{
			CheckDisposed();

			int rowNumber = _rows.Count;
			if (sizeType == SizeType.Percent)
				_percentRowExists = true;
			QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setRowSizeStyle(_pTableLayoutPanel, rowNumber, sizeType, value);
			_rows.Add(new TableLayoutRow(sizeType, value));
			_cells.AddRow();

			// If we don't have a percent row, the last row will act as one.
			if (sizeType == SizeType.AutoSize && !_percentRowExists)
				QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setRowSizeStyle(_pTableLayoutPanel, rowNumber + 1, SizeType.Percent, 100);
			else if (sizeType == SizeType.Percent)
				_percentRowExists = true;
		}

		public void InsertRow(int index, SizeType sizeType, int value)
		{
			throw new NotImplementedException("The method or operation is not implemented.");		
		}

		/// <summary>
		/// A control already in the cell is removed first, together with every other cell it spans.
		/// Passing null only clears the cell and places nothing.
		/// </summary>
		public void SetCell(IControl ctrl, int row, int column)
		{
			CheckDisposed();

			if(_cells[row, column] != null)
				ClearCoordinate(row, column);

			if (ctrl == null)
				return;

			_cells[row, column] = new ChildControlInfo(ctrl, row, column, 1, 1);
			Control qualifiedCtrl = ctrl as Control;
			
			QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setCell(_pTableLayoutPanel, qualifiedCtrl.InternalQtControl, row, column);
		}

		/// <summary>
		/// A zero span leaves the grid unchanged. Every cell in the target block is cleared first,
		/// and clearing one cell of a larger control frees all of its cells, so later checks in the
		/// loop find null. For example, row 1, column 2 with spans 2 and 3 covers rows 1 to 2 and
		/// columns 2 to 4, which is six cells.
		/// </summary>
		public void SetCell(IControl ctrl, int row, int column, int rowSpan, int colSpan)
		{
			CheckDisposed();

			if (rowSpan == 0 || colSpan == 0)
				return;

			for(int i = row; i < row + rowSpan; i++)
			{
				for (int j = column; j < column + colSpan; j++)
				{
					if(_cells[i, j] != null)
						ClearCoordinate(i, j);
				}
			}

			if (ctrl == null)
				return;

			// A single shared info object in every covered cell lets ClearCoordinate find the
			// whole block from any one of those cells.
			ChildControlInfo childInfo = new ChildControlInfo(ctrl, row, column, rowSpan, colSpan);
			for (int i = row; i < row + rowSpan; i++)
			{
				for (int j = column; j < column + colSpan; j++)
				{
					_cells[i, j] = childInfo;
				}
			}

			Control qualifiedCtrl = ctrl as Control;
			QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_setCellWithSpan(_pTableLayoutPanel, qualifiedCtrl.InternalQtControl,
																		 row, column, rowSpan, colSpan);
		}

		public void SetCallbackObject(ITableLayoutPanelCallback obj)
		{
			_callbackObj = obj;
		}

		internal override IntPtr InternalQtControl
		{
			get
			{
				CheckDisposed();
				return _pTableLayoutPanel;
			}
		}

		protected override IntPtr InternalQtDisposableObject
		{
			get { return _pTableLayoutPanel; }
		}

		protected override IControlCallback ControlCallbackObj
		{
			get { return _callbackObj; }
		}

		protected override void MarkDisposed()
		{
			_pTableLayoutPanel = IntPtr.Zero;
		}

		/// <summary>
		/// Children and lists are released only on explicit disposal. On the finalizer path the
		/// managed objects may already be finalized, so only the native panel is deleted.
		/// </summary>
		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			if (explicitCall)
			{
				DisposeCells();

				_columns.Clear();
				_rows.Clear();
				_cells = null;
				_columns = null;
				_rows = null;
				_callbackObj = null;
			}

			QTC.TableLayoutPanel.delete_melviren_qt_TableLayoutPanel(_pTableLayoutPanel);

			base.Dispose(explicitCall);
		}

		/// <summary>
		/// Disposes each placed control and sets its cell to null; it runs only from explicit
		/// disposal.
		/// </summary>
		private void DisposeCells()
		{
			for (int i = 0; i < _cells.RowCount; i++)
			{
				for (int j = 0; j < _cells.ColumnCount; j++)
				{
					ChildControlInfo info = _cells[i, j];
					if (info != null)
					{
						info.Control.Dispose();
						_cells[i, j] = null;
					}
				}
			}
		}

		/// <summary>
		/// Uses the stored start position and spans, not the coordinate passed in, so any cell of a
		/// spanning control clears its whole block. The widget is then removed from the native
		/// layout but is not disposed.
		/// </summary>
		private void ClearCoordinate(int row, int col)
		{
			ChildControlInfo childInfo = _cells[row, col];
			if (childInfo == null)
				return;

			for (int i = childInfo.StartRow; i < childInfo.StartRow + childInfo.RowSpan; i++)
			{
				for (int j = childInfo.StartColumn; j < childInfo.StartColumn + childInfo.ColumnSpan; j++)
				{
					_cells[i, j] = null;
				}
			}

			if (childInfo.Control == null)
				return;

			Control qualifiedCtrl = childInfo.Control as Control;
			QTC.TableLayoutPanel.melviren_qt_TableLayoutPanel_removeWidget(_pTableLayoutPanel, qualifiedCtrl.InternalQtControl);
		}

		#region Private data
		private IntPtr _pTableLayoutPanel;
		private List<TableLayoutColumn> _columns;
		private List<TableLayoutRow> _rows;
		private DynamicMatrix<ChildControlInfo> _cells;
		private bool _percentColumnExists = false;
		private bool _percentRowExists = false;
		private ITableLayoutPanelCallback _callbackObj;
		#endregion

		#region Private Class for Cells
		/// <summary>
		/// Read-only record of a placed control and the block of cells it covers, starting at
		/// StartRow and StartColumn.
		/// </summary>
		private class ChildControlInfo
		{
			public ChildControlInfo(IControl ctrl, int startRow, int startCol, int rowSpan, int colSpan)
			{
				_ctrl = ctrl;
				_startRow = startRow;
				_startCol = startCol;
				_rowSpan = rowSpan;
				_colSpan = colSpan;
			}

			public IControl Control
			{
				get { return _ctrl; }
			}

			public int StartRow
			{
				get { return _startRow; }
			}

			public int StartColumn
			{
				get { return _startCol; }
			}

			public int RowSpan
			{
				get { return _rowSpan; }
			}

			public int ColumnSpan
			{
				get { return _colSpan; }
			}

			#region Private data
			private IControl _ctrl;
			private int _startRow;
			private int _startCol;
			private int _rowSpan;
			private int _colSpan;
			#endregion
		}
		#endregion
	}
}
