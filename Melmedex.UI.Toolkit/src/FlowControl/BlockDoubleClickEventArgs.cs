/*
 * Carries the double-clicked block and the pointer position for BlockDoubleClick.
 * FlowControl.OnMouseDoubleClick builds it after hit-testing in world coordinates.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.FlowControl
{
    public class BlockDoubleClickEventArgs
    {
        /// <summary>
        /// location is the control-relative mouse position and globalLocation the global one, both
        /// taken unchanged from the mouse event args. Neither is the world point used for the hit
        /// test.
        /// </summary>
        public BlockDoubleClickEventArgs(Block selectedBlock, Point location, Point globalLocation)
        {
            this._selectedBlock = selectedBlock;
            this._location = location;
            this._globalLocation = globalLocation;
        }

        public Block SelectedBlock
        {
            get
            {
                return this._selectedBlock;
            }
        }

        public Point Location
        {
            get
            {
                return this._location;
            }
        }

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
                return _location.Y;
            }
        }

        public Point GlobalLocation
        {
            get
            {
                return this._globalLocation;
            }
        }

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
                return _globalLocation.Y;
            }
        }

        private Block _selectedBlock;
        private Point _location;
        private Point _globalLocation;
    }
}
