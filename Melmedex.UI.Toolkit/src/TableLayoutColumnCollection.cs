using System;
using System.Collections;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit.Drawing;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a collection of columns used by the <see cref="TableLayoutPanel"/> control.
    /// </summary>
    [Published]
    public class TableLayoutColumnCollection : IEnumerable<TableLayoutColumn>, IEnumerable
    {
        /// <summary>
        /// The panel whose layout engine owns the cell matrix; every structural change here is
        /// mirrored into that matrix so column indexes stay aligned.
        /// </summary>
        private TableLayoutPanel _tableLayoutPanel;
        private List<TableLayoutColumn> _columns;

        internal TableLayoutColumnCollection(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;
            _columns = new List<TableLayoutColumn>();
        }

        /// <summary>
        /// Gets the number of columns in the collection.
        /// </summary>
        /// <returns>The number of columns in the collection.</returns>
        [Published]
        public int Count
        {
            get { return _columns.Count; }
        }

        /// <summary>
        /// Returns the index of the given column.
        /// </summary>
        /// <param name="column">The column of which to check the index.</param>
        /// <returns>The index of the given column.</returns>
        [Published]
        public int IndexOf(TableLayoutColumn column)
        {
            return _columns.IndexOf(column);
        }

        /// <summary>
        /// Adds a column to the end of the collection.
        /// </summary>
        /// <returns>The column that was just added.</returns>
        [Published]
        public TableLayoutColumn Add()
        {
            return Add(TableLayoutSizeType.AutoSize, 0);
        }

        /// <summary>
        /// Adds a column to the end of the collection with the specified <see cref="TableLayoutSizeType"/> and
        /// size value.
        /// </summary>
        /// <param name="sizeType">The column size type.</param>
        /// <param name="value">The value associated with the size type.</param>
        /// <returns>The column that was just added.</returns>
        [Published]
        public TableLayoutColumn Add(TableLayoutSizeType sizeType, int value)
        {
            // The column is built and configured before it joins the list so the size refresh
            // below already sees its size type and value.
            TableLayoutColumn column = new TableLayoutColumn(_tableLayoutPanel);
            column.SizeType = sizeType;
            column.Value = value;

            // The list insert and the matrix insert must happen together; otherwise the column
            // index used here and the matrix column index drift apart.
            _columns.Add(column);
            _tableLayoutPanel.LayoutEngine.ChildControls.AddColumn();
            // While layout is suspended this only marks the size as pending, so adding many
            // columns in a batch costs one resize on resume.
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();

            return column;
        }

        /// <summary>
        /// Inserts a column into the collection at the specified index.
        /// </summary>
        /// <param name="index">The location in the collection of where to insert the column.</param>
        /// <returns>The column that was just inserted.</returns>
        [Published]
        public TableLayoutColumn InsertAt(int index)
        {
            return InsertAt(index, TableLayoutSizeType.AutoSize, 0);
        }

        /// <summary>
        /// Inserts a column into the collection at the specified index with the specified column size type
        /// and size value.
        /// </summary>
        /// <param name="index">The location in the collection of where to insert the column.</param>
        /// <param name="sizeType">The column size type.</param>
        /// <param name="value">The value associated with the size type (percentage for percent size 
        /// type, width in screen units for absolute size type, etc).</param>
        /// <returns>The column that was just inserted.</returns>
        [Published]
        public TableLayoutColumn InsertAt(int index, TableLayoutSizeType sizeType, int value)
        {
            TableLayoutColumn column = new TableLayoutColumn(_tableLayoutPanel);
            column.SizeType = sizeType;
            column.Value = value;

            // An index outside 0..Count throws here, before the matrix is touched, so a bad index
            // leaves both structures unchanged.
            _columns.Insert(index, column);
            _tableLayoutPanel.LayoutEngine.ChildControls.InsertColumn(index);
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();

            return column;
        }

        /// <summary>
        /// Removes the specified column from the table layout panel.
        /// </summary>
        /// <param name="column">The column to remove.</param>
        [Published]
        public void Remove(TableLayoutColumn column)
        {
            // A column that is not in this collection is ignored rather than treated as an error.
            int index = IndexOf(column);
            if (index != -1)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the column at the specified index.
        /// </summary>
        /// <param name="index">The index of the column to remove.</param>
        [Published]
        public void RemoveAt(int index)
        {
            // remove any controls in this column
            for (int i = 0; i < _tableLayoutPanel.Rows.Count; i++)
            {
                // A control spanning several rows appears in each of those cells, so it may be
                // found more than once here; removing it again is expected to be harmless.
                TableLayoutChildControlInfo childControlInfo =
                    _tableLayoutPanel.LayoutEngine.ChildControls[i, index];

                if (childControlInfo != null)
                {
                    // Controls are removed before the column so their spans are cleared from the
                    // matrix while the indexes they were recorded with are still valid.
                    _tableLayoutPanel.Controls.Remove(childControlInfo.Control);
                }
            }

            // remove the column
            _tableLayoutPanel.LayoutEngine.ChildControls.RemoveColumnAt(index);
            // Matrix and list are shrunk at the same index so later columns shift left together.
            _columns.RemoveAt(index);
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();
        }

        /// <summary>
        /// Removes the all of the columns in the collection.
        /// </summary>
        [Published]
        public void Clear()
        {
            while (_columns.Count != 0) RemoveAt(0);
        }

        /// <summary>
        /// Retrieves the column at the specified index.
        /// </summary>
        /// <param name="index">The index of the column to retrieve.</param>
        [Published]
        public TableLayoutColumn this[int index]
        {
            get { return _columns[index]; }
        }

        /// <summary>
        /// Returns a enumeration of the columns.
        /// </summary>
        /// <returns>An enumeration of the columns.</returns>
        [Published]
        public IEnumerator<TableLayoutColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void SetupColumns(bool rowsHaveBeenCalculated)
        {
            SetupColumns(rowsHaveBeenCalculated, _tableLayoutPanel.Width);
        }

        internal void SetupColumns(bool rowsHaveBeenCalculated, int tableLayoutTotWidth)
        {
            SetWidths(rowsHaveBeenCalculated, tableLayoutTotWidth);
            SetLocations();
        }

        /// <summary>
        /// Absolute columns take their value, auto-size columns take their content width, and
        /// percent columns share what remains. For example, a width of 500 with one absolute column
        /// of 100, an auto-size column of 80 and percent columns of 25 and 75 gives 80 and 240 to
        /// the percent columns.
        /// </summary>
        private void SetWidths(bool rowsHaveBeenCalculated, int tableLayoutTotWidth)
        {
            int totAbsoluteWidth = 0;
            int totAutoSizeWidth = 0;
            int totPercentage = 0;
            List<TableLayoutColumn> absoluteColumns = new List<TableLayoutColumn>();
            List<TableLayoutColumn> autoSizeColumns = new List<TableLayoutColumn>();
            List<TableLayoutColumn> percentColumns = new List<TableLayoutColumn>();

            foreach (TableLayoutColumn column in _columns)
            {
                switch (column.SizeType)
                {
                    case TableLayoutSizeType.Absolute:

                        totAbsoluteWidth += column.Value;
                        column.Width = column.Value;
                        absoluteColumns.Add(column);

                        break;

                    case TableLayoutSizeType.AutoSize:

                        autoSizeColumns.Add(column);

                        break;

                    case TableLayoutSizeType.Percent:

                        totPercentage += column.Value;
                        percentColumns.Add(column);

                        break;
                }
            }

            // Auto-size widths must be known before the percent columns are sized, because they
            // reduce the space left over.
            foreach (TableLayoutColumn autoSizeColumn in autoSizeColumns)
            {
                int autoSizeWidth;
                if (!rowsHaveBeenCalculated)
                {
                    autoSizeWidth = DetermineAutoSizeColumnWidth(autoSizeColumn, false);
                }
                else
                {
                    autoSizeWidth = DetermineAutoSizeColumnWidth_RowsHaveBeenCalculated(autoSizeColumn);
                }

                autoSizeColumn.Width = autoSizeWidth;
                totAutoSizeWidth += autoSizeWidth;
            }

            // This can be negative when fixed and auto-size columns already exceed the panel
            // width, which gives percent columns a negative width.
            int leftOverWidth = tableLayoutTotWidth - (totAbsoluteWidth + totAutoSizeWidth);
            foreach (TableLayoutColumn percentColumn in percentColumns)
            {
                // If there are no percent columns this loop does nothing, so a zero total
                // percentage is only divided by when a column holds it.
                percentColumn.Width = (int)(leftOverWidth * ((float)percentColumn.Value / (float)totPercentage));
            }
        }

        /// <summary>
        /// Columns are laid out left to right with no gap, so each x coordinate is the sum of the
        /// widths before it.
        /// </summary>
        private void SetLocations()
        {
            int xCoord = 0;
            foreach (TableLayoutColumn column in _columns)
            {
                column.XCoord = xCoord;
                xCoord += column.Width;
            }
        }

        // determines the column width for an auto-sized column for when TableLayoutPanel is collapsing
        // this calculation is performed before the rows have been calculated
        //
        internal int DetermineAutoSizeColumnWidth(TableLayoutColumn column, bool treatPercentageColumnsAsAutoSize)
        {
            int columnIndex = IndexOf(column);
            int rowCount = _tableLayoutPanel.Rows.Count;
            // An auto-size column with no controls, or whose spanning controls are all skipped,
            // reports -1.
            int maxWidth = -1;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                TableLayoutChildControlInfo childControlInfo =
                    _tableLayoutPanel.LayoutEngine.ChildControls[rowIndex, columnIndex];

                if (childControlInfo != null)
                {
                    // The width includes left and right cell padding so content never touches the
                    // cell edge.
                    int proposedWidth = childControlInfo.Control.PreferredSize.Width +
                        _tableLayoutPanel.CellPadding.Left + _tableLayoutPanel.CellPadding.Right;

                    // not visible controls will not take part in the sizing
                    if (childControlInfo.Control.ExplicitVisible == false)
                    {
                        proposedWidth = 0;
                    }

                    // Text boxes are capped at 100 so a long preferred width cannot make an
                    // auto-size column grow without limit.
                    if (childControlInfo.Control is TextBox && proposedWidth > 100)
                        proposedWidth = 100;

                    // if we have an item that is column-spanning then evenly distribute its group's 
                    // auto size 
                    // 
                    if (childControlInfo.ColumnSpan > 1)
                    {
                        int autoSizeColumnCount = 0, percentColumnCount = 0;
                        // Absolute columns in the span already supply part of the width, so only
                        // the rest is shared among the flexible columns. For example, a 300-wide
                        // control spanning one absolute 100 column and two auto-size columns asks
                        // 100 of each.
                        foreach (TableLayoutColumn associatedColumn in childControlInfo.AssociatedColumns)
                        {
                            if (associatedColumn.SizeType == TableLayoutSizeType.Absolute)
                            {
                                proposedWidth -= associatedColumn.Width;
                            }
                            else if (associatedColumn.SizeType == TableLayoutSizeType.AutoSize)
                            {
                                autoSizeColumnCount++;
                            }
                            else if (associatedColumn.SizeType == TableLayoutSizeType.Percent)
                            {
                                percentColumnCount++;
                            }
                        }

                        // A span that reaches a percent column is left to the percent share during
                        // normal layout, so it does not widen this column.
                        if (percentColumnCount > 0 && !treatPercentageColumnsAsAutoSize)
                        {
                            continue;
                        }

                        int totColumnCount = autoSizeColumnCount + (treatPercentageColumnsAsAutoSize ?
                            percentColumnCount : 0);

                        if (totColumnCount > 0)
                        {
                            proposedWidth /= totColumnCount;
                        }
                    }

                    if (maxWidth < proposedWidth) maxWidth = proposedWidth;
                }
            }

            return maxWidth;
        }

        // determines the column width for an auto size column when TableLayoutPanel is collapsing
        // this calculation is performed after the rows have been calculated
        //
        private int DetermineAutoSizeColumnWidth_RowsHaveBeenCalculated(TableLayoutColumn column)
        {
            int columnIndex = IndexOf(column);
            int rowCount = _tableLayoutPanel.Rows.Count;
            int maxWidth = -1;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                TableLayoutChildControlInfo childControlInfo = _tableLayoutPanel.LayoutEngine.ChildControls[rowIndex, columnIndex];

                // Only controls that sit in auto-size columns and no auto-size rows are measured
                // here, because their row heights are already final.
                if (childControlInfo != null && childControlInfo.IsMemberOfOneOrMoreAutoSizeColumnsAndNoAutoSizeRows)
                {
                    Size controlPreferredSize = childControlInfo.Control.PreferredSize;
                    int rowHeight = _tableLayoutPanel.CellPadding.Top + _tableLayoutPanel.CellPadding.Bottom;
                    foreach (TableLayoutRow associatedRow in childControlInfo.AssociatedRows)
                        rowHeight += associatedRow.Height;

                    int proposedWidth = _tableLayoutPanel.CellPadding.Left + _tableLayoutPanel.CellPadding.Right;

                    // The control's width only counts when the rows give it its full preferred
                    // height.
                    if (rowHeight >= controlPreferredSize.Height)
                        proposedWidth += controlPreferredSize.Width;

                    // not visible controls will not take part in the sizing
                    if (childControlInfo.Control.ExplicitVisible == false)
                    {
                        proposedWidth = 0;
                    }

                    if (childControlInfo.ColumnSpan > 1)
                    {
                        int autoSizeOrPercentColumnCount = 0;
                        foreach (TableLayoutColumn associatedColumn in childControlInfo.AssociatedColumns)
                        {
                            if (associatedColumn.SizeType == TableLayoutSizeType.Absolute)
                            {
                                proposedWidth -= associatedColumn.Width;
                            }
                            else if (associatedColumn.SizeType == TableLayoutSizeType.AutoSize)
                            {
                                autoSizeOrPercentColumnCount++;
                            }
                        }
                        // Percent columns are not counted here, so the shared width is divided
                        // among the auto-size columns only.
                        proposedWidth /= autoSizeOrPercentColumnCount;
                    }

                    if (maxWidth < proposedWidth) maxWidth = proposedWidth;
                }
            }

            return maxWidth;
        }
    }
}
