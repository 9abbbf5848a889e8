namespace Melmedex.UI.Toolkit
{
  /// <summary>
  /// Represents the arguments of the <see cref="DiagramGridBlock.CellSelectionChanged"/> event.
  /// </summary>
  public class DiagramGridBlockCellSelectionChangedEventArgs
  {
    /// <summary>
    /// Constructs a new instance of <see cref="DiagramGridBlockCellSelectionChangedEventArgs"/>.
    /// </summary>
    /// <param name="previouslySelected">The previously selected cells.</param>
    /// <param name="currentlySelected">The currently selected cells.</param>
    public DiagramGridBlockCellSelectionChangedEventArgs(DiagramGridBlockCell[] previouslySelected, DiagramGridBlockCell[] currentlySelected)
    {
      // The arrays are stored as passed, with no copy and no null check, so later changes to them
      // by the raiser show through both properties.
      _previouslySelected = previouslySelected;
      _currentlySelected = currentlySelected;
    }

    /// <summary>
    /// Gets the cells that were previously selected before the event was raised.
    /// </summary>
    public DiagramGridBlockCell[] PreviouslySelectedCells
    {
      // Returns the stored array itself, so a handler that edits it changes what later handlers
      // see.
      get { return _previouslySelected; }
    }

    /// <summary>
    /// Gets the cells that are selected now.
    /// </summary>
    public DiagramGridBlockCell[] CurrentlySelectedCells
    {
      get { return _currentlySelected; }
    }

    private DiagramGridBlockCell[] _previouslySelected;
    private DiagramGridBlockCell[] _currentlySelected;
  }
}
