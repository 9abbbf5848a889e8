/*
 * Passes a label for the item at a given index to handlers, which can set CancelEdit to reject the
 * edit.
 */
using Melmedex.Utilities.Sdk;
namespace Melmedex.UI.Toolkit
{
    [Published]
    public class LabelEditEventArgs : EventArgs
    {
        private int _itemIndex;
        private string _label;
        private bool _cancel;

        public LabelEditEventArgs(int itemIndex, string label)
        {
            _itemIndex = itemIndex;
            _label = label;
        }

        [Published]
        public int ItemIndex
        {
            get { return _itemIndex; }
        }

        [Published]
        public string Label
        {
            get { return _label; }
        }

        /// <summary>
        /// The only value handlers can write; it starts false, so cancelling needs an explicit set
        /// to true.
        /// </summary>
        [Published]
        public bool CancelEdit
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }      
}
