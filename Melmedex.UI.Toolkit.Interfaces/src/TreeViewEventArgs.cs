/*
 * Event data carrying a single ITreeNode, fixed by the constructor and returned as passed.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class TreeViewEventArgs : EventArgs
    {
        private ITreeNode _node;

        public TreeViewEventArgs(ITreeNode node)
        {
            _node = node;
        }

        public ITreeNode Node
        {
            get
            {
                return _node;
            }
        }
    }
}
