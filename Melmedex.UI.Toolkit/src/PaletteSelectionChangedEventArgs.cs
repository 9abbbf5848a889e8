namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides events for the <see cref="PaletteControl.SelectedPaletteItemChanged"/> event.
    /// </summary>
    public class PaletteSelectionChangedEventArgs
    {
        private PaletteItem _prevSelection;
        private PaletteItem _curSelection;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteSelectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="prevSelection">The PaletteItem previously selected.</param>
        /// <param name="curSelection">The current Palette selection.</param>
        public PaletteSelectionChangedEventArgs(PaletteItem prevSelection, PaletteItem curSelection)
        {
            _prevSelection = prevSelection;
            _curSelection = curSelection;
        }

        /// <summary>
        /// Gets the current selection
        /// </summary>
        public PaletteItem CurrentSelection
        {
            get { return _curSelection; }
        }

        /// <summary>
        /// Gets the previous selection
        /// </summary>
        public PaletteItem PreviousSelection
        {
            get { return _prevSelection; }
        }
    }
}
