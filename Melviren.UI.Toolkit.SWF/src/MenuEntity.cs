/*
 * Abstract base requiring each subclass to expose the WinForms ToolStripItem it wraps.
 */
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    public abstract class MenuEntity
    {
        /// <summary>
        /// Internal, so only this assembly's code can reach the wrapped item.
        /// </summary>
        internal abstract ToolStripItem InternalToolStripItem { get; }
    }
}
