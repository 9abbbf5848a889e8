/*
 * Holds the vertical layout of one row in a block grid: its top location and height. Height
 * changes are reported to the owning collection. CheckHeight recomputes the height from the blocks
 * in a range of the row's columns, and HitDetect and the row's index are derived from the owner.
 */
namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Represents a row in a DiagramBlockCollection
	/// </summary>
	public class DiagramRow
	{
		private DiagramBlockCollection _owner;
		private Drawing.PointF _location;
		private float _height;
		private bool _isPreview;
		
		internal DiagramRow(DiagramBlockCollection owner)
		{
			_owner = owner;
		}
		
		/// <summary>
		/// The height of the row
		/// </summary>
		public float Height
		{
			get {return _height;}
			set
			{
				// Setting the same value does nothing. Otherwise the owner is notified after the
				// new height is stored.
				if (value != _height)
				{
					_height = value;
					if (_owner != null)
					{
						_owner.NotifyOfRowHeightChange(this);
					}
				}
			}
		}
		
		/// <summary>
		/// The index of the row in its owning collection
		/// </summary>
		public int Index
		{
			get
			{
				if (_owner == null)
				{
					return -1;
				}
				
				// The index is found by a linear search, so it changes whenever rows are inserted
				// or removed before this one.
				return _owner.Rows.IndexOf(this);
			}
		}
		
		/// <summary>
		/// Whether or not the row is a preview row
		/// </summary>
		public bool IsPreview
		{
			get {return _isPreview;}
		}

		internal Drawing.PointF Location
		{
			get { return _location; }
			set { _location = value; }
		}
		
		internal DiagramBlockCollection Owner
		{
			get {return _owner;}
			set
			{
				if (_owner != value)
				{
					_owner = value;
				}
			}
		}
		
		/// <summary>
		/// Only Y is tested, and both edges count as inside. A row at Y 20 with height 10 therefore
		/// matches 20 through 30.
		/// </summary>
		internal bool HitDetect(Drawing.PointF point)
		{
			var top = _location.Y;
			var bottom = top + _height;
			var y = point.Y;
			
			if(y >= top && y <= bottom)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The new height is the tallest buffered preferred height among the blocks from
		/// startColumn through endColumn, both included. Empty cells are skipped, so a row with no
		/// blocks gets height 0. Returns true only when the height changed.
		/// </summary>
		internal bool CheckHeight(int startColumn, int endColumn)
		{
			if (_owner == null || _owner.Owner == null || _owner.Owner.Font == null)
			{
				return false;
			}

			var height = 0.0f;
			
			var rowIndex = Index;
			
			for (var i = startColumn; i <= endColumn; i++)
			{
				var block = _owner.Owner.Blocks[rowIndex, i];
				if (block != null)
				{
					var blockSize = block.InternalGetPreferredSizeWithBuffer();
					if(blockSize.Height > height)
					{
						height = blockSize.Height;
					}
				}
			}
			
			if (Height != height)
			{
				Height = height;
				return true;
			}
			
			return false;
		}
		
		internal void SetIsPreview(bool value)
		{
			_isPreview = value;
		}
	}
}
