namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A link clicked in a web browser; a handler sets Handled to keep the browser from following it.
    /// </summary>
    public class WebBrowserLinkClickedEventArgs : EventArgs
    {
        private string _url;

        public WebBrowserLinkClickedEventArgs(string url)
        {
            _url = url;
        }

        public string Url
        {
            get { return _url; }
        }

        public bool Handled { get; set; }
    }
}
