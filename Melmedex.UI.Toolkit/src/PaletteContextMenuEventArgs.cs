using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for the <see cref="Melmedex.UI.Toolkit.Palette.BeforeShowContextMenu"/> event.
    /// </summary>
    public class PaletteContextMenuEventArgs
    {
        /// <summary>
        /// The client and global points are stored as given; the getters below only read them back.
        /// </summary>
        internal PaletteContextMenuEventArgs(PaletteItem selectedItem, Point clientLocation, Point globalLocation)
        {
            _selectedItem = selectedItem;
            _clientLocation = clientLocation;
            _globalLocation = globalLocation;
        }

        /// <summary>
        /// Gets the current selected item in the palette.
        /// </summary>
        /// <remarks>
        /// Gets the current selected item in the palette, <see cref="Melmedex.UI.Toolkit.Palette.SelectedItem"/>.
        /// </remarks>
        public PaletteItem SelectedItem
        {
            get
            {
                // This is the palette's selection when the event was raised, which may differ from
                // the item under the cursor.
                return _selectedItem;
            }
        }

        /// <summary>
        /// Gets the horizontal client position in the window in which the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The horizontal client position of the mouse cursor in pixels.</remarks>
        public int X
        {
            get
            {
                return _clientLocation.X;
            }
        }

        /// <summary>
        /// Gets the vertical client position in the window in which the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The vertical client position of the mouse cursor in pixels.</remarks>
        public int Y
        {
            get
            {
                return _clientLocation.Y;
            }
        }

        /// <summary>
        /// Gets the client position in the window in which the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The client position of the mouse cursor in pixels.</remarks>
        public Point Location
        {
            get
            {
                return _clientLocation;
            }
        }

        /// <summary>
        /// Gets the horizontal global window position where the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The horizontal global window position of the mouse cursor in pixels.</remarks>
        public int GlobalX
        {
            get
            {
                return _globalLocation.X;
            }
        }

        /// <summary>
        /// Gets the vertical global window position where the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The vertical global window position of the mouse cursor in pixels.</remarks>
        public int GlobalY
        {
            get
            {
                return _globalLocation.Y;
            }
        }

        /// <summary>
        /// Gets the global window position where the mouse cursor was clicked.
        /// </summary>
        /// <remarks>The global window position of the mouse cursor in pixels.</remarks>
        public Point GlobalLocation
        {
            get
            {
                return _globalLocation;
            }
        }

        #region Private members

        private PaletteItem _selectedItem;
        private Point _clientLocation;
        private Point _globalLocation;

        #endregion
    }
}
