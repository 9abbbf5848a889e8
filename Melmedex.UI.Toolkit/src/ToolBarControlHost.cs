/*
 * Places an arbitrary Control on a toolbar. The constructor passes the control's backend
 * InternalControl to UIFactory, sets the host's backend Tag to this wrapper and registers a
 * Callback. Enabled, Visible and ToolTipText forward to the host backend, and InternalToolBarItem
 * exposes it for Bounds, Dispose and collection lookups.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class ToolBarControlHost: ToolBarItem
    {
        private IToolBarControlHost _controlHost;

        /// <summary>
        /// ctrl must not be null, since its InternalControl is read at once. The host wraps the
        /// control's backend, not the Control wrapper.
        /// </summary>
        public ToolBarControlHost(Control ctrl)
        {
            _controlHost = UIFactory.newToolBarControlHost(ctrl.InternalControl);
            _controlHost.Tag = this;
            _controlHost.SetCallbackObject(new Callback(this));
        }

        public bool Enabled
        {
            set
            {
                _controlHost.Enabled = value;
            }

            get
            {
                return _controlHost.Enabled;
            }
        }

        public bool Visible
        {
            set
            {
                _controlHost.Visible = value;
            }

            get
            {
                return _controlHost.Visible;
            }
        }

        public String ToolTipText
        {
            set
            {
                _controlHost.ToolTipText = value;
            }

            get
            {
                return _controlHost.ToolTipText;
            }
        }
        private class Callback : IToolBarControlHostCallback
        {
            ToolBarControlHost _callback;

            internal Callback(ToolBarControlHost callback)
            {
                _callback = callback;
            }
        }

        internal IToolBarControlHost InternalObject
        {
            get
            {
                return _controlHost;
            }
        }

        internal override IToolBarItem InternalToolBarItem
        {
            get
            {
                return this.InternalObject;
            }
        }
    }
}
