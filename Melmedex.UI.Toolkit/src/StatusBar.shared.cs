/*
 * Wraps a toolkit status bar interface in a public control that exposes its grip setting and a
 * typed list of items. The constructor registers a callback that points back at this wrapper. It
 * then builds the item collection over the interface's own item list, and only after that runs
 * control initialization.
 */
#region Using Directives

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities;

#endregion

namespace Melmedex.UI.Toolkit
{
    [Published]
    public partial class StatusBar : Control
    {
        private IStatusBar _statusBar;
        private StatusBarItemCollection _items;

        internal StatusBar(IStatusBar statusBar)
        {
            _statusBar = statusBar;
            _statusBar.SetCallbackObject(new Callback(this));

            // The collection keeps no items of its own, so every change made through Items goes
            // straight to the interface's list.
            _items = new StatusBarItemCollection(_statusBar.Items);

            InitializeControl();
        }

        [Published]
        public bool ShowGrip
        {
            get
            {
                return _statusBar.ShowGrip;
            }
            set
            {
                _statusBar.ShowGrip = value;
            }
        }

        [Published]
        public StatusBarItemCollection Items
        {
            get
            {
                return _items;
            }
        }

        internal override IControl InternalControl { get { return _statusBar; } }

        private class Callback : Control.ControlCallback, IStatusBarCallback
        {
            private StatusBar _callback;

            internal Callback(StatusBar callback) : base(callback)
            {
                _callback = callback;
            }
        }
    }
}
