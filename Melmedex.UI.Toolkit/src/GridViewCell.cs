using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using static Melmedex.UI.Toolkit.InPlaceEditing.EditEngine;
using System.Collections.Generic;
using Melmedex.Math;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Abstract base class for a cell in a <see cref="GridView" />.
    /// </summary>
    public abstract class GridViewCell
    {
        private object _tag;
        private string _text;
        private SizeF _unwrappedTextSize;
        private SizeF _textSize;
        private string _toolTipText;
        private string _readonlyClickedText;
        private bool _tabStop;
        private Font _font;
        private GridView _gridView;
        private List<GridViewRow> _associatedRows;
        private List<GridViewColumn> _associatedColumns;
        private bool _selected;
        private bool _focused;
        private bool _readonly;
        private Color _backColor;
        private Color _foreColor;
        private Color _borderColor;
        private GridViewCellStyle _style;
        private SizeF _minSize;
        private Padding _cellPadding;
        private TextWrap _textWrap;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridViewCell" /> class.
        /// </summary>
        public GridViewCell()
        {
            _text = String.Empty;
            _tabStop = true;
            _associatedRows = new List<GridViewRow>();
            _associatedColumns = new List<GridViewColumn>();
        }

        /// <summary>
        /// Gets a value that indicates whether this type of cell supports text wrapping.
        /// </summary>
        public virtual bool CanTextWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the text wrap type. This is used to determine if the Text of a cell should wrap if the width of a column is too short.
        /// </summary>
        /// <exception cref="System.NotSupportedException">If the Cell type does not support wrapping</exception>
        public TextWrap TextWrap
        {
            get
            {
                return _textWrap;
            }
            set
            {
                if (_textWrap == value)
                    return;

                // The check runs only after an unchanged value returns early. Setting None on a
                // cell that cannot wrap is always allowed.
                if (!CanTextWrap && value != TextWrap.None)
                    throw new NotSupportedException(String.Format("The {0} does not support text wrapping.", GetType().ToString()));

                _textWrap = value;
                // The rendered text has to be rebuilt before measuring, because CacheTextSize
                // reads RenderedText.
                CalculateRenderedText();
                CacheTextSize();
                MarkCachedSizeInvalid();
                MarkCellDirty();
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the control.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        private string _renderedText = String.Empty;

        private void CalculateRenderedText()
        {
            _renderedText = Text;
        }

        /// <summary>
        /// Gets or sets the text of the cell.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return _text;

            }
            set
            {
                // Null is stored as the empty string, so Text never returns null.
                if (value == null)
                    value = String.Empty;

                if (value != Text)
                {
                    _text = value;

                    // The same order applies here: rendered text, then measurement, then layout,
                    // then repaint.
                    CalculateRenderedText();
                    CacheTextSize();
                    MarkCachedSizeInvalid();
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the the text that will be rendered to the GridView.
        /// </summary>
        internal string RenderedText
        {
            get
            {
                return _renderedText;
            }
            set
            {
                if (value != RenderedText)
                {
                    _renderedText = value;
                    CacheTextSize();
                    MarkCachedSizeInvalid();
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text for the cell.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }
            set
            {
                if (value != ToolTipText)
                {
                    _toolTipText = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the string that is displayed when the cell is clicked on while in readonly mode.
        /// </summary>
        public string ReadOnlyClickedText
        {
            get { return _readonlyClickedText; }
            set { _readonlyClickedText = value; }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether or not this cell should participate in tabbing.
        /// </summary>
        public bool TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        /// <summary>
        /// Gets or sets the font used for the text in the cell.
        /// </summary>
        public Font Font
        {
            get
            {
                // With no font of its own the cell follows the grid's font, or the theme font when
                // detached. Setting null restores this fallback.
                if (_font == null)
                {
                    if (ParentGridView != null)
                        return ParentGridView.Font;

                    return Theme.ControlFont;
                }

                return _font;
            }
            set
            {
                if (value != Font)
                {
                    _font = value;
                    OnFontChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the background Color of the cell.
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (_backColor == null)
                {
                    if (ParentGridView != null)
                        return ParentGridView.CellBackColor;

                    return Utilities.Palette.White;
                }

                return _backColor;
            }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground Color of the cell.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                if (_foreColor == null)
                {
                    if (ParentGridView != null)
                        return ParentGridView.CellForeColor;

                    return Utilities.Palette.Black;
                }

                return _foreColor;
            }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border Color of the cell.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                if (_borderColor == null)
                {
                    if (ParentGridView != null)
                        return ParentGridView.CellBorderColor;

                    return Utilities.Palette.Gray;
                }

                return _borderColor;
            }
            set
            {
                if (value != _borderColor)
                {
                    _borderColor = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of the cell. 
        /// </summary>
        public GridViewCellStyle Style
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
                    MarkCachedSizeInvalid();
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the padding between the inside edges of the cell and the actual drawing area of the cell, in pixels.
        /// The default is a no padding.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return _cellPadding;
            }
            set
            {
                // Changing Padding does not remeasure or repaint the cell, so layout picks it up
                // only on a later remeasure.
                _cellPadding = value;
            }
        }

        /// <summary>
        /// Gets the bounds of the cell relative to the GridView.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                float width = 0;
                float xCoordinate = 0;
                bool foundFirstColumn = false;
                // The X position comes from the first visible spanned column, and the width is the
                // sum of all visible ones. Hidden columns add nothing. With none visible the
                // result is a zero-width rectangle at 0.
                foreach (GridViewColumn column in _associatedColumns)
                {
                    if (column.Visible)
                    {
                        if (!foundFirstColumn)
                        {
                            xCoordinate = column.XCoordinate;
                            foundFirstColumn = true;
                        }

                        width += column.Width;
                    }
                }

                float height = 0;
                float yCoordinate = 0;
                bool foundFirstRow = false;
                foreach (GridViewRow row in _associatedRows)
                {
                    // Rows inside a collapsed group count as hidden, so a spanned cell shrinks
                    // when part of its span collapses.
                    if (row.IsVisibleAndExpanded)
                    {
                        if (!foundFirstRow)
                        {
                            yCoordinate = row.YCoordinate;
                            foundFirstRow = true;
                        }

                        height += row.Height;
                    }
                }

                return new RectangleF(xCoordinate, yCoordinate, width, height);
            }
        }

        /// <summary>
        /// Gets or sets the whether or not this cell is currently selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (!IsSelectable)
                    throw new InvalidOperationException("Selection isn't allowed here.");

                if (value != Selected)
                    InternalSetSelected(value, true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this cell can be selected.
        /// </summary>
        protected internal abstract bool IsSelectable
        {
            get;
        }

        /// <summary>
        /// Gets or sets whether or not this cell is read only.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return _readonly;
            }
            set
            {
                if (value != ReadOnly)
                {
                    _readonly = value;
                    OnReadOnlyChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets the index of the row that starts this cell.
        /// </summary>
        public int StartRowIndex
        {
            get
            {
                // -1 means the cell is not attached to any row. The other index getters use the
                // same value.
                if (_associatedRows.Count == 0)
                    return -1;

                return _associatedRows[0].Index;
            }
        }

        /// <summary>
        /// Gets the index of the column that starts this cell.
        /// </summary>
        public int StartColumnIndex
        {
            get
            {
                if (_associatedColumns.Count == 0)
                    return -1;

                return _associatedColumns[0].Index;
            }
        }

        /// <summary>
        /// Gets the index of the end row for this cell.
        /// </summary>
        public int EndRowIndex
        {
            get
            {
                int associatedRowCount = _associatedRows.Count;

                if (associatedRowCount == 0)
                    return -1;

                return _associatedRows[associatedRowCount - 1].Index;
            }
        }

        /// <summary>
        /// Gets the index of the end column for this cell.
        /// </summary>
        public int EndColumnIndex
        {
            get
            {
                int associatedColumnCount = _associatedColumns.Count;

                if (associatedColumnCount == 0)
                    return -1;

                return _associatedColumns[associatedColumnCount - 1].Index;
            }
        }

        /// <summary>
        /// Gets how many rows a cell spans.
        /// </summary>
        public int RowSpan
        {
            get
            {
                return _associatedRows.Count;
            }
        }

        /// <summary>
        /// Gets how many columns a cell spans.
        /// </summary>
        public int ColumnSpan
        {
            get
            {
                return _associatedColumns.Count;
            }
        }

        /// <summary>
        /// Gets whether or not this cell has focus.
        /// </summary>
        public bool Focused
        {
            get
            {
                return _focused;
            }
        }

        /// <summary>
        /// Selects this cell and focuses it.
        /// </summary>
        public void Select()
        {
            Select(true);
        }

        /// <summary>
        /// Selects this cell and focuses it.
        /// </summary>
        /// <param name="clearSelectionFirst">Specifies to do a <see cref="GridView.ClearSelection()"/> first.</param>
        public void Select(bool clearSelectionFirst)
        {
            if (ParentGridView == null)
                return;

            // A grid without multi-select always replaces the current selection.
            if (!ParentGridView.MultiSelect)
                clearSelectionFirst = true;

            if (clearSelectionFirst)
            {
                // The selection is copied to an array first because deselecting a cell updates the
                // grid's selected-cell list during the loop.
                GridViewCell[] cells = ParentGridView.SelectedCells.SelectedCellArray();
                foreach (GridViewCell cell in cells)
                {
                    cell.InternalSetSelected(false, false);
                }
            }

            // Focus is set only after the selection, so FocusedCell always refers to a selected
            // cell.
            InternalSetSelected(true, true);
            if (ParentGridView != null)
                ParentGridView.FocusedCell = this;
        }

        /// <summary>
        /// Gets the GridView that will contain this cell.
        /// </summary>
        public GridView ParentGridView
        {
            get
            {
                return _gridView;
            }
            internal set
            {
                if (value != ParentGridView)
                {
                    // Subclasses see the old grid in the Before handler and the new one in the
                    // After handler. The After handler re-measures text using the new grid's font
                    // and metrics.
                    OnBeforeParentGridViewChanged(new EventArgs());
                    _gridView = value;
                    OnAfterParentGridViewChanged(new EventArgs());
                }
            }
        }

        internal List<GridViewRow> AssociatedRows
        {
            get
            {
                return _associatedRows;
            }
            set
            {
                if (value != AssociatedRows)
                    _associatedRows = value;
            }
        }

        internal List<GridViewColumn> AssociatedColumns
        {
            get
            {
                return _associatedColumns;
            }
            set
            {
                if (value != AssociatedColumns)
                    _associatedColumns = value;
            }
        }

        /// <summary>
        /// An empty size means "not cached". A cell whose preferred size is zero is therefore
        /// measured again on every call.
        /// </summary>
        internal SizeF GetMinSize()
        {
            if (_minSize.IsEmpty)
                _minSize = GetPreferredSize();

            return _minSize;
        }

        internal void ProcessOnPaint(Graphics graphics)
        {
            // Background and content are clipped to the cell. The border is drawn after ResetClip
            // so its right and bottom lines are not cut off.
            graphics.SetClip(this.Bounds);
            OnPaintBackground(graphics);
            OnPaint(graphics);
            graphics.ResetClip();
            OnPaintBorder(graphics);
        }

        internal void ProcessMouseEnter(EventArgs args)
        {
            OnMouseEnter(args);
        }

        internal void ProcessMouseLeave(EventArgs args)
        {
            OnMouseLeave(args);
        }

        internal bool ProcessMouseMove(WorldMouseEventArgs args)
        {
            return OnMouseMove(args);
        }

        internal bool ProcessMouseDown(WorldMouseEventArgs args)
        {
            return OnMouseDown(args);
        }

        internal bool ProcessMouseUp(WorldMouseEventArgs args)
        {
            return OnMouseUp(args);
        }

        internal bool ProcessMouseDoubleClick(WorldMouseEventArgs args)
        {
            return OnMouseDoubleClick(args);
        }

        internal bool ProcessKeyDown(KeyEventArgs args)
        {
            return OnKeyDown(args);
        }

        internal bool ProcessKeyPress(KeyPressEventArgs args)
        {
            return OnKeyPress(args);
        }

        internal bool ProcessKeyUp(KeyEventArgs args)
        {
            return OnKeyUp(args);
        }

        internal virtual void ProcessAfterEndEdit(EndEditReason reason)
        {
        }

        /// <summary>
        /// Completes an in-place edit of this cell; cells that can be edited override it.
        /// </summary>
        public virtual void EndEdit()
        {
        }

        /// <summary>
        /// Completes an in-place edit, keeping or cancelling the new value.
        /// </summary>
        public virtual void EndEdit(bool cancelled)
        {
        }

        internal void ProcessDeleteValue()
        {
            OnDeleteValue();
        }

        internal void ProcessFontChanged()
        {
            OnFontChanged();
        }

        internal void InternalSetSelected(bool value, bool fireSelectionChangedEvent)
        {
            InternalSetSelected(value, fireSelectionChangedEvent, true);
        }

        /// <summary>
        /// The cell flag changes first, then the grid's selected list, then the spanned rows and
        /// columns. Spanned rows and columns are always told to fire their own events.
        /// </summary>
        internal void InternalSetSelected(bool value, bool fireSelectionChangedEvent, bool setRowAndColumnSelection)
        {
            // This throws even when deselecting, so callers must check IsSelectable before
            // clearing cells in bulk.
            if (!IsSelectable)
                throw new InvalidOperationException("Selection isn't allowed here.");

            if (value == Selected)
                return;

            _selected = value;

            if (ParentGridView != null)
                ParentGridView.UpdateSelectedCellList(this, fireSelectionChangedEvent);

            if (setRowAndColumnSelection)
            {
                foreach (GridViewRow row in AssociatedRows)
                    row.InternalSetSelected(value, true);

                foreach (GridViewColumn column in AssociatedColumns)
                    column.InternalSetSelected(value, true);
            }

            // The buffer is included because the selection highlight can be drawn past the cell
            // bounds.
            MarkCellDirty(true);
        }

        internal void InternalSetFocused(bool value)
        {
            if (!IsSelectable)
                throw new InvalidOperationException("Selection isn't allowed here.");

            if (value == Focused)
                return;

            _focused = value;

            // The focus handlers run even for a detached cell. Only the repaint needs a grid.
            if (_focused)
                OnGotFocus(new EventArgs());
            else
                OnLostFocus(new EventArgs());

            if (ParentGridView == null)
                return;

            MarkCellDirty(true);
        }

        protected RectangleF ClientBounds
        {
            get
            {
                RectangleF bounds = Bounds;
                RectangleF clientBounds = new RectangleF();

                // Tree cells reserve the indent, the expansion box and the gap before the content
                // starts. Example: bounds left 100, padding 2, level 1 (indent 14) gives 100 + 2 +
                // 14 + 8 + 10 = 134. Other cells start one pixel in from the border.
                if (!UseTreeStyling)
                    clientBounds.X = bounds.Left + Padding.Left + 1;
                else
                    clientBounds.X = bounds.Left + Padding.Left + IndentSize + ExpansionBoxWidth + PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT;

                // Width and height are measured from the shifted origin to the padded far edge.
                // They can come out negative when the cell is narrower than its padding and
                // indent.
                clientBounds.Width = bounds.Right - Padding.Right - clientBounds.X;
                clientBounds.Y = bounds.Top + Padding.Top + 1;
                clientBounds.Height = bounds.Bottom - Padding.Bottom - clientBounds.Y;

                return clientBounds;
            }
        }

        protected SizeF UnwrappedTextSize
        {
            get
            {
                return _unwrappedTextSize;
            }
        }

        protected SizeF TextSize
        {
            get
            {
                return _textSize;
            }
        }

        /// <summary>
        /// Marks this cell as dirty and in need of repaint.
        /// </summary>
        protected internal void MarkCellDirty()
        {
            MarkCellDirty(false);
        }

        /// <summary>
        /// Marks this cell as dirty and in need of repaint.
        /// </summary>
        /// <param name="includeBuffer">Include the render buffer in the repaint (for cells that put things outside the cell bounds).</param>
        protected internal void MarkCellDirty(bool includeBuffer)
        {
            if (ParentGridView == null)
                return;

            RectangleF repaintRect;
            if (includeBuffer)
                repaintRect = ParentGridView.WorldConverter.TransformFromWorldRect(RectangleF.Inflate(Bounds, 4f, 4f));
            else
                repaintRect = ParentGridView.WorldConverter.TransformFromWorldRect(Bounds);

            // Truncation drops the fractional part of the rectangle. Adding 2 to the width and
            // height makes the invalidated area still cover the right and bottom edges and the
            // border line.
            Rectangle adjustedBounds = Rectangle.Truncate(repaintRect);
            adjustedBounds.Width += 2;
            adjustedBounds.Height += 2;

            _gridView.Invalidate(adjustedBounds);
        }

        protected internal void MarkCachedSizeInvalid()
        {
            _minSize.Height = 0;
            _minSize.Width = 0;

            // The cached minimum is cleared in all cases. Relayout is skipped while the grid is
            // detached, has layout suspended, or is still being constructed.
            if (ParentGridView == null || ParentGridView.IsLayoutSuspended_MarkDirty || ParentGridView.InConstructor)
                return;

            // A change to one cell makes every associated column recheck its width over all rows,
            // and every associated row recheck its height over all columns. The cost grows with
            // the grid size.
            int lastRowIndex = ParentGridView.RowCount - 1;
            foreach (GridViewColumn associatedColumn in AssociatedColumns)
                associatedColumn.CheckColumnWidth(0, lastRowIndex);

            int lastColumnIndex = ParentGridView.ColumnCount - 1;
            foreach (GridViewRow row in AssociatedRows)
                row.CheckRowHeight(0, lastColumnIndex);
        }

        protected internal virtual string GetToolTipTextForPoint(PointF pt)
        {
            return ToolTipText;
        }

        /// <summary>
        /// Returns the smallest size this cell can be while still rendering correctly.
        /// </summary>
        /// <returns>
        /// A <see cref="Size" />
        /// containing the smallest size this cell can be while still rendering correctly.
        /// </returns>
        public SizeF GetPreferredSize()
        {
            return GetPreferredSize(false);
        }

        /// <summary>
        /// Returns the smallest size this cell can be while still rendering correctly.
        /// </summary>
        /// <param name="forceUnwrappedText">Forces the calculation to assume no text wrapping.</param>
        /// <returns>
        /// A <see cref="Size" />
        /// containing the smallest size this cell can be while still rendering correctly.
        /// </returns>
        public SizeF GetPreferredSize(bool forceUnwrappedText)
        {
            SizeF clientSize = GetPreferredClientSize(forceUnwrappedText);

            if (UseTreeStyling)
            {
                // This keeps the row tall enough to hold the 8 pixel expansion box.
                if (clientSize.Height < 10)
                    clientSize.Height = 10;

                // Tree cells add the same space that ClientBounds reserves on the left. Example: a
                // 40 x 6 client size at level 1 becomes 40 + 8 + 10 + 14 = 72 wide, and 10 high
                // because of the minimum above.
                clientSize.Width += ExpansionBoxWidth + PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT +
                                    IndentSize;
            }

            // Padding is added last, so it applies outside the tree indent.
            clientSize.Width = clientSize.Width + (Padding.Left + Padding.Right);
            clientSize.Height = clientSize.Height + (Padding.Top + Padding.Bottom);

            return clientSize;
        }

        public abstract SizeF GetPreferredClientSize(bool forceUnwrappedText);

        protected virtual void CacheTextSize()
        {
            SizeF unwrappedSize;
            SizeF newTextSize;

            // The check uses _text and not RenderedText, so empty text gives a zero size whatever
            // RenderedText holds.
            if (String.IsNullOrEmpty(_text))
            {
                unwrappedSize = Size.Empty;
                newTextSize = Size.Empty;
            }
            else if (ParentGridView != null)
            {
                FontMetrics metrics = ParentGridView.FontMetrics;
                metrics.UseGdiOnSwf = true;

                if (!ParentGridView.TextWrapEnabled || TextWrap == TextWrap.None)
                {
                    unwrappedSize = newTextSize = metrics.MeasureString(Text, Font);
                }
                else
                {
                    // Only "\n" counts as a line break here. A "\r\n" pair leaves the '\r' inside
                    // a line, and single-line text is measured as it is.
                    string[] splitText = RenderedText.Split(new[] { "\n" }, StringSplitOptions.None);
                    int numberOfLines = splitText.Length;

                    if (numberOfLines <= 1)
                    {
                        unwrappedSize = newTextSize = metrics.MeasureString(Text, Font);
                    }
                    else
                    {
                        // The unwrapped size always comes from Text. The wrapped size comes from
                        // RenderedText, which may contain inserted breaks.
                        unwrappedSize = metrics.MeasureString(Text, Font);
                        newTextSize = metrics.MeasureString(RenderedText, Font);
                        if (!Application.IsUsingQt)
                        {
                            // This adds one extra pixel of height for multi-line text when Qt is
                            // not in use.
                            newTextSize.Height += 1;
                        }
                    }
                }

                // The metrics object is disposed here only when the grid does not keep it cached,
                // because a cached instance is still owned by the grid.
                if (!ParentGridView.IsFontMetricsCached)
                    metrics.Dispose();

                // Every measured size gets one extra pixel of height. Empty text and a cell
                // without a grid stay at exactly zero.
                unwrappedSize.Height = unwrappedSize.Height + 1;
                newTextSize.Height = newTextSize.Height + 1;
            }
            else
            {
                unwrappedSize = Size.Empty;
                newTextSize = Size.Empty;
            }

            // Cached sizes are re-checked only when a measurement actually changed. Unchanged text
            // does not start a column and row remeasure.
            if (_textSize != newTextSize || _unwrappedTextSize != unwrappedSize)
            {
                _unwrappedTextSize = unwrappedSize;
                _textSize = newTextSize;
                MarkCachedSizeInvalid();
            }
        }

        protected virtual void OnPaintBackground(Graphics graphics)
        {
            SolidBrush backgroundBrosh = new SolidBrush(BackColor);
            graphics.FillRectangle(backgroundBrosh, Bounds);
            backgroundBrosh.Dispose();
        }

        protected virtual void OnPaint(Graphics graphics)
        {
            if (UseTreeStyling)
                DrawExpansionBox(graphics);
        }

        protected virtual void OnPaintBorder(Graphics graphics)
        {
            Pen borderPen = new Pen(BorderColor);
            graphics.DrawRectangle(borderPen, Bounds);
            borderPen.Dispose();
        }

        protected virtual void OnMouseEnter(EventArgs args)
        {
        }

        protected virtual void OnMouseLeave(EventArgs args)
        {
        }

        protected virtual bool OnMouseMove(WorldMouseEventArgs args)
        {
            return false;
        }

        protected virtual bool OnMouseDown(WorldMouseEventArgs args)
        {
            if (UseTreeStyling)
            {
                if (args.MouseEventArgs.Button == MouseButton.Left)
                {
                    if (ExpansionBoxBounds.Contains(Point.Truncate(args.Location)))
                    {
                        // This reads AssociatedRows[0], so a tree cell must span at least one row
                        // before it receives mouse input.
                        GridViewGroup group = AssociatedRows[0].AssociatedGroups.ParentOf;
                        if (group != null && !group.HideExpansionBoxForParent)
                            group.Toggle();
                        // A left click inside the box is consumed even when there is no group to
                        // toggle, so it never also selects the cell.
                        return true;
                    }
                }
            }
            return false;
        }

        protected virtual bool OnMouseUp(WorldMouseEventArgs args)
        {
            return false;
        }

        protected virtual bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            return false;
        }

        protected virtual bool OnKeyDown(KeyEventArgs args)
        {
            return false;
        }

        protected virtual bool OnKeyPress(KeyPressEventArgs args)
        {
            return false;
        }

        protected virtual bool OnKeyUp(KeyEventArgs args)
        {
            return false;
        }

        protected virtual void OnGotFocus(EventArgs args)
        {
        }

        protected virtual void OnLostFocus(EventArgs args)
        {
        }

        protected virtual void OnReadOnlyChanged(EventArgs args)
        {
        }

        /// <summary>
        /// Called before the parent GridView of the cell changes.
        /// </summary>
        protected virtual void OnBeforeParentGridViewChanged(EventArgs args)
        {
        }

        /// <summary>
        /// Called after the parent GridView of the cell changes.
        /// </summary>
        protected virtual void OnAfterParentGridViewChanged(EventArgs args)
        {
            // The cached text sizes depend on the grid's metrics and font, so they are rebuilt
            // whenever the grid changes.
            CalculateRenderedText();
            CacheTextSize();
            MarkCachedSizeInvalid();
        }

        protected virtual void OnDeleteValue()
        {
        }

        protected virtual void OnFontChanged()
        {
            CacheTextSize();
            MarkCachedSizeInvalid();
            MarkCellDirty();
        }

        /// <summary>
        /// Gets the bounds of where the expansion box would be if one is drawn.
        /// </summary>
        public virtual Rectangle ExpansionBoxBounds
        {
            get
            {
                RectangleF r = Bounds;

                // The box sits one pixel right of the indent. Example: Bounds.X 100, Padding.Left
                // 2, hierarchy level 2 gives IndentSize 28, so x = (int)(100 + 2 + 28) + 1 = 131.
                int x = (int)(r.X + Padding.Left + IndentSize) + 1;
                // The box is centred vertically in the padded height. Example: Y 50, Height 20,
                // Padding.Top 2 and Padding.Bottom 2 gives 50 + 2 + (16 - 8) / 2 = 56. The box is
                // then drawn downward from that point.
                int y = (int)(r.Y + Padding.Top + (r.Height - (Padding.Top + Padding.Bottom) - ExpansionBoxHeight) / 2f);

                return new Rectangle(x, y, ExpansionBoxWidth, ExpansionBoxHeight);
            }
        }

        /// <summary>
        /// Gets if this cell will use tree styling.
        /// </summary>
        public bool UseTreeStyling
        {
            get
            {
                if (Style == GridViewCellStyle.Tree)
                    return true;

                // A Default cell takes tree styling from its first spanned column. An explicit
                // non-tree style overrides the column.
                if (Style == GridViewCellStyle.InheritFromColumn && AssociatedColumns.Count != 0 && AssociatedColumns[0].Style == GridViewColumnStyle.Tree)
                    return true;

                return false;
            }
        }

        private int IndentSize
        {
            get
            {
                if (AssociatedRows.Count == 0)
                    return 0;

                GridViewGroup group = AssociatedRows[0].AssociatedGroups.MemberOf;

                if (group == null)
                    return 0;

                // The handler is attached at most once, the first time the indent is read while
                // the first row has a group. It is attached to that group only.
                if (!_haveAttachedHierarchyLevelChangedEvent)
                {
                    group.HiearchyLevelChanged += group_HiearchyLevelChanged;
                    _haveAttachedHierarchyLevelChangedEvent = true;
                }

                // Example: hierarchy level 3 gives an indent of 3 * 14 = 42 pixels.
                return group.HierarchyLevel * INDENT_PER_LEVEL;
            }
        }

        void group_HiearchyLevelChanged(object sender, System.EventArgs e)
        {
            MarkCachedSizeInvalid();
        }

        private bool _haveAttachedHierarchyLevelChangedEvent;

        private void DrawExpansionBox(Graphics graphics)
        {
            // Like the mouse handler, this needs at least one associated row. The box is drawn
            // only for rows that own a group.
            GridViewGroup group = AssociatedRows[0].AssociatedGroups.ParentOf;

            if (group == null || group.HideExpansionBoxForParent)
                return;

            Rectangle r = ExpansionBoxBounds;

            Point leftEdge = new Point(r.X, r.Y);
            Point rightEdge = new Point(r.Right, r.Bottom);

            Brush backBrush = new LinearGradientBrush(leftEdge, rightEdge, new Color(254, 254, 254), new Color(194, 185, 169));
            graphics.FillRectangle(backBrush, r);
            backBrush.Dispose();

            Pen outerBorder = new Pen(new Color(80, 111, 140));
            graphics.DrawRectangle(outerBorder, r);
            outerBorder.Dispose();

            // A horizontal 4 pixel stroke inside the 8 x 8 box draws the minus sign.
            Point p1 = Point.Offset(r.Location, 2, 4);
            Point p2 = Point.Offset(p1, 4, 0);
            graphics.DrawLine(Pens.Black, p1, p2);

            // A collapsed group also gets the vertical stroke, which turns the sign into a plus.
            if (!group.IsExpanded)
            {
                Point p3 = Point.Offset(r.Location, 4, 2);
                Point p4 = Point.Offset(p3, 0, 4);
                graphics.DrawLine(Pens.Black, p3, p4);
            }
        }

        internal static int PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = 10;
        internal static int INDENT_PER_LEVEL = 14;

        private const int ExpansionBoxWidth = 8;
        private const int ExpansionBoxHeight = 8;
    }
}
