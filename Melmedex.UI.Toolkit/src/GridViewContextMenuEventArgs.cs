/*
 * Carries the data of a context-menu request on a grid: the selected cells and the request
 * location, once in client coordinates and once in global coordinates. The X, Y, GlobalX and
 * GlobalY members only split those two points into their parts.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Contains status data for <see cref="GridView.ContextMenu"/> event.
    /// </summary>
    public class GridViewContextMenuEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the array reference passed in by the grid; the array is not copied.
        /// </summary>
        private GridViewCell[] _selectedCells;
        /// <summary>
        /// Location in the grid's client coordinates, the source of X, Y and Location.
        /// </summary>
        private Point _clientLocation;
        /// <summary>
        /// Location in global coordinates, the source of GlobalX, GlobalY and GlobalLocation.
        /// </summary>
        private Point _globalLocation;

        internal GridViewContextMenuEventArgs(GridViewCell[] selectedCells, Point clientLocation,
            Point globalLocation)
        {
            _selectedCells = selectedCells;
            _clientLocation = clientLocation;
            _globalLocation = globalLocation;
        }

        /// <summary>
        /// Gets an array of the cell locations that are currently selected.
        /// </summary>
        public GridViewCell[] SelectedCells
        {
            get { return _selectedCells; }
        }

        /// <summary>
        /// X and Y are the parts of the client location.
        /// </summary>
        public int X
        {
            get { return _clientLocation.X; }
        }

        public int Y
        {
            get { return _clientLocation.Y; }
        }

        public Point Location
        {
            get { return _clientLocation; }
        }

        /// <summary>
        /// GlobalX and GlobalY are the parts of the global location.
        /// </summary>
        public int GlobalX
        {
            get { return _globalLocation.X; }
        }

        public int GlobalY
        {
            get { return _globalLocation.Y; }
        }

        public Point GlobalLocation
        {
            get { return _globalLocation; }
        }
    }
    
    /// <summary>
    /// Specifies the ContextMenu event handler signature.
    /// </summary>
    public delegate void GridViewContextMenuEventHandler(GridView gridView, GridViewContextMenuEventArgs e);
}
