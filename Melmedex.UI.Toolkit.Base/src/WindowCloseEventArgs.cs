/*
 * Gives window close handlers two independent flags to set, InterruptClose and CloseApplication.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class WindowCloseEventArgs : EventArgs
    {
        private bool _interruptClose;
        private bool _closeApplication;

        /// <summary>
        /// Both flags start false and change only when a handler assigns them.
        /// </summary>
        public WindowCloseEventArgs()
        { }

        [Melmedex.Utilities.Sdk.Published]
        public bool InterruptClose
        {
            get { return _interruptClose; }
            set { _interruptClose = value; }
        }

        public bool CloseApplication
        {
            get { return _closeApplication; }
            set { _closeApplication = value; }
        }
    }
}
