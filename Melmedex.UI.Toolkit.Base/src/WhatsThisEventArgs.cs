/*
 * Carries a settable Cancel flag for a What's This event, starting at the constructor argument.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    public class WhatsThisEventArgs : EventArgs
    {
        private bool _cancel;
        public WhatsThisEventArgs(bool cancel)
        {
            _cancel = cancel;
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
