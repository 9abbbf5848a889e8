/*
 * Gives a grid-block cell its geometry, colours, font, selection and focus flags, and notes and
 * help texts, with virtual hooks that subclasses override to draw and handle input. A cell knows
 * its place only through its associated rows and columns: its bounds start at the first of each
 * and add up their sizes, and its link anchors are derived from those bounds. Appearance changes
 * call MarkCellDirty to repaint the cell region. Size changes call MarkCachedSizeInvalid, which
 * drops the cached preferred size and makes the associated columns and rows recheck their sizes.
 * Selection flows up to the parent block, and the Process methods carry the block's input and
 * painting down to the protected hooks.
 */
using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Base class for a cell placed on the rows and columns of a DiagramGridBlock.
    /// </summary>
    public abstract class DiagramGridBlockCell : IDiagramItem, IDiagramLinkable, IDisposable
    {
        /// <summary>
        /// Set only through InternalSetParentDiagramGridBlock; while it is null, the
        /// parent-dependent members do nothing or return null.
        /// </summary>
        DiagramGridBlock _parentDiagramGridBlock;
        /// <summary>
        /// Kept in the order added; the first entry is treated as the start and the last as the end
        /// by Bounds and the index properties.
        /// </summary>
        List<DiagramGridBlockRow> _associatedRows;
        List<DiagramGridBlockColumn> _associatedColumns;
        Color _foreColor;
        Color _backColor;
        /// <summary>
        /// The cell's own font only; the Font getter falls back to the block's font while this is
        /// null.
        /// </summary>
        Font _font;
        bool _selected;
        bool _focused;
        string _whatsThisText;
        string _notesText;
        object _tag;
        /// <summary>
        /// SizeF.Empty means not yet computed, so a preferred size that really is empty is
        /// recomputed on every request.
        /// </summary>
        SizeF _preferredSize;

        protected DiagramGridBlockCell()
        {
            _associatedRows = new List<DiagramGridBlockRow>();
            _associatedColumns = new List<DiagramGridBlockColumn>();
            _foreColor = Utilities.Palette.Black;
            _backColor = Utilities.Palette.White;
            _whatsThisText = string.Empty;
            _notesText = string.Empty;
        }

        #region Public Properties

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// The grid block that owns this cell.
        /// </summary>
        public DiagramGridBlock ParentDiagramGridBlock
        {
            get { return _parentDiagramGridBlock; }
        }

        /// <summary>
        /// The diagram of the owning grid block; null while the cell is not in a block on a diagram.
        /// </summary>
        public Diagram ParentDiagram
        {
            get { return _parentDiagramGridBlock == null ? null : _parentDiagramGridBlock.ParentDiagram; }
        }

        /// <summary>
        /// Spans the visible associated rows and columns, from the first associated column and row.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                // Bounds stay empty until at least one row and one column are associated.
                if (_associatedColumns.Count == 0 || _associatedRows.Count == 0)
                {
                    return RectangleF.Empty;
                }
                float width = 0.0f;
                // Only visible columns add width, while every associated row adds height. Example:
                // visible columns 40 and 60 and rows 20 and 25, starting at (100, 50), give (100,
                // 50, 100, 45).
                foreach (DiagramGridBlockColumn column in _associatedColumns)
                {
                    if (column.Visible)
                    {
                        width += column.Width;
                    }
                }
                float height = 0.0f;
                foreach (DiagramGridBlockRow row in _associatedRows)
                {
                    height += row.Height;
                }
                return new RectangleF(_associatedColumns[0].XCoordinate, _associatedRows[0].YCoordinate, width, height);
            }
        }

        public PointF Location
        {
            get { return this.Bounds.Location; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    MarkCellDirty();
                }
            }
        }

        public Color BackColor
        {
            get { return _backColor; }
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
        /// Without a font of its own, a cell uses its grid block's font.
        /// </summary>
        public Font Font
        {
            get
            {
                if (_font == null && _parentDiagramGridBlock != null)
                {
                    return _parentDiagramGridBlock.Font;
                }
                return _font;
            }
            set
            {
                // The comparison uses the effective font, so assigning the block's font to a cell
                // without its own font does nothing and leaves _font null.
                if (!object.ReferenceEquals(value, this.Font))
                {
                    _font = value;
                    OnFontChanged();
                }
            }
        }

        public bool Focused
        {
            get { return _focused; }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // The public setter raises the block's selection event; InternalSetSelected throws
                // InvalidOperationException when IsSelectable is false.
                if (value != _selected)
                {
                    InternalSetSelected(value, true);
                }
            }
        }

        /// <summary>
        /// Text shown by the "What's This" triangle of the cell; never null.
        /// </summary>
        public string WhatsThisText
        {
            get { return _whatsThisText; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != _whatsThisText)
                {
                    _whatsThisText = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Notes of the cell, marked by the notes triangle; never null.
        /// </summary>
        public string NotesText
        {
            get { return _notesText; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != _notesText)
                {
                    _notesText = value;
                    MarkCellDirty();
                }
            }
        }

        public int StartingRowIndex
        {
            // The index properties return -1 when nothing is associated, and otherwise the Index
            // of the first or last added row or column.
            get { return _associatedRows.Count != 0 ? _associatedRows[0].Index : -1; }
        }

        public int EndingRowIndex
        {
            get { return _associatedRows.Count != 0 ? _associatedRows[_associatedRows.Count - 1].Index : -1; }
        }

        public int StartingColumnIndex
        {
            get { return _associatedColumns.Count != 0 ? _associatedColumns[0].Index : -1; }
        }

        public int EndingColumnIndex
        {
            get { return _associatedColumns.Count != 0 ? _associatedColumns[_associatedColumns.Count - 1].Index : -1; }
        }

        public virtual DiagramLinkMooringPoints AvailableAnchors
        {
            // Only left and right anchors are offered by default, although all four anchor points
            // are computed.
            get { return DiagramLinkMooringPoints.Left | DiagramLinkMooringPoints.Right; }
        }

        public virtual PointF LeftAnchor
        {
            // The left anchor is the middle of the left edge, and the right anchor shifts it by
            // the width; bounds (100, 50, 100, 45) give (100, 72.5) and (200, 72.5).
            get { return PointF.Offset(this.Bounds.Location, 0.0f, this.Bounds.Height / 2.0f); }
        }

        public virtual PointF RightAnchor
        {
            get { return PointF.Offset(this.LeftAnchor, this.Bounds.Width, 0.0f); }
        }

        public virtual PointF TopAnchor
        {
            get { return PointF.Offset(this.Bounds.Location, this.Bounds.Width / 2.0f, 0.0f); }
        }

        public virtual PointF BottomAnchor
        {
            get { return PointF.Offset(this.TopAnchor, 0.0f, this.Bounds.Height); }
        }

        /// <summary>
        /// Links of a cell are not drawn while its grid block is shown as a preview.
        /// </summary>
        public virtual bool SuppressLinks
        {
            // Returns false when there is no parent block.
            get { return _parentDiagramGridBlock != null && _parentDiagramGridBlock.SuppressLinks; }
        }

        public void Select()
        {
            // Other cells are cleared without an event, then setting Selected raises one event
            // through the block, and focus moves here last; without a parent only the Selected
            // flag changes.
            if (_parentDiagramGridBlock != null)
            {
                _parentDiagramGridBlock.ClearPreviouslySelectedCells(false);
            }
            this.Selected = true;
            if (_parentDiagramGridBlock != null)
            {
                _parentDiagramGridBlock.FocusedCell = this;
            }
        }

        /// <summary>
        /// Shows the "What's This" text of this cell below its bottom-right corner.
        /// </summary>
        public void ShowWhatsThis()
        {
            Diagram diagram = this.ParentDiagram;
            // Nothing is shown without a diagram or with empty text.
            if (diagram == null || _whatsThisText.Length == 0)
            {
                return;
            }
            WhatsThis whatsThis = new WhatsThis();
            // The bottom-right corner is converted from world coordinates by the diagram and
            // truncated to whole numbers.
            whatsThis.Show(_whatsThisText, diagram, Point.Truncate(diagram.WorldConverter.TransformFromWorldPoint(this.Bounds.BottomRightPoint)));
        }

        /// <summary>
        /// Opens the notes of this cell for editing at its top-right corner; the edited text becomes the NotesText.
        /// </summary>
        /// <param name="defaultText">Text shown while the notes are empty.</param>
        public void ShowNotesText(string defaultText)
        {
            Diagram diagram = this.ParentDiagram;
            if (diagram == null)
            {
                return;
            }
            RectangleF bounds = this.Bounds;
            RichTextBoxToolTip toolTip = new RichTextBoxToolTip(defaultText);
            // Edited notes come back through NotesText, which turns null into an empty string and
            // repaints.
            toolTip.NotesTextChanged += delegate(object sender, string notes) { this.NotesText = notes; };
            // Opens at the cell's top-right corner with the current notes; defaultText goes only
            // to the tool tip constructor.
            toolTip.Show(_notesText, diagram, Point.Truncate(diagram.WorldConverter.TransformFromWorldPoint(new PointF(bounds.Right, bounds.Top))));
        }

        public virtual void Dispose()
        {
            // Drops the cell's own font reference only; after that, Font falls back to the block's
            // font.
            _font = null;
        }

        #endregion

        #region Internal Methods

        protected internal abstract bool IsSelectable { get; }

        /// <summary>
        /// These return the live lists, not copies.
        /// </summary>
        protected internal List<DiagramGridBlockRow> AssociatedRows
        {
            get { return _associatedRows; }
        }

        protected internal List<DiagramGridBlockColumn> AssociatedColumns
        {
            get { return _associatedColumns; }
        }

        internal void InternalSetParentDiagramGridBlock(DiagramGridBlock value)
        {
            // Reassigning the same block does nothing; a new parent can change the inherited font,
            // so OnFontChanged runs.
            if (object.ReferenceEquals(_parentDiagramGridBlock, value))
            {
                return;
            }
            _parentDiagramGridBlock = value;
            OnFontChanged();
        }

        internal void InternalSetSelected(bool value, bool fireSelectionChangedEvent)
        {
            // Throws for a non-selectable cell even when the value would not change.
            if (!this.IsSelectable)
            {
                throw new InvalidOperationException("Selection isn't allowed here.");
            }
            if (value == _selected)
            {
                return;
            }
            // The flag is set before the block is told, because UpdateSelectedCellList reads
            // Selected to choose between add and remove.
            _selected = value;
            if (_parentDiagramGridBlock != null)
            {
                _parentDiagramGridBlock.UpdateSelectedCellList(this, fireSelectionChangedEvent);
            }
            MarkCellDirty();
        }

        internal void InternalSetFocused(bool value)
        {
            // Driven by the block's FocusedCell setter; only an actual change repaints.
            if (value == _focused)
            {
                return;
            }
            _focused = value;
            MarkCellDirty();
        }

        internal SizeF InternalGetPreferredSize()
        {
            // Computed on first request and cached until MarkCachedSizeInvalid resets it.
            if (_preferredSize.IsEmpty)
            {
                _preferredSize = GetPreferredSize();
            }
            return _preferredSize;
        }

        internal void AddAssociatedRow(DiagramGridBlockRow row, bool checkParentRowHeights)
        {
            // Duplicates are ignored; passing false only records the row without rechecking sizes.
            if (!_associatedRows.Contains(row))
            {
                _associatedRows.Add(row);
            }
            if (checkParentRowHeights)
            {
                MarkCachedSizeInvalid();
            }
        }

        internal void AddAssociatedColumn(DiagramGridBlockColumn column, bool checkParentColumnWidths)
        {
            if (!_associatedColumns.Contains(column))
            {
                _associatedColumns.Add(column);
            }
            if (checkParentColumnWidths)
            {
                MarkCachedSizeInvalid();
            }
        }

        internal void RemoveAssociatedRow(DiagramGridBlockRow row)
        {
            // With a parent, the removed row always rechecks its height; the cached preferred size
            // is left as it is.
            _associatedRows.Remove(row);
            if (_parentDiagramGridBlock != null)
            {
                row.CheckHeight(0, _parentDiagramGridBlock.Columns.Count - 1);
            }
        }

        internal void RemoveAssociatedColumn(DiagramGridBlockColumn column)
        {
            _associatedColumns.Remove(column);
            if (_parentDiagramGridBlock != null)
            {
                column.CheckWidth(0, _parentDiagramGridBlock.Rows.Count - 1);
            }
        }

        internal void ProcessPaint(Graphics graphics)
        {
            RectangleF bounds = this.Bounds;
            // Nothing is drawn when no row or column is associated or all associated columns are
            // hidden.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            SolidBrush brush = new SolidBrush(this.BackColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();

            // Subclass contents are drawn over the background and under the selection mask and
            // focus border.
            DrawCellContents(bounds, graphics);

            bool diagramHasFocus = ParentDiagram != null && ParentDiagram.Focused;
            if (this.Selected)
            {
                DiagramDrawingHelper.DrawSelectedItemMask(graphics, bounds, diagramHasFocus);
            }
            if (this.Focused)
            {
                DiagramDrawingHelper.DrawFocusedBorder(graphics, bounds, diagramHasFocus);
            }
        }

        /// <summary>
        /// Block-facing entry points for the protected hooks; the bool ones pass the hook's result
        /// back.
        /// </summary>
        internal void ProcessFontChanged() { OnFontChanged(); }

        internal void ProcessMouseEnter(EventArgs args) { OnMouseEnter(args); }

        internal void ProcessMouseLeave(EventArgs args) { OnMouseLeave(args); }

        internal void ProcessMouseMove(WorldMouseEventArgs args) { OnMouseMove(args); }

        internal bool ProcessMouseDown(WorldMouseEventArgs args) { return OnMouseDown(args); }

        internal bool ProcessMouseUp(WorldMouseEventArgs args) { return OnMouseUp(args); }

        internal bool ProcessMouseDoubleClick(WorldMouseEventArgs args) { return OnMouseDoubleClick(args); }

        internal void ProcessMouseClick(WorldMouseEventArgs args) { OnMouseClick(args); }

        internal bool ProcessKeyDown(KeyEventArgs args) { return OnKeyDown(args); }

        internal bool ProcessKeyPress(KeyPressEventArgs args) { return OnKeyPress(args); }

        internal bool ProcessKeyUp(KeyEventArgs args) { return OnKeyUp(args); }

        #endregion

        #region Protected

        /// <summary>
        /// Repaints only the region of this cell.
        /// </summary>
        protected internal void MarkCellDirty()
        {
            Diagram diagram = this.ParentDiagram;
            // No repaint happens without a diagram.
            if (diagram != null)
            {
                diagram.RefreshRegion(this.Bounds);
            }
        }

        /// <summary>
        /// Drops the cached preferred size and refits the associated columns and rows.
        /// </summary>
        protected internal void MarkCachedSizeInvalid()
        {
            // The cache is cleared even when there is no parent.
            _preferredSize = SizeF.Empty;
            if (_parentDiagramGridBlock == null)
            {
                return;
            }
            // Example: in a block with 5 rows and 3 columns, each associated column checks rows 0
            // to 4 and each associated row checks columns 0 to 2.
            int lastRow = _parentDiagramGridBlock.Rows.Count - 1;
            foreach (DiagramGridBlockColumn column in _associatedColumns)
            {
                column.CheckWidth(0, lastRow);
            }
            int lastColumn = _parentDiagramGridBlock.Columns.Count - 1;
            foreach (DiagramGridBlockRow row in _associatedRows)
            {
                row.CheckHeight(0, lastColumn);
            }
        }

        protected virtual SizeF GetPreferredSize()
        {
            // The default empty size is never kept in the cache; see _preferredSize.
            return SizeF.Empty;
        }

        protected virtual void DrawCellContents(RectangleF bounds, Graphics graphics)
        {
        }

        protected virtual void OnFontChanged()
        {
            // The base reaction to a font change is only a repaint.
            MarkCellDirty();
        }

        protected virtual void OnMouseEnter(EventArgs args)
        {
        }

        protected virtual void OnMouseLeave(EventArgs args)
        {
        }

        protected virtual void OnMouseMove(WorldMouseEventArgs args)
        {
        }

        protected virtual bool OnMouseDown(WorldMouseEventArgs args)
        {
            // The input hooks do nothing and return false by default.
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

        /// <summary>
        /// A click on a cell is raised by its grid block as CellMouseClick.
        /// </summary>
        protected virtual void OnMouseClick(WorldMouseEventArgs args)
        {
            // Without a parent block, the click is not reported anywhere.
            if (_parentDiagramGridBlock != null)
            {
                _parentDiagramGridBlock.ProcessCellMouseClick(this, args);
            }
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

        #endregion
    }
}
