using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.InPlaceEditing;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines a column in a GridView control.
    /// </summary>
    public class GridViewColumn
    {
        #region Fields

        private GridView _gridView = null;
        private GridViewColumnHeaderCell _headerCell = null;
        private float _xcoordinate = 0;
        private float _width = 0;
        private float _minimumWidth = 0;
        private float _maximumWidth = 0;
        private float _fillWeight = 0;
        private GridViewAutoSizeMode _autoSizeMode;
        private GridViewColumnStyle _style;
        private bool _resizable;
        private bool _visible;
        private bool _selected;
        private int _index;

        #endregion



        #region Constructors
        internal GridViewColumn(GridView gridView)
        {
            _gridView = gridView;
            _headerCell = new GridViewColumnHeaderCell();
            // The header cell is tied to this column and grid at construction, so header
            // properties can forward to it from the start.
            _headerCell.AssociatedColumns.Add(this);
            _headerCell.ParentGridView = _gridView;
            _resizable = true;
            _visible = true;
            // -1 marks a column not yet placed; the grid assigns the real index through
            // InternalSetIndex.
            _index = -1;
            _width = 65;
            _minimumWidth = 5;
            // By default there is no upper limit, so width is clamped only by the 5-pixel minimum.
            _maximumWidth = float.MaxValue;
            _fillWeight = 100;
        }

        #endregion



        #region Public Properties

        /// <summary>
        /// Gets or sets the column header text.
        /// </summary>
        public string Text
        {
            get { return _headerCell.Text; }
            set { _headerCell.Text = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip text displayed for this header cell.
        /// </summary>
        public string ToolTipText
        {
            get { return _headerCell.ToolTipText; }
            set { _headerCell.ToolTipText = value; }
        }

        /// <summary>
        /// Gets the index of the containing column in a grid view control.
        /// </summary>
        /// <value>
        /// The index of the containing column in a grid view control. Returns -1 if the column is not associated with any grid view control.
        /// </value>
        public int Index
        {
            // Index reports -1 whenever there is no parent grid, whatever _index holds.
            get
            {
                // If it doesnt have a parent we shouldnt be returning some junk value which is stored in Index.
                // Index will always have valid value when parent is set.
				if (ParentGridView == null)
                    return -1;

                return _index;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of text in the header cell.
        /// </summary>
        public Alignment TextAlignment
        {
            get { return _headerCell.TextAlignment; }
            set { _headerCell.TextAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the user defined tag associated with this object.
        /// </summary>
        public object Tag
        {
            get { return HeaderCell.Tag; }
            set { HeaderCell.Tag = value; }
        }

        /// <summary>
        /// Gets or sets the column based auto sizing behaviour.
        /// <para>
        /// Auto-sizing options are mutually exclusive, and are legal in combinations specified below:
        /// <list type="bullet">
        /// 		<item>
        /// <description> None: Column will not be sized automatically. </description>
        /// 		</item>
        /// 		<item>
        /// <description> DisplayedCells: The width of the column will be adjusted to the largest among the displayed cells in the column.</description>
        /// 		</item>
        /// 		<item>
        /// <description> DisplayedCellsExceptHeader: The width of the column will be adjusted to the largest among the displayed cells in the column, except the header cell.</description>
        /// 		</item>
        /// 		<item>
        /// <description> AllCells: The width of the column will be adjusted to the largest among the displayed cells in the column, including the header cell.</description>
        /// 		</item>
        /// 		<item>
        /// <description> AllCellsExceptHeader: The width of the column will be adjusted to the largest among the displayed cells in the column, except the header cell.</description>
        /// 		</item>
        /// 		<item>
        /// <description> Header: The width of the column will be adjusted to the size of its header cell.</description>
        /// 		</item>
        /// 		<item>
        /// <description> Fill: Column width will be automatically sized to fill the grid view so that empty space does not stretch when the view area becomes larger then the area occupied by columns.</description>
        /// 		</item>
        /// </list>
        /// 	</para>
        /// </summary>
        /// <value>
        /// A value that represents the column's <see cref="GridViewAutoSizeMode" />.
        /// The default is <b>None</b>.
        /// </value>
        public virtual GridViewAutoSizeMode AutoSizeMode
        {
            get
            {
                return _autoSizeMode;
            }
            set
            {
                if (value != AutoSizeMode)
                {
                    // The column is kept in the grid's FillColumns list exactly while its mode is
                    // Fill: it is removed under the old mode and added under the new one.
                    if (AutoSizeMode == GridViewAutoSizeMode.Fill)
                    {
                        _gridView.Columns.FillColumns.Remove(this);
                    }

                    _autoSizeMode = value;

                    if (AutoSizeMode == GridViewAutoSizeMode.Fill)
                    {
                        _gridView.Columns.FillColumns.Add(this);
                    }

                    // Re-measures across all rows; for None this returns at once and the width
                    // stays as is.
                    if (ParentGridView != null)
                    {
                        CheckColumnWidth(0, ParentGridView.Rows.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets column style (enum-Default, MinimalST)
        /// </summary>
        public GridViewColumnStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                if (value != Style)
                {
                    _style = value;

                    if (ParentGridView != null)
                    {
                        CheckColumnWidth(0, ParentGridView.RowCount - 1);
                        ParentGridView.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the column width.
        /// </summary>
        /// <value>A positive integer that specifies the column width in pixels. The default is 65.</value>
        public float Width
        {
            get
            {
                return _width;
            }

            set
            {
                // The value is clamped to the minimum and maximum. It is applied only in None
                // mode; in any auto-size mode a manual width is ignored.
                if (this.Width != value)
                {
                    if (value < this.MinimumWidth)
                    {
                        value = this.MinimumWidth;
                    }

                    if (value > MaximumWidth)
                    {
                        value = MaximumWidth;
                    }

                    if (AutoSizeMode == GridViewAutoSizeMode.None)
                    {
                        SetWidth(value, true);
                    }
                }
            }
        }

        ///<summary>
        /// Gets/sets the minimum width, in pixels, that the column can measure.
        /// Default value of 5.0f.
        ///</summary>
        public float MinimumWidth
        {
            get
            {
                return _minimumWidth;
            }
            set
            {
                if (value != this.MinimumWidth)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value", "Width must be positive.");
                    }
                    // Raising the minimum above the maximum pushes the maximum up with it, keeping
                    // minimum no greater than maximum.
                    if (value > this.MaximumWidth)
                    {
                        this.MaximumWidth = value;
                    }
                    _minimumWidth = value;
                    // The current width is lifted to the new minimum; this goes through the Width
                    // setter, so it takes effect only when AutoSizeMode is None.
                    if (this.Width < this.MinimumWidth)
                    {
                        this.Width = this.MinimumWidth;
                    }
                }
            }
        }

        ///<summary>
        /// Gets/sets the maximum width, in pixels, that the column can measure.
        /// Default value is int.MAX.
        ///</summary>
        public float MaximumWidth
        {
            get
            {
                return _maximumWidth;
            }
            set
            {
                if (value != this.MaximumWidth)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value", "Width must be positive.");
                    }
                    // Lowering the maximum below the minimum pulls the minimum down with it.
                    if (value < MinimumWidth)
                    {
                        MinimumWidth = value;
                    }
                    _maximumWidth = value;
                    if (Width > MaximumWidth)
                    {
                        this.Width = this.MaximumWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the weight for a missing space across all columns with AutoSizeMode.Fill.
        /// Default value is 100. Higher values result in more sharing of empty space between columns.
        /// </summary>
        public float FillWeight
        {
            get
            {
                return _fillWeight;
            }
            set
            {
                if (value != this.FillWeight)
                {
                    _fillWeight = value;
                    // Changing one weight re-spreads the space across all Fill columns.
                    _gridView.Columns.SetFillColumnWidths();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can change the width of the GridViewColumn by dragging the border between column header cells.
        /// </summary>
        /// <value><b>true</b> if the column be resized; otherwise, <b>false</b>.
        /// </value>
        public bool Resizable
        {
            get
            {
                return _resizable;
            }
            set
            {
                if (value != this.Resizable)
                {
                    _resizable = value;
                }
            }
        }

        /// <summary>
        /// Determines if the column is in selected state.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
        }

        /// <summary>
        /// Gets and sets the column visibility state.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (value != Visible)
                {
                    _visible = value;

                    // A hidden column's X coordinate is reset to zero.
                    if (!_visible)
                        XCoordinate = 0;

                    ParentGridView.Cells.OnColumnVisibiltyChanged(this);
                }
            }
        }

        /// <summary>
        /// Hides the column.
        /// </summary>
        /// <value><c>Hidden = !Visible</c></value>
        public bool Hidden
        {
            get
            {
                return !Visible;
            }
            set
            {
                Visible = !value;
            }
        }

        /// <summary>
        /// Gets/sets a value indicating whether this column will remain in a fixed position within the grid view.
        /// </summary>
        /// <value><b>true</b> keeps the column fixed relative to cells that
        /// scroll horizontally out of view; otherwise, <b>false</b>. The
        /// default is <b>false</b>.</value>
        /// <remarks>
        /// Frozen may be set to <b>true</b> armultiple columns, but all
        /// frozen columns must come before all unfrozen columns.
        /// Setting Frozen to <b>true</b> will set the value for the preceding columns to <b>true</b>
        /// or for the following columns to <b>false</b>.
        /// </remarks>
        public bool Frozen
        {
            get
            {
                if (ParentGridView == null)
                    return false;

                // Frozen columns are those at or below FreezeTillIndex, so freezing one column
                // freezes all before it and unfreezing one unfreezes all after it.
                if (Index <= ParentGridView.Columns.FreezeTillIndex)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value != Frozen)
                {
                    if (ParentGridView == null)
                        return;

                    if (value)
                    {
                        ParentGridView.Columns.FreezeTillIndex = Index;
                    }
                    else
                    {
                        ParentGridView.Columns.FreezeTillIndex = Index - 1;
                    }
                }
            }
        }
        #endregion




        #region Public Methods

        /// <summary>
        /// Adjusts the column width so that the column is exactly wide enough to display its contents.
        /// <para>
        /// Column's <see cref="AutoSizeMode"/> remains unchanged.
        /// </para>
        /// </summary>
        public void ResizeToContents()
        {
            // Does nothing for a column that already sizes itself. Switching to AllCells and back
            // to None measures once and keeps the width, with layout and painting suspended so the
            // change is applied once.
            if (AutoSizeMode != GridViewAutoSizeMode.None)
                return;

            ParentGridView.BeginUpdate();
            ParentGridView.SuspendLayout();
            AutoSizeMode = GridViewAutoSizeMode.AllCells;
            AutoSizeMode = GridViewAutoSizeMode.None;
            ParentGridView.ResumeLayout();
            ParentGridView.EndUpdate();
        }

        /// <summary>
        /// Gets the maximum width in pixels, required by the column cells.
        /// </summary>
        /// <returns>Maximum width required by the cells in the column.</returns>
        public float GetPreferredWidth()
        {
            // Passes RowCount as the end row; GetPreferredWidth clamps it to the last row.
            return GetPreferredWidth(0, ParentGridView.RowCount, GridViewAutoSizeMode.AllCells);
        }

        #endregion



        #region Internal Methods / Properties

        internal bool AllCellsSelected
        {
            get
            {
                // True only if at least one cell exists and every selectable cell is selected;
                // unselectable cells are skipped, and a column with no cells gives false.
                int columnIndex = Index;
                int maxRow      = ParentGridView.RowCount;

                bool foundCell = false;

                for (int rowIndex = 0; rowIndex < maxRow; ++rowIndex)
                {
                    GridViewCell cell = ParentGridView.Cells[rowIndex, columnIndex];

                    if (cell != null)
                    {
                        if (cell.IsSelectable && !cell.Selected)
                        {
                            return false;
                        }

                        foundCell = true;
                    }
                }

                return foundCell;
            }
        }

        internal GridViewHeaderCell HeaderCell
        {
            get
            {
                return _headerCell;
            }
        }

        internal float XCoordinate
        {
            get
            {
                return _xcoordinate;
            }
            set
            {
                _xcoordinate = value;
            }
        }

        internal GridView ParentGridView
        {
            get
            {
                return _gridView;
            }
        }

        internal bool IsResizable
        {
            get
            {
                // Auto-sized columns other than Fill compute their own width, so the user can drag
                // only None or Fill columns, and only when Resizable.
                return (AutoSizeMode == GridViewAutoSizeMode.None || AutoSizeMode == GridViewAutoSizeMode.Fill) && Resizable;
            }
        }

        internal void SetHeaderRow(GridViewHeaderRow headerRow)
        {
            _headerCell.AssociatedRows.Clear();
            _headerCell.AssociatedRows.Add(headerRow);
        }

        internal void InternalSetSelected(bool value, bool checkStateOfOtherCellsInColumn)
        {
            if (Selected == value)
                return;

            // row and column selection changed... so redraw her guts!!!
            // First, make sure user set or cleared the whole column - column isnt set if _any_ of its cells are set or cleared.
            if (checkStateOfOtherCellsInColumn && !value && ParentGridView != null)
            {
                int columnIndex = Index;
                for (int rowIndex = 0; rowIndex < ParentGridView.RowCount; ++rowIndex)
                {
                    GridViewCell cell = ParentGridView.Cells[rowIndex, columnIndex];
                    if (cell != null && cell.Selected)
                        return;
                }
            }

            _selected = value;
            // The header is repainted only when the column and headers are visible.
            if (Visible && ParentGridView != null && ParentGridView.Columns.ColumnHeadersVisible)
            {
                HeaderCell.MarkCellDirty();
            }
        }

        internal void InternalSetIndex(int index)
        {
            _index = index;
        }

        internal void CheckColumnWidth(int startRow, int endRow)
        {
            if (AutoSizeMode == GridViewAutoSizeMode.None)
                return;

            float width = GetPreferredWidth(startRow, endRow, AutoSizeMode);

            SetWidth(width, true);
        }

        #endregion




        #region Protected Methods

        /// <summary>
        /// Sets width for this column. Called by <see cref="GridView.Layout"/>.
        /// </summary>
        /// <param name="width">The new width in pixels.</param>
        /// <param name="sendOutNotificationOfChange">Specifies whether a <see cref="GridView.ProcessColumnWidthChanged"/> event should be trigerred or not as a means of notifying the control of this change.</param>
        /// <remarks>
        /// This method is intended for derived classes overriding the width settings to use <see cref="SetWidth(float, bool)"/> to assign the width internally.
        /// </remarks>
        protected internal virtual void SetWidth(float width, bool sendOutNotificationOfChange)
        {
            if( _width == width )
            {
                return;
            }
            // The signed change is worked out before the field is overwritten and passed on with
            // the notification.
            float changeInWidth = width - _width;

            _width = width;

            bool changingColumnWidth = false;

            // Marks the change as user resizing when the grid is in its resizing state, or when
            // the left button is down over a resize region.
            if (ParentGridView.CurrentControlState is GridViewResizingColumnState || ((Application.MouseButtons & MouseButton.Left) != 0 && ParentGridView.ColumnResizingEngine != null && ParentGridView.ColumnResizingEngine.InResizingRegion(ParentGridView.WorldConverter.TransformToWorldPoint((PointF)ParentGridView.PointToClient(Cursor.Position)))!=null))
            {
                changingColumnWidth = true;
            }

            if (sendOutNotificationOfChange && ParentGridView != null)
            {
                ParentGridView.Cells.OnColumnWidthChange(this);
                ParentGridView.ProcessColumnWidthChanged(this, changeInWidth, changingColumnWidth );
            }        
        }

        /// <summary>
        /// Calculates the preffered width for the column, for the specified row range, when column AutoSizeMode is one of - AllCells, AllCellsExceptHeader.
        /// </summary>
        /// <param name="startRow">Starting row. Defaults to 0.</param>
        /// <param name="endRow">Last row. Defaults to last row in the column.</param>
        /// <returns>The preferred width in pixels.</returns>
        /// <remarks>
        /// The standard implementation checks the preferred size of cell elements
        /// and header cell. Override this method to handle specific cells.
        /// </remarks>
        protected virtual float GetPreferredWidth(int startRow, int endRow, GridViewAutoSizeMode autoSizeMode)
        {
            int columnIndex = Index;

            if (startRow < 0)
            {
                startRow = 0;
            }
            // The end row is clamped to the last row. It also becomes the last row when that row
            // lies before startRow, in which case the loop below does not run.
            int lastRowIndex = _gridView.Cells.RowCount - 1;

            if (endRow > lastRowIndex || lastRowIndex < startRow)
            {
                endRow = lastRowIndex;
            }

            float maxwidth = 0;

            if (autoSizeMode == GridViewAutoSizeMode.AllCells || autoSizeMode == GridViewAutoSizeMode.AllCellsExceptHeader)
            {
                for (int rowIndex = startRow; rowIndex <= endRow; ++rowIndex)
                {
                    GridViewCell cell = _gridView.Cells[rowIndex, columnIndex];

                    if (cell != null )
                    {
                        SizeF cellsize = cell.GetMinSize();

                        // Wrapping text cells in Default style are capped at 240 pixels, or 120
                        // per spanned column, so long text wraps before it widens the column.
                        if (Style == GridViewColumnStyle.Normal && cell.TextWrap != TextWrap.None &&
                            cell is GridViewTextCell)
                        {
                            int cutSize = 240;

                            if (cell.ColumnSpan > 1)
                            {
                                cutSize = cell.ColumnSpan * 120;
                            }

                            if (cellsize.Width > cutSize)
                            {
                                cellsize.Width = cutSize;
                            }
                        }

                        // A spanning cell counts only its share per column, plus one pixel. For
                        // example, a 300-pixel cell spanning 2 columns, capped at 240, counts as
                        // 121.
                        float celwidth = cellsize.Width / cell.ColumnSpan;

                        if (celwidth + 1 > maxwidth)
                        {
                            maxwidth = celwidth + 1;
                        }
                    }
                }
            }
            if (ParentGridView.ColumnHeadersVisible)
            {
                if (autoSizeMode == GridViewAutoSizeMode.AllCells || autoSizeMode == GridViewAutoSizeMode.Header)
                {
                    SizeF headersize = _headerCell.GetMinSize();

                    if (headersize.Width + 1 > maxwidth)
                    {
                        maxwidth = headersize.Width + 1;
                    }
                }
            }

            // The result is always clamped into the range from MinimumWidth to MaximumWidth, so an
            // empty column returns the minimum.
            if (maxwidth < _minimumWidth)
            {
                maxwidth = _minimumWidth;
            }
            if (maxwidth > MaximumWidth)
            {
                maxwidth = MaximumWidth;
            }

            return maxwidth;
        }
        #endregion
    }
}
