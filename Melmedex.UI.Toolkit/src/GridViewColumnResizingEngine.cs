/*
 * Resizes grid columns by mouse drag or by a requested width. A fixed-width column simply changes
 * width, clamped to its limits. A fill column instead gets a new FillWeight: either the weight
 * change is spread over the fill columns to its right, or, when there are none, the next visible
 * resizable column absorbs the width change. The header cell stores the column and the mouse-down
 * location here; each drag step measures its delta from the stored location, stores the cursor
 * location again, and pulls it back by any overshoot when a limit is hit.
 */
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    // this class resizes a column in fill mode by modifying the FillWeight property of that column
    internal class GridViewColumnResizingEngine
    {
        private GridView _gridView;
        /// <summary>
        /// Set by the header cell's hit test; while null, Resize and ResizeToContents do nothing.
        /// </summary>
        private GridViewColumn _columnToResize;
        /// <summary>
        /// Reference point for the next drag delta; after clamping it is moved back by the
        /// overshoot, so the cursor has to return past the limit before the width moves again.
        /// </summary>
        private PointF _cursorLocOfLastResizeOp;

        public GridViewColumnResizingEngine(GridView gridView)
        {
            _gridView = gridView;
        }

        public GridViewColumn ColumnToResize
        {
            get { return _columnToResize; }
            set { _columnToResize = value; }
        }

        public PointF CursorLocationOfLastResizeOp
        {
            get { return _cursorLocOfLastResizeOp; }
            set { _cursorLocOfLastResizeOp = value; }
        }
        
        public GridViewColumn InResizingRegion(PointF pt)
        {
            // A point over no column cannot resize anything.
            GridViewColumn col = _gridView.Columns.GetColumnAtPoint(pt);
            if (col == null)
            {
                return null;
            }

            // Tests this column's right edge within 5 units; a point just inside the left edge of
            // a column instead tests the previous visible column's right edge.
            bool result = col.IsResizable && Math.Abs(pt.X - (col.XCoordinate + col.Width)) < 5;
            if (!result)
            {
                col = _gridView.Columns.GetPreviousVisibleColumn(col);
                if (col == null)
                {
                    return null;
                }
                result = col.IsResizable && Math.Abs(pt.X - (col.XCoordinate + col.Width)) < 5;
            }

            // to resize a column in fill mode like this, there should be at least one more column to the right of it,
            // which is resizable and which is also a fill column
            if (result && col.AutoSizeMode == GridViewAutoSizeMode.Fill)
            {
                // The loop leaves true exactly when some fill column has a greater Index than this
                // one.
                result = _gridView.Columns.FillColumns.Count > 1;
                if (result)
                {
                    foreach (GridViewColumn c in _gridView.Columns.FillColumns)
                    {
                        if (c.Index > col.Index)
                        {
                            result = true;
                            break;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                
                if (result == false)
                {
                    // Failing that, any later column whose Resizable is true, visible or not, also
                    // allows the resize.
                    for (int i = col.Index + 1; i < _gridView.Columns.Count; i++)
                    {
                        if (_gridView.Columns[i].Resizable)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            
            if (!result)
            {
                return null;
            }
            
            // The header row accepts the edge at any height.
            GridViewRow row = _gridView.Rows.GetRowAtPoint(pt, true);
            if (row == null)
            {
                return null;
            }
            
            if (row is GridViewHeaderRow)
            {
                return col;
            }

            // In a data row an empty position allows the resize, but a cell must end within 5
            // units of the point, so a merged cell reaching past the column edge blocks resizing
            // there.
            GridViewCell cell = _gridView.Cells[row.Index, col.Index];
            if (cell == null)
            {
                result = true;
            }
            else
            {
                result = Math.Abs(cell.Bounds.Right - pt.X) < 5;
            }
            
            return result ? col : null;
        }
        
        public void ResizeToContents()
        {
            if (_columnToResize == null)
            {
                return;
            }
                        
            _columnToResize.ResizeToContents();
        }
        
        public void Resize(PointF curCursorLoc)
        {
            if (_columnToResize == null)
            {
                return;
            }
            
            // Fill columns are resized through their weights, every other mode through their
            // width.
            if (_columnToResize.AutoSizeMode == GridViewAutoSizeMode.Fill)
            {
                Resize_ByAdjustingFillWeights(curCursorLoc);
                return;
            }
            
            Resize_ByAdjustingWidths(curCursorLoc);
        }
        
        /// <summary>
        /// Resize to a given width, with no cursor involved; a non-fill width is clamped to the
        /// column's minimum and maximum before being set.
        /// </summary>
        public static void Resize(float newWidth, GridViewColumn columnToResize)
        {
            if (columnToResize == null)
            {
                return;
            }
            
            if (columnToResize.AutoSizeMode == GridViewAutoSizeMode.Fill)
            {
                Resize_ByAdjustingFillWeights(newWidth, columnToResize);
                return;
            }
            
            if (newWidth < columnToResize.MinimumWidth)
            {
                newWidth = columnToResize.MinimumWidth;
            }
            if (newWidth > columnToResize.MaximumWidth)
            {
                newWidth = columnToResize.MaximumWidth;
            }
            columnToResize.SetWidth(newWidth, true);
        }

        private void Resize_ByAdjustingWidths(PointF curCursorLoc)
        {
            // For width 50, minimum 30 and a drag of -30, the new width is 20; the cursor X is
            // then moved 10 back to the right and the width becomes 30.
            float deltaX = curCursorLoc.X - _cursorLocOfLastResizeOp.X;
            float newColWidth = _columnToResize.Width + deltaX;
            
            if (newColWidth <= _columnToResize.MinimumWidth)
            {
                curCursorLoc.X -= newColWidth - _columnToResize.MinimumWidth;
                newColWidth = _columnToResize.MinimumWidth;
            }
            else if (newColWidth >= _columnToResize.MaximumWidth)
            {
                curCursorLoc.X -= newColWidth - _columnToResize.MaximumWidth;
                newColWidth = _columnToResize.MaximumWidth;
            }
            
            _columnToResize.SetWidth(newColWidth, true);

            _cursorLocOfLastResizeOp = curCursorLoc;
        }

        private void Resize_ByAdjustingFillWeights(PointF curCursorLoc)
        {
            // Collects fill columns right of the resized one; fill columns to its left and all
            // non-fill columns count as fixed width, and the resized column itself counts as
            // neither.
            List<GridViewColumn> otherFillColumnsOkToAdjust = new List<GridViewColumn>();
            float totalFillColMinWidth = 0;
            float fixedColWidth = 0;
            
            SizeF visSize = _columnToResize.ParentGridView.VisibleSize;
            
            foreach (GridViewColumn col in _columnToResize.ParentGridView.Columns)
            {
                if (col.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    if (col.Index > _columnToResize.Index)
                    {
                        otherFillColumnsOkToAdjust.Add(col);
                        totalFillColMinWidth += col.MinimumWidth;
                    }
                    else if (col.Index < _columnToResize.Index) 
                    {
                        fixedColWidth += col.Width;
                    }
                }
                else 
                {
                    fixedColWidth += col.Width;
                }
            }
            
            // With no fill column to its right, the next resizable column takes the width change
            // instead.
            if (otherFillColumnsOkToAdjust.Count == 0)
            {
                Resize_ByAdjustingFillWeightOfColumnResizingAndAdjustingWidthOfNextResizableColumn(curCursorLoc);
                return;
            }
                
            float deltaX = curCursorLoc.X - _cursorLocOfLastResizeOp.X;
            float oldColumnWidth = _columnToResize.Width;
            float newColWidth = oldColumnWidth;
            newColWidth += deltaX;
                    
            float min = _columnToResize.MinimumWidth;
            // The largest width leaves every later fill column its minimum: visible 800, fixed 300
            // and later minimums 100 give 397, then 357 with a 40-wide row header, and it is never
            // above the column's own maximum.
            float max = visSize.Width - fixedColWidth - totalFillColMinWidth - 3;

            if (_columnToResize.ParentGridView.RowHeadersVisible)
            {
                max -= _columnToResize.ParentGridView.Rows.HeaderColumn.Width;
            }
            
            if (max > _columnToResize.MaximumWidth)
            {
                max = _columnToResize.MaximumWidth;
            }
                    
            if (newColWidth <= min)
            {
                // The overshoot is taken off the cursor as in Resize_ByAdjustingWidths.
                curCursorLoc.X -= newColWidth - min;
                newColWidth = min;
            }
            else if (newColWidth >= max)
            {
                curCursorLoc.X -= newColWidth - max;
                newColWidth = max;
            }
            
            // do not do anything if the difference between oldColumnWidth
            // and newColWidth is below 0.001
            // otherwise there would be problems
            if (Math.Round(newColWidth, 3) == Math.Round(oldColumnWidth, 3))
            {
                // The reference point still moves even when the width stays the same.
                _cursorLocOfLastResizeOp = curCursorLoc;
                return;
            }
            
            Resize_ByAdjustingFillWeights(newColWidth, _columnToResize, 
                otherFillColumnsOkToAdjust);

            _cursorLocOfLastResizeOp = curCursorLoc;
        }
        
        private void Resize_ByAdjustingFillWeightOfColumnResizingAndAdjustingWidthOfNextResizableColumn(PointF curCursorLoc)
        {
            // Hidden and non-resizable columns are skipped; with no partner the drag only moves
            // the reference point.
            GridViewColumn resizableCol = _gridView.Columns.GetNextVisibleColumn(_columnToResize);
            while (resizableCol != null && !resizableCol.IsResizable)
            {
                resizableCol = _gridView.Columns.GetNextVisibleColumn(resizableCol);
            }
            
            if (resizableCol == null)
            {
                _cursorLocOfLastResizeOp = curCursorLoc;
                return;
            }
                    
            // find total width of all the columns to the left of the fill column being resized
            // also find the sum of fill weights of all fill columns and 
            // the sum of widths of all non fill columns
            float totalFillColWeight = 0;
            float totalColWidthToLeft = 0;
            float totalColWidthToRight_minusResizableColWidth = 0;
            float nonFillColWidthSum = 0;
            GridViewColumn firstFillCol = null;
            // Each column is classified twice: fill or not for the weight formula, and left or
            // right of the resized column for the space calculation; the partner column is left
            // out of the right-hand sum.
            foreach (GridViewColumn col in _columnToResize.ParentGridView.Columns)
            {
                if (col.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    totalFillColWeight += col.FillWeight;
                    if (firstFillCol == null)
                    {
                        firstFillCol = col;
                    }
                }
                else
                {
                    nonFillColWidthSum += col.Width;
                }
                
                if (col.Index < _columnToResize.Index)
                {
                    totalColWidthToLeft += col.Width;
                }
                else if (col.Index > _columnToResize.Index && col != resizableCol)
                {
                    totalColWidthToRight_minusResizableColWidth += col.Width;
                }
            }
            
            float deltaX = curCursorLoc.X - _cursorLocOfLastResizeOp.X;
            float oldColumnWidth = _columnToResize.Width;
            float newColWidth = oldColumnWidth + deltaX;
            
            SizeF visSize = _columnToResize.ParentGridView.VisibleSize;
            float rowHeaderWidth = _columnToResize.ParentGridView.RowHeadersVisible
                                   ? _columnToResize.ParentGridView.Rows.HeaderColumn.Width
                                   : 0;
            // The width shared by the resized column and its partner, after the 2 reserved units,
            // row header and all other columns.
            float totalWidthAvailability = visSize.Width
                                           - 2
                                           - (rowHeaderWidth + totalColWidthToLeft + totalColWidthToRight_minusResizableColWidth);
                                                        
            // The bounds keep the partner inside its own limits: 300 shared, partner min 50 and
            // max 200, column min 20 and max 1000 give min 100 and max 249.
            float min = Math.Max(_columnToResize.MinimumWidth, 
                                 totalWidthAvailability - resizableCol.MaximumWidth);
            // max is kept 1 below the available width
            float max = Math.Min(_columnToResize.MaximumWidth, 
                                 totalWidthAvailability - resizableCol.MinimumWidth) - 1;
                    
            if (newColWidth <= min)
            {
                curCursorLoc.X -= newColWidth - min;
                newColWidth = min;
            }
            else if (newColWidth >= max)
            {
                curCursorLoc.X -= newColWidth - max;
                newColWidth = max;
            }
            
            // do not do anything if the difference between oldColumnWidth
            // and newColWidth is below 0.001
            // otherwise there would be problems
            if (Math.Round(newColWidth, 3) == Math.Round(oldColumnWidth, 3))
            {
                _cursorLocOfLastResizeOp = curCursorLoc;
                return;
            }
                
            // new fill weight of column resizing = (new column width) * fillWeightConstant / (old column width)
            // where fillWeightConstant = (sum of fill weights of all the fill columns) /
            // (width occupied by all the fill columns) = firstFillColumn.FillWeight / firstFillColumn.Width
            // since firstFillColumn is never changed
            deltaX = newColWidth - oldColumnWidth;
            // With the first fill column at weight 100 and width 200, 800 for visible width minus
            // 2 and header, non-fill sum 400 and a growth of 20, the new total is 100 × 420 / 200
            // = 210; against an old total of 200 the resized column's weight rises by 10.
            float newFillWeight = firstFillCol.FillWeight * (visSize.Width - 2 - rowHeaderWidth - (nonFillColWidthSum - deltaX)) / firstFillCol.Width;
            // The partner gives up exactly the width the resized column gains, so the total stays
            // the same.
            resizableCol.Width -= deltaX;
            _columnToResize.FillWeight += newFillWeight - totalFillColWeight;
            
            _cursorLocOfLastResizeOp = curCursorLoc;
        }
        
        private static void Resize_ByAdjustingFillWeights(float newWidth, GridViewColumn columnToResize)
        {
            List<GridViewColumn> otherFillColumnsOkToAdjust = new List<GridViewColumn>();
            float totalFillColumnsMinWidth = 0;
            float fixedWidthColumnsTotalWidth = 0;
            
            SizeF visSize = columnToResize.ParentGridView.VisibleSize;

            // Unlike the drag path, every other fill column on either side takes part in the
            // adjustment.
            foreach (GridViewColumn c in columnToResize.ParentGridView.Columns)
            {
                if (c.AutoSizeMode == GridViewAutoSizeMode.Fill)
                {
                    if (c != columnToResize)
                    {
                        otherFillColumnsOkToAdjust.Add(c);
                        totalFillColumnsMinWidth += c.MinimumWidth;
                    }
                }
                else 
                {
                    fixedWidthColumnsTotalWidth += c.Width;
                }
            }
            
            float oldColumnWidth = columnToResize.Width;
            float min = columnToResize.MinimumWidth;
            float max = visSize.Width - fixedWidthColumnsTotalWidth - totalFillColumnsMinWidth - 3;

            if (columnToResize.ParentGridView.RowHeadersVisible)
            {
                max -= columnToResize.ParentGridView.Rows.HeaderColumn.Width;
            }
            
            if (max > columnToResize.MaximumWidth)
            {
                max = columnToResize.MaximumWidth;
            }
            
            // When the limits cross, for example min 120 and max 80, max becomes 121, so any
            // request ends at 120 or 121.
            if (max < min)
            {
                max = min + 1;
            }

            if (newWidth <= min)
            {
                newWidth = min;
            }
            else if (newWidth >= max)
            {
                newWidth = max;
            }
            
            // do not do anything if the difference between oldColumnWidth
            // and newColWidth is below 0.001
            // otherwise there would be problems
            if (Math.Round(newWidth, 3) == Math.Round(oldColumnWidth, 3))
            {
                return;
            }
            
            Resize_ByAdjustingFillWeights(newWidth, columnToResize, 
                otherFillColumnsOkToAdjust);
        }

        private static void Resize_ByAdjustingFillWeights(float newWidth, GridViewColumn columnToResize, List<GridViewColumn> otherFillColumnsOkToAdjust)
        {
            // columnToResize.Width / visSize.Width = columnToResize.FillWeight / totalFillWeight
            // newWidth / visSize.Width = newFillWeight(columnToResize) / totalFillWeight
            // newWidth / columnToResize.Width = newFillWeight(columnToResize) / oldFillWeight(columnToResize)
            
            float oldColumnWidth = columnToResize.Width;
            float oldFillWeight = columnToResize.FillWeight;
            // The weight scales with the width: width 200 and weight 50 resized to 240 give weight
            // 60.
            float newColumnFillWeight = (newWidth * oldFillWeight) / oldColumnWidth;

            columnToResize.FillWeight = newColumnFillWeight;
            
            float deltaFillWeight = oldFillWeight - newColumnFillWeight;
            // The freed or taken weight is split evenly: a change of -10 over two other columns
            // takes 5 from each.
            float deltaFillWeightPerOtherColumn = deltaFillWeight / otherFillColumnsOkToAdjust.Count;

            foreach (GridViewColumn otherCol in otherFillColumnsOkToAdjust)
            {
                float newFillWeight = otherCol.FillWeight + deltaFillWeightPerOtherColumn;
                if (newFillWeight < 0)
                {
                    // A weight never goes below 0.
                    newFillWeight = 0;
                }
                // Width is assumed to scale with weight; if the scaled width would fall under the
                // minimum, the weight is set to the value that gives exactly the minimum width.
                if (newFillWeight / otherCol.FillWeight * otherCol.Width < otherCol.MinimumWidth)
                {
                    newFillWeight = otherCol.FillWeight * otherCol.MinimumWidth / otherCol.Width;
                }
                otherCol.FillWeight = newFillWeight;
            }
            
            // The cells are told about the new weights once, after every column has been adjusted.
            columnToResize.ParentGridView.Cells.OnColumnFillWeightChanged();
        }
    }
}
