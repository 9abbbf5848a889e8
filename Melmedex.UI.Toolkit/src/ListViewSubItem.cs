/*
 * Wraps one native subitem, linking the two through the native Tag in the constructor, and
 * forwards text, font and colours to it. Its own Tag field holds caller data apart from that link.
 */
using Melmedex.Utilities.Sdk;
using IListViewSubItem = Melmedex.UI.Toolkit.Interfaces.IListViewSubItem;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ListViewSubItem
    {
        IListViewSubItem _subItem;
        object  _tag;

        /// <summary>
        /// ListViewItem creates the wrapper for subitem 0 through this constructor, which stores
        /// the new wrapper in the native Tag.
        /// </summary>
        internal ListViewSubItem(IListViewSubItem subItem)
        {
            _subItem = subItem;
            _subItem.Tag = this;
        }

        [Published]
        public string Text
        {
            get { return _subItem.Text; }
            set { _subItem.Text = value; }
        }

        [Published]
        public Melmedex.UI.Toolkit.Drawing.Font Font
        {
            get { return new Melmedex.UI.Toolkit.Drawing.Font(_subItem.Font); }
            // Each read returns a new Font wrapper; a null value throws NullReferenceException at
            // value.InternalObject.
            set { _subItem.Font = value.InternalObject; }
        }

        /// <summary>
        /// Caller data only; the native Tag stays pointed at this wrapper.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [Published]
        public Melmedex.Utilities.Color ForeColor
        {
            get { return _subItem.ForeColor; }
            set { _subItem.ForeColor = value; }
        }

        [Published]
        public Melmedex.Utilities.Color BackColor
        {
            get { return _subItem.BackColor; }
            set { _subItem.BackColor = value; }
        }

        internal IListViewSubItem InternalObject
        {
            get { return _subItem; }
        }
    }
}
