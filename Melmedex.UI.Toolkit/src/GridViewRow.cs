using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A GridViewRow object represents a row in a GridView.
    /// </summary>
    public class GridViewRow
    {
        #region Instance Fields
        private GridView _gridView;
        private GridViewRowHeaderCell _headerCell;
        private float _ycoordinate;
        private float _height;
        private float _minimumHeight;
        private float _maximumHeight;
        private float _fillWeight;
        private GridViewAutoSizeMode _autoSizeMode;
        private bool _resizable;
        private bool _visible;
        private bool _selected;
        private int _index;
        private GridViewGroupTracker _groupTracker;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gridView">gridView to which row is bound.</param>
        internal GridViewRow(GridView gridView)
        {
            _gridView = gridView;
            _headerCell = new GridViewRowHeaderCell();
            _headerCell.AssociatedRows.Add(this);
            _headerCell.ParentGridView = _gridView;
            _resizable = true;
            _visible = true;
            _index = -1;
            // Default height is one and a half times the grid font height.
            _height = _gridView.Font.Height * 1.5f;
            _minimumHeight = 5.0f;
            _maximumHeight = float.MaxValue;
            _fillWeight = 100;
            _groupTracker = new GridViewGroupTracker(this);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the text in the row header associated with this row.
        /// </summary>
        public string Text
        {
            get
            {
                return _headerCell.Text;
            }
            set
            {
                _headerCell.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text in the row header associated with this row. 
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return _headerCell.ToolTipText;
            }
            set
            {
                _headerCell.ToolTipText = value;
            }
        }

        /// <summary>
        /// Gets the index of this row.
        /// </summary>
        public int Index
        {
            get
            {
                if (ParentGridView == null)
                {
                    return -1;
                }
                return _index;
            }
        }

        /// <summary>
        /// Gets or sets the text alignment for all cells in the row. Individual cells may override
        /// this value.
        /// </summary>
        public Alignment TextAlignment
        {
            get
            {
                return _headerCell.TextAlignment;
            }
            set
            {
                _headerCell.TextAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the tag associated with this grid row
        /// </summary>
        public object Tag
        {
            get
            {
                return _headerCell.Tag;
            }
            set
            {
                _headerCell.Tag = value;
            }
        }

        /// <summary>
        /// Gets or sets how the height of this GridViewRow is determined automatically.  
        /// </summary>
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
                    // Fill rows are tracked in a separate list; leaving Fill removes the row
                    // before the mode changes and entering Fill adds it after, so the row is
                    // listed exactly once.
                    if (AutoSizeMode == GridViewAutoSizeMode.Fill)
                    {
                        _gridView.Rows.FillRows.Remove(this);
                    }
                    _autoSizeMode = value;
                    if (AutoSizeMode == GridViewAutoSizeMode.Fill)
                    {
                        _gridView.Rows.FillRows.Add(this);
                    }

                    if (ParentGridView != null)
                    {
                        // Re-evaluates the height across every column under the new mode; with
                        // None this does nothing and the current height is kept.
                        this.CheckRowHeight(0, ParentGridView.Columns.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the height in pixels for this grid row. 
        /// </summary>
        /// <remarks>
        /// Row height cannot be less than <see cref="MinimumHeight">minimum grid row height</see>
        /// or greater than <see cref="MaximumHeight">maximum grid row height</see>.
        /// 
        /// Note: Row height is ignored when <see cref="AutoSizeMode">autosize mode</see> is not None.
        /// </remarks>
        public float Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (Height != value)
                {
                    if (value < MinimumHeight)
                    {
                        value = MinimumHeight;
                    }

                    if (value > MaximumHeight)
                    {
                        value = MaximumHeight;
                    }

                    // The value is clamped first, but in any auto-size mode it is dropped, since
                    // automatic sizing owns the height.
                    if (AutoSizeMode == GridViewAutoSizeMode.None)
                    {
                        SetHeight(value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum height for this grid row in pixels.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">If the new minimum height is negative</exception>
        public float MinimumHeight
        {
            get
            {
                return _minimumHeight;
            }

            set
            {
                if (value != MinimumHeight)
                {
                    // Negative limits throw; a limit above or below the other one drags that one
                    // along so Minimum never exceeds Maximum.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value", @"Height must be positive.");
                    }

                    if (value > MaximumHeight)
                    {
                        MaximumHeight = value;
                    }

                    // The current Height is not re-clamped to a raised minimum; only the Maximum
                    // setter shrinks Height.
                    _minimumHeight = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum height for this grid row in pixels.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">If the new maximum height is negative</exception>
        public float MaximumHeight
        {
            get
            {
                return _maximumHeight;
            }

            set
            {
                if (value != MaximumHeight)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value", @"Height must be positive.");
                    }

                    if (value < MinimumHeight)
                    {
                        MinimumHeight = value;
                    }

                    _maximumHeight = value;
                    if (Height > MaximumHeight)
                    {
                        Height = MaximumHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill weight value of this row.  This is only used if the 
        /// <see cref="AutoSizeMode"/> is set to Fill.
        /// </summary>
        public float FillWeight
        {
            get
            {
                return _fillWeight;
            }

            set
            {
                if (value != FillWeight)
                {
                    _fillWeight = value;
                    // Weights are relative among fill rows, so any change redistributes the
                    // heights of all of them.
                    _gridView.Rows.SetFillRowHeights();
                }
            }
        }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether the user is able to resize this row.
        /// </summary>
        public bool Resizable
        {
            get
            {
                return _resizable;
            }
            set
            {
                if (value != Resizable)
                {
                    _resizable = value;
                }
            }
        }

        /// <summary>
        /// Gets whether this row is in a selected state
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
        }

        /// <summary>
        /// Gets or sets whether this row is visible.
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
                    if (!_visible)
                    {
                        // Hidden rows take no vertical space, so their position is reset before
                        // the cell collection is told of the change.
                        YCoordinate = 0;
                    }

                    ParentGridView.Cells.OnRowVisibilityChanged(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this row is hidden.
        /// </summary>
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
        /// Gets or sets whether this row is frozen.
        /// </summary>
        public bool Frozen
        {
            get
            {
                if (ParentGridView == null)
                {
                    return false;
                }
                // Rows are frozen as a prefix: every row up to FreezeTillIndex is frozen. Freezing
                // a row freezes all rows above it, and unfreezing one also unfreezes every row
                // below it.
                if (Index <= ParentGridView.Rows.FreezeTillIndex)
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
                    {
                        return;
                    }
                    if (value)
                    {
                        ParentGridView.Rows.FreezeTillIndex = this.Index;
                    }
                    else
                    {
                        ParentGridView.Rows.FreezeTillIndex = this.Index - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets GroupTracker object of this row. 
        /// </summary>
        public GridViewGroupTracker AssociatedGroups
        {
            get
            {
                return _groupTracker;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resizes this row to the Maximum content height in cells since the row size was 
        /// last changed.
        /// </summary>
        public void ResizeToContents()
        {
            ParentGridView.BeginUpdate();
            GridViewAutoSizeMode saveAutoSizeMode = AutoSizeMode;
            // Switching to AllCells and back forces a one-off measurement; the round trip is
            // wrapped in Begin/EndUpdate so the grid redraws once.
            AutoSizeMode = GridViewAutoSizeMode.AllCells;
            AutoSizeMode = saveAutoSizeMode;
            ParentGridView.EndUpdate();
        }
        #endregion

        #region Internal Properties
        internal bool AllCellsSelected
        {
            get
            {
                int rowIndex = Index;
                int columnCount = ParentGridView.ColumnCount;
                bool cellsExistInRow = false;

                // Cells that cannot be selected, such as progress bar cells, are skipped; a row
                // with no cells at all counts as not fully selected.
                for (int i = 0; i < columnCount; i++)
                {
                    GridViewCell cell = ParentGridView.Cells[rowIndex, i];
                    if (cell != null)
                    {
                        if (cell.IsSelectable && (!cell.Selected))
                        {
                            return false;
                        }
                        cellsExistInRow = true;
                    }
                }
                return cellsExistInRow;
            }
        }

        internal GridViewHeaderCell HeaderCell
        {
            get
            {
                return _headerCell;
            }
        }

        internal float YCoordinate
        {
            get
            {
                return _ycoordinate;
            }
            set
            {
                _ycoordinate = value;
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
                // Only rows sized by hand or by Fill can be resized by the user, and then only if
                // Resizable is set.
                return ((AutoSizeMode == GridViewAutoSizeMode.None) || (AutoSizeMode == GridViewAutoSizeMode.Fill)) && Resizable;
            }
        }

        internal bool IsExpanded
        {
            get
            {
                // A row outside any group counts as expanded; otherwise every enclosing group must
                // be expanded.
                if (AssociatedGroups.MemberOf == null)
                {
                    return true;
                }
                return AssociatedGroups.MemberOf.IsGroupAndAllParentGroupsExpanded;
            }
        }

        internal bool IsVisibleAndExpanded
        {
            get
            {
                return IsExpanded && Visible;
            }
        }
        #endregion

        #region Internal methods
        internal void SetHeaderColumn(GridViewHeaderColumn headerColumn)
        {
            _headerCell.AssociatedColumns.Clear();
            _headerCell.AssociatedColumns.Add(headerColumn);
        }

        internal void InternalSetSelected(bool value, bool checkStateOfOtherCellsInRow)
        {
            if (Selected == value)
            {
                return;
            }
            // When deselecting, the row stays selected while any of its cells is still selected.
            if (checkStateOfOtherCellsInRow && (!value) && (ParentGridView != null))
            {
                int rowIndex = Index;
                for (int col = 0; col < ParentGridView.ColumnCount; col++)
                {
                    GridViewCell cell = ParentGridView.Cells[rowIndex, col];
                    if ((cell != null) && (cell.Selected))
                    {
                        return;
                    }
                }
            }
            _selected = value;
            if ((Visible) && (ParentGridView != null))
            {
                if (ParentGridView.Rows.RowHeadersVisible)
                {
                    HeaderCell.MarkCellDirty();
                }
            }
        }

        internal void InternalSetIndex(int index)
        {
            _index = index;
        }

        internal void CheckRowHeight(int startCol, int endCol)
        {
            if (AutoSizeMode == GridViewAutoSizeMode.None)
            {
                return;
            }
            float preferredHeight = GetPreferredHeight(startCol, endCol, this.AutoSizeMode);
            SetHeight(preferredHeight, true);
        }

        /// <summary>
        /// Internal method to set height.
        /// </summary>
        /// <param name="height"> new height.</param>
        /// <param name="sendOutNotificationOfChange">True if a event notifying row height
        /// change should be sent out. </param>
        protected internal virtual void SetHeight(float height, bool sendOutNotificationOfChange)
        {
            if (_height == height)
            {
                return;
            }
            float heightDelta = height - _height;
            _height = height;
            var isRowBeingResized = false;
            // A resize counts as user-driven when the grid is in the row resizing state, or the
            // left button is held while the cursor is over a row resize region.
            if (ParentGridView.CurrentControlState is GridViewResizingRowState ||
                ((Application.MouseButtons & MouseButton.Left) != 0
               && ParentGridView.RowResizingEngine != null 
               && ParentGridView.RowResizingEngine.InResizingRegion(ParentGridView.WorldConverter.TransformToWorldPoint((PointF)ParentGridView.PointToClient(Cursor.Position))) != null))
            {
                isRowBeingResized = true;
            }

            if (sendOutNotificationOfChange && ParentGridView != null)
            {
                ParentGridView.Cells.OnRowHeightChange(this);
                ParentGridView.ProcessRowHeightChanged(this, heightDelta, isRowBeingResized);
            }
        }

        /// <summary>
        /// Protected method to determine the preferred height of this row.
        /// </summary>
        /// <param name="startCol">starting col</param>
        /// <param name="endCol">ending col</param>
        /// <param name="autoSizeMode">autosize mode req</param>
        /// <returns>height</returns>
        protected virtual float GetPreferredHeight(int startCol, int endCol, GridViewAutoSizeMode autoSizeMode)
        {
            int rowIndex = Index;

            if (startCol < 0)
            {
                startCol = 0;
            }

            int maxColIndex = _gridView.Cells.ColumnCount - 1;
            // endCol is clamped to the last column, and is also pulled back when startCol lies
            // past it, so the loop then runs no columns.
            if ((endCol > maxColIndex) || (maxColIndex < startCol))
            {
                endCol = maxColIndex;
            }
            float preferredRowHeight = 0;
            if ((autoSizeMode == GridViewAutoSizeMode.AllCells) || (autoSizeMode == GridViewAutoSizeMode.AllCellsExceptHeader))
            {
                for (int i = startCol; i <= endCol; i++)
                {
                    GridViewCell cell = _gridView.Cells[rowIndex, i];
                    if (cell != null)
                    {
                        SizeF minSize = cell.GetMinSize();
                        // A cell spanning several rows spreads its height over them, so a 40-high
                        // cell spanning 2 rows asks for 20 + 1 = 21 here; the extra pixel is added
                        // to every content height.
                        float heightPerSpannedRow = minSize.Height / cell.RowSpan;
                        if (heightPerSpannedRow + 1 > preferredRowHeight)
                        {
                            preferredRowHeight = heightPerSpannedRow + 1;
                        }
                    }
                }
            }
            if (ParentGridView.RowHeadersVisible)
            {
                if ((autoSizeMode == GridViewAutoSizeMode.AllCells) || (autoSizeMode == GridViewAutoSizeMode.Header))
                {
                    SizeF minSize = _headerCell.GetMinSize();
                    if (minSize.Height + 1 > preferredRowHeight)
                    {
                        preferredRowHeight = minSize.Height + 1;
                    }
                }
            }
            // The content height is clamped into [MinimumHeight, MaximumHeight], so a row with no
            // cells still gets MinimumHeight.
            if (preferredRowHeight < MinimumHeight)
            {
                preferredRowHeight = MinimumHeight;
            }
            if (preferredRowHeight > MaximumHeight)
            {
                preferredRowHeight = MaximumHeight;
            }
            return preferredRowHeight;
        }
        #endregion
    }
}
