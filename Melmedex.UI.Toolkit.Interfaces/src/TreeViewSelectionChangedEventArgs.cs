/*
 * Tree selection change data with the full selection and the nodes added to and removed from it.
 * Each is an ITreeNode array assigned through its property after construction.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class TreeViewSelectionChangedEventArgs : EventArgs
    {
        private ITreeNode[] _selectedNodes;
        private ITreeNode[] _addedNodes;
        private ITreeNode[] _removedNodes;

        /// <summary>
        /// The constructor sets nothing, so all three arrays stay null until assigned. Readers must
        /// allow for null, which is distinct from an empty array.
        /// </summary>
        public TreeViewSelectionChangedEventArgs()
        { }

        public ITreeNode[] SelectedNodes
        {
            get
            {
                return _selectedNodes;
            }
            set
            {
                _selectedNodes = value;
            }
        }

        public ITreeNode[] AddedNodes
        {
            get
            {
                return _addedNodes;
            }
            set
            {
                _addedNodes = value;
            }
        }

        public ITreeNode[] RemovedNodes
        {
            get
            {
                return _removedNodes;
            }
            set
            {
                _removedNodes = value;
            }
        }
    }
}
