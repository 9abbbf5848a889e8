using System;
using System.Collections.Generic;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Collection of rows associated with TableLayoutPanel
    /// </summary>
    [Published]
    public class TableLayoutRowCollection : IEnumerable<TableLayoutRow>
    {
        private TableLayoutPanel _tableLayoutPanel;
        private List<TableLayoutRow> _rows;
        internal TableLayoutRowCollection(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;
            _rows = new List<TableLayoutRow>();  
        }
        /// <summary>
        /// Returns the count of rows
        /// </summary>
        [Published]
        public int Count
        {
            get { return _rows.Count; }
        }
        /// <summary>
        /// Método que retorna o índice da linha
        /// </summary>
        /// <param name="row">Linha que se deseja obter o índice.</param>
        /// <returns>O índice da linha.</returns>
        [Published]
        public int IndexOf(TableLayoutRow row)
        {
            return _rows.IndexOf(row);
        }
        /// <summary>
        /// Adiciona uma linha ao colection
        /// </summary>
        /// <returns></returns>
        [Published]
        public TableLayoutRow Add()
        {
            return Add(TableLayoutSizeType.AutoSize, 0);
        }
        /// <summary>
        /// Add a new row to the collection which is associated to the
        /// TableLayoutPanel.
        /// </summary>
        /// <param name="sizeType">Size type of the row</param>
        /// <param name="value">Size value appropriate for the size type.</param>
        /// <returns>The TableLayoutRow which is added to the collection.</returns>
        [Published]
        public TableLayoutRow Add(TableLayoutSizeType sizeType, int value)
        {
            TableLayoutRow row = new TableLayoutRow(_tableLayoutPanel);
            row.SizeType = sizeType;
            row.Value = value;
            _rows.Add(row);
            // Each row added to the list needs a matching row in the layout engine's child control
            // grid, because lookups by [rowIndex, column] rely on both having the same row count
            // and order.
            _tableLayoutPanel.LayoutEngine.ChildControls.AddRow();
            // Size is recomputed only after both the list and the grid hold the new row, so layout
            // never reads an out-of-step grid.
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();
            return row;
        }
        /// <summary>
        /// Método que insere uma linha do colection em um determinado índice.
        /// </summary>
        /// <param name="index">Indice em que será inserida a linha.</param>
        /// <returns>A linha que foi inserida.</returns>
        [Published]
        public TableLayoutRow InsertAt(int index)
        {
            return InsertAt(index, TableLayoutSizeType.AutoSize, 0);
        }
        /// <summary>
        /// Insert a row in the collection at specified index.
        /// </summary>
        /// <param name="index">The index at which the insertion has to happen.</param>
        /// <param name="sizeType">Size type of the row to be inserted.</param>
        /// <param name="value">Size value of the row to be inserted.</param>
        /// <returns>The row which is inserted.</returns>
        [Published]
        public TableLayoutRow InsertAt(int index, TableLayoutSizeType sizeType, int value)
        {
            TableLayoutRow row = new TableLayoutRow(_tableLayoutPanel);
            row.SizeType = sizeType;
            row.Value = value;
            // List.Insert accepts index equal to Count, which appends; a larger or negative index
            // throws before the layout grid is changed, so the two stay in step.
            _rows.Insert(index, row);
            _tableLayoutPanel.LayoutEngine.ChildControls.InsertRow(index);
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();
            return row;
        }
        /// <summary>
        /// Remove a linha do colection
        /// </summary>
        /// <param name="row">Linha a ser removida do colection</param>
        [Published]
        public void Remove(TableLayoutRow row)
        {
            int index = IndexOf(row);
            if(index != -1)
            {
                RemoveAt(index);
            }
        }
        /// <summary>
        /// Método que remove a linha localizada em um determinado indice da coleção.
        /// </summary>
        /// <param name="index">Indice da linha que será removida.</param>
        [Published]
        public void RemoveAt(int index)
        {
            // Remove the controls on the given row.
            for (int j = 0; j < _tableLayoutPanel.Columns.Count; j++ )
            {
                // Controls in the row are taken off the panel before the grid row goes, since
                // after RemoveRowAt the same index refers to the next row.
                TableLayoutChildControlInfo controlInfo = 
                    _tableLayoutPanel.LayoutEngine.ChildControls[index, j];
                if(controlInfo != null)
                {
                    _tableLayoutPanel.Controls.Remove(controlInfo.Control);
                }
            }
            // The grid row and the list entry must both be removed, in either order, before the
            // size update so that later indices line up again.
            _tableLayoutPanel.LayoutEngine.ChildControls.RemoveRowAt(index);
            _rows.RemoveAt(index);
            _tableLayoutPanel.LayoutEngine.UpdateControlSize();
        }
        /// <summary>
        /// Remove all the rows in this collection.
        /// </summary>
        [Published]
        public void Clear()
        {
            while (_rows.Count != 0)
            {
                // Index 0 is removed each time because every RemoveAt shifts the rest down; an
                // empty collection skips the loop.
                RemoveAt(0);
            }
        }
        /// <summary>
        /// Returns a TableLayoutRow at index
        /// </summary>
        [Published]
        public TableLayoutRow this[int index]
        {
            get { return _rows[index]; }
        }
        #region IEnumerable<TableLayoutRow> Members

        ///<exclude/>
        [Published]
        public IEnumerator<TableLayoutRow> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        ///<exclude/>
        internal void SetupRows()
        {
            // Locations are accumulated from heights, so heights must be set first.
            SetHeights();
            SetLocations();
        }

        /// <summary>
        /// This method set the height of the each rows of the collection based on
        /// its SizeType.
        /// </summary>
        private void SetHeights()
        {
            int totalFixed = 0;
            int totalAutoSize = 0;
            int totalPercentage = 0;
            List<TableLayoutRow> fixedList = new List<TableLayoutRow>();
            List<TableLayoutRow> autoSizeList = new List<TableLayoutRow>();
            List<TableLayoutRow> percentageList = new List<TableLayoutRow>();

            // Calculate the amount of space allocated for Absolute rows.
            foreach (TableLayoutRow row in _rows)
            {
                switch (row.SizeType)
                {
                    case TableLayoutSizeType.Absolute:
                        totalFixed += row.Value;
                        row.Height = row.Value;
                        fixedList.Add(row);
                        break;
                    case TableLayoutSizeType.AutoSize:
                        autoSizeList.Add(row);  // Set the height after everything is done.
                        break;
                    case TableLayoutSizeType.Percent:
                        totalPercentage += row.Value;
                        percentageList.Add(row); // Create a list to set the height.
                        break;
                    default:
                        break;
                }
            }

            // AutoSize rows are sized after the Absolute pass so the remaining space for Percent
            // rows can subtract both totals.
            foreach (TableLayoutRow row in autoSizeList)
            {
                // Calculate row height based only on non percentage rows.
                int rowHeight = DetermineAutoSizeRowHeight(row, false, true);
                row.Height = rowHeight;
                totalAutoSize += rowHeight;
            }


            // Can be negative when Absolute and AutoSize rows exceed the panel height, which makes
            // every Percent row negative too.
            int remainingSpace = _tableLayoutPanel.Height - (totalFixed + totalAutoSize);
            
            // As we have already determine the height of the Absolute row we have to make sure that 
            // we use that space to determine the height of the others.
            foreach (TableLayoutRow row in percentageList)
            {
                // Each Percent row gets its share of what is left, e.g. 300 remaining and values
                // 25 of a total 75 give 100. The cast truncates, so the rows can sum to slightly
                // less than the remaining space. totalPercentage is only non-zero here when the
                // list has rows whose values sum above zero; all-zero values divide 0 by 0 and
                // give NaN before the cast.
                row.Height = (int)( remainingSpace * ((float)row.Value / totalPercentage) );
            }
        }
        /// <summary>
        /// This method will set the YCoord of each row of the collectioon.
        /// It assumes that the heights have been set.
        /// </summary>
        private void SetLocations()
        {
            int accumalatedLocation = 0;
            foreach (TableLayoutRow row in _rows)
            {
                row.YCoord = accumalatedLocation;
                accumalatedLocation += row.Height;
            }
        }
        /// <summary>
        /// Determine the height of a given row.
        /// The height is determined by the associated child control.
        /// </summary>
        /// <param name="row">TableLayoutRow for which the height needs to determined.</param>
        /// <returns>Height of the row.</returns>
        internal int DetermineAutoSizeRowHeight(TableLayoutRow row, 
            bool treatPercentageRowsAsAutoSize, bool considerColumnWidthAllocatedForControl)
        {
            int rowIndex = IndexOf(row);
            int columnCount = _tableLayoutPanel.Columns.Count;
            // Stays -1 when no cell in the row holds a control, and that value is returned as the
            // row height.
            int determinedAutoHeight = -1;
            // Determine the height for the given row.
            // Controls might span multiple rows or a row might not have any 
            // controls associated with it.
            for (int j = 0; j < columnCount; j++)
            {
                TableLayoutChildControlInfo controlInfo =
                    _tableLayoutPanel.LayoutEngine.ChildControls[rowIndex, j];
                if (controlInfo != null)
                {
                    int controlHeight = 0;
                    if(considerColumnWidthAllocatedForControl)
                    {
                        // Determine the given height based on the width.
                        controlHeight = controlInfo.Control.GetPreferredHeightForWidth(
                                GetWidthAllocatedForControl(controlInfo));
                    }
                    // A preferred height below 1, or skipping the width-based query, falls back to
                    // the control's own preferred height.
                    if (controlHeight < 1)
                    {
                        // Width allocated is too small determine the height reported by the control.
                        controlHeight = controlInfo.Control.PreferredSize.Height;
                    }
                    // Add for padding
                    controlHeight += _tableLayoutPanel.CellPadding.Top + 
                        _tableLayoutPanel.CellPadding.Bottom;
                    // A hidden control adds nothing, though it still runs through the span logic
                    // below.
                    if(controlInfo.Control.ExplicitVisible == false)
                    {
                        controlHeight = 0;
                    }
                    // See if the controls spans multiple rows 
                    if(controlInfo.RowSpan > 1)
                    {
                        // Subtractd Absolute rows height from controlHeight.
                        // Count if the number of AutoSize rows to determine mean.
                        int autoSizeRowCount = 0;
                        int percentRowCount = 0;
                        // A spanning control's height is spread over its rows: Absolute rows take
                        // their fixed height off first, and the rest is split evenly. For example
                        // 100 over one 20-pixel Absolute row and two AutoSize rows gives 40 per
                        // row.
                        foreach(TableLayoutRow associatedRow in controlInfo.AssociatedRows)
                        {
                            if(associatedRow.SizeType == TableLayoutSizeType.Absolute)
                            {
                                controlHeight -= associatedRow.Height;
                            }
                            else if(associatedRow.SizeType == TableLayoutSizeType.AutoSize)
                            {
                                autoSizeRowCount++;                                
                            }
                            else if(associatedRow.SizeType == TableLayoutSizeType.Percent)
                            {
                                percentRowCount++;
                            }
                        }
                        // If we have to consider %ge rows ignore for now.
                        if(treatPercentageRowsAsAutoSize == false && percentRowCount > 0)
                        {
                            // With a Percent row in the span and Percent not treated as AutoSize,
                            // this control is left out of the row height entirely.
                            continue;
                        }
                        // Determine the mean.
                        int rowCountToUse = autoSizeRowCount +
                             (treatPercentageRowsAsAutoSize ? percentRowCount : 0);
                        if (rowCountToUse > 0)
                        {
                            controlHeight /= rowCountToUse;
                        }
                    }
                    if (determinedAutoHeight < controlHeight)
                    {
                        determinedAutoHeight = controlHeight;
                    }
                }
            }
            return determinedAutoHeight;
        }
        /// <summary>
        /// Gets the width allocated for a given control.
        /// </summary>
        /// <param name="controlInfo">TableLayoutChildControlInfo structure.</param>
        /// <returns>Width of the control</returns>
        private int GetWidthAllocatedForControl(TableLayoutChildControlInfo controlInfo)
        {
            int width = 0;
            foreach (TableLayoutColumn column in controlInfo.AssociatedColumns)
            {
                width += column.Width;
            }
            // Cell padding is taken off so the control is asked for a height at the width it can
            // use, which can go to zero or below for narrow columns.
            width -= (_tableLayoutPanel.CellPadding.Left + _tableLayoutPanel.CellPadding.Right);
            return width;
        }
    }
}
