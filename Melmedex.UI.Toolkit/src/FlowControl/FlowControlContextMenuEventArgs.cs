/*
 * Bundles what a context-menu handler needs: the current selection, the highlighted block and
 * link, and the pointer position in control and global coordinates. FlowControl hands it to
 * BeforeShowContextMenu subscribers through OnBeforeShowContextMenu. Every value is fixed by the
 * constructor and exposed read-only, and the arrays are stored as passed rather than copied.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.FlowControl
{
    public class FlowControlContextMenuEventArgs
    {
        private Block[] _selectedBlocks;
        private Link[] _selectedLinks;
        private Block _highlightedBlock;
        private Link _highlightedLink;
        private Point _location;
        private Point _globalLocation;

        /// <summary>
        /// location feeds X, Y and Location, while globalLocation feeds GlobalX, GlobalY and
        /// GlobalLocation. Any argument may be passed as null or empty, since nothing here checks
        /// them.
        /// </summary>
        public FlowControlContextMenuEventArgs( Block[] selectedBlocks, Link[] selectedLinks,
                                                Block highlightedBlock, Link highlightedLink,
                                                Point location, Point globalLocation)
        {
            this._selectedBlocks = selectedBlocks;
            this._selectedLinks = selectedLinks;
            this._highlightedBlock = highlightedBlock;
            this._highlightedLink = highlightedLink;
            this._location = location;
            this._globalLocation = globalLocation;
        }

        #region Properties

        public Block[] SelectedBlocks
        {
            get
            {
                return this._selectedBlocks;
            }
        }

        public Link[] SelectedLinks
        {
            get
            {
                return this._selectedLinks;
            }
        }

        public Block HighlightedBlock
        {
            get
            {
                return this._highlightedBlock;
            }
        }

        public Link HighlightedLink
        {
            get
            {
                return this._highlightedLink;
            }
        }

        /// <summary>
        /// X and Y are shorthand for the parts of Location, so they always agree with it.
        /// </summary>
        public int X
        {
            get
            {
                return this._location.X;
            }
        }

        public int Y
        {
            get
            {
                return this._location.Y;
            }
        }

        public Point Location
        {
            get
            {
                return this._location;
            }
        }

        /// <summary>
        /// GlobalX and GlobalY likewise mirror GlobalLocation.
        /// </summary>
        public int GlobalX
        {
            get
            {
                return this._globalLocation.X;
            }
        }

        public int GlobalY
        {
            get
            {
                return this._globalLocation.Y;
            }
        }

        public Point GlobalLocation
        {
            get
            {
                return this._globalLocation;
            }
        }
        #endregion
    }
}
