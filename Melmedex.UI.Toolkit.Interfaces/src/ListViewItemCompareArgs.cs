/*
 * Event data for IListViewCallback.OnItemCompare, with two list items and an int Result that a
 * handler fills in.
 */
using Melmedex.UI.Toolkit.Drawing;
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class ListViewItemCompareArgs : EventArgs
    {
        private IListViewItem _x;
        private IListViewItem _y;
        /// <summary>
        /// The constructor does not set it, so Result reads 0 until a handler assigns a value.
        /// </summary>
        private int _result;

        public ListViewItemCompareArgs(IListViewItem x, IListViewItem y)
        {
            _x = x;
            _y = y;
        }

        public int Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
            }
        }

        public IListViewItem ItemX
        {
            get
            {
                return _x;
            }
        }

        public IListViewItem ItemY
        {
            get
            {
                return _y;
            }
        }
    }
}
