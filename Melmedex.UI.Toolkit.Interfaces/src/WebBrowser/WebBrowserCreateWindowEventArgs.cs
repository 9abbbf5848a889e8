/*
 * Data for a request to create a new browser window, holding an IWebBrowser and a WebWindowType.
 */
using Melmedex.UI.Toolkit.WebBrowser;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public class WebBrowserCreateWindowEventArgs : EventArgs
    {
        private IWebBrowser _browser;
        private WebWindowType _type;

        public WebBrowserCreateWindowEventArgs(IWebBrowser browser, WebWindowType type)
        {
            _browser = browser;
            _type = type;
        }

        /// <summary>
        /// Browser is writable while Type is not. A handler can place a different IWebBrowser in
        /// this instance, and the code that raised the event reads it from there.
        /// </summary>
        public IWebBrowser Browser
        {
            get
            {
                return _browser;
            }
            set
            {
                _browser = value;
            }
        }

        public WebWindowType Type
        {
            get
            {
                return _type;
            }
        }
    }
}
