using System;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// The address a web browser has loaded.
    /// </summary>
    public class WebBrowserNavigatedEventArgs : EventArgs
    {
        private Uri _url;

        public WebBrowserNavigatedEventArgs(Uri url)
        {
            _url = url;
        }

        public Uri Url
        {
            get { return _url; }
        }
    }
}
