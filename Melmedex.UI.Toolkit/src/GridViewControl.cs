/*
 * Hosts a cell grid on a scrollable, zoomable control. Mouse, key and drag events are converted to
 * world coordinates where needed and passed to the current control state. That state starts as a
 * default instance, switches to a drag state on drag enter, and reverts on drag leave or drop.
 * Callbacks from cells and states come in through the Process methods, which keep the edit and
 * selection bookkeeping and raise the public events. BeginUpdate/EndUpdate and
 * SuspendLayout/ResumeLayout defer control resizing and relayout until updating or suspension
 * ends.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A grid of cells drawn by the toolkit itself, in the manner of Diagram: rows, columns and
    /// cells live in world coordinates; input goes through the current control state and the
    /// style's HID handler.
    /// </summary>
    public class GridView : ScrollableControl, IHasWorld
    {
        public const GridViewHeaderCellClickBehavior DefaultHeaderClickBehavior = GridViewHeaderCellClickBehavior.AutoSelectAssociatedCells;

        private GridViewCellCollection _cells;
        private GridViewSelectionManager _selectionManager;
        private GridViewColumnResizingEngine _columnResizingEngine;
        private GridViewRowResizingEngine _rowResizingEngine;
        private GridViewStyle _style;
        /// <summary>
        /// The default state is kept so RevertToDefaultState returns to the same instance.
        /// _curCtrlState receives all input and painting.
        /// </summary>
        private GridViewControlState _defaultCtrlState;
        private GridViewControlState _curCtrlState;
        private SelectedGridViewCellCollection _selectedCells;
        private GridViewCell _focusedCell;
        /// <summary>
        /// This is non-null only while an edit is in progress. ProcessBeginCellEdit sets it unless
        /// the edit is cancelled, and ProcessAfterCellEdit clears it for the same cell.
        /// </summary>
        private GridViewCell _cellBeingEdited;
        private SizeF _gridSize;
        /// <summary>
        /// Records that GridSize changed during an update, so EndUpdate applies the control size
        /// once updating has ended.
        /// </summary>
        private bool _setChildCtrlSizeAfterUpdate;
        private bool _inConstructor;
        private bool _textWrapEnabled;
        private bool _noWrapOnEditing;
        /// <summary>
        /// Null means no explicit choice, so NavigateOnEditing follows the current style.
        /// </summary>
        private bool? _navigateOnEditing;
        /// <summary>
        /// This is the nesting depth of SuspendLayout calls. _layoutDirty records that some layout
        /// was asked for while the depth was above zero.
        /// </summary>
        private int _layoutSuspendCount;
        private bool _layoutDirty;
        private FontMetrics _fontMetrics;
        private Melmedex.Utilities.Color _cellBorderColor;

        public event GridViewCellEditEventDelegate BeforeCellEdit;
        public event GridViewCellEditEventDelegate AfterCellEdit;
        public event GridViewContextMenuEventDelegate BeforeShowContextMenu;
        public event ItemDragEventDelegate CellDrag;
        public event GridViewCellMouseClickEventDelegate CellMouseDoubleClick;
        public event GridViewColumnHeaderCellClickEventDelegate ColumnHeaderCellClick;
        public event GridViewRowHeaderCellClickEventDelegate RowHeaderCellClick;
        public event GridViewColumnWidthChangedEventDelegate ColumnWidthChanged;
        public event GridViewRowHeightChangedEventDelegate RowHeightChanged;
        public event GridViewCopyRequestedEventDelegate CopyRequested;
        public event GridViewPasteRequestedEventDelegate PasteRequested;
        public event GridViewSelectedCellsChangedEventDelegate SelectedCellsChanged;

        public GridView()
        {
            _inConstructor = true;
            BackColor = Melmedex.Utilities.Palette.White;
            Font = Theme.ControlFont;
            _cellBorderColor = Melmedex.Utilities.Palette.LightGray;
            _textWrapEnabled = true;
            _selectedCells = new SelectedGridViewCellCollection(this);
            _style = new GridViewStyle.DefaultStyle(this);
            _cells = new GridViewCellCollection(this);
            _selectionManager = new GridViewSelectionManager(this);
            _columnResizingEngine = new GridViewColumnResizingEngine(this);
            _rowResizingEngine = new GridViewRowResizingEngine(this);
            // The current and default state start as the same instance.
            _curCtrlState = _defaultCtrlState = new GridViewDefaultState(this);
            MaximumZoomFactor = 4.0f;
            MinimumZoomFactor = 0.25f;
            _inConstructor = false;
        }

        public GridViewCellCollection Cells { get { return _cells; } }

        public GridViewRowCollection Rows { get { return _cells.Rows; } }

        public GridViewColumnCollection Columns { get { return _cells.Columns; } }

        public int RowCount
        {
            get { return Rows.Count; }
            set
            {
                // Rows are added or removed at the end, one by one, inside a single update.
                // Setting 10 on a 7-row grid appends three rows, and any GridSize change is
                // applied to the control once, at EndUpdate.
                BeginUpdate();
                while (Rows.Count < value) Rows.Add();
                while (Rows.Count > value) Rows.RemoveAt(Rows.Count - 1);
                EndUpdate();
            }
        }

        public int ColumnCount
        {
            get { return Columns.Count; }
            set
            {
                // Columns are handled the same way as rows in RowCount, with removal from the last
                // index.
                BeginUpdate();
                while (Columns.Count < value) Columns.Add();
                while (Columns.Count > value) Columns.RemoveAt(Columns.Count - 1);
                EndUpdate();
            }
        }

        public bool ColumnHeadersVisible
        {
            get { return Columns.ColumnHeadersVisible; }
            set { Columns.ColumnHeadersVisible = value; }
        }

        public bool RowHeadersVisible
        {
            get { return Rows.RowHeadersVisible; }
            set { Rows.RowHeadersVisible = value; }
        }

        public bool MultiSelect { get; set; } = true;

        public bool TextWrapEnabled
        {
            get { return _textWrapEnabled; }
            set
            {
                // Every cell is remeasured only when the value actually changes, because wrapping
                // alters how each cell's text is laid out.
                if (value == _textWrapEnabled) return;
                _textWrapEnabled = value;
                foreach (GridViewCell cell in _cells) cell.MarkCellDirty(true);
                Invalidate();
            }
        }

        public bool NavigateOnEditing
        {
            get { return _navigateOnEditing ?? _style.NavigateOnEditing; }
            set { _navigateOnEditing = value; }
        }

        public bool NoWrapOnEditing
        {
            get { return _noWrapOnEditing; }
            set { _noWrapOnEditing = value; }
        }

        public GridViewHeaderCellClickBehavior ColumnHeaderCellClickBehavior { get; set; } = DefaultHeaderClickBehavior;

        public GridViewHeaderCellClickBehavior RowHeaderCellClickBehavior { get; set; } = DefaultHeaderClickBehavior;

        public GridViewHeaderStyle ColumnHeaderStyle { get; set; }

        public GridViewHeaderStyle RowHeaderStyle { get; set; }

        public Melmedex.Utilities.Color CellBackColor { get { return BackColor; } }

        public Melmedex.Utilities.Color CellForeColor { get { return ForeColor; } }

        public Melmedex.Utilities.Color CellBorderColor
        {
            get { return _cellBorderColor; }
            set { _cellBorderColor = value; Invalidate(); }
        }

        public GridViewStyles Style
        {
            set
            {
                // Any value other than Tree selects the default style. A new style object is built
                // each time, and the selection renderer, HID handler and unset NavigateOnEditing
                // all follow it from then on.
                _style = value == GridViewStyles.Tree ? (GridViewStyle)new GridViewStyle.TreeStyle(this) : new GridViewStyle.DefaultStyle(this);
                Invalidate();
            }
        }

        public SelectedGridViewCellCollection SelectedCells { get { return _selectedCells; } }

        public GridViewCell FocusedCell
        {
            get { return _focusedCell; }
            set
            {
                // The old cell is unfocused before the new one is focused. The selection manager's
                // navigation coordinate then moves to the new cell and it is scrolled into view.
                // Setting null clears focus without scrolling.
                if (value == _focusedCell) return;
                if (_focusedCell != null) _focusedCell.InternalSetFocused(false);
                _focusedCell = value;
                if (value != null)
                {
                    value.InternalSetFocused(true);
                    _selectionManager.SetNavigatingCoordinate(value);
                    EnsureCellIsInVisibleRegion(value);
                }
                Invalidate();
            }
        }

        public GridViewCell GetCellAtPoint(Point pt)
        {
            // Control points are transformed into world coordinates first, so hit testing follows
            // zoom and scroll.
            return _cells.GetCellAtPoint(WorldConverter.TransformToWorldPoint((PointF)pt));
        }

        public GridViewRow GetRowAtPoint(Point pt)
        {
            return Rows.GetRowAtPoint(WorldConverter.TransformToWorldPoint((PointF)pt));
        }

        public PointF PointFromWorld(PointF pt)
        {
            return WorldConverter.TransformFromWorldPoint(pt);
        }

        public void Clear()
        {
            BeginUpdate();
            // The selection is cleared without firing the change event. The focus field is reset
            // directly, bypassing the FocusedCell setter, before rows and columns are removed
            // within one update.
            _selectedCells.InternalClear(false);
            _focusedCell = null;
            Rows.Clear();
            Columns.Clear();
            EndUpdate();
        }

        public void SuspendLayout()
        {
            _layoutSuspendCount++;
        }

        public void ResumeLayout()
        {
            // Only the outermost ResumeLayout relayouts, and only if IsLayoutSuspended_MarkDirty
            // was read during suspension. A call made while the count is 0 does nothing. Relayout
            // marks all cells dirty, recomputes row and column locations from index 0, and
            // repaints.
            if (_layoutSuspendCount > 0 && --_layoutSuspendCount == 0 && _layoutDirty)
            {
                _layoutDirty = false;
                foreach (GridViewCell cell in _cells) cell.MarkCellDirty(true);
                Rows.SetRowLocations(0);
                Columns.SetColumnLocations(0);
                Invalidate();
            }
        }

        /// <summary>
        /// True while layout is suspended; reading it records that layout is owed on resume.
        /// </summary>
        internal bool IsLayoutSuspended_MarkDirty
        {
            get
            {
                if (_layoutSuspendCount == 0) return false;
                _layoutDirty = true;
                return true;
            }
        }

        internal bool IsLayoutSuspended { get { return _layoutSuspendCount > 0; } }

        internal bool InConstructor { get { return _inConstructor; } }

        internal FontMetrics FontMetrics
        {
            get
            {
                // Created on first use and then cached. IsFontMetricsCached lets callers check for
                // it without creating it.
                if (_fontMetrics == null) _fontMetrics = new FontMetrics(this);
                return _fontMetrics;
            }
        }

        internal bool IsFontMetricsCached { get { return _fontMetrics != null; } }

        internal SizeF GridSize
        {
            get { return _gridSize; }
            set
            {
                // During an update, a change only sets the flag, and EndUpdate applies the latest
                // size once. Otherwise the control size follows at once, truncated to a whole
                // Size.
                if (value == _gridSize) return;
                _gridSize = value;
                if (!IsUpdating) DerivedControlSize = (Size)_gridSize;
                else _setChildCtrlSizeAfterUpdate = true;
            }
        }

        /// <summary>
        /// The porthole size expressed in world units.
        /// </summary>
        internal SizeF VisibleSize { get { return WorldConverter.TransformToWorldSize(PortholeSize); } }

        public override void EndUpdate()
        {
            base.EndUpdate();
            // Checked after base.EndUpdate, so IsUpdating reflects the nesting after this call. A
            // nested EndUpdate leaves the flag set.
            if (_setChildCtrlSizeAfterUpdate && !IsUpdating)
            {
                _setChildCtrlSizeAfterUpdate = false;
                DerivedControlSize = (Size)_gridSize;
            }
        }

        internal void UpdateAutoScrollingPadding()
        {
            // The padding is the world size of visible headers plus visible frozen rows and
            // columns (indices up to FreezeTillIndex), converted to control units and truncated.
            // Example: a 20-high header row plus two frozen 18-high rows gives a top of 56 world
            // units before conversion.
            float top = ColumnHeadersVisible ? Columns.HeaderRowHeight : 0;
            float left = RowHeadersVisible ? Rows.HeaderColumn.Width : 0;
            foreach (GridViewColumn col in Columns)
                if (Columns.IndexOf(col) <= Columns.FreezeTillIndex && col.Visible) left += col.Width;
            foreach (GridViewRow row in Rows)
                if (Rows.IndexOf(row) <= Rows.FreezeTillIndex && row.IsVisibleAndExpanded) top += row.Height;
            SizeF pad = WorldConverter.TransformFromWorldSize(new SizeF(left, top));
            AutoScrollPadding = new Padding((int)pad.Width, (int)pad.Height, 0, 0);
        }

        internal Matrix Matrix { get { return base.Matrix; } }

        Matrix IHasWorld.Matrix { get { return base.Matrix; } }

        public WorldConverter WorldConverter { get { return base.WorldConverter; } }

        internal GridViewControlState CurrentControlState
        {
            get { return _curCtrlState; }
            set { _curCtrlState = value; }
        }

        internal void RevertToDefaultState()
        {
            _curCtrlState = _defaultCtrlState;
        }

        internal GridViewSelectionManager SelectionManager { get { return _selectionManager; } }

        internal GridViewSelectionRenderer SelectionRenderer { get { return _style.SelectionRenderer; } }

        internal GridViewHidHandler HidHandler { get { return _style.HidHandler; } }

        internal GridViewColumnResizingEngine ColumnResizingEngine { get { return _columnResizingEngine; } }

        internal GridViewRowResizingEngine RowResizingEngine { get { return _rowResizingEngine; } }

        internal bool IsCellBeingEdited { get { return _cellBeingEdited != null; } }

        internal GridViewCell CellBeingEdited { get { return _cellBeingEdited; } }

        /// <summary>
        /// Scrolls the least distance that brings the cell's bounds into the porthole.
        /// </summary>
        internal void EnsureCellIsInVisibleRegion(GridViewCell cell)
        {
            // Does nothing for a null cell or while updating.
            if (cell == null || IsUpdating) return;
            RectangleF view = WorldConverter.TransformToWorldRect(new RectangleF(PointF.Empty, PortholeSize));
            SizeF pad = WorldConverter.TransformToWorldSize(new Size(AutoScrollPadding.Left, AutoScrollPadding.Top));
            // The free area is the porthole in world units minus the top and left auto-scroll
            // padding.
            RectangleF free = new RectangleF(view.X + pad.Width, view.Y + pad.Height, view.Width - pad.Width, view.Height - pad.Height);
            RectangleF b = cell.Bounds;
            // Right and bottom overflow are measured first, then the left and top checks may
            // override them. This way a cell larger than the free area aligns to its left or top
            // edge. Example: free area 100-300 and cell 280-320 give dx 20, and 260 is not below
            // 100, so dx stays 20. A cell at 50-400 gives dx 100 first, then 50-100 is below 100,
            // so dx becomes -50.
            float dx = b.Right > free.Right ? b.Right - free.Right : 0;
            if (b.Left - dx < free.Left) dx = b.Left - free.Left;
            float dy = b.Bottom > free.Bottom ? b.Bottom - free.Bottom : 0;
            if (b.Top - dy < free.Top) dy = b.Top - free.Top;
            SizeF d = WorldConverter.TransformFromWorldSize(new SizeF(dx, dy));
            // Offsets are converted to control units, rounded and clamped to the scroll bar range.
            // An axis whose scroll bar is hidden is not scrolled.
            if (d.Width != 0 && IsHorizontalScrollBarVisible) HorizontalScrollBarValue = Clamp(HorizontalScrollBarValue + (int)System.Math.Round(d.Width), HorizontalScrollBarMinimum, HorizontalScrollBarMaximum);
            if (d.Height != 0 && IsVerticalScrollBarVisible) VerticalScrollBarValue = Clamp(VerticalScrollBarValue + (int)System.Math.Round(d.Height), VerticalScrollBarMinimum, VerticalScrollBarMaximum);
        }

        private static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        internal void PageDown(bool extend, out GridViewCell cellToSelect)
        {
            cellToSelect = null;
            // The target is the last visible row. If focus is already at or below it, the target
            // moves down by the visible span, at least 1, capped at the last row. Example: with
            // rows 10-19 visible and focus on row 19, the target is 19 + 9 = 28. The column stays
            // the focused cell's start column.
            GridViewRow last = Rows.GetLastRowInVisibleRegion(true);
            if (FocusedCell == null || last == null) return;
            int target = Rows.IndexOf(last);
            if (target <= FocusedCell.StartRowIndex) target = System.Math.Min(Rows.Count - 1, FocusedCell.StartRowIndex + System.Math.Max(1, target - Rows.IndexOf(Rows.GetFirstRowInVisibleRegion(true, true))));
            // cellToSelect stays null when nothing is focused or no row is visible. The method
            // only picks the cell and moves neither focus nor selection.
            cellToSelect = _cells[target, FocusedCell.StartColumnIndex];
        }

        internal void PageUp(bool extend, out GridViewCell cellToSelect)
        {
            cellToSelect = null;
            GridViewRow first = Rows.GetFirstRowInVisibleRegion(true, true);
            if (FocusedCell == null || first == null) return;
            int target = Rows.IndexOf(first);
            // This mirrors PageDown upwards. Example: with rows 10-19 visible and focus on row 10,
            // the target is 10 - 9 = 1, floored at 0.
            if (target >= FocusedCell.StartRowIndex) target = System.Math.Max(0, FocusedCell.StartRowIndex - System.Math.Max(1, Rows.IndexOf(Rows.GetLastRowInVisibleRegion(true)) - target));
            cellToSelect = _cells[target, FocusedCell.StartColumnIndex];
        }

        internal void UpdateSelectedCellList(GridViewCell cell, bool fireSelectionChangedEvent)
        {
            if (cell != null)
            {
                // The list follows the cell's own Selected flag. A cell already in the list is not
                // added twice, and removing an absent cell changes nothing.
                if (cell.Selected) { if (!_selectedCells.Contains(cell)) _selectedCells.InternalAdd(cell); }
                else _selectedCells.InternalRemove(cell);
            }
            if (fireSelectionChangedEvent) ProcessCellSelectionChanged();
            Invalidate();
        }

        internal void ProcessCellSelectionChanged()
        {
            OnSelectedCellsChanged(new GridViewSelectedCellsChangedEventArgs(_selectedCells));
        }

        internal void ProcessBeginCellEdit(GridViewCellEditEventArgs args)
        {
            OnBeforeCellEdit(args);
            // BeforeCellEdit handlers can cancel. The cell counts as being edited only when they
            // do not.
            if (!args.CancelEdit) _cellBeingEdited = args.Cell;
        }

        internal void ProcessAfterCellEdit(GridViewCellEditEventArgs args)
        {
            // Only the cell being edited clears the field. An end reported for another cell leaves
            // it set, and AfterCellEdit is raised in both cases.
            if (args.Cell == _cellBeingEdited) _cellBeingEdited = null;
            OnAfterCellEdit(args);
        }

        internal void ProcessBeforeShowContextMenu(Point clientPt)
        {
            // Handlers get an array snapshot of the selection, plus the point in both client and
            // global coordinates.
            OnBeforeShowContextMenu(new GridViewContextMenuEventArgs(_selectedCells.SelectedCellArray(), clientPt, PointToGlobal(clientPt)));
        }

        internal void ProcessCellDrag(GridViewCell cell, MouseButton button)
        {
            if (CellDrag != null) CellDrag(this, new ItemDragEventArgs(cell, button));
        }

        internal void ProcessCellMouseDoubleClick(GridViewCellMouseClickEventArgs args)
        {
            if (CellMouseDoubleClick != null) CellMouseDoubleClick(this, args);
        }

        internal void ProcessColumnHeaderCellClick(GridViewColumnHeaderCellClickEventArgs args)
        {
            if (ColumnHeaderCellClick != null) ColumnHeaderCellClick(this, args);
        }

        internal void ProcessRowHeaderCellClick(GridViewRowHeaderCellClickEventArgs args)
        {
            if (RowHeaderCellClick != null) RowHeaderCellClick(this, args);
        }

        internal void ProcessColumnWidthChanged(GridViewColumn column, float delta, bool mouse)
        {
            if (ColumnWidthChanged != null) ColumnWidthChanged(this, new GridViewColumnWidthChangedEventArgs(column, delta, mouse));
        }

        internal void ProcessRowHeightChanged(GridViewRow row, float delta, bool mouse)
        {
            if (RowHeightChanged != null) RowHeightChanged(this, new GridViewRowHeightChangedEventArgs(row, delta, mouse));
        }

        /// <summary>
        /// Returns false when nobody handles copying, so the caller can fall back.
        /// </summary>
        internal bool ProcessCopyRequested()
        {
            if (CopyRequested == null) return false;
            // Handlers get an array copy of the selection, not the live collection.
            CopyRequested(this, new GridViewCopyRequestedEventArgs(_selectedCells.SelectedCellArray()));
            return true;
        }

        internal bool ProcessPasteRequested()
        {
            if (PasteRequested == null) return false;
            PasteRequested(this, new GridViewPasteRequestedEventArgs(_selectedCells.SelectedCellArray()));
            return true;
        }

        protected virtual void OnBeforeCellEdit(GridViewCellEditEventArgs args)
        {
            if (BeforeCellEdit != null) BeforeCellEdit(this, args);
        }

        protected virtual void OnAfterCellEdit(GridViewCellEditEventArgs args)
        {
            if (AfterCellEdit != null) AfterCellEdit(this, args);
        }

        protected virtual void OnBeforeShowContextMenu(GridViewContextMenuEventArgs args)
        {
            if (BeforeShowContextMenu != null) BeforeShowContextMenu(this, args);
        }

        protected virtual void OnSelectedCellsChanged(GridViewSelectedCellsChangedEventArgs args)
        {
            if (SelectedCellsChanged != null) SelectedCellsChanged(this, args);
        }

        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);
            // The current state paints after the base control. The scroll bar intersection is
            // filled last, on top of grid content.
            _curCtrlState.OnPaint(args);
            FillScrollBarIntersection(args);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs args)
        {
            base.OnSizeChanged(args);
            _cells.OnVisibleAreaSizeChanged();
        }

        protected override void OnMouseEnter(EventArgs args) { base.OnMouseEnter(args); _curCtrlState.OnMouseEnter(args); }

        protected override void OnMouseLeave(EventArgs args) { base.OnMouseLeave(args); _curCtrlState.OnMouseLeave(args); }

        /// <summary>
        /// Mouse events reach the state in world coordinates. Key and focus events are passed on
        /// unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs args) { base.OnMouseDown(args); _curCtrlState.OnMouseDown(WorldConverter.ConvertToWorldMouseEventArgs(args)); }

        protected override void OnMouseUp(MouseEventArgs args) { base.OnMouseUp(args); _curCtrlState.OnMouseUp(WorldConverter.ConvertToWorldMouseEventArgs(args)); }

        protected override void OnMouseDoubleClick(MouseEventArgs args) { base.OnMouseDoubleClick(args); _curCtrlState.OnMouseDoubleClick(WorldConverter.ConvertToWorldMouseEventArgs(args)); }

        protected override void OnMouseMove(MouseEventArgs args) { base.OnMouseMove(args); _curCtrlState.OnMouseMove(WorldConverter.ConvertToWorldMouseEventArgs(args)); }

        protected override void OnKeyDown(KeyEventArgs args) { base.OnKeyDown(args); _curCtrlState.OnKeyDown(args); }

        protected override void OnKeyPress(KeyPressEventArgs args) { base.OnKeyPress(args); _curCtrlState.OnKeyPress(args); }

        protected override void OnKeyUp(KeyEventArgs args) { base.OnKeyUp(args); _curCtrlState.OnKeyUp(args); }

        protected override void OnLostFocus(EventArgs args) { base.OnLostFocus(args); _curCtrlState.OnLostFocus(args); Invalidate(); }

        protected override void OnGotFocus(EventArgs args) { base.OnGotFocus(args); Invalidate(); }

        /// <summary>
        /// Drag enter always replaces the current state with a new drag state, whatever it was.
        /// Drag leave and drop return to the default instance, and drop does so only after the drag
        /// state has handled it.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs args) { base.OnDragEnter(args); _curCtrlState = new GridViewObjectDragState(this); }

        protected override void OnDragLeave(EventArgs args) { base.OnDragLeave(args); RevertToDefaultState(); }

        protected override void OnDragMove(DragEventArgs args) { base.OnDragMove(args); _curCtrlState.OnDragMove(WorldConverter.ConvertToWorldDragEventArgs(args)); }

        protected override void OnDragDrop(DragEventArgs args) { base.OnDragDrop(args); _curCtrlState.OnDragDrop(WorldConverter.ConvertToWorldDragEventArgs(args)); RevertToDefaultState(); }

        protected override void OnZoomed(ZoomedEventArgs args)
        {
            base.OnZoomed(args);
            // An edit in progress ends on zoom or scroll. Zoom also recomputes the padding,
            // because the header and frozen sizes in control units depend on the zoom.
            if (IsCellBeingEdited) _cellBeingEdited.EndEdit();
            UpdateAutoScrollingPadding();
        }

        protected override void OnScrolled(ScrollableControlScrolledEventArgs args)
        {
            base.OnScrolled(args);
            if (IsCellBeingEdited) _cellBeingEdited.EndEdit();
        }

        public class SelectedGridViewCellCollection : IEnumerable<GridViewCell>
        {
            /// <summary>
            /// Selected cells in the order they were added. Only the grid changes the list, through
            /// the Internal members.
            /// </summary>
            private List<GridViewCell> _cells = new List<GridViewCell>();
            private GridView _gridView;

            internal SelectedGridViewCellCollection(GridView gridView)
            {
                _gridView = gridView;
            }

            public int Count { get { return _cells.Count; } }

            public bool Contains(GridViewCell cell) { return _cells.Contains(cell); }

            public void CopyTo(GridViewCell[] array, int arrayIndex) { _cells.CopyTo(array, arrayIndex); }

            public GridViewCell[] SelectedCellArray() { return _cells.ToArray(); }

            public GridViewCell this[int index] { get { return _cells[index]; } }

            public IEnumerator<GridViewCell> GetEnumerator() { return _cells.GetEnumerator(); }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

            internal void InternalAdd(GridViewCell cell) { _cells.Add(cell); }

            internal bool InternalRemove(GridViewCell cell) { return _cells.Remove(cell); }

            /// <summary>
            /// Deselects every cell without firing the change event per cell.
            /// </summary>
            internal void InternalClear(bool fireSelectionChangedEvent)
            {
                // The loop iterates a copy, so the list may change during InternalSetSelected.
                // Cells that are not selectable are skipped, and the list is emptied regardless.
                foreach (GridViewCell cell in _cells.ToArray())
                    if (cell.IsSelectable) cell.InternalSetSelected(false, fireSelectionChangedEvent);
                _cells.Clear();
            }
        }
    }
}
