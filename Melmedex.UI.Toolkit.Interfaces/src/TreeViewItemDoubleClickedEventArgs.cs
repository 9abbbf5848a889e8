/*
 * Double-click data for a tree view: the node and the click position in local X and Y and global
 * GlobalX and GlobalY. The constructor sets them once.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class TreeViewItemDoubleClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as passed with no null check, so a handler receives null whenever the caller passed
        /// null.
        /// </summary>
        private ITreeNode _selectedNode;
        private int _x;
        private int _y;
        private int _globalX;
        private int _globalY;

        public TreeViewItemDoubleClickedEventArgs(ITreeNode selectedNode, int x, int y, int globalX, int globalY)
        {
            _selectedNode = selectedNode;
            _x = x;
            _y = y;
            _globalX = globalX;
            _globalY = globalY;
        }

        public ITreeNode SelectedNode
        {
            get
            {
                return _selectedNode;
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
