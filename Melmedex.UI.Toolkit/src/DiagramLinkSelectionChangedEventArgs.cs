namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for DiagramLinkSelectionChangedEventhArgs.
	/// </summary>
	public class DiagramLinkSelectionChangedEventArgs
	{
		private DiagramLink[] _previouslySelected = null;
		private DiagramLink[] _currentlySelected = null;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="previouslySelected">Links Previously Selected</param>
		/// <param name="currentlySelected">Currently Selected Links</param>
		public DiagramLinkSelectionChangedEventArgs(DiagramLink[] previouslySelected, DiagramLink[] currentlySelected)
		{
			_previouslySelected = previouslySelected;
			_currentlySelected = currentlySelected;
		}
		
		/// <summary>
		/// Previously Selected Links
		/// </summary>
		public DiagramLink[] PreviouslySelectedLinks
		{ get { return _previouslySelected; } }
		
		/// <summary>
		/// Currently Selected Links
		/// </summary>
		public DiagramLink[] CurrentlySelectedLinks
		{ get { return _currentlySelected; } }
	}
}
