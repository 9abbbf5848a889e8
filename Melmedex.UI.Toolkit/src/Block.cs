namespace Melmedex.UI.Toolkit {
	using System;
    using System.Collections.Generic;
	using Drawing;
	using Utilities;

	/// <summary>
	/// Base class for a rectangular block placed on the rows and columns of a Diagram.
	/// </summary>
	public abstract class DiagramBlock : IDiagramItem, IDiagramLinkable, IDisposable {
		private Diagram _parentDiagram;
		private object _tag;
		private string _text;
		private List<DiagramRow> _associatedRows;
		private List<DiagramColumn> _associatedColumns;
		private Color _foreColor;
		private Color _backColor;
		private Font _font;
        private bool _selected;
        private bool _focused;
		private SizeF _preferredSize;

		#region Handled events

		/// <summary>
		/// Delegate for DragEnter
		/// </summary>
		public event DragEventDelegate DragEnter;

		/// <summary>
		/// Delegate for DragLeave
		/// </summary>
		public event EventDelegate DragLeave;

		/// <summary>
		/// Delegate for DragMove
		/// </summary>
		public event DragEventDelegate DragMove;

		/// <summary>
		/// Delegate for DragDrop
		/// </summary>
		public event DragEventDelegate DragDrop;

		/// <summary>
		/// Delegate for MouseDown
		/// </summary>
		public event MouseEventDelegate MouseDown;

		/// <summary>
		/// Delegate for MouseUp
		/// </summary>
		public event MouseEventDelegate MouseUp;

		/// <summary>
		/// Delegate for MouseDoubleClick
		/// </summary>
		public event MouseEventDelegate MouseDoubleClick;

		/// <summary>
		/// Delegate for MouseMove
		/// </summary>
		public event MouseEventDelegate MouseMove;

		/// <summary>
		/// Delegate for MouseEnter
		/// </summary>
		public event EventDelegate MouseEnter;

		/// <summary>
		/// Delegate for MouseLeave
		/// </summary>
		public event EventDelegate MouseLeave;

		#endregion

		#region Construction

		/// <summary>
		/// Constructs a block with no text and default colors.
		/// </summary>
		public DiagramBlock() {
			_text = string.Empty;	
			_associatedRows = new List<DiagramRow>();
			_associatedColumns = new List<DiagramColumn>();
			_foreColor = Utilities.Palette.Black;
            _backColor = new Color(229, 229, 229);
		}

		#endregion

		#region Abstract/virtual properties

        /// <summary>
        /// Gets a value indicating whether this DiagramBlock is selectable.
        /// </summary>
        protected internal abstract bool IsSelectable { get; }

        /// <summary>
        /// Gets a value indicating whether this DiagramBlock is editable.
        /// </summary>
        protected internal abstract bool IsEditable { get; }

		/// <summary>
		/// Gets the Padding for this diagram block.
		/// </summary>
		protected abstract Padding Padding { get; }

        #endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the text for this DiagramBlock.
		/// </summary>
		public string Text {
			get {
				return _text;
			}
			set {
				if (value == null) {
					value = string.Empty;
				}
				// Null is normalized to empty before the compare, so setting null on an empty text
				// raises no change.
				if (Text != value) {
					_text = value;
					OnTextChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a generic storage object for client use.
		/// </summary>
		public object Tag {
			get {
				return _tag;
			}
			set {
				_tag = value;
			}
		}

		/// <summary>
		/// Gets the bounds of this diagram block.  The result simply defines where the diagram block 
		/// lives in world coordinates, but does not choose a particular coordinate system.
		/// </summary>
		public RectangleF Bounds {
			get {
				float totalWidth = 0.0f;
				float startX = 0.0f;
				bool gotStartX = false;

				// The first associated column gives the left edge, and the widths of all
				// associated columns are summed. This assumes the columns are contiguous and in
				// index order.
				foreach (DiagramColumn column in _associatedColumns) {
					if (gotStartX == false) {
						startX = column.Location.X;
						gotStartX = true;
					}
					totalWidth += column.Width;
				}
				// Padding shrinks the rectangle on each side. For example, columns at X 10 with
				// widths 40 and 60, and padding 5 left and 5 right, give X 15 and width 90.
				startX += this.Padding.Left;
				totalWidth -= (this.Padding.Left + this.Padding.Right);

				float totalHeight = 0.0f;
				float startY = 0.0f;
				bool gotStartY = false;

				// With no associated rows, the height is only the negative padding sum and Y is
				// just Padding.Top.
				foreach (DiagramRow row in _associatedRows) {
					if (gotStartY == false) {
						startY = row.Location.Y;
						gotStartY = true;
					}					
					totalHeight += row.Height;
				}
				startY += this.Padding.Top;
				totalHeight -= (this.Padding.Top + this.Padding.Bottom);

				return new RectangleF(startX, startY, totalWidth, totalHeight);
			}
		}

		/// <summary>
		/// Gets the size of this diagram block in world coordinates.
		/// </summary>
		public SizeF Size {
			get {
				return this.Bounds.Size;
			}
		}

		/// <summary>
		/// Gets the location of this diagram block in world coordinates.
		/// </summary>
		public PointF Location {
			get {
				return this.Bounds.Location;
			}
		}

		/// <summary>
		/// Gets or sets the ForeColor for this DiagramBlock.
		/// </summary>
		public Color ForeColor {
			get {
				return _foreColor;
			}
			set {
				if (value != _foreColor) {
					_foreColor = value;
                    this.MarkBlockDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the BackColor for this DiagramBlock.
		/// </summary>
		public Color BackColor {
			get {
				return _backColor;
			}
			set {
				if (value != _backColor) {
					_backColor = value;
                    this.MarkBlockDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Font for this DiagramBlock.
		/// </summary>
		public Font Font {
			get {
				// With no font of its own, a block uses its parent diagram's font; when
				// unparented, this is null.
				if (_font == null && _parentDiagram != null) {
					return _parentDiagram.Font;
				}
				return _font;
			}
			set {
				// The compare is against the effective font, so setting the diagram's own font
				// when none is set locally does nothing.
				if (!object.ReferenceEquals(value, this.Font))
				{
					_font = value;
					this.OnFontChanged();
				}
			}
		}
		
        /// <summary>
        /// Gets a value that indicates whether the this DiagramBlock has the input focus.
        /// </summary>
        public bool Focused {
            get {
                return _focused;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this DiagramBlock is selected.
        /// </summary>
        public bool Selected {
			get { 
				return _selected; 
			}
			set {
				// This setter always fires the selection change event; InternalSetSelected lets
				// internal callers suppress it.
				if (value != this.Selected) {
                    this.InternalSetSelected(value, true);         
				}
			}
		}

		/// <summary>
		/// Gets the Diagram that owns this DiagramBlock.
		/// </summary>
		public Diagram ParentDiagram {
			get {
				return _parentDiagram;
			}
		}

		/// <summary>
		/// Gets the row span of this block.  This is how many rows this 
		/// block lives on.
		/// </summary>
		public int RowSpan {
			get {
				return _associatedRows.Count;
			}
		}

		/// <summary>
		/// Gets the column span of this block.  This is how many columns this 
		/// block lives on.
		/// </summary>
		public int ColumnSpan {
			get {
				return _associatedColumns.Count;
			}
		}

		/// <summary>
		/// Gets the starting index of this block.  This would be the highest (smallest index), 
		/// row that this block is associated with.
		/// </summary>
		public int StartingRowIndex {
			get {
				if (_associatedRows.Count != 0) {
					return _associatedRows[0].Index;
				}
				return -1;
			}
		}

		/// <summary>
		/// Gets the starting index of this block.  This would be the highest (smallest index), 
		/// column that this block is associated with.
		/// </summary>
		public int StartingColumnIndex {
			get {
				if (_associatedColumns.Count != 0) {
					return _associatedColumns[0].Index;
				}
				return -1;
			}
		}

		/// <summary>
		/// Gets the ending row index of this block.
		/// </summary>
		public int EndingRowIndex {
			get {
				if (_associatedRows.Count != 0) {
					return _associatedRows[_associatedRows.Count - 1].Index;
				}
				return -1;
			}
		}

		/// <summary>
		/// Gets the ending column index of this block.
		/// </summary>
		public int EndingColumnIndex {
			get {
				if (_associatedColumns.Count != 0) {
					return _associatedColumns[_associatedColumns.Count - 1].Index;
				}
				return -1;
			}
		}

        /// <summary>
        /// Gets the available mooring points for this DiagramBlock.
        /// </summary>
        public virtual DiagramLinkMooringPoints AvailableAnchors {
            get {
                return DiagramLinkMooringPoints.Bottom;
            }
        }

		/// <summary>
		/// Gets the left anchor point for this DiagramBlock. By default, an IDiagramItem derived class
		/// has its anchors evenly spaced in b/w the bounds corners.
		/// </summary>
		public virtual PointF LeftAnchor {
			get {
				return PointF.Offset(this.Bounds.Location, 0.0f, this.Bounds.Height / 2.0f);
			}
		}

		/// <summary>
		/// Gets the right anchor point for this DiagramBlock. By default, an IDiagramItem derived class
		/// has its anchors evenly spaced in b/w the bounds corners.
		/// </summary>
		public virtual PointF RightAnchor {
			get {
				return PointF.Offset(this.LeftAnchor, this.Bounds.Width, 0.0f);
			}
		}

		/// <summary>
		/// Gets the top anchor point for this DiagramBlock. By default, an IDiagramItem derived class
		/// has its anchors evenly spaced in b/w the bounds corners.
		/// </summary>
		public virtual PointF TopAnchor {
			get {
				return PointF.Offset(this.Bounds.Location, this.Bounds.Width / 2.0f, 0.0f);
			}
		}

		/// <summary>
		/// Gets the bottom anchor point for this DiagramBlock. By default, an IDiagramItem derived class
		/// has its anchors evenly spaced in b/w the bounds corners.
		/// </summary>
		public virtual PointF BottomAnchor {
			get {
				return PointF.Offset(this.TopAnchor, 0.0f, this.Bounds.Height);
			}
		}

        /// <summary>
        /// Gets a flag indicating whether to suppress links from this DiagramBlock or not.
        /// </summary>
        public virtual bool SuppressLinks {
            get {
                return false;
            }
        }

        /// <summary>
        /// Gets the focused item, if this DiagramBlock has a sub item within it.
        /// </summary>
        public virtual IDiagramItem FocusedItem {
            get {
                return this;
            }
        }

		#endregion

		#region Public methods
        
        /// <summary>
        /// Selects this DiagramBlock.
        /// </summary>
        public void Select() {
            this.Select(true);
        }

		/// <summary>
		/// Selects this DiagramBlock and makes it the focused block of its Diagram.
		/// </summary>
        /// <param name="clearSelectionFirst">If true, the selection is cleared first.</param>
		public void Select(bool clearSelectionFirst) {
            // Clear first - if able.
            if (this.ParentDiagram != null) {
                // Link selection is always cleared, even when clearSelectionFirst is false.
                this.ParentDiagram.SelectedLinks.Clear();
            }

            // Clear the entire current selection first, if told to.
            if (clearSelectionFirst == true && this.ParentDiagram != null) {
                this.ParentDiagram.ClearPreviouslySelectedBlocks(false);
            }

            this.Selected = true;

            if (this.ParentDiagram != null) {
                // Focus follows selection, so this block becomes the diagram's FocusedBlock even
                // when it adds to an existing selection.
                this.ParentDiagram.FocusedBlock = this;
            }
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// DiagramBlock gets reclaimed by garbage collection.
		/// </summary>
		public virtual void Dispose() {
			_font = null;
		}

		#endregion

		#region Internal methods

		internal void InternalSetParentDiagram(Diagram value) {
			if (object.ReferenceEquals(this.ParentDiagram, value)) {
				return;
			}
			_parentDiagram = value;
			this.OnOwnerChanged();
		}

		// Do not call DiagramBlockCollection.BeginUpdate or DiagramBlockCollection.EndUpdate,
		// in this function, as it is used internally by the Diagram when it updates the RowLocations, 
		// ColumnWidths, etc. Calling BeginUpdate or EndUpdate in this function will throw an exception.
		internal void InternalSetSelected(bool value, bool fireSelectionChangedEvent) {
            if (!this.IsSelectable) {
                throw new InvalidOperationException("Selection isn't allowed here.");
            }

			if (value == this.Selected) {
				return;
			}
			
			// The field is set before the diagram's selected list is updated, so handlers reached
			// from UpdateSelectedBlockList see the new state.
			_selected = value;

            if (this.ParentDiagram != null) {
                this.ParentDiagram.UpdateSelectedBlockList(this, fireSelectionChangedEvent);
            }
            
			this.OnSelectionChanged(value);
			this.MarkBlockDirty();
		}

        internal void InternalSetFocused(bool value) {
            // Focus is allowed only on selectable blocks, under the same rule as selection.
            if (!this.IsSelectable) {
                throw new InvalidOperationException("Selection isn't allowed here.");
            }

            if (value == this.Focused) {
                return;
            }

            _focused = value;

            if (_focused == true) {
                this.OnGotFocus(new EventArgs());
            }
            else {
                this.OnLostFocus(new EventArgs());
            }
            this.MarkBlockDirty();
        }

		internal SizeF InternalGetPreferredSize() {
            // An empty size marks the cache as invalid; a block whose preferred size is truly 0 by
            // 0 is recomputed on every call.
            if (_preferredSize.IsEmpty == true) {
                _preferredSize.Width = this.GetPreferredWidth();
                _preferredSize.Height = this.GetPreferredHeight();
            }
            return _preferredSize;
		}

		internal SizeF InternalGetPreferredSizeWithBuffer() {
			SizeF preferredSize = this.InternalGetPreferredSize();
			// Adds the padding back, so column and row sizing account for the space that Bounds
			// subtracts.
			return new SizeF(preferredSize.Width + this.Padding.Left + this.Padding.Right,
									preferredSize.Height + this.Padding.Top + this.Padding.Bottom);
		}
		
		// Does not call rebuild bounds.
		internal void AddAssociatedRow(DiagramRow row, bool checkParentRowHeights) {
			if (!_associatedRows.Contains(row)) {
				_associatedRows.Add(row);
			}

			if (checkParentRowHeights) {
				// The flag lets callers defer rechecking row heights until the last row of a span
				// has been added.
				this.MarkCachedSizeInavlid();
			}
		}

		// Does not call rebuild bounds.
		internal void AddAssociatedColumn(DiagramColumn column, bool checkParentColumnWidths) {
			if (!_associatedColumns.Contains(column)) {
				_associatedColumns.Add(column);
			}

			if (checkParentColumnWidths) {
				this.MarkCachedSizeInavlid();
			}
		}

		// Does not call rebuild bounds.
		internal void RemoveAssociatedRow(DiagramRow row) {
			_associatedRows.Remove(row);
			// Requires a parent diagram; this is called before the parent link is cleared.
			row.CheckHeight(0, this.ParentDiagram.Columns.Count - 1);
		}

		// Does not call rebuild bounds.
		internal void RemoveAssociatedColumn(DiagramColumn column) {
			_associatedColumns.Remove(column);
			column.CheckWidth(0, this.ParentDiagram.Rows.Count - 1);
		}

		internal void ProcessMouseEnter(EventArgs args) {
			this.OnMouseEnter(args);
		}

		internal void ProcessMouseLeave(EventArgs args) {
			this.OnMouseLeave(args);
		}

		internal bool ProcessMouseDown(WorldMouseEventArgs args) {
			return this.OnMouseDown(args);
		}

		internal bool ProcessMouseUp(WorldMouseEventArgs args) {
			return this.OnMouseUp(args);
		}

		internal void ProcessMouseMove(WorldMouseEventArgs args) {
			this.OnMouseMove(args);
		}

		internal void ProcessMouseDoubleClick(WorldMouseEventArgs args) {
			this.OnMouseDoubleClick(args);
		}

		internal bool ProcessKeyDown(KeyEventArgs args) {
			return this.OnKeyDown(args);
		}

		internal bool ProcessKeyPress(KeyPressEventArgs args) {
			return this.OnKeyPress(args);
		}

		internal bool ProcessKeyUp(KeyEventArgs args) {
			return this.OnKeyUp(args);
		}

		internal void ProcessPaint(Graphics graphics) {
			this.OnPaint(graphics);
		}

		internal void ProcessDragEnter(WorldDragEventArgs args) {
			this.OnDragEnter(args);
		}

		internal void ProcessDragLeave(WorldDragEventArgs args) {
			this.OnDragLeave(args);
		}

		internal void ProcessDragMove(WorldDragEventArgs args) {
			this.OnDragMove(args);
		}

		internal void ProcessDragDrop(WorldDragEventArgs args) {
			this.OnDragDrop(args);
		}

		internal void ProcessAssociatedRowHeightChanged() {
			this.OnAssociatedRowHeightChanged();
		}

		internal void ProcessAssociatedColumnWidthChanged() {
			this.OnAssociatedColumnWidthChanged();
		}

		internal void ProcessBlockNavigatedToViaKeyboard(KeyEventArgs args, IDiagramItem prevFocusedItem) {
			this.OnBlockNavigatedToViaKeyboard(args, prevFocusedItem);
		}
		#endregion

		#region Protected stuff

		/// <summary>
		/// Performs a world-coordinate hit-test on this DiagramBlock and returns true
		/// if the input point is inside of this items bounds.
		/// </summary>
		/// <param name="pt">Point inside of this DiagramBlock.</param>
		/// <returns>True if pt is inside of this DiagramBlock.</returns>
		protected internal virtual bool HitDetect(PointF pt) {
			return this.Bounds.Contains(pt);
		}

        /// <summary>
        /// Refreshes just the region of this DiagramBlock, rather than the whole Diagram.
        /// </summary>
        protected internal void MarkBlockDirty() {
			if (_parentDiagram != null) {
				_parentDiagram.RefreshRegion(this.Bounds);
			}
		}

		/// <summary>
		/// Marks the cached item size as invalid, and recursively checkes the width
		/// of the associated columns and height of the associated rows.
		/// </summary>
		protected internal void MarkCachedSizeInavlid() {
			// Zeroing both sizes marks the cache as invalid for InternalGetPreferredSize.
			_preferredSize.Width = 0.0f;
            _preferredSize.Height = 0.0f;
			this.OnCachedSizesMarkedInvalid();

			if (this.ParentDiagram == null) {
				return;
			}

			// Refresh widths.
			int lastRowIndex = this.ParentDiagram.Rows.Count - 1;
			foreach (DiagramColumn column in _associatedColumns) {
				column.CheckWidth(0, lastRowIndex);
			}

			// Refresh heights.
			int lastColumnIndex = this.ParentDiagram.Columns.Count - 1;
			foreach (DiagramRow row in _associatedRows) {
				row.CheckHeight(0, lastColumnIndex);
			}
		}

		
		#region Properties

		/// <summary>
		/// Gets the collection of DiagramRows associated with this DiagramBlock.
		/// </summary>
		protected internal List<DiagramRow> AssociatedRows {
			get {
				return _associatedRows;
			}
		}

		/// <summary>
		/// Gets the collection of DiagramColumns associated with this DiagramBlock.
		/// </summary>
		protected internal List<DiagramColumn> AssociatedColumns {
			get {
				return _associatedColumns;
			}
		}

		#endregion

		#region Event raisers

		/// <summary>
		/// Called when the size of this item changes.
		/// </summary>
		protected virtual void OnBlockSizeChanged() {
		}

		/// <summary>
		/// Called when the location of this item changes.
		/// </summary>
		protected virtual void OnBlockLocationChanged() {
		}

		/// <summary>
		/// Paints this item.
		/// </summary>
		/// <param name="graphics">World graphics object to paint with.</param>
		protected virtual void OnPaint(Graphics graphics) {
		}

		/// <summary>
		/// Raises this items MouseEnter event.
		/// </summary>
		/// <param name="args">Standard system event args.</param>
		protected virtual void OnMouseEnter(EventArgs args) {
			if (this.MouseEnter != null) {
				this.MouseEnter(this, args);
			}
		}

		/// <summary>
		/// Raises this items MouseLeave event.
		/// </summary>
		/// <param name="args">Standard system event args.</param>
		protected virtual void OnMouseLeave(EventArgs args) {
			if (this.MouseLeave != null) {
				this.MouseLeave(this, args);
			}
		}

		/// <summary>
		/// Raises this items MouseDown event.
		/// </summary>
		/// <param name="args">Mouse args.</param>
		/// <returns>True if this block handled the event and a drag
		/// state has begun.  False if the diagram should handle this
		/// event instead.</returns>
		protected virtual bool OnMouseDown(WorldMouseEventArgs args) {
			if (this.MouseDown != null) {
				this.MouseDown(this, args.MouseEventArgs);
			}
			return false;
		}

		/// <summary>
		/// Raises this items MouseUp event.
		/// </summary>
		/// <param name="args">Mouse args.</param>
		/// <returns>True if this block handled the event and a drag
		/// state has begun.  False if the diagram should handle this
		/// event instead.</returns>
		protected virtual bool OnMouseUp(WorldMouseEventArgs args) {
			if (this.MouseUp != null) {
				this.MouseUp(this, args.MouseEventArgs);
			}
			return false;
		}

		/// <summary>
		/// Raises this items MouseDoubleClick event.
		/// </summary>
		/// <param name="args">Mouse args.</param>
		/// <returns>True if this block handled the event and a drag
		/// state has begun.  False if the diagram should handle this
		/// event instead.</returns>
		protected virtual bool OnMouseDoubleClick(WorldMouseEventArgs args) {
			if (this.MouseDoubleClick != null) {
				this.MouseDoubleClick(this, args.MouseEventArgs);
			}
			return false;
		}

		/// <summary>
		/// Raises this items MouseMove event.
		/// </summary>
		/// <param name="args">Mouse args.</param>
		protected virtual void OnMouseMove(WorldMouseEventArgs args) {
			if (this.MouseMove != null) {
				this.MouseMove(this, args.MouseEventArgs);
			}
		}

		/// <summary>
		/// Called when a key is pressed down on this item.
		/// </summary>
		/// <param name="args">Key args.</param>
		/// <returns>Returns true if the diagram should handle the event.
		/// Returns false if the block handled the event and the diagram 
		/// should ignore the event.</returns>
		protected virtual bool OnKeyDown(KeyEventArgs args) {
			return false;
		}

		/// <summary>
		/// Called when a key is pressed on this item.
		/// </summary>
		/// <param name="args">Key args.</param>
		/// <returns>Returns true if the diagram should handle the event.
		/// Returns false if the block handled the event and the diagram 
		/// should ignore the event.</returns>
		protected virtual bool OnKeyPress(KeyPressEventArgs args) {
			return false;
		}

		/// <summary>
		/// Called when a key is released on this item.
		/// </summary>
		/// <param name="args">Key args.</param>
		/// <returns>Returns true if the diagram should handle the event.
		/// Returns false if the block handled the event and the diagram 
		/// should ignore the event.</returns>
		protected virtual bool OnKeyUp(KeyEventArgs args) {
			return false;
		}

		/// <summary>
		/// Raises this items DragEnter event.
		/// </summary>
		/// <param name="args">World drag args.</param>
		protected virtual void OnDragEnter(WorldDragEventArgs args) {
			if (DragEnter != null) {
				DragEnter(this, args.DragEventArgs);
			}
		}

		/// <summary>
		/// Raises this items DragLeave event.
		/// </summary>
		/// <param name="args">World drag args.</param>
		protected virtual void OnDragLeave(WorldDragEventArgs args) {
			if (this.DragLeave != null) {
				this.DragLeave(this, new EventArgs());
			}
		}

		/// <summary>
		/// Raises this items DragMove event.
		/// </summary>
		/// <param name="args">World drag args.</param>
		protected virtual void OnDragMove(WorldDragEventArgs args) {
			if (DragMove != null) {
				DragMove(this, args.DragEventArgs);
			}
		}

		/// <summary>
		/// Raises this items DragDrop event.
		/// </summary>
		/// <param name="args">World drag args.</param>
		protected virtual void OnDragDrop(WorldDragEventArgs args) {
			if (DragDrop != null) {
				DragDrop(this, args.DragEventArgs);
			}
		}

		/// <summary>
		/// Raised when this item gets focus.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnGotFocus(EventArgs args) {
		}

		/// <summary>
		/// Raised when this item loses focus.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnLostFocus(EventArgs args) {
		}

		/// <summary>
		/// Raised when the selected state of this DiagramBlock changes.
		/// </summary>
		/// <param name="selected">The new suggested selected state of this DiagramBlock.</param>
		protected virtual void OnSelectionChanged(bool selected) {
		}

		/// <summary>
		/// Raised when the height of an associated row changes.
		/// </summary>
		protected virtual void OnAssociatedRowHeightChanged() {
		}

		/// <summary>
		/// Raised when the width of an associated column changes.
		/// </summary>
		protected virtual void OnAssociatedColumnWidthChanged() {
		}

		/// <summary>
		/// Raised when the text for this DiagramBlock changes.
		/// </summary>
		protected virtual void OnTextChanged() {
			this.MarkBlockDirty();
		}

		/// <summary>
		/// Raised when the cached sizes of this DiagramBlock have become invalid.
		/// </summary>
		protected virtual void OnCachedSizesMarkedInvalid() {
		}

		/// <summary>
		/// Raised when the outside Owner has changed.
		/// </summary>
		protected virtual void OnOwnerChanged() {
			if (_parentDiagram != null) {
				// The font refresh runs inside an update bracket on the new parent, so its repaint
				// is deferred.
				_parentDiagram.BeginUpdate();
			}
			this.OnFontChanged();
			if (_parentDiagram != null) {
				_parentDiagram.EndUpdate();
			}
		}
		
		/// <summary>
		/// Raised when the font for this DiagramBlock has changed.
		/// </summary>
		protected virtual void OnFontChanged() {
			this.MarkBlockDirty();
		}

		/// <summary>
		/// Special event raised for a diagram item after it has been navigated to via keyboard.
		/// </summary>
		/// <param name="args"><see cref="Melmedex.UI.Toolkit.KeyEventArgs"/> passed with this event.</param>
		/// <param name="prevFocusedItem">The diagram item that was focused previously, prior to navigation.</param>
		protected virtual void OnBlockNavigatedToViaKeyboard(KeyEventArgs args, IDiagramItem prevFocusedItem) {
		}

        #endregion
        
		#region Abstract methods

		/// <summary>
		/// Gets the preferred height for this item - not including its associated rows.
		/// </summary>
		/// <returns>The preferred height.</returns>
		protected abstract float GetPreferredHeight();

		/// <summary>
		/// Gets the preferred width for this item - not including its associated columns.
		/// </summary>
		/// <returns>The preferred width.</returns>
		protected abstract float GetPreferredWidth();

		/// <summary>
		/// Returns child diagram item at specified point (in world co-ordinates).Based on the hittest, appropriate
		/// item will be returned.
		/// </summary>
		/// <param name="pt">pt Specified point in world coordinates.</param>
		/// <returns>Returns the child diagram item at specified point.</returns>
		protected internal abstract IDiagramItem GetChildDiagramItemAtPoint(PointF pt);
		#endregion

		#endregion
	}
    
	/// <summary>
	/// Collection of DiagramBlocks for a given DiagramColumn and DiagramRow assignment.
	/// </summary>
	public class DiagramBlockCollection : System.Collections.Generic.IEnumerable<DiagramBlock> {
		// Reference to our Diagram owner.
		private Diagram _owner;

		// Our matrix of diagram blocks.
		private DynamicMatrix<DiagramBlock> _blocks;
		
		#region Construction

		private DiagramBlockCollection() {
			// The matrix starts at 5 by 5 here; the row and column collections grow it through
			// AddRow, AddColumn and the insert methods.
			_blocks = new DynamicMatrix<DiagramBlock>(5, 5);
		}

		/// <summary>
		/// Constructs a DiagramBlockCollection.
		/// </summary>
		/// <param name="owner">The Diagram that this collection belongs to.</param>
		public DiagramBlockCollection(Diagram owner)
			: this() {
			_owner = owner;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Gets the total block count.
		/// </summary>
		public int BlockCount {
			get {
				return _blocks.ItemCount;
			}
		}
		
		/// <summary>
		/// Copies all the diagram blocks to a passed-in array.
		/// </summary>
		/// <param name="array">Array to receive all blocks.</param>
		/// <remarks>Array dimensions must be RowCount * ColumnCount</remarks>
		public void CopyTo(DiagramBlock[] array) {
			_blocks.CopyTo(array);
		}

		/// <summary>
		/// Indexer for retrieving a diagram block.
		/// </summary>
		/// <param name="row">Row index of block.</param>
		/// <param name="col">Column index of block.</param>
		/// <returns>DiagramBlock at the given row/col.</returns>
		public DiagramBlock this[int row, int col] {
			get {
				return _blocks[row, col];
			}
		}

		/// <summary>
		/// Adds a block to this DiagramBlockCollection using 1x1 row and column span.
		/// </summary>
		/// <param name="block">The block to add.</param>
		/// <param name="row">The row to place the DiagramBlock at. If the existing number of rows
		/// is lower than this index + 1, rows will automatically be added during insertion.</param>
		/// <param name="column">The column to place the DiagramBlock at.  If the existing number of columns
		/// is lower than this index + 1, columns will automatically be added during insertion.</param>
		public void AddBlock(DiagramBlock block, int row, int column) {
			this.AddBlock(block, row, column, 1, 1);
		}


		/// <summary>
		/// Adds a diagram block to this collection.
		/// </summary>
		/// <param name="block">The block to add.</param>
		/// <param name="row">Row to place block at. If the existing number of rows is lower than
		/// this index + rowSpan, rows will automatically be added during insertion.</param>
		/// <param name="column">Column to place block at.  If the existing number of columns is lower than
		/// this index + columnSpan, columns will automatically be added during insertion.</param>
		/// <param name="rowSpan">Row span for block.</param>
		/// <param name="colSpan">Column span for block.</param>
		public void AddBlock(DiagramBlock block, int row, int column, 
                                int rowSpan, int colSpan) {
			// BeginUpdate and EndUpdate bracket the nested row, column and removal calls, which
			// make their own calls; they are assumed to nest in the Diagram.
			this.BeginUpdate();

			// A block can be in only one collection, so it is first taken out of whatever diagram
			// holds it, even if that is this one.
			if (block.ParentDiagram != null) {
				block.ParentDiagram.Blocks.RemoveBlock(block);
			}

			// The grid grows to fit the span. For example, row 3 with rowSpan 2 needs 5 rows,
			// indexes 0 through 4.
			if (this.Rows.Count < row + rowSpan) {
				this.SetRowCount(row + rowSpan);
			}
			if (this.Columns.Count < column + colSpan) {
				this.SetColumnCount(column + colSpan);
			}

			// The parent is set before the cells are filled, so the size checks below can read
			// ParentDiagram's row and column counts.
			block.InternalSetParentDiagram(_owner);

			// Populate matrix for row/col span.
			for (int i = row; i < row + rowSpan; i++) {
				for (int j = column; j < column + colSpan; j++) {
					// Any block already in a target cell is removed along with its whole span, so
					// the new block overwrites overlapping blocks instead of sharing cells with
					// them.
					DiagramBlock prevBlock = _blocks[i, j];
                    if (prevBlock != null) {
                        this.RemoveBlock(prevBlock);
                    }
					_blocks[i, j] = block;
					DiagramColumn associatedColumn = this.Columns[j];
					// Only the last column and the last row of the span trigger
					// MarkCachedSizeInavlid, so widths and heights are rechecked once, after every
					// association has been added.
					block.AddAssociatedColumn(associatedColumn, (j == column + colSpan - 1));
				}
				DiagramRow associatedRow = this.Rows[i];
				block.AddAssociatedRow(associatedRow, (i == row + rowSpan - 1));
			}

			// Update column widths and row heights as necessary.
			this.CalculateColumnLocations(column);
			this.CalculateRowLocations(row);

			this.EndUpdate();
		}

		/// <summary>
		/// Removes the input item from this collection, provided that
		/// the input item is indeed a member of this collection.
		/// </summary>
		/// <param name="block">Block to remove.</param>
		public void RemoveBlock(DiagramBlock block) {
			if (block == null) {
				return;
			}
			if (!object.ReferenceEquals(block.ParentDiagram, _owner)) {
				return;
			}
			if (block.RowSpan == 0 || block.ColumnSpan == 0) {
				return;
			}

			int startRow = block.StartingRowIndex;
			int numRows = block.RowSpan;
			int startColumn = block.StartingColumnIndex;
			int numColumns = block.ColumnSpan;

			this.BeginUpdate();

			// Deselecting while still parented lets the diagram drop the block from its selected
			// list before the parent link is cleared.
			if (block.Selected) {
				block.Selected = false;
			}

            if (block.Focused) {
                _owner.FocusedBlock = null;
            }
            
			// The span is read before the loop because RemoveAssociatedRow and
			// RemoveAssociatedColumn shrink the lists that StartingRowIndex and RowSpan are
			// computed from.
			for (int i = startRow; i < startRow + numRows; i++) {
				for (int j = startColumn; j < startColumn + numColumns; j++) {
					if (!object.ReferenceEquals(_blocks[i, j], block)) {
						// Every cell in the block's span must still reference this block; a
						// mismatch means the matrix and the block's associated rows and columns
						// have diverged, and the removal stops partway.
						throw new Exception("DiagramBlockCollection out of sync. RemoveBlock failed.");
					}
					_blocks[i, j] = null;
					// This runs once per cell, so the same row is removed once per spanned column;
					// List.Remove on a row that is already gone does nothing, but CheckHeight runs
					// each time.
					block.RemoveAssociatedRow(this.Rows[i]);
					block.RemoveAssociatedColumn(this.Columns[j]);
				}
			}

			// Detaching from the diagram comes after the cells are cleared, because
			// RemoveAssociatedRow and RemoveAssociatedColumn read ParentDiagram to find the row
			// and column counts.
			block.InternalSetParentDiagram(null);

			// Relocating from the block's first column and row restacks everything after it,
			// because the widths and heights may have shrunk.
			this.CalculateColumnLocations(startColumn);
			this.CalculateRowLocations(startRow);

			this.RefreshDiagram();

			this.EndUpdate();
		}	

		/// <summary>
		/// Removes a block at the specified row and column index.
		/// </summary>
		/// <param name="rowIndex">Row index of block.</param>
		/// <param name="columnIndex">Column index of block.</param>
		public void RemoveBlockAt(int rowIndex, int columnIndex) {
			this.RemoveBlock(_blocks[rowIndex, columnIndex]);
		}

		/// <summary>
		/// Removes all blocks in this collection.
		/// </summary>
		public void Clear() {
			this.BeginUpdate();

            int numRows = this.Rows.Count;
            int numCols = this.Columns.Count;

            // This will automatically remove all blocks and fix the matrix.
            for (int i = 0; i < numRows; i++) {
                // Removing index 0 numRows times empties every row; each call also removes any
                // block touching that row.
                this.RemoveRowAt(0);
            }
            // Remove the columns as well.
            for (int i = 0; i < numCols; i++) {
                this.RemoveColumnAt(0);
            }

			this.EndUpdate();
		}

		/// <summary>
		/// Gets an enumerator that enumerates all diagram blocks in this container.
		/// </summary>
		/// <returns>Returns an enumerator that enumerates all items in the DiagramItemCollection.</returns>
		public IEnumerator<DiagramBlock> GetEnumerator() {
			return _blocks.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		#endregion
		
		#region Internal stuff

		/// <summary>
		/// Gets the Diagram that owns this collection.
		/// </summary>
		internal Diagram Owner {
			get {
				return _owner;
			}
		}

		internal DiagramRowCollection Rows {
			get {
				return _owner.Rows;
			}
		}

		internal DiagramColumnCollection Columns {
			get {
				return _owner.Columns;
			}
		}

		// Adds a new DiagramRow and resizes the matrix.
		internal DiagramRow AddRow() {
			DiagramRow row = new DiagramRow(this);
			this.BeginUpdate();
			_blocks.AddRow();
			this.Rows.Add(row);
			this.CalculateRowLocations(this.Rows.Count - 1);
			this.EndUpdate();			
			return row;
		}

		// Adds a new DiagramColumn and resizes the matrix.
		internal DiagramColumn AddColumn() {
			DiagramColumn col = new DiagramColumn(this);
			this.BeginUpdate();
			_blocks.AddColumn();
			this.Columns.Add(col);
			this.CalculateColumnLocations(this.Columns.Count - 1);
			this.EndUpdate();			
			return col;
		}

		// Inserts a new DiagramRow and resizes the matrix.
		internal DiagramRow InsertRow(int rowIndex) {
			// An index that is negative or past the end appends a row instead of throwing.
			if (rowIndex < 0 || rowIndex >= this.Rows.Count) {
				return this.AddRow();
			}
			DiagramRow row = new DiagramRow(this);
			this.BeginUpdate();
			_blocks.InsertRow(rowIndex);
			this.Rows.Insert(rowIndex, row);
			this.CalculateRowLocations(rowIndex);
			this.EndUpdate();
			return row;
		}

		// Inserts a new DiagramColumn and resizes the matrix.
		internal DiagramColumn InsertColumn(int columnIndex) {
			// An index that is negative or past the end appends a column instead of throwing.
			if (columnIndex < 0 || columnIndex >= this.Columns.Count) {
				return this.AddColumn();
			}
			DiagramColumn col = new DiagramColumn(this);
			this.BeginUpdate();
			_blocks.InsertColumn(columnIndex);
			this.Columns.Insert(columnIndex, col);
			this.CalculateColumnLocations(columnIndex);
			this.EndUpdate();
			return col;
		}

		// Removes a DiagramRow and resizes the matrix.
		internal void RemoveRowAt(int rowIndex) {
			this.BeginUpdate();
			// Delete the associated blocks.
			for (int i = 0; i < _blocks.ColumnCount; i++) {
				DiagramBlock block = _blocks[rowIndex, i];
				if (block != null) {
					this.RemoveBlock(block);
				}
			}
			// The matrix row and the DiagramRow are removed together so that matrix indexes and
			// Rows indexes stay aligned.
			_blocks.RemoveRowAt(rowIndex);
			this.Rows[rowIndex].Owner = null;
			this.Rows.RemoveAt(rowIndex);
			// If the last row was removed, nothing follows it to restack, and
			// CalculateRowLocations would throw on an index equal to Count.
			if (rowIndex < this.Rows.Count) {
				this.CalculateRowLocations(rowIndex);
			}
			this.EndUpdate();
		}

		// Removes a DiagramColumn and resizes the matrix.
		internal void RemoveColumnAt(int columnIndex) {
			this.BeginUpdate();

			// Delete the associated blocks.
			for (int i = 0; i < _blocks.RowCount; i++) {
				DiagramBlock block = _blocks[i, columnIndex];
				if (block != null) {
					this.RemoveBlock(block);
				}
			}

			_blocks.RemoveColumnAt(columnIndex);
			this.Columns[columnIndex].Owner = null;
			this.Columns.RemoveAt(columnIndex);
			// If the last column was removed, nothing follows it to restack, and
			// CalculateColumnLocations would throw on an index equal to Count.
			if (columnIndex < this.Columns.Count) {
				this.CalculateColumnLocations(columnIndex);
			}

			this.EndUpdate();
		}

		internal DiagramBlock GetBlockAtPoint(PointF point, bool fuzzy) {
			// Find the index of the column, and the row.
			int columnIndex = this.Columns.IndexOfColumnAtPoint(point);
            int rowIndex = this.Rows.IndexOfRowAtPoint(point);

            if (columnIndex < 0 || rowIndex < 0) {
                return null;
            }

			DiagramBlock blockToTest = _blocks[rowIndex, columnIndex];
            // This mechanism is used for surface overlays to return a 'null' block.
			if (fuzzy || blockToTest == null) {
				return blockToTest;
			}
			// A point in a block's cell may still fall in its padding, outside Bounds, and that
			// yields null.
			if (blockToTest.HitDetect(point)) {
				return blockToTest;
			}
			return null;
		}

		// Notification.  Updates row locations and notifies associated blocks.
		internal void NotifyOfRowHeightChange(DiagramRow row) {
			this.CalculateRowLocations(row);
			// Notify associated blocks that we changed.
			this.NotifyAssociatedBlocksOfRowHeightChange(row);
		}

		// Notification.  Updates column locations and notifies associated blocks.
		internal void NotifyOfColumnWidthChange(DiagramColumn col) {
			this.CalculateColumnLocations(col);
			// Notify associated blocks that we changed.
			this.NotifyAssociatedBlocksOfColumnWidthChange(col);
		}

		// Utility function to stack rows vertically, starting at the given index.
		internal void CalculateRowLocations(int startingIndex) {
			int numRows = this.Rows.Count;
			// The index must point at an existing row, so an empty Rows collection always throws
			// here.
			if (startingIndex < 0 || startingIndex >= numRows) {
				throw new ArgumentOutOfRangeException("startingIndex");
			}

			// Starting Y for the first row.
			if (startingIndex == 0) {
				this.Rows[0].Location = new PointF(10.0f, 10.0f);
				startingIndex++;
			}
			
			for (int i = startingIndex; i < numRows; i++) {
				DiagramRow previousRow = this.Rows[i - 1];
				this.Rows[i].Location = PointF.Offset(previousRow.Location, 0.0f, previousRow.Height);
			}

			this.CheckDiagramHeight();
		}

		// Utility function to place columns side by side, starting at the given index.
		internal void CalculateColumnLocations(int startingIndex) {
			int numCols = this.Columns.Count;
			// The index must point at an existing column, so an empty Columns collection always
			// throws here.
			if (startingIndex < 0 || startingIndex >= numCols) {
				throw new ArgumentOutOfRangeException("startingIndex");
			}

			// Starting X for the first column.
			if (startingIndex == 0) {
				this.Columns[0].Location = new PointF(10.0f, 10.0f);
				startingIndex++;
			}

			for (int i = startingIndex; i < numCols; i++) {
				DiagramColumn previousCol = this.Columns[i - 1];
				this.Columns[i].Location = PointF.Offset(previousCol.Location, previousCol.Width, 0.0f);
			}

			this.CheckDiagramWidth();
		}

		// Runs CalculateRowLocations(int) for same purpose.
		internal void CalculateRowLocations(DiagramRow startingRow) {
			this.CalculateRowLocations(this.Rows.IndexOf(startingRow));
		}

		// Runs CalculateColumnLocations(int) for same purpose.
		internal void CalculateColumnLocations(DiagramColumn startingColumn) {
			this.CalculateColumnLocations(this.Columns.IndexOf(startingColumn));
		}

		/// <summary>
		/// The diagram extends 30 units past the last row and column, then grows to include every
		/// visible overlay. For example, a last row at Y 60 with height 40 gives a height of 130.
		/// </summary>
		internal void CheckDiagramSize() {
			float diagramHeight = 0.0f;
			if (this.Rows.Count != 0) {
				DiagramRow row = this.Rows[this.Rows.Count - 1];
				diagramHeight = row.Location.Y + row.Height + 30.0f;
			}
			float diagramWidth = 0.0f;
			if (this.Columns.Count != 0) {
				DiagramColumn col = this.Columns[this.Columns.Count - 1];
				diagramWidth = col.Location.X + col.Width + 30.0f;
			}
			RectangleF finalSize = new RectangleF(0.0f, 0.0f, diagramWidth, diagramHeight);
			foreach (DiagramOverlay overlay in _owner.Overlays) {
				if (overlay.Visible == true) {
					finalSize = RectangleF.Union(finalSize, overlay.Bounds);
				}
			}

			_owner.DiagramSize = finalSize.Size;
		}

		internal void CheckDiagramWidth() {
			this.CheckDiagramSize();
		}

		internal void CheckDiagramHeight() {
			this.CheckDiagramSize();
		}

		internal DiagramBlock FindAdjacentSelectableBlock(DiagramBlock startingBlock, DiagramBlockSearchDirection dir) {
            if (startingBlock == null) {
                return null;
            }

			DiagramBlock retVal = null;
            int maxCols = this.Columns.Count;
            int maxRows = this.Rows.Count;
			List<DiagramColumn> assocColumns = startingBlock.AssociatedColumns;
			List<DiagramRow> assocRows = startingBlock.AssociatedRows;
			bool outOfRange = false;
			// i is the step distance from the block's edge; empty cells and unselectable blocks
			// are skipped until a selectable block is found or the grid edge is reached.
			int i = 1;
			int assocColumnsCount = assocColumns.Count;
            int assocRowsCount = assocRows.Count;

            while (outOfRange == false && 
				   (retVal == null || retVal.IsSelectable == false)) {

                // Index of the column and row to be tested as determined
                // from direction.
				int indexCol = -1;
				int indexRow = -1;

				switch (dir) {
					case DiagramBlockSearchDirection.Left:
						// Horizontal searches follow the block's first row, and vertical searches
						// follow its first column.
						indexCol = assocColumns[0].Index - i;
						indexRow = assocRows[0].Index;
						break;
					case DiagramBlockSearchDirection.Right:
						indexCol = assocColumns[assocColumnsCount - 1].Index + i;
						indexRow = assocRows[0].Index;
						break;
					case DiagramBlockSearchDirection.Up:
						indexCol = assocColumns[0].Index;
						indexRow = assocRows[0].Index - i;
						break;
					case DiagramBlockSearchDirection.Down:
						indexCol = assocColumns[0].Index;
						indexRow = assocRows[assocRowsCount - 1].Index + i;
						break;
				}

				// At the grid edge the loop ends and returns null, since no selectable block was
				// found.
				if (indexCol < 0 || indexRow < 0 || indexCol >= maxCols || indexRow >= maxRows) {
					retVal = null;
					outOfRange = true;
					continue;
				}

				retVal = _blocks[indexRow, indexCol];
				i++;
			}
			return retVal;
		}

		#endregion

		#region Private methods

		// Notifies blocks that the rows have changed.
		private void NotifyAssociatedBlocksOfRowHeightChange(DiagramRow row) {
			int rowIndex = row.Index;
			int numCols = this.Columns.Count;
			for (int i = 0; i < numCols; i++) {
				DiagramBlock block = _blocks[rowIndex, i];
				if (block != null) {
					block.ProcessAssociatedRowHeightChanged();
				}
			}
		}

		// Notifies blocks that the columns have changed.
		private void NotifyAssociatedBlocksOfColumnWidthChange(DiagramColumn column) {
			int columnIndex = column.Index;
			int numRows = this.Rows.Count;
			for (int i = 0; i < numRows; i++) {
				DiagramBlock block = _blocks[i, columnIndex];
				if (block != null) {
					block.ProcessAssociatedColumnWidthChanged();
				}
			}
		}

		private void SetRowCount(int numRows) {
			// A positive difference appends rows at the end, and a negative one removes them from
			// the end, along with any blocks on them.
			int diff = numRows - this.Rows.Count;
			if (diff > 0) {
				// add rows
				for (int i = 0; i < diff; i++) {
					this.AddRow();
				}
			}
			else if (diff < 0) {
				// remove rows
				diff = -diff;
				for (int i = 0; i < diff; i++) {
					this.RemoveRowAt(this.Rows.Count - 1);
				}
			}
		}

		private void SetColumnCount(int numColumns) {
			int diff = numColumns - this.Columns.Count;
			if (diff > 0) {
				// add Columns
				for (int i = 0; i < diff; i++) {
					this.AddColumn();
				}
			}
			else if (diff < 0) {
				// remove Columns
				diff = -diff;
				for (int i = 0; i < diff; i++) {
					this.RemoveColumnAt(this.Columns.Count - 1);
				}
			}
		}

		private void BeginUpdate() {
			if (_owner != null) {
				_owner.BeginUpdate();
			}
		}

		private void EndUpdate() {
			if (_owner != null) {
				_owner.EndUpdate();
			}
		}

		private void RefreshDiagram() {
			if (_owner != null) {
				// An empty rectangle is passed here, unlike the block bounds passed by
				// MarkBlockDirty.
				_owner.RefreshRegion(new RectangleF());
			}			
		}

		#endregion
	}

	/// <summary>
	/// Event args to describe a selection change for diagram blocks.
	/// </summary>
	public class DiagramBlockSelectionChangedEventArgs {
		#region Private members

		private DiagramBlock[] _previouslySelected;
		private DiagramBlock[] _currentlySelected;
		#endregion

		#region Public constructors
		/// <summary>
		/// Instantiates a new instance of this class.
		/// </summary>
		/// <param name="previouslySelected">Previously selected blocks.</param>
		/// <param name="currentlySelected">Currently selected blocks.</param>
		public DiagramBlockSelectionChangedEventArgs(DiagramBlock[] previouslySelected, DiagramBlock[] currentlySelected) {
			_previouslySelected = previouslySelected;
			_currentlySelected = currentlySelected;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the array of diagram blocks that were selected before the selection change.
		/// </summary>
		public DiagramBlock[] PreviouslySelectedBlocks {
			get {
				return _previouslySelected;
			}
		}

		/// <summary>
		/// Gets the array of diagram blocks that are currently selected.
		/// </summary>
		public DiagramBlock[] CurrentlySelectedBlocks {
			get {
				return _currentlySelected;
			}
		}
		#endregion
    }
}
