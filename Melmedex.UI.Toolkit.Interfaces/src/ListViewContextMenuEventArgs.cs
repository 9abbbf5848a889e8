/*
 * Event data for IListViewCallback.OnBeforeShowContextMenu. It holds the selected indices and the
 * request position in two coordinate sets: local X and Y, and global GlobalX and GlobalY. The
 * constructor fixes every value, and the Point properties build a new Point from the stored
 * integers on each read.
 */
using Melmedex.UI.Toolkit.Drawing;
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class ListViewContextMenuEventArgs : EventArgs
    {
        private ISelectedListViewIndicesCollection _selectedIndices;
        private int _x;
        private int _y;
        private int _globalX;
        private int _globalY;

        public ListViewContextMenuEventArgs(ISelectedListViewIndicesCollection selectedIndices, int x, int y, int globalX, int globalY)
        {
            _selectedIndices = selectedIndices;
            _x = x;
            _y = y;
            _globalX = globalX;
            _globalY = globalY;
        }

        public ISelectedListViewIndicesCollection SelectedIndices
        {
            get
            {
                return _selectedIndices;
            }
        }

        public int X
        {
            get
            {
                return _x;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
        }

        /// <summary>
        /// For x = 12 and y = 30 this returns a Point of (12, 30). GlobalLocation does the same
        /// with the global pair.
        /// </summary>
        public Point Location
        {
            get
            {
                return new Point(_x, _y);
            }
        }

        public int GlobalX
        {
            get
            {
                return _globalX;
            }
        }

        public int GlobalY
        {
            get
            {
                return _globalY;
            }
        }

        public Point GlobalLocation
        {
            get
            {
                return new Point(_globalX, _globalY);
            }
        }
    }
}
