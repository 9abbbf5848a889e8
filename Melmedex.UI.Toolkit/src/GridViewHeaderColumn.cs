/*
 * Column holding the row header cells. It starts hidden, 45 wide at X 0, and its auto-size mode is
 * fixed at AllCells. It tells the grid's cell collection when its visibility or width changes.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for GridViewHeaderColumn.
	/// </summary>
	internal class GridViewHeaderColumn : GridViewColumn
	{
		bool _visible = false;

		internal GridViewHeaderColumn(GridView gridView) :
			base(gridView)
		{
			SetWidth(45, false);
			XCoordinate = 0;
		}

		public override bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				if (value == Visible)
					return;

				_visible = value;
				if (!_visible)
					XCoordinate = 0;

				ParentGridView.Cells.OnHeaderColumnVisibiltyChanged();
			}
		}

		public override GridViewAutoSizeMode AutoSizeMode
		{
			get
			{
				return GridViewAutoSizeMode.AllCells;
			}
			set
			{
				// The auto-size mode cannot be changed; setting any value throws.
				throw new NotSupportedException();
			}
		}

		protected internal override void SetWidth(float width, bool sendOutNotificationOfChange)
		{
			// The base is always told not to notify, so only this override reports width changes,
			// and only to the header-column handler. An unchanged width does nothing.
			if (Width == width)
				return;
			base.SetWidth(width, false);
			if (sendOutNotificationOfChange)
			{
				if (ParentGridView != null)
					ParentGridView.Cells.OnHeaderColumnWidthChange();
			}
		}

		/// <summary>
		/// The preferred width is the widest minimum size among the header cells of rows startRow
		/// to endRow inclusive, or 0 when there are none.
		/// </summary>
		protected override float GetPreferredWidth(int startRow, int endRow, GridViewAutoSizeMode autoSizeMode)
		{
			float largestWidth = 0;
			for (int i = startRow; i <= endRow; i++)
			{
				GridViewCell cell = ParentGridView.Rows[i].HeaderCell;
				if (cell != null)
				{
					SizeF cellMinSize = cell.GetMinSize();
					if (cellMinSize.Width > largestWidth)
						largestWidth = cellMinSize.Width;
				}
			}
			return largestWidth;
		}

	}
}
