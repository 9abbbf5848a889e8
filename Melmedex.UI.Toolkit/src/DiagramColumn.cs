namespace Melmedex.UI.Toolkit {
	using Drawing;

	/// <summary>
	/// A column of a Diagram.
	/// </summary>
	public class DiagramColumn {

		#region Private members

		private DiagramBlockCollection _owner;
		private PointF _location;
		private float _width;
		private bool _isPreview;

		#endregion

		#region Construction

		/// <summary>
		/// Constructs a DiagramColumn.
		/// </summary>
		/// <param name="owner">DiagramBlockCollection that owns this column.</param>
		internal DiagramColumn(DiagramBlockCollection owner) {
			_owner = owner;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the width of this DiagramColumn.
		/// </summary>
		public float Width {
			get {
				return _width;
			}
			set {
				// An actual change restacks the columns after this one and notifies the blocks in
				// it.
				if (value != _width) {
					_width = value;
					if (_owner != null) {
						_owner.NotifyOfColumnWidthChange(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets the index of this DiagramColumn, or -1 if it has no owner.
		/// </summary>
		public int Index {
			get {
				if (_owner == null) {
					return -1;
				}
				// This is a linear search, which costs O(n) per call.
				return _owner.Columns.IndexOf(this);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this DiagramColumn is a preview column.
		/// </summary>
		public bool IsPreview {
			get {
				return _isPreview;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Gets or sets the starting location of this DiagramColumn.
		/// </summary>
		internal PointF Location {
			get {
				return _location;
			}
			set {
				_location = value;
			}
		}

		/// <summary>
		/// Gets or sets the DiagramBlockCollection that owns this column.
		/// </summary>
		/// <returns>DiagramBlockCollection that owns this column.</returns>
		internal DiagramBlockCollection Owner {
			get {
				return _owner;
			}
			set {
				if (!object.ReferenceEquals(_owner, value)) {
					_owner = value;
				}
			}
		}

		/// <summary>
		/// Returns true if inputPoint is in between this item's start and end X. 
		/// </summary>
		/// <param name="point">Point to test against.</param>
		/// <returns>Returns true if inputPoint is in between this item's start and end X.</returns>
		internal bool HitDetect(PointF point) {
			float startX = _location.X;
			float endX = startX + _width;
			float pointX = point.X;
			if (pointX >= startX && pointX <= endX) {
				return true;
			}
			return false;
		}

		// Column width should only be affected by values inside the column.
		// This is to be called from the diagram block.
		internal bool CheckWidth(int startRow, int endRow) {
			if (_owner == null || _owner.Owner == null || _owner.Owner.Font == null) {
				return false;
			}

			float maxWidth = 0.0f;
			int columnIndex = this.Index;

			// endRow is inclusive. Callers pass Rows.Count - 1 to scan the whole column.
			for (int i = startRow; i <= endRow; i++) {
				DiagramBlock block = _owner.Owner.Blocks[i, columnIndex];
				if (block != null) {
					SizeF preferredSize = block.InternalGetPreferredSizeWithBuffer();
					if (preferredSize.Width > maxWidth) {
						maxWidth = preferredSize.Width;
					}
				}
			}
			
			// The width is the largest padded preferred width among the blocks in this column, or
			// 0 if the column is empty.
			if (this.Width != maxWidth) {
                this.Width = maxWidth;
				// Column width has changed.
				return true;
			}
            return false;
		}

		internal void SetIsPreview(bool value) {
			_isPreview = value;
		}
		#endregion
	}
}
