using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Represents a HTML Viewer.
    /// </summary>
    public class HtmlViewer : Control, IHtmlViewer
    {
        #region Fields (3) 

            // Private Fields (3) 

            private bool _openLinks;
            private HtmlViewWebBrowser _webBrowser;
            private IHtmlViewerCallback _callbackObj;
            
        #endregion Fields 

        #region Constructors (1)

        // Public Constructors (1) 

            /// <summary>
            /// Constructor.
            /// </summary>
            public HtmlViewer()
                : base()
            {
                _webBrowser = new HtmlViewWebBrowser();

                // Listen for a link click event in the swf Web Browser
                _webBrowser.LinkClicked += new HtmlViewerLinkClickedEventDelegate(OnLinkClicked);
                // A document has to be loaded before the Html setter can use Document, so a blank
                // page is requested first. The Navigating handler is attached afterwards, so this
                // first navigation is never cancelled.
                _webBrowser.Navigate("about:blank");
                _webBrowser.Navigating += new SWF.WebBrowserNavigatingEventHandler(OnNavigating);

				// Links are blocked by default until OpenLinks is set.
				_openLinks = false;

                InitializeControl();
            }

        #endregion Constructors 

        #region Methods (3) 

            // Public Methods (1)

			/// <summary>
			/// Disposes the internal SWF WebBrowser.
			/// </summary>
			public override void Dispose()
			{
				// Only the browser is disposed; the base Control's Dispose is not called.
				_webBrowser.Dispose();
			}

            // Protected Methods (1) 

            /// <summary>
            /// Handles the LinkClicked event in the web browser.
            /// Calls OnLinkClicked callback method in _callbackObj.
            /// </summary>
            /// <param name="sender">Object firing this event.</param>
            /// <param name="args">Additional information of the event.</param>
            protected virtual void OnLinkClicked(object sender, HtmlViewerLinkClickedEventArgs args)
            {
                // Clicks made before a callback object is set are dropped.
                if (_callbackObj != null)
                {
                    _callbackObj.OnLinkClicked(args);
                }
            }

            #region IHtmlViewer Members

            /// <summary>
            /// Sets the callback object.
            /// </summary>
            /// <param name="obj">The call back object which 
            /// inherits IHtmlViewerCallback.</param>
            public void SetCallbackObject(IHtmlViewerCallback obj)
            {
                _callbackObj = obj;
            }

            #endregion

        #endregion Methods 

        #region Properties (5)

        // Public Properties (3) 

            #region IHtmlViewer Members

            /// <summary>
            /// A flag for the viewer to follow links.
            /// </summary>
            public bool OpenLinks
            {
                get { return _openLinks; }
                set { _openLinks = value; }
            }

            /// <summary>
            /// The Url of the webpage.
            /// </summary>
            public string Url
            {
                get
                {
                    Uri url = _webBrowser.Url;
                    // No page yet gives an empty string rather than null.
                    if (url == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return url.ToString();
                    }
                }
                set
                {
                    // Indicates that the Uri should be changed
                    _urlChanging = true;
                    // Throws UriFormatException for a relative or malformed string. In that case
                    // the flag stays set and lets the next navigation through.
                    Uri webAddress = new Uri(value);
                    _webBrowser.Url = webAddress;
                }
            }

            /// <summary>
            /// The Html as a string of the webpage.
            /// </summary>
            public string Html
            {
                get
                {
                    return _webBrowser.DocumentText;
                }
                set
                {
                    // Replaces the current document in place instead of navigating, so
                    // OnNavigating does not run for this content.
                    _webBrowser.Document.OpenNew(false);
                    _webBrowser.Document.Write(value);

                    // UnitTesting has to artificially scroll the Html viewer,
                    // setting SCROLL_AUTO on the body enables scrolling.
                    if (_webBrowser.Document.Body != null)
                    {
                        // Body can be null when the written HTML has no body yet, so the attribute
                        // is set only when it exists.
                        _webBrowser.Document.Body.SetAttribute("SCROLL", "auto");
                    }

                    // The new document from OpenNew has no click handler yet, so it is attached
                    // again here.
                    _webBrowser.AttachDocumentHandlers();
                }
            }

            #endregion

        // Internal Properties (1) 

            internal override SWF.Control InternalSWFControl
            {
                get { return _webBrowser; }
            }

		// Protected Properties (1) 

		/// <summary>
		/// Gets a callback object of IControl.
		/// </summary>
		protected override IControlCallback ControlCallbackObj
		{
			get { return _callbackObj; }
		}
        #endregion Properties

        /// <summary>
        /// One-shot flag: set by the Url setter and cleared by the next Navigating event, whatever
        /// that event decides.
        /// </summary>
        private bool _urlChanging = false;
        /// <summary>
        /// Cancels the navigation in a web browser so pipes links can be intercepted and the
        /// default web browser will not be opened in error. (unless desired)
        /// </summary>
        /// <param name="sender">Object firing this event.</param>
        /// <param name="e">Additional information of the event.</param>
        private void OnNavigating(object sender, SWF.WebBrowserNavigatingEventArgs e)
        {
            // Cancel if the link's should not be followed, and a uri is not being used.
			if (!_openLinks && !_urlChanging)
			{
				// Cancelling leaves the page unchanged; the click itself is still reported through
				// LinkClicked.
				e.Cancel = true;
			}
			// Cleared every time, so only the navigation started by a Url assignment gets past the
			// check.
			_urlChanging = false;
        }
    }

    /// <summary>
    /// A browser with a link clicked event.
    /// </summary>
    public class HtmlViewWebBrowser : SWF.WebBrowser
    {
        private System.Collections.Generic.List<SWF.HtmlElement> _curLinks;

        /// <summary>
        /// An event to notify when a link on the web browser is clicked.
        /// </summary>
        public event HtmlViewerLinkClickedEventDelegate LinkClicked;

        /// <summary>
        /// Constructs a new HtmlViewWebBrowser.
        /// </summary>
        public HtmlViewWebBrowser()
            : base()
        {
            _curLinks = new System.Collections.Generic.List<SWF.HtmlElement>();
            // Blocks dropping files onto the browser, which would otherwise navigate to them.
            AllowWebBrowserDrop = false;
        }

        /// <summary>
        /// Overrides the base to force an invalidate and update to resolve owner
        /// drawn painting in the web browser.
        /// </summary>
		public override void Refresh()
        {
            // Invalidating with child windows included and then calling Update repaints at once
            // instead of waiting for the message queue.
            Invalidate(true);
            Update();
        }

        internal void AttachDocumentHandlers()
        {
            if (Document == null)
            {
                // Nothing to do.
                return;
            }
            // Removing first keeps one handler only when this runs for both the Html setter and
            // DocumentCompleted.
            Document.Click -= OnDocumentClick;
            Document.Click += OnDocumentClick;
        }

        /// <summary>
        /// Handles the click event of a URL on the browser page and raises the LinkClicked
        /// event.
        /// </summary>
        /// <param name="sender">Object firing this event.</param>
        /// <param name="e">Additional information of the event.</param>
        protected virtual void OnDocumentClick(object sender, SWF.HtmlElementEventArgs e)
        {
            // A click has been made on the Browser, it may not be a link, check and
            // raise the public event if so.
            SWF.HtmlElement element = Document.GetElementFromPoint(e.ClientMousePosition);
            
            if (element != null)
            {
                // Verify element type is "a" (link).
                string tagName = element.TagName.ToLowerInvariant();
                // The element under the pointer must itself be the anchor; a click on an element
                // nested inside a link does not count.
                if (tagName != "a")
                {
                    // Not a link.  Exit here.
                    return;
                }

                // Links written into an about:blank document come back prefixed, for example
                // "about:blankfoo.html".
                string path = element.GetAttribute("href");

                // Remove any "about:" prefix.
                // If the path's prefix is "about:blank",
                // it must be trimmed only "about:" part to get a valid file path.
				if (path.StartsWith("about:blank"))
				{
					// 11 is the length of "about:blank". "about:blankfoo.html" becomes "foo.html".
					path = path.Remove(0, 11);
				}
                // This also strips any remaining "about:"; 6 is its length, so "about:foo.html"
                // becomes "foo.html".
                if (path.StartsWith("about:"))
                {
                    path = path.Remove(0, 6);
                }

                // Throws NullReferenceException if no LinkClicked subscriber exists; HtmlViewer
                // always subscribes one.
                LinkClicked(this, new HtmlViewerLinkClickedEventArgs(path));
            }
        }

        protected override void OnDocumentCompleted(SWF.WebBrowserDocumentCompletedEventArgs e)
        {
            base.OnDocumentCompleted(e);
            // Each finished navigation brings a new Document object, so the click handler has to
            // be attached again.
            AttachDocumentHandlers();
        }
    }

}
