/*
 * Row holding the column header cells. It starts hidden, 25 high at Y 0, and its auto-size mode is
 * fixed at AllCells. It tells the grid's cell collection when its visibility or height changes.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for GridViewHeaderRow.
	/// </summary>
	internal class GridViewHeaderRow : GridViewRow
	{
		private bool _visible;
		internal GridViewHeaderRow(GridView gridView) :
			base(gridView)
		{
			SetHeight(25, false);
			YCoordinate = 0;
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
					YCoordinate = 0;

				ParentGridView.Cells.OnHeaderRowVisibilityChanged();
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

		/// <summary>
		/// The base is told not to notify, so only the header-row height handler hears of changes.
		/// An unchanged height returns at once.
		/// </summary>
		protected internal override void SetHeight(float height, bool sendOutNotificationOfChange)
		{
			if (Height == height)
				return;

			base.SetHeight(height, false);
			if (sendOutNotificationOfChange)
			{
				if (ParentGridView != null)
					ParentGridView.Cells.OnHeaderRowHeightChange();
			}
		}

		/// <summary>
		/// The preferred height is the tallest minimum height among the header cells of columns
		/// startCol to endCol inclusive. For example, minimum heights 18 and 22 give 22, and no
		/// header cells give 0.
		/// </summary>
		protected override float GetPreferredHeight(int startCol, int endCol, GridViewAutoSizeMode autoSizeMode)
		{
			float largestHeight = 0;
			for (int i = startCol; i <= endCol; i++)
			{
				GridViewCell cell = ParentGridView.Columns[i].HeaderCell;
				if (cell != null)
				{
					SizeF cellMinSize = cell.GetMinSize();
					if (cellMinSize.Height > largestHeight)
						largestHeight = cellMinSize.Height;
				}
			}
			return largestHeight;
		}
	}
}
