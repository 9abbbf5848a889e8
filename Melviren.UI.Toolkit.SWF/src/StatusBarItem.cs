using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents an item in a <see cref="StatusBar"/>.
    /// </summary>
    public abstract class StatusBarItem : IStatusBarItem
    {
        /// <summary>
        /// Implement in sub classes to return the underlying tool strip item.
        /// </summary>
        internal abstract ToolStripItem InternalToolStripItem { get; }

        private object _tag;
        /// <summary>
        /// Gets or sets the object that contains data about this item.
        /// <para>
        /// For internal use only.
        /// </para>
        /// </summary>
        public object Tag { get { return _tag; } set { _tag = value; } }

        public IStatusBar Parent
        {
            get
            {
                // Returns null while the item is not on a strip, or when the strip's Tag is not a
                // StatusBar.
                ToolStrip parent = this.InternalToolStripItem.GetCurrentParent();
                if (null == parent)
                    return null;

                return parent.Tag as StatusBar;
            }
        }

        public void Dispose()
        {
            // Disposes only the native tool strip item; this wrapper keeps no other resources.
            InternalToolStripItem.Dispose();
        }

        public bool IsDisposed
        {
            get { return InternalToolStripItem.IsDisposed; }
        }

    }
}
