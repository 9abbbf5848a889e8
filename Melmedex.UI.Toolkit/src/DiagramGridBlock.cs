/*
 * Draws and drives a diagram block that lays cells out on rows and columns below a caption line
 * holding the block text and a drop-down menu triangle. The cell collection owns the rows, columns
 * and headers. The block adds the header column width, and the caption plus header row height, to
 * find where cells start, and uses the same figures for its preferred size, hit testing and
 * painting. Mouse, key and drag input goes to a replaceable control-state object: a drag state on
 * drag enter, a new default state on drag leave or RevertToDefaultState. Cells report their
 * Selected flag through UpdateSelectedCellList, and deselecting the block clears all cells.
 */
using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A diagram block that holds a grid of cells under a caption with a menu button, with a
    /// header row of column names and a header column of row numbers.
    /// </summary>
    public class DiagramGridBlock : DiagramBlock, IDiagramPreviewable
    {
        /// <summary>
        /// Side of the square menu button; it is also the floor of the caption height and part of
        /// the minimum preferred width.
        /// </summary>
        const float MENU_BUTTON_SIZE = 12.0f;
        /// <summary>
        /// Gap left of the caption text and on either side of the menu button; the caption text
        /// rectangle gives up three of these plus the button width.
        /// </summary>
        const float CAPTION_TEXT_INDENT = 4.0f;

        /// <summary>
        /// Fixed padding handed to the base class through the Padding override; set once in the
        /// constructor.
        /// </summary>
        Padding _padding;
        DiagramGridBlockCellCollection _cells;
        SelectedDiagramGridBlockCellCollection _selectedCells;
        /// <summary>
        /// Cell drawn with the focus border; the FocusedCell setter keeps it in step with each
        /// cell's Focused flag.
        /// </summary>
        DiagramGridBlockCell _focusedCell;
        /// <summary>
        /// Every mouse, key and drag override forwards to this object, so replacing it changes how
        /// the block reacts to input.
        /// </summary>
        DiagramGridBlockControlState _curCtrlState;
        /// <summary>
        /// Preview flags are set through IDiagramPreviewable and affect only drawing.
        /// </summary>
        bool _showAsPreview;
        bool _highlightPreview;
        /// <summary>
        /// Kept non-null by the constructor and the PreviewMessage setter, because OnPaint reads
        /// its Length without a null check.
        /// </summary>
        string _previewMessage;

        /// <summary>
        /// Raised when a cell of this block has been clicked.
        /// </summary>
        public event DiagramGridBlockCellMouseClickEventDelegate CellMouseClick;

        /// <summary>
        /// Raised when the cell selection of this block has changed.
        /// </summary>
        public event DiagramGridBlockCellSelectionChangedEventDelegate CellSelectionChanged;

        /// <summary>
        /// Raised when the menu button in the caption of this block has been clicked.
        /// </summary>
        public event EventDelegate MenuButtonClick;

        /// <summary>
        /// Constructs a grid block with the given number of rows and columns and no cells.
        /// </summary>
        public DiagramGridBlock(int rowCount, int columnCount)
        {
            _padding = new Padding(0, 30, 0, 30);
            _previewMessage = string.Empty;
            // Both collections take this block as owner and must exist before AddRow and AddColumn
            // run; a count of zero or less adds nothing, giving an empty grid.
            _cells = new DiagramGridBlockCellCollection(this);
            _selectedCells = new SelectedDiagramGridBlockCellCollection(this);
            for (int i = 0; i < rowCount; i++)
            {
                _cells.AddRow();
            }
            for (int i = 0; i < columnCount; i++)
            {
                _cells.AddColumn();
            }
            BackColor = Utilities.Palette.White;
            // Input is routed to a default state from the start.
            _curCtrlState = new DiagramGridBlockDefaultState(this);
        }

        #region Public Properties

        /// <summary>
        /// The cells of this block, by row and column.
        /// </summary>
        public DiagramGridBlockCellCollection Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Rows and Columns come from the cell collection, so they always match Cells.
        /// </summary>
        public DiagramGridBlockRowCollection Rows
        {
            get { return _cells.Rows; }
        }

        public DiagramGridBlockColumnCollection Columns
        {
            get { return _cells.Columns; }
        }

        public SelectedDiagramGridBlockCellCollection SelectedCells
        {
            get { return _selectedCells; }
        }

        /// <summary>
        /// The cell that has the keyboard focus within this block.
        /// </summary>
        public DiagramGridBlockCell FocusedCell
        {
            get { return _focusedCell; }
            set
            {
                // Setting the same cell again does nothing; otherwise the old cell loses its focus
                // flag before the new one gains it, so this setter leaves at most one focused
                // cell. Null clears the focus.
                if (object.ReferenceEquals(value, _focusedCell))
                {
                    return;
                }
                if (_focusedCell != null)
                {
                    _focusedCell.InternalSetFocused(false);
                }
                _focusedCell = value;
                if (_focusedCell != null)
                {
                    _focusedCell.InternalSetFocused(true);
                }
            }
        }

        /// <summary>
        /// Callers get the focused cell when there is one, and the block itself otherwise.
        /// </summary>
        public override IDiagramItem FocusedItem
        {
            get
            {
                if (_focusedCell != null)
                {
                    return _focusedCell;
                }
                return this;
            }
        }

        /// <summary>
        /// The message drawn inside the block while it is shown as a preview.
        /// </summary>
        public string PreviewMessage
        {
            get { return _previewMessage; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                // Repaints only when the text really changes.
                if (value != _previewMessage)
                {
                    _previewMessage = value;
                    MarkBlockDirty();
                }
            }
        }

        /// <summary>
        /// Deselects every selected cell of this block.
        /// </summary>
        public void ClearPreviouslySelectedCells(bool fireSelectionChangedEventAtEnd)
        {
            // No event is raised when nothing is selected.
            if (_selectedCells.Count == 0)
            {
                return;
            }
            // The list is copied first because each InternalSetSelected call below goes back
            // through UpdateSelectedCellList and removes the cell from _selectedCells during the
            // loop; passing false there stops one event per cell.
            DiagramGridBlockCell[] previous = _selectedCells.SelectedCellArray();
            foreach (DiagramGridBlockCell cell in previous)
            {
                cell.InternalSetSelected(false, false);
            }
            if (fireSelectionChangedEventAtEnd)
            {
                // A single event for the whole clear, carrying the previous cells and whatever is
                // still selected afterwards.
                OnCellSelectionChanged(new DiagramGridBlockCellSelectionChangedEventArgs(previous, _selectedCells.SelectedCellArray()));
            }
        }

        #endregion

        #region Internal

        /// <summary>
        /// Location of the first cell: right of the row headers and below the caption and column headers.
        /// </summary>
        internal PointF CellLocation
        {
            // Example: a block at (10, 20) with a 30-wide header column, an 18-high caption and a
            // 16-high header row puts the first cell at (40, 54).
            get
            {
                RectangleF bounds = this.Bounds;
                return new PointF(bounds.X + _cells.HeaderColumn.Width, bounds.Y + CaptionHeight + _cells.HeaderRow.Height);
            }
        }

        /// <summary>
        /// Replaced from inside the toolkit; the new state receives the next forwarded event.
        /// </summary>
        internal DiagramGridBlockControlState CurrentControlState
        {
            get { return _curCtrlState; }
            set { _curCtrlState = value; }
        }

        internal void RevertToDefaultState()
        {
            // A fresh instance is created, so nothing held by the previous state carries over.
            _curCtrlState = new DiagramGridBlockDefaultState(this);
        }

        internal DiagramGridBlockHitDetect DiagramGridBlock_HitDetect(PointF pt)
        {
            // Tests run from the outside in, and the menu button is checked before the bands below
            // because it lies inside the caption.
            if (!this.Bounds.Contains(pt))
            {
                return DiagramGridBlockHitDetect.None;
            }
            if (MenuButtonBounds.Contains(pt))
            {
                return DiagramGridBlockHitDetect.MenuButton;
            }
            PointF cellLocation = this.CellLocation;
            // Above the first cell row, only the header row band to the right of the row headers
            // counts; with cells at (40, 54) and a 16-high header row, (50, 45) is ColumnHeaders
            // while (20, 45) and (50, 30) are None.
            if (pt.Y < cellLocation.Y)
            {
                return pt.Y >= cellLocation.Y - _cells.HeaderRow.Height && pt.X >= cellLocation.X
                    ? DiagramGridBlockHitDetect.ColumnHeaders : DiagramGridBlockHitDetect.None;
            }
            // Left of the cells and below the headers lies the row header column.
            if (pt.X < cellLocation.X)
            {
                return DiagramGridBlockHitDetect.RowHeaders;
            }
            // Every other point inside the bounds, including space past the last row or column,
            // reports Cells.
            return DiagramGridBlockHitDetect.Cells;
        }

        internal void ProcessBeforeShowContextMenu()
        {
            // Nothing is raised while the block is not on a diagram.
            if (ParentDiagram != null)
            {
                ParentDiagram.InternalRaiseBeforeShowContextMenu(new Point(-1, -1));
            }
        }

        internal void ProcessMenuButtonClick()
        {
            // The event is raised only when there are subscribers, with this block as sender.
            if (MenuButtonClick != null)
            {
                MenuButtonClick(this, new EventArgs());
            }
        }

        internal void ProcessCellMouseClick(DiagramGridBlockCell cell, WorldMouseEventArgs args)
        {
            if (CellMouseClick != null)
            {
                // Wraps the original mouse arguments together with the clicked cell.
                CellMouseClick(this, new DiagramGridBlockCellMouseClickEventArgs(args.MouseEventArgs, cell));
            }
        }

        /// <summary>
        /// Keeps the selected cell list in step with a cell's Selected flag. Selecting a cell
        /// selects this block as well.
        /// </summary>
        internal void UpdateSelectedCellList(DiagramGridBlockCell cell, bool fireSelectionChangedEvent)
        {
            // Snapshot taken before the list changes, so the event can carry the old and new
            // selection.
            DiagramGridBlockCell[] previous = _selectedCells.SelectedCellArray();
            if (cell.Selected)
            {
                // InternalAdd ignores a cell that is already listed. Selecting a cell also selects
                // the block, but deselecting a cell leaves the block selected.
                _selectedCells.InternalAdd(cell);
                if (!this.Selected)
                {
                    this.Select(false);
                }
            }
            else
            {
                _selectedCells.InternalRemove(cell);
            }
            if (fireSelectionChangedEvent)
            {
                OnCellSelectionChanged(new DiagramGridBlockCellSelectionChangedEventArgs(previous, _selectedCells.SelectedCellArray()));
            }
        }

        #endregion

        #region DiagramBlock

        /// <summary>
        /// Blocks of this kind can be selected but are not edited in place.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get { return true; }
        }

        protected internal override bool IsEditable
        {
            get { return false; }
        }

        protected override Padding Padding
        {
            get { return _padding; }
        }

        /// <summary>
        /// Hit testing of children is left to the cell collection's point lookup.
        /// </summary>
        protected internal override IDiagramItem GetChildDiagramItemAtPoint(PointF pt)
        {
            return _cells.GetCellAtPoint(pt);
        }

        protected override float GetPreferredWidth()
        {
            // Width is the header column plus every visible column, but never less than the
            // caption needs. Example: with no font the caption floor is 4 + 12 + 2 × 4 = 24, so an
            // empty grid with a 20-wide header column gets width 24.
            float width = _cells.HeaderColumn.Width;
            foreach (DiagramGridBlockColumn column in _cells.Columns)
            {
                if (column.Visible)
                {
                    width += column.Width;
                }
            }
            float captionWidth = CAPTION_TEXT_INDENT + MENU_BUTTON_SIZE + 2 * CAPTION_TEXT_INDENT;
            if (Font != null)
            {
                captionWidth += Graphics.MeasureStringWithNonspecificGraphics(Text, Font).Width;
            }
            return System.Math.Max(width, captionWidth);
        }

        protected override float GetPreferredHeight()
        {
            // Example: an 18-high caption, a 16-high header row and three 20-high rows give 94.
            float height = CaptionHeight + _cells.HeaderRow.Height;
            foreach (DiagramGridBlockRow row in _cells.Rows)
            {
                height += row.Height;
            }
            return height;
        }

        /// <summary>
        /// Deselecting the block deselects its cells.
        /// </summary>
        protected override void OnSelectionChanged(bool selected)
        {
            // Base handling runs first; only a deselection clears the cells, raising one
            // CellSelectionChanged if any cell was selected.
            base.OnSelectionChanged(selected);
            if (!selected)
            {
                ClearPreviouslySelectedCells(true);
            }
        }

        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            // The text feeds both CaptionHeight and the caption part of the preferred width.
            MarkCachedSizeInavlid();
        }

        /// <summary>
        /// Header sizes and cell sizes depend on the font.
        /// </summary>
        protected override void OnFontChanged()
        {
            base.OnFontChanged();
            // Returns early while _cells is still unassigned, which is the case until the
            // constructor sets it.
            if (_cells == null)
            {
                return;
            }
            // Order: rows and columns are told first, then the header column and header row
            // recheck their size over the full range, then cells update, and the block's cached
            // size is dropped last.
            foreach (DiagramGridBlockRow row in _cells.Rows)
            {
                row.NotifyOfContainingBlockFontChange();
            }
            foreach (DiagramGridBlockColumn column in _cells.Columns)
            {
                column.NotifyOfContainingBlockFontChange();
            }
            _cells.HeaderColumn.CheckWidth(0, _cells.Rows.Count - 1);
            _cells.HeaderRow.CheckHeight(0, _cells.Columns.Count - 1);
            // UniqueCells makes a cell that spans several rows or columns handle the change once.
            foreach (DiagramGridBlockCell cell in UniqueCells)
            {
                cell.ProcessFontChanged();
            }
            MarkCachedSizeInavlid();
        }

        protected override void OnMouseEnter(EventArgs args)
        {
            // Mouse handlers run the base first and then the state; the handlers that return a
            // value return the state's answer, not the base's.
            base.OnMouseEnter(args);
            _curCtrlState.OnMouseEnter(args);
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _curCtrlState.OnMouseLeave(args);
        }

        protected override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);
            _curCtrlState.OnMouseMove(args);
        }

        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);
            return _curCtrlState.OnMouseDown(args);
        }

        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);
            return _curCtrlState.OnMouseUp(args);
        }

        protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            return _curCtrlState.OnMouseDoubleClick(args);
        }

        protected override bool OnKeyDown(KeyEventArgs args)
        {
            // Key events skip the base class and go straight to the state.
            return _curCtrlState.OnKeyDown(args);
        }

        protected override bool OnKeyPress(KeyPressEventArgs args)
        {
            return _curCtrlState.OnKeyPress(args);
        }

        protected override bool OnKeyUp(KeyEventArgs args)
        {
            return _curCtrlState.OnKeyUp(args);
        }

        protected override void OnDragEnter(WorldDragEventArgs args)
        {
            base.OnDragEnter(args);
            // From here, drag moves and drops go to the new drag state until OnDragLeave restores
            // a default state.
            _curCtrlState = new DiagramGridBlockDragState(this);
        }

        protected override void OnDragLeave(WorldDragEventArgs args)
        {
            base.OnDragLeave(args);
            RevertToDefaultState();
        }

        protected override void OnDragMove(WorldDragEventArgs args)
        {
            base.OnDragMove(args);
            _curCtrlState.OnDragMove(args);
        }

        protected override void OnDragDrop(WorldDragEventArgs args)
        {
            base.OnDragDrop(args);
            // The drop does not switch states itself; the current state handles it.
            _curCtrlState.OnDragDrop(args);
        }

        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);
            RectangleF bounds = this.Bounds;
            // Focus drawing depends on whether the diagram has focus; a block without a parent
            // counts as unfocused.
            bool diagramHasFocus = ParentDiagram != null && ParentDiagram.Focused;

            // Paint order gives the layering: shadow, background, caption and menu, headers and
            // grid lines, then cells, then the border on top.
            DiagramDrawingHelper.DrawBlockShadow(graphics, bounds);
            SolidBrush background = new SolidBrush(BackColor);
            graphics.FillRectangle(background, bounds);
            background.Dispose();

            // In preview mode, the text and menu triangle use the preview colour instead of
            // ForeColor.
            Pen textPen = new Pen(_showAsPreview ? DiagramDrawingHelper.PreviewColor : ForeColor);
            Pen gridPen = new Pen(Utilities.Palette.Gray);
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.ApplyAlignment(Alignment.MiddleLeft);

            // Caption with the menu button on its right.
            RectangleF caption = new RectangleF(bounds.X, bounds.Y, bounds.Width, CaptionHeight);
            if (Font != null && Text.Length != 0)
            {
                // Caption text starts one indent in and stops before the button. Example: a block
                // 100 wide gives text 100 − 12 − 12 = 76 wide, and overlong text ends in an
                // ellipsis.
                RectangleF captionText = new RectangleF(caption.X + CAPTION_TEXT_INDENT, caption.Y, caption.Width - MENU_BUTTON_SIZE - 3 * CAPTION_TEXT_INDENT, caption.Height);
                graphics.DrawText(textPen, Font, captionText, format, Text);
            }
            RectangleF menu = MenuButtonBounds;
            SolidBrush menuBrush = new SolidBrush(_showAsPreview ? DiagramDrawingHelper.PreviewColor : ForeColor);
            // Downward triangle inset 2 from the sides, 4 from the top and 3 from the bottom of
            // the button square.
            graphics.FillPolygon(menuBrush, new PointF[] {
                new PointF(menu.Left + 2, menu.Top + 4), new PointF(menu.Right - 2, menu.Top + 4), new PointF(menu.X + menu.Width / 2, menu.Bottom - 3) });
            menuBrush.Dispose();

            // Column headers, with their colour bands, and row headers.
            PointF cellLocation = this.CellLocation;
            float headerTop = cellLocation.Y - _cells.HeaderRow.Height;
            // Header texts are centred, unlike the left-aligned caption.
            format.ApplyAlignment(Alignment.MiddleCenter);
            foreach (DiagramGridBlockColumn column in _cells.Columns)
            {
                if (!column.Visible)
                {
                    continue;
                }
                // Positions come from each column's XCoordinate rather than from widths summed
                // here.
                RectangleF header = new RectangleF(column.XCoordinate, headerTop, column.Width, _cells.HeaderRow.Height);
                if (!object.ReferenceEquals(column.ColorBand, null))
                {
                    SolidBrush band = new SolidBrush(column.ColorBand);
                    // The colour band is a 3-unit strip along the bottom of the header cell.
                    graphics.FillRectangle(band, new RectangleF(header.X, header.Bottom - 3, header.Width, 3));
                    band.Dispose();
                }
                if (Font != null)
                {
                    graphics.DrawText(textPen, Font, header, format, column.Text);
                }
                // Each visible column gets a vertical grid line at its left edge, running from the
                // header row to the bottom of the block.
                graphics.DrawLine(gridPen, header.Left, headerTop, header.Left, bounds.Bottom);
            }
            foreach (DiagramGridBlockRow row in _cells.Rows)
            {
                if (!row.Visible)
                {
                    continue;
                }
                // Row headers sit at the block's left edge and take their position from each row's
                // YCoordinate.
                RectangleF header = new RectangleF(bounds.X, row.YCoordinate, _cells.HeaderColumn.Width, row.Height);
                if (Font != null)
                {
                    graphics.DrawText(textPen, Font, header, format, row.Text);
                }
                // Each visible row gets a horizontal line at its top that crosses the whole block,
                // row headers included.
                graphics.DrawLine(gridPen, bounds.Left, header.Top, bounds.Right, header.Top);
            }
            graphics.DrawLine(gridPen, bounds.Left, headerTop, bounds.Right, headerTop);
            gridPen.Dispose();
            format.Dispose();

            // Cells paint after the grid so their backgrounds cover the lines inside them;
            // UniqueCells keeps a spanning cell from painting twice.
            foreach (DiagramGridBlockCell cell in UniqueCells)
            {
                cell.ProcessPaint(graphics);
            }

            // Border choice: in preview, an outline in the highlight or plain preview colour;
            // otherwise a focus border only when the block has focus and no cell does; otherwise a
            // plain gray border.
            if (_showAsPreview)
            {
                Pen previewPen = new Pen(_highlightPreview ? DiagramDrawingHelper.PreviewHighlightColor : DiagramDrawingHelper.PreviewColor);
                graphics.DrawRectangle(previewPen, bounds);
                if (_previewMessage.Length != 0 && Font != null)
                {
                    // The message is placed over the cell area, from the first cell to the block's
                    // bottom-right corner, after the cells so it lies on top.
                    graphics.DrawText(previewPen, Font, new RectangleF(cellLocation.X, cellLocation.Y, bounds.Right - cellLocation.X, bounds.Bottom - cellLocation.Y), _previewMessage);
                }
                previewPen.Dispose();
            }
            else if (Focused && _focusedCell == null)
            {
                DiagramDrawingHelper.DrawFocusedBorder(graphics, bounds, diagramHasFocus);
            }
            else
            {
                DiagramDrawingHelper.DrawBlockBorder(graphics, bounds, Utilities.Palette.Gray);
            }
            textPen.Dispose();
        }

        #endregion

        #region IDiagramPreviewable

        /// <summary>
        /// Each preview flag repaints the block only when its value actually changes.
        /// </summary>
        bool IDiagramPreviewable.ShowAsPreview
        {
            get { return _showAsPreview; }
            set
            {
                if (_showAsPreview != value)
                {
                    _showAsPreview = value;
                    MarkBlockDirty();
                }
            }
        }

        bool IDiagramPreviewable.HighlightPreview
        {
            get { return _highlightPreview; }
            set
            {
                if (_highlightPreview != value)
                {
                    _highlightPreview = value;
                    MarkBlockDirty();
                }
            }
        }

        #endregion

        #region Private

        float CaptionHeight
        {
            get
            {
                // The height is at least the button size, plus 6. Example: with no font it is 18;
                // with text measuring 15 high it is 21.
                if (Font == null)
                {
                    return MENU_BUTTON_SIZE + 6.0f;
                }
                return System.Math.Max(Graphics.MeasureStringWithNonspecificGraphics(Text, Font).Height, MENU_BUTTON_SIZE) + 6.0f;
            }
        }

        RectangleF MenuButtonBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;
                // One indent in from the right edge and centred vertically in the caption; with an
                // 18-high caption the top is bounds.Y + 3.
                return new RectangleF(bounds.Right - MENU_BUTTON_SIZE - CAPTION_TEXT_INDENT, bounds.Y + (CaptionHeight - MENU_BUTTON_SIZE) / 2.0f, MENU_BUTTON_SIZE, MENU_BUTTON_SIZE);
            }
        }

        /// <summary>
        /// Each cell once, however many rows and columns it spans.
        /// </summary>
        IEnumerable<DiagramGridBlockCell> UniqueCells
        {
            get
            {
                // Evaluated lazily on each enumeration: null entries and cells already returned
                // are skipped, so a cell found in several slots is yielded once, in first-seen
                // order.
                HashSet<DiagramGridBlockCell> seen = new HashSet<DiagramGridBlockCell>();
                foreach (DiagramGridBlockCell cell in _cells)
                {
                    if (cell != null && seen.Add(cell))
                    {
                        yield return cell;
                    }
                }
            }
        }

        void OnCellSelectionChanged(DiagramGridBlockCellSelectionChangedEventArgs args)
        {
            // The block is marked dirty before subscribers are notified.
            MarkBlockDirty();
            if (CellSelectionChanged != null)
            {
                CellSelectionChanged(this, args);
            }
        }

        #endregion

        /// <summary>
        /// Represents the collection of currently selected cells of a DiagramGridBlock.
        /// </summary>
        public class SelectedDiagramGridBlockCellCollection : IEnumerable<DiagramGridBlockCell>
        {
            /// <summary>
            /// Cells are kept in the order they were selected; InternalAdd keeps the entries
            /// unique.
            /// </summary>
            private List<DiagramGridBlockCell> _cells = new List<DiagramGridBlockCell>();
            private DiagramGridBlock _block;

            internal SelectedDiagramGridBlockCellCollection(DiagramGridBlock block)
            {
                _block = block;
            }

            public int Count { get { return _cells.Count; } }

            public bool Contains(DiagramGridBlockCell cell) { return _cells.Contains(cell); }

            /// <summary>
            /// Returns a new array, so the before and after snapshots in this file stay fixed while
            /// the list changes.
            /// </summary>
            public DiagramGridBlockCell[] SelectedCellArray() { return _cells.ToArray(); }

            public DiagramGridBlockCell this[int index] { get { return _cells[index]; } }

            public IEnumerator<DiagramGridBlockCell> GetEnumerator() { return _cells.GetEnumerator(); }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

            /// <summary>
            /// Only the block's internal selection path changes the list; InternalRemove reports
            /// whether the cell was present.
            /// </summary>
            internal void InternalAdd(DiagramGridBlockCell cell) { if (!_cells.Contains(cell)) _cells.Add(cell); }

            internal bool InternalRemove(DiagramGridBlockCell cell) { return _cells.Remove(cell); }
        }
    }
}
