/*
 * Passes the target of a clicked What's This link, stored as given and read-only to handlers.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    public class WhatsThisLinkClickedEventArgs : EventArgs
    {
        private string _url;
        public WhatsThisLinkClickedEventArgs(string url)
        {
            _url = url;
        }

        public string URL
        {
            get { return _url; }
        }
    }
}
