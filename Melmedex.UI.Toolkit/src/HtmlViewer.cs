/*
 * Wraps a native HTML viewer created by UIFactory, passing Url and Html straight through to it and
 * surfacing its link clicks as the LinkClicked event. The native object reports clicks to the
 * private Callback, which calls the owning viewer's OnLinkClicked. The callback object is
 * registered in the constructor, before InitializeControl runs.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class HtmlViewer : Control
    {
        private readonly IHtmlViewer _htmlViewer;

        public HtmlViewer()
        {
            _htmlViewer = UIFactory.newHtmlViewer();
            _htmlViewer.SetCallbackObject(new Callback(this));
            InitializeControl();
        }

        public event HtmlViewerLinkClickedEventDelegate LinkClicked;

        public string Url
        {
            get
            {
                return _htmlViewer.Url;
            }
            set
            {
                _htmlViewer.Url = value;
            }
        }

        public string Html
        {
            get
            {
                return _htmlViewer.Html;
            }
            set
            {
                _htmlViewer.Html = value;
            }
        }

        internal override IControl InternalControl
        {
            get
            {
                return _htmlViewer;
            }
        }

        /// <summary>
        /// Raises LinkClicked with this viewer as the sender; if no handler is attached, the click
        /// has no effect. Subclasses can override this to react without subscribing.
        /// </summary>
        protected virtual void OnLinkClicked(HtmlViewerLinkClickedEventArgs args)
        {
            if (LinkClicked != null)
            {
                LinkClicked(this, args);
            }
        }

        private class Callback : ControlCallback, IHtmlViewerCallback
        {
            private HtmlViewer _callback;

            internal Callback(HtmlViewer callback)
                : base(callback)
            {
                _callback = callback;
            }

            public void OnLinkClicked(HtmlViewerLinkClickedEventArgs args)
            {
                _callback.OnLinkClicked(args);
            }
        }
    }
}
