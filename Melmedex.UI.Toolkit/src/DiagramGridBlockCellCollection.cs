/*
 * Keeps the cells of a grid block in a growable matrix addressed by row and column, alongside the
 * row and column collections and the header row and column built from this collection. AddRow and
 * AddColumn grow the matrix and the matching collection together, so the Rows and Columns counts
 * that AddCell checks against match the matrix size. AddCell writes one cell object into every
 * slot of its span and links it to each row and column it covers. Points are mapped to cells by
 * binary search over the visible rows and columns. Navigation steps outward from a cell's span
 * edge to the next visible, selectable cell, optionally wrapping to a neighbouring row or column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
  /// <summary>
  /// Provides a collection of <see cref="DiagramGridBlockCell"/> objects.
  /// </summary>
  public class DiagramGridBlockCellCollection : IEnumerable<DiagramGridBlockCell>
  {
    /// <summary>
    /// Constructs a new instance of <see cref="DiagramGridBlockCellCollection"/>.
    /// </summary>
    /// <param name="owner">The owner diagram grid block.</param>
    public DiagramGridBlockCellCollection(DiagramGridBlock owner)
    {
      _owner = owner;
      _cells = new DynamicMatrix<DiagramGridBlockCell>(5, 5);
      _rows = new DiagramGridBlockRowCollection();
      _columns = new DiagramGridBlockColumnCollection();
      // The header column and header row both receive this collection, so they are created after
      // the row and column collections they may read.
      _headerColumn = new DiagramGridBlockHeaderColumn(this);
      _headerRow = new DiagramGridBlockHeaderRow(this);
    }

    /// <summary>
    /// Gets a <see cref="DiagramGridBlockCell"/> object located at the specified position.
    /// </summary>
    /// <param name="row">The zero-based index of the row.</param>
    /// <param name="col">The zero-based index of the column.</param>
    public DiagramGridBlockCell this[int row, int col]
    {
      // A cell spanning several rows or columns is stored in every slot it covers, so it is
      // returned for each of those positions; a slot never filled holds null.
      get { return _cells[row, col]; }
    }

    /// <summary>
    /// Adds a cell that spans one row and one column.
    /// </summary>
    /// <param name="cell">The cell to add.</param>
    /// <param name="row">The zero-based index of the row where to add the cell.</param>
    /// <param name="column">The zero-based index of the column where to add the cell.</param>
    public void AddCell(DiagramGridBlockCell cell, int row, int column)
    {
      AddCell(cell, row, column, 1, 1);
    }

    /// <summary>
    /// Adds a cell that spans multiple rows and columns.
    /// </summary>
    /// <param name="cell">The cell to add.</param>
    /// <param name="row">The zero-based index of the row where to add the cell.</param>
    /// <param name="column">The zero-based index of the column where to add the cell.</param>
    /// <param name="rowSpan">The row span of the cell.</param>
    /// <param name="colSpan">The column span of the cell.</param>
    public void AddCell(DiagramGridBlockCell cell, int row, int column, int rowSpan, int colSpan)
    {
      // The span must fit inside the existing rows and columns: with 4 rows, row 2 and rowSpan 2
      // pass (2 + 2 = 4), while rowSpan 3 throws.
      if (row < 0 || row >= _rows.Count)
      {
        throw new ArgumentOutOfRangeException("row");
      }
      if (column < 0 || column >= _columns.Count)
      {
        throw new ArgumentOutOfRangeException("column");
      }
      if (rowSpan <= 0 || rowSpan + row > _rows.Count)
      {
        throw new ArgumentOutOfRangeException("rowSpan");
      }
      if (colSpan <= 0 || colSpan + column > _columns.Count)
      {
        throw new ArgumentOutOfRangeException("colSpan");
      }

      for (int iRow = row; iRow < row + rowSpan; ++iRow)
      {
        DiagramGridBlockRow blockRow = _rows[iRow];
        for (int iColumn = column; iColumn < column + colSpan; ++iColumn)
        {
          DiagramGridBlockColumn blockColumn = _columns[iColumn];
          // A cell already in this slot is removed from the slot and unlinked from this row and
          // column only; if it spanned further, it stays linked to its rows and columns outside
          // the new span.
          if (_cells[iRow, iColumn] != null)
          {
            DiagramGridBlockCell dbc = _cells[iRow, iColumn];
            _cells[iRow, iColumn] = null;
            dbc.RemoveAssociatedRow(blockRow);
            dbc.RemoveAssociatedColumn(blockColumn);
          }
          _cells[iRow, iColumn] = cell;
          // This runs once per covered slot, so a 2-by-3 span calls it six times; the flag is true
          // only in the last column of the span, here column + 2, in each row.
          cell.AddAssociatedColumn(blockColumn, iColumn == (column + colSpan - 1));
        }
        // The flag is true only for the last row of the span; rows are linked after their columns.
        cell.AddAssociatedRow(blockRow, iRow == (row + rowSpan - 1));
      }
      // The parent is set once, after every slot in the span is filled.
      cell.InternalSetParentDiagramGridBlock(_owner);
    }

    /// <summary>
    /// Gets an enumerator that can iterate through the collection.
    /// </summary>
    public IEnumerator<DiagramGridBlockCell> GetEnumerator()
    {
      return _cells.GetEnumerator();
    }

    /// <summary>
    /// Gets an enumerator that can iterate through the collection.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #region Internals

    internal DiagramGridBlock Owner
    {
      get { return _owner; }
    }
    internal DiagramGridBlockRowCollection Rows
    {
      get { return _rows; }
    }
    internal DiagramGridBlockColumnCollection Columns
    {
      get { return _columns; }
    }
    internal DiagramGridBlockHeaderColumn HeaderColumn
    {
      get { return _headerColumn; }
    }
    internal DiagramGridBlockHeaderRow HeaderRow
    {
      get { return _headerRow; }
    }

    internal DiagramGridBlockRow AddRow()
    {
      DiagramGridBlockRow row = new DiagramGridBlockRow(this, true);
      // The matrix grows before the row joins Rows, keeping the matrix row count equal to
      // Rows.Count, which AddCell's bounds checks rely on.
      _cells.AddRow();
      _rows.Add(row);
      row.Text = null; // the default number needs the row's place in Rows
      return row;
    }

    internal DiagramGridBlockColumn AddColumn()
    {
      DiagramGridBlockColumn column = new DiagramGridBlockColumn(this, true);
      _cells.AddColumn();
      _columns.Add(column);
      column.Text = null; // the default letters need the column's place in Columns
      return column;
    }

    internal void RefreshBlock()
    {
      if (null != _owner)
      {
        // With no owner there is nothing to mark, and the call does nothing.
        _owner.MarkBlockDirty();
      }
    }

    internal DiagramGridBlockCell GetCellAtPoint(PointF point)
    {
      int iColumn = IndexOfColumnAtPoint(point);
      int iRow = IndexOfRowAtPoint(point);
      // A point outside every visible row or column gives null; a hit on a slot never filled also
      // gives null.
      if (iColumn < 0 || iRow < 0)
      {
        return null;
      }
      else
      {
        return _cells[iRow, iColumn];
      }
    }

    internal int IndexOfRowAtPoint(PointF point)
    {
      // The search assumes visible rows are ordered by rising YCoordinate without overlap. It
      // returns the row's Index in all rows, not its position in the visible list.
      List<DiagramGridBlockRow> rows = this.VisibleRows;

      int low = 0;
      int high = rows.Count - 1;

      while (low <= high)
      {
        int mid = (low + high) / 2;
        DiagramGridBlockRow row = rows[mid];
        float lo = row.YCoordinate;
        float hi = lo + row.Height;

        // Both edges count as inside. For rows at 0 to 20 and 20 to 40, y = 20 probes row 0 first
        // (mid 0), is not above 20 or below 0, and returns row 0.
        if (point.Y > hi)
        {
          low = mid + 1;
        }
        else if (point.Y < lo)
        {
          high = mid - 1;
        }
        else
        {
          return row.Index;
        }
      }
      // Reached when there are no visible rows or the point falls outside all of them.
      return -1;
    }

    internal int IndexOfColumnAtPoint(PointF point)
    {
      // Same search as IndexOfRowAtPoint, on X coordinates and widths of visible columns.
      List<DiagramGridBlockColumn> columns = this.VisibleColumns;

      int low = 0;
      int high = columns.Count - 1;

      while (low <= high)
      {
        int mid = (low + high) / 2;
        DiagramGridBlockColumn column = columns[mid];
        float lo = column.XCoordinate;
        float hi = lo + column.Width;

        if (point.X > hi)
        {
          low = mid + 1;
        }
        else if (point.X < lo)
        {
          high = mid - 1;
        }
        else
        {
          return column.Index;
        }
      }
      return -1;
    }

    internal DiagramGridBlockRow GetPreviousVisibleRow(int startRowIndex)
    {
      // The search starts one before the given index, so index 0 returns null at once; hidden rows
      // are skipped.
      for (int i = startRowIndex - 1; i >= 0; --i)
      {
        DiagramGridBlockRow currentRow = this.Rows[i];
        if (currentRow.Visible)
        {
          return currentRow;
        }
      }
      return null;
    }

    internal DiagramGridBlockColumn GetPreviousVisibleColumn(int startColumnIndex)
    {
      for (int i = startColumnIndex - 1; i >= 0; --i)
      {
        DiagramGridBlockColumn currentColumn = this.Columns[i];
        if (currentColumn.Visible)
        {
          return currentColumn;
        }
      }
      return null;
    }

    /// <summary>
    /// Checks rows after the given index in order; null when none of them is visible.
    /// </summary>
    internal DiagramGridBlockRow GetNextVisibleRow(int startRowIndex)
    {
      int count = this.Rows.Count;
      for (int i = startRowIndex + 1; i < count; ++i)
      {
        DiagramGridBlockRow currentRow = this.Rows[i];
        if (currentRow.Visible)
        {
          return currentRow;
        }
      }
      return null;
    }

    internal DiagramGridBlockColumn GetNextVisibleColumn(int startColumnIndex)
    {
      int count = this.Columns.Count;
      for (int i = startColumnIndex + 1; i < count; ++i)
      {
        DiagramGridBlockColumn currentColumn = this.Columns[i];
        if (currentColumn.Visible)
        {
          return currentColumn;
        }
      }
      return null;
    }

    internal DiagramGridBlockCell FindAdjacentSelectableCell(DiagramGridBlockCell startingCell, DiagramGridBlockCellSearchDirection dir, bool wrap)
    {
      if (null == startingCell)
      {
        return null;
      }
      DiagramGridBlockCell cell = null;
      int colCount = this.Columns.Count;
      int rowCount = this.Rows.Count;

      // The first associated row and column serve as the leading edge of the span, and the last
      // ones as the trailing edge for Right and Down.
      List<DiagramGridBlockColumn> cols = startingCell.AssociatedColumns;
      List<DiagramGridBlockRow> rows = startingCell.AssociatedRows;
      
      bool failed = false;
      int step = 1;
      int spannedColumnCount = cols.Count;
      int spannedRowCount = rows.Count;
      // Each pass moves one more step from the starting span. The loop stops at the first
      // selectable cell, or when an index leaves the grid.
      while (!failed && (null == cell || !cell.IsSelectable))
      {
        int colIndex = -1;
        int rowIndex = -1;
        switch (dir)
        {
          case DiagramGridBlockCellSearchDirection.Left:
            // Wrapping reaches only one row back. With column 1, step 3 and 5 columns, colIndex -2
            // becomes 3 on the previous visible row; the next pass gives 2. Once colCount +
            // colIndex is negative, the search fails.
            colIndex = cols[0].Index - step;
            rowIndex = rows[0].Index;
            if (wrap)
            {
              if (colIndex < 0)
              {
                DiagramGridBlockRow row = GetPreviousVisibleRow(rowIndex);
                if (null != row)
                {
                  rowIndex = row.Index;
                  colIndex = colCount + colIndex;
                }
              }
            }
            break;
          case DiagramGridBlockCellSearchDirection.Right:
            colIndex = cols[spannedColumnCount - 1].Index + step;
            rowIndex = rows[0].Index;
            if (wrap)
            {
              if (colIndex >= colCount)
              {
                DiagramGridBlockRow row = GetNextVisibleRow(rowIndex);
                if (null != row)
                {
                  rowIndex = row.Index;
                  // Mirrors the Left case: with 5 columns, colIndex 6 becomes 1 on the next
                  // visible row.
                  colIndex = colIndex - colCount;
                }
              }
            }
            break;
          case DiagramGridBlockCellSearchDirection.Up:
            colIndex = cols[0].Index;
            rowIndex = rows[0].Index - step;
            if (wrap)
            {
              if (rowIndex < 0)
              {
                DiagramGridBlockColumn col = GetPreviousVisibleColumn(colIndex);
                if (null != col)
                {
                  colIndex = col.Index;
                  // Wrapping goes to the previous visible column, counting up from the bottom row
                  // by the same offset arithmetic.
                  rowIndex = rowCount + rowIndex;
                }
              }
            }
            break;
          case DiagramGridBlockCellSearchDirection.Down:
            colIndex = cols[0].Index;
            rowIndex = rows[spannedRowCount - 1].Index + step;
            if (wrap)
            {
              if (rowIndex >= rowCount)
              {
                DiagramGridBlockColumn col = GetNextVisibleColumn(colIndex);
                if (null != col)
                {
                  colIndex = col.Index;
                  rowIndex = rowIndex - rowCount;
                }
              }
            }
            break;
        }
        // When the search leaves the grid, the loop ends and returns whatever cell was last read.
        // That can be null, or a visible cell that is not selectable.
        if (colIndex < 0 || colIndex >= colCount || rowIndex < 0 || rowIndex >= rowCount)
        {
          failed = true;
        }
        else
        {
          // A hidden row or column leaves cell unchanged but still advances step, so the search
          // moves past hidden lines.
          if (this.Rows[rowIndex].Visible && this.Columns[colIndex].Visible)
          {
            cell = _cells[rowIndex, colIndex];
          }
          step++;
        }
      }
      return cell;
    }

    #endregion

    #region Private

    private DiagramGridBlock _owner;
    /// <summary>
    /// Holds one reference per row and column slot, repeated across a spanning cell's slots; its
    /// size follows AddRow and AddColumn.
    /// </summary>
    private DynamicMatrix<DiagramGridBlockCell> _cells;
    private DiagramGridBlockRowCollection _rows;
    private DiagramGridBlockColumnCollection _columns;
    private DiagramGridBlockHeaderColumn _headerColumn;
    private DiagramGridBlockHeaderRow _headerRow;

    /// <summary>
    /// Builds a new list on each access, in Rows order, so each hit test scans every row once
    /// before the binary search.
    /// </summary>
    private List<DiagramGridBlockRow> VisibleRows
    {
      get
      {
        int count = this.Rows.Count;
        List<DiagramGridBlockRow> rows = new List<DiagramGridBlockRow>(count);
        for (int i = 0, len = this.Rows.Count; i < len; ++i)
        {
          DiagramGridBlockRow currentRow = this.Rows[i];
          if (currentRow.Visible)
          {
            rows.Add(currentRow);
          }
        }

        return rows;
      }
    }

    /// <summary>
    /// Same as VisibleRows for columns; the list keeps Columns order, which IndexOfColumnAtPoint's
    /// binary search depends on.
    /// </summary>
    private List<DiagramGridBlockColumn> VisibleColumns
    {
      get
      {
        int count = this.Columns.Count;
        List<DiagramGridBlockColumn> columns = new List<DiagramGridBlockColumn>(count);
        for (int i = 0, len = this.Columns.Count; i < len; ++i)
        {
          DiagramGridBlockColumn currentColumn = this.Columns[i];
          if (currentColumn.Visible)
          {
            columns.Add(currentColumn);
          }
        }
        return columns;
      }
    }

    #endregion
  }
}
