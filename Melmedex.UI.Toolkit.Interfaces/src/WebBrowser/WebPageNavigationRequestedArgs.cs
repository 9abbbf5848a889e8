/*
 * Navigation request data with the target URL string, the IWebFrame involved and a NavigationType,
 * all fixed by the constructor, plus a writable Cancel flag.
 */
using Melmedex.UI.Toolkit.WebBrowser;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public class WebPageNavigationRequestedArgs : EventArgs
    {
        private string _url;
        private IWebFrame _frame;
        private NavigationType _type;
        /// <summary>
        /// The constructor does not set Cancel, so it starts false. A handler sets it to true on
        /// the shared instance, and the raising code reads it back.
        /// </summary>
        private bool _cancel;

        public WebPageNavigationRequestedArgs(string url, IWebFrame frame, NavigationType type)
        {
            _url = url;
            _frame = frame;
            _type = type;
        }

        public string Url
        {
            get
            {
                return _url;
            }
        }

        public IWebFrame WebFrame
        {
            get
            {
                return _frame;
            }
        }

        public NavigationType NavigationType
        {
            get
            {
                return _type;
            }
        }

        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }
    }
}
