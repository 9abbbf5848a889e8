using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents an HTML viewer control.  The HTML viewer is capable of 
    /// displaying rich text which supports basic  html and css.  
    /// </summary>
    public class HtmlViewer : Control, IHtmlViewer
    {
        private IntPtr _pHtmlViewer = IntPtr.Zero;
        /// <summary>
        /// Defaults to true, so clicked links load in the viewer unless the caller turns this off.
        /// </summary>
        private bool _openLinks = true;
        /// <summary>
        /// Url and Html fall back to these mirrors once the native viewer is gone. Dispose fills
        /// them.
        /// </summary>
        private string _urlMirror;
        private string _htmlMirror;
        private IHtmlViewerCallback _callbackObj;
        private QTC.HtmlViewer.melviren_qt_HtmlViewer_linkClickedEvent _linkClickedDel;

        /// <summary>
        /// Constructor for QT html viewer
        /// </summary>
        public HtmlViewer()
        {
            _pHtmlViewer = QTC.HtmlViewer.new_melviren_qt_HtmlViewer(out _pMelvirenCtrl, _deletedDel);
            // The border is removed right after creation, before InitializeControl runs.
            QTC.HtmlViewer.melviren_qt_HtmlViewer_setBorderStyle(_pHtmlViewer, BorderStyle.None);
            // Kept in a field so the delegate stays reachable while native code holds it. It is
            // registered only after the native viewer exists.
            _linkClickedDel = new QTC.HtmlViewer.melviren_qt_HtmlViewer_linkClickedEvent(OnLinkClicked);
            QTC.HtmlViewer.melviren_qt_HtmlViewer_setLinkClickedEventCallback(_pHtmlViewer, _linkClickedDel);

            InitializeControl();
        }
        /// <summary>
        /// Indicates whether a clicked hyperlink is opened in the viewer.
        /// Default value is true.
        /// </summary>
        public bool OpenLinks
        {
            get
            {
                return _openLinks;
            }
            set
            {
                _openLinks = value;
            }
        }

        /// <summary>
        /// URL pointing to a file.
        /// </summary>
        public string Url
        {
            get
            {
                // After disposal, reads come from the mirror. Writes update only the mirror and
                // reach no native viewer.
                if (_pHtmlViewer != IntPtr.Zero)
                {
                    IntPtr pStr = QTC.HtmlViewer.melviren_qt_HtmlViewer_getUrl(_pHtmlViewer);
                    string str = CustomMarshalers.String.MarshalNativeToManaged(pStr) as string;
                    CustomMarshalers.String.CleanUpNativeData(pStr);
                    return str;
                }
                else
                {
                    return this._urlMirror;    
                }
            }
            set
            {
                if (_pHtmlViewer != IntPtr.Zero)
                {
                    QTC.HtmlViewer.melviren_qt_HtmlViewer_setUrl(_pHtmlViewer, value);
                }
                else
                {
                    this._urlMirror = value;
                }
            }
        }

        /// <summary>
        /// HTML to be rendered in viewer.
        /// </summary>
        public string Html
        {
            get
            {
                if (_pHtmlViewer != IntPtr.Zero)
                {
                    IntPtr pStr = QTC.HtmlViewer.melviren_qt_HtmlViewer_getHtml(_pHtmlViewer);
                    string str = CustomMarshalers.String.MarshalNativeToManaged(pStr) as string;
                    CustomMarshalers.String.CleanUpNativeData(pStr);
                    return str;
                }
                else
                {
                    return this._htmlMirror;
                }
            }
            set
            {
                if (_pHtmlViewer != IntPtr.Zero)
                {
                    QTC.HtmlViewer.melviren_qt_HtmlViewer_setHtml(_pHtmlViewer, value);
                }
                else
                {
                    this._htmlMirror = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style for this control.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                CheckDisposed();
                // The native value is cast directly, so it must match the BorderStyle values.
                return (BorderStyle)QTC.HtmlViewer.melviren_qt_HtmlViewer_getBorderStyle(_pHtmlViewer);
            }
            set
            {
                CheckDisposed();
                QTC.HtmlViewer.melviren_qt_HtmlViewer_setBorderStyle(_pHtmlViewer, value);
            }
        }

        /// <summary>
        /// Sets the reference to the callback object in the managed layer
        /// </summary>
        /// <param name="obj">The reference to the callback object</param>
        public void SetCallbackObject(IHtmlViewerCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        /// <summary>
        /// Read-only pointer to the instance of the HTML viewer
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pHtmlViewer;
            }
        }

        /// <summary>
        /// Read-only pointer to the disposable HTML viewer instance
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pHtmlViewer;
            }
        }

        /// <summary>
        /// Defines the callback object
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Mark the control for disposal 
        /// </summary>
        protected override void MarkDisposed()
        {
            _pHtmlViewer = IntPtr.Zero;
        }

        /// <summary>
        /// Perform pre-disposal operations
        /// </summary>
        /// <param name="explicitCall">Indicator to suggest whether the disposal is due to an explicit call to Dispose by a user or not</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return;
            }

            // The mirrors are filled only on an explicit Dispose, while the native viewer still
            // exists. After finalization they keep whatever was stored earlier, or null.
            if (explicitCall)
            {
                IntPtr pstr = QTC.HtmlViewer.melviren_qt_HtmlViewer_getUrl(_pHtmlViewer);
                _urlMirror = CustomMarshalers.String.MarshalNativeToManaged(pstr) as string;
                CustomMarshalers.String.CleanUpNativeData(pstr);

                IntPtr pHtmlStr = QTC.HtmlViewer.melviren_qt_HtmlViewer_getHtml(_pHtmlViewer);
                _htmlMirror = CustomMarshalers.String.MarshalNativeToManaged(pHtmlStr) as string;
                CustomMarshalers.String.CleanUpNativeData(pHtmlStr);

                _callbackObj = null;
            }
            
            // Must come after the reads above, which need the native viewer.
            QTC.HtmlViewer.delete_melviren_qt_HtmlViewer(_pHtmlViewer);

            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Called when a link is clicked. Notifies the callback object and
        /// opens the link if OpenLinks is set.
        /// </summary>
        /// <param name="url">Url of the clicked link.</param>
        protected virtual void OnLinkClicked (string url)
        {
            // The callback is notified before any navigation. After an explicit Dispose it is
            // null, and no notification is sent.
            if (_callbackObj != null)
            {
                HtmlViewerLinkClickedEventArgs linkEventArgs = new HtmlViewerLinkClickedEventArgs(url);
                _callbackObj.OnLinkClicked(linkEventArgs);
            }
            if (_openLinks)
            {
                // Goes through the Url property, so after disposal only the mirror changes.
                Url = url;
            }
        }
    }
}
