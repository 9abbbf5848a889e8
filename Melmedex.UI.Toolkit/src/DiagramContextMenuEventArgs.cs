using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit {
    /// <summary>
    /// Provides data for the Diagram.ContextMenuRequested event.
    /// </summary>
    public class DiagramContextMenuEventArgs : EventArgs {
        private DiagramBlock[] _selectedBlocks;
        private DiagramLink[] _selectedLinks;
        /// <summary>
        /// Client coordinates are relative to the diagram control, while the global location is in
        /// screen coordinates; placing a menu usually needs the screen point.
        /// </summary>
        private Point _clientLocation;
        private Point _globalLocation;

        /// <summary>
        /// The arrays are held as given, not copied, so handlers see and can change the same arrays
        /// the caller passed in.
        /// </summary>
        internal DiagramContextMenuEventArgs(DiagramBlock[] selectedBlocks, DiagramLink[] selectedLinks, Point clientLocation, Point globalLocation) {
            _selectedBlocks = selectedBlocks;
            _selectedLinks = selectedLinks;
            _clientLocation = clientLocation;
            _globalLocation = globalLocation;
        }

        /// <summary>
        /// Gets the collection of selected blocks.
        /// </summary>
        public DiagramBlock[] SelectedBlocks {
            get {
                return _selectedBlocks;
            }
        }

        /// <summary>
        /// Gets the collection of selected links.
        /// </summary>
        public DiagramLink[] SelectedLinks {
            get {
                return _selectedLinks;
            }
        }

        /// <summary>
        /// Gets the total number of selected items, including blocks and links.
        /// </summary>
        public int SelectedItemCount {
            get {
                // Both arrays must be non-null, even when nothing is selected, or this throws; one
                // block and two links give 3.
                return _selectedBlocks.Length + _selectedLinks.Length;
            }
        }

        /// <summary>
        /// Gets the x-coordinate of the mouse pointer location at the time 
        /// the event is raised, in client coordinates.
        /// </summary>
        public int X {
            get {
                return _clientLocation.X;
            }
        }

        /// <summary>
        /// Gets the y-coordinate of the mouse pointer location at the time 
        /// the event is raised, in client coordinates.
        /// </summary>
        public int Y {
            get {
                return _clientLocation.Y;
            }
        }

        /// <summary>
        /// Gets the location of the cursor position in client coordinates.
        /// </summary>
        public Point Location {
            get {
                return _clientLocation;
            }
        }

        /// <summary>
        /// Gets the screen x-coordinate of the mouse pointer location at the time 
        /// the event is raised, in screen coordinates.
        /// </summary>
        public int GlobalX {
            get {
                return _globalLocation.X;
            }
        }

        /// <summary>
        /// Gets the screen y-coordinate of the mouse pointer location at the time 
        /// the event is raised, in screen coordinates.
        /// </summary>
        public int GlobalY {
            get {
                return _globalLocation.Y;
            }
        }

        /// <summary>
        /// Gets the location of the cursor position in screen coordinates.
        /// </summary>
        public Point GlobalLocation {
            get {
                return _globalLocation;
            }
        }
    }
}
