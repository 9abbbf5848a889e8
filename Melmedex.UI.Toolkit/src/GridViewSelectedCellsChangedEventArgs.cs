using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for the <see cref="GridView.SelectedCellsChanged"/> event.
    /// </summary>
    public class GridViewSelectedCellsChangedEventArgs : EventArgs
    {
        // private fields

        private GridView.SelectedGridViewCellCollection _selectedCells;

        // Constructors

        internal GridViewSelectedCellsChangedEventArgs(GridView.SelectedGridViewCellCollection selectedCells)
        {
            // The collection is stored as given, so handlers see it as it is when they read it.
            _selectedCells = selectedCells;
        }

        /// <summary>
        /// Gets a <see cref="GridView.SelectedGridViewCellCollection"/> that contains the selected <see cref="GridViewCell"/>.
        /// </summary>
        public GridView.SelectedGridViewCellCollection SelectedCells
        {
            get { return _selectedCells; }
        }
    }
}
