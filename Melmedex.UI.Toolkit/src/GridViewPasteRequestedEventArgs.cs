/*
 * Event data for a paste request, holding the cells that were selected and a Handled flag that
 * handlers can set.
 */
using System;

namespace Melmedex.UI.Toolkit
{
	public class GridViewPasteRequestedEventArgs : EventArgs
	{
		GridViewCell[] _selectedCells;
		bool _handled;

		internal GridViewPasteRequestedEventArgs(GridViewCell[] selectedCells)
		{
			_selectedCells = selectedCells;
		}

		public GridViewCell[] SelectedCells
		{
			get
			{
				return _selectedCells;
			}
		}

		public bool Handled
		{
			get
			{
				return _handled;
			}
			set
			{
				_handled = value;
			}
		}
	}
}
