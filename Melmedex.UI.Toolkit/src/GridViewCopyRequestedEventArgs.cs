using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Contains status data for <see cref="GridView.CopyRequested"/> event.
    /// </summary>
    public class GridViewCopyRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// The selected cells at the time of the copy request, passed in by the grid.
        /// </summary>
        private GridViewCell[] _selectedCells;
        
        /// <summary>
        /// Indicates whether the event has been handled by the event handler.
        /// </summary>
        private bool _handled;
        
        internal GridViewCopyRequestedEventArgs(GridViewCell[] selectedCells)
        {
            _selectedCells = selectedCells;
        }

        /// <summary>
        /// Gets an array of the cell locations that are currently selected.
        /// </summary>
        public GridViewCell[] SelectedCells
        {
            get { return _selectedCells; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event was handled.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            // A handler sets this to true when it has done the copy itself.
            set { _handled = value; }
        }
    }
    
    /// <summary>
    /// Specifies the CopyRequested event handler signature.
    /// </summary>
    public delegate void GridViewCopyRequestedEventHandler(GridView gridView, GridViewCopyRequestedEventArgs e);
}
