using System;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    using Interfaces =  Melmedex.UI.Toolkit.Interfaces.WebBrowser;
    /// <summary>
    /// Provides data for the WebBrowser.CreateWindow event.
    /// </summary>
    public class WebBrowserCreateWindowEventArgs : EventArgs
    {
        private Interfaces.WebBrowserCreateWindowEventArgs _origArgs;

        internal WebBrowserCreateWindowEventArgs(Interfaces.WebBrowserCreateWindowEventArgs origArgs)
        {
            _origArgs = origArgs;
        }
        
        /// <summary>
        /// Gets or sets a WebBrowser that is returned from a "Set the browser for the new window" 
        /// </summary>
        public WebBrowser Browser
        {
            // Only a Tag set to a WebBrowser gets through this cast; anything else reads as null.
            get { return _origArgs.Browser == null ? null : _origArgs.Browser.Tag as WebBrowser; }
            // The native browser is stored, so reading it back only works for a WebBrowser whose
            // Tag points to its owner.
            set { _origArgs.Browser = (value == null ? null : value.InternalWebBrowserControl); }
        }

        /// <summary>
        /// Gets an indication of what type of window to create. 
        /// </summary>
        public WebWindowType Type
        {
            get { return _origArgs.Type; }
        }
    }
}
