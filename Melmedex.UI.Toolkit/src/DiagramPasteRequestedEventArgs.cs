using System;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for DiagramPasteRequestedEventArgs.
	/// </summary>
	public class DiagramPasteRequestedEventArgs : EventArgs
	{
		private IDiagramItem[] _selectedItems;
		private bool _handled;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedItems">Items to be passed in with the event</param>
		internal DiagramPasteRequestedEventArgs(IDiagramItem[] selectedItems)
		{
			_selectedItems = selectedItems;
		}
		
		/// <summary>
		/// Currently selected items
		/// </summary>
		public IDiagramItem[] SelectedItems
		{
			get { return _selectedItems; }
		}
		
		/// <summary>
		/// Set to true if the user handled the request
		/// </summary>
		public bool Handled 
		{
			get { return _handled; }
			set { _handled = value; }
		}
	}
}
