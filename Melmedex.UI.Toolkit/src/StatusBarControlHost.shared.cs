#region Using Directives

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Drawing;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a StatusBar item that hosts a control.
    /// </summary>
    public partial class StatusBarControlHost : StatusBarItem
    {
        private IStatusBarControlHost _statusBarControlHost;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarControlHost"></see> class.
        /// </summary>
        public StatusBarControlHost(Control c)
        {
            // The toolkit host wraps the given control; Control reads it back through the hosted
            // control's Tag.
            _statusBarControlHost = UIFactory.newStatusBarControlHost(c);
            _statusBarControlHost.Tag = this;
        }

        /// <summary>
        /// Gets the Control associated with the StatusBarControlHost.
        /// </summary>
        public Control Control
        {
            get
            {
                // Returns null if the hosted toolkit control's Tag is not a toolkit Control.
                return _statusBarControlHost.Control.Tag as Control;
            }
        }

        internal override IStatusBarItem InternalStatusBarItem { get { return _statusBarControlHost; } }
    }
}
