/*
 * Tree view context menu data: the selected nodes, a RequestedBy value, and the position as local
 * X and Y and global GlobalX and GlobalY. The constructor sets everything once, and every property
 * is read-only afterwards.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class TreeViewContextMenuEventArgs : EventArgs
    {
        /// <summary>
        /// The array reference is kept as passed, so the getter returns the caller's own array and
        /// any later change to its elements shows through.
        /// </summary>
        private ITreeNode[] _selectedNodes;
        private RequestedBy _requestedBy;
        private int _x;
        private int _y;
        private int _globalX;
        private int _globalY;

        public TreeViewContextMenuEventArgs(ITreeNode[] selectedNodes, RequestedBy requestedBy, int x, int y, int globalX, int globalY)
        {
            _selectedNodes = selectedNodes;
            _requestedBy = requestedBy;
            _x = x;
            _y = y;
            _globalX = globalX;
            _globalY = globalY;
        }

        public ITreeNode[] SelectedNodes
        {
            get
            {
                return _selectedNodes;
            }
        }

        public RequestedBy RequestedBy
        {
            get
            {
                return _requestedBy;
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
    }
}
