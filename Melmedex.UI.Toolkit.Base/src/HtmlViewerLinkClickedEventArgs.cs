/*
 * Passes the clicked link's string to handlers unchanged; no parsing or validation is applied.
 */
using System;


namespace Melmedex.UI.Toolkit
{
    public class HtmlViewerLinkClickedEventArgs : EventArgs
    {
        private string _url;
        public HtmlViewerLinkClickedEventArgs(string url)
        {
            _url = url;
        }
        public string URL
        {
            get { return _url; }
        }
    }
}
