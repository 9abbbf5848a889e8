/*
 * Lets tooltip handlers cancel: Cancel starts at the constructor's value, and any handler may
 * change it afterwards.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ToolTipEventArgs : EventArgs
    {
        private bool _cancel;
        public ToolTipEventArgs(bool cancel)
        {
            _cancel = cancel;
        }

        [Melmedex.Utilities.Sdk.Published]
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
