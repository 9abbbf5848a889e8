using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Represents a separator line between the entries of a menu.
    /// </summary>
    public class MenuSeparator : MenuEntity, IMenuSeparator
    {
        private SWF.ToolStripSeparator _separator;
        private object _tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuSeparator()
        {
            _separator = new SWF.ToolStripSeparator();
            // The native item points back to this wrapper, as Menu does.
            _separator.Tag = this;
        }

        /// <summary>
        /// Reads the separator's own visible flag, since the native Visible is false while the
        /// menu is closed.
        /// </summary>
        public bool Visible
        {
            get { return _separator.Available; }
            set { _separator.Available = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        internal override SWF.ToolStripItem InternalToolStripItem
        {
            get { return _separator; }
        }
    }
}
