using System;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents a wrapper around UI Toolkit SWF control. 
    /// Allowing <see cref="Control"/> to be added to the status bar
    /// </summary>
    public class StatusBarControlHost : StatusBarItem, IStatusBarControlHost
    {
        private ToolStripControlHost _statusBarControlHost;
        private Control _ctrl;
        public StatusBarControlHost(IControl c)
        {
            // Only this toolkit's own controls are accepted, since the native control they wrap is
            // what gets hosted.
            _ctrl = c as Control;
            if (null == _ctrl)
                throw new ArgumentException("Unknown or invalid control type.");

            _statusBarControlHost = new ToolStripControlHost(_ctrl.InternalSWFControl);
            _statusBarControlHost.Tag = this;
        }

        /// <summary>
        /// Gets the custom control that you want to host on the status bar.
        /// </summary>
        public IControl Control { get { return _statusBarControlHost.Control.Tag as IControl; } }

        public ToolStripControlHost InternalObject { get { return _statusBarControlHost; } }

        internal override ToolStripItem InternalToolStripItem
        {
            get { return _statusBarControlHost; }
        }

    }
}
