using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Base.WebBrowser;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.WebBrowser;
using Melmedex.UI.Toolkit.QTC;

using DrawingPoint = Melmedex.UI.Toolkit.Drawing.Point;
using DrawingSize = Melmedex.UI.Toolkit.Drawing.Size;
using DrawingRectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    /// <summary>
    /// Wraps a QWebPage.
    /// This is still under development and is only for internal use at this point.
    /// </summary>
    public class WebPage : DisposableObject, IWebPage
    {
        #region Class Data

        #region Fields

        private IntPtr _pMelvirenWebPage;
        private IntPtr _pQWebPage;
        /// <summary>
        /// While this is null, every native event is ignored and the ref outputs keep the values
        /// the native side passed in.
        /// </summary>
        private IWebPageCallback _callbackObj = null;
        private object _tag;
        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds function
        /// pointers to them. A delegate that was only passed to a native call could be collected.
        /// </summary>
        private QTC.WebPage.melviren_qt_WebPage_geometryChangeRequestedEvent _geometryChangedRequestedEventDel;
        private QTC.WebPage.melviren_qt_WebPage_navigationRequestedEvent _navigationRequestedEventDel;
        private QTC.WebPage.melviren_qt_WebPage_javaScriptDialogEvent _javaScriptAlertEventDel;
        private QTC.WebPage.melviren_qt_WebPage_javaScriptDialogEvent _javaScriptConfirmEventDel;
        private QTC.WebPage.melviren_qt_WebPage_javaScriptTimeoutEvent _javaScriptTimeoutEventDel;

        #endregion Fields

        #endregion Class Data

        #region  Constructor, Finalizer, and Cleaning Up

        private WebPage(IntPtr pQWebPage)
        {
            _pQWebPage = pQWebPage;
            // The wrapper must exist first, because every set call below passes _pMelvirenWebPage.
            _pMelvirenWebPage = QTC.WebPage.new_melviren_qt_WebPageFromQWebPage(_pQWebPage, _deletedDel);
            // Each handler is stored in its field before registration, so the native side gets the
            // instance that the field keeps alive.
            _geometryChangedRequestedEventDel = OnGeometryChangeRequested;
            QTC.WebPage.melviren_qt_WebPage_setGeometryChangeRequestedCallback(_pMelvirenWebPage, _geometryChangedRequestedEventDel);
            _navigationRequestedEventDel = OnNavigationRequested;
            QTC.WebPage.melviren_qt_WebPage_setNavigationRequestedCallback(_pMelvirenWebPage, _navigationRequestedEventDel);
            _javaScriptAlertEventDel = OnJavaScriptAlert;
            QTC.WebPage.melviren_qt_WebPage_setJavaScriptAlertCallback(_pMelvirenWebPage, _javaScriptAlertEventDel);
            _javaScriptConfirmEventDel = OnJavaScriptConfirm;
            QTC.WebPage.melviren_qt_WebPage_setJavaScriptConfirmCallback(_pMelvirenWebPage, _javaScriptConfirmEventDel);
            _javaScriptTimeoutEventDel = OnJavaScriptTimeout;
            QTC.WebPage.melviren_qt_WebPage_setJavaScriptTimeoutCallback(_pMelvirenWebPage, _javaScriptTimeoutEventDel);
            // Runs after all callbacks are registered and the handles are set.
            InitializeDisposableObject();
        }

        /// <summary>
        /// Destroys a QWebPage object.
        /// </summary>
        ~WebPage()
        {
            // Finalizer path, so explicitCall is false.
            Dispose(false);
        }

        #endregion Constructor, Finalizer, and Cleanin Up

        #region IWebPage Interface

        /// <summary>
        /// Returns/sets the Tag object for the WebPage.
        /// </summary>
        public object Tag
        {
            get
            {
                // No CheckDisposed check here, so Tag still works after the page is disposed.
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Gets the WebPage's WebBrowser.
        /// </summary>
        public IWebBrowser WebBrowser
        {
            get
            {
                CheckDisposed();
                // The as cast gives null when the returned control is not an IWebBrowser.
                return QT.Control.FromPtr(QTC.WebPage.melviren_qt_WebPage_getWebBrowser(_pMelvirenWebPage)) as IWebBrowser;
            }
        }

        /// <summary>
        /// Gets the WebPage's main frame.
        /// </summary>
        public IWebFrame MainFrame
        {
            get
            {
                CheckDisposed();
                IntPtr pQWebFrame = QTC.WebPage.melviren_qt_WebPage_getMainQWebFrame(_pMelvirenWebPage);

                // Zero gives null rather than a wrapper.
                if (pQWebFrame != IntPtr.Zero)
                {
                    return WebFrame.FromQWebFramePtr(pQWebFrame);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets and sets the object cache enabled state.
        /// True if its enabled, false otherwise.
        /// </summary>
        public bool ObjectCacheEnabled
        {
            get
            {
                CheckDisposed();
                return QTC.WebPage.melviren_qt_WebPage_getObjectCacheEnabled(_pMelvirenWebPage);
            }
            set
            {
                CheckDisposed();
                QTC.WebPage.melviren_qt_WebPage_setObjectCacheEnabled(_pMelvirenWebPage, value);
            }
        }

        /// <summary>
        /// Gets the frame at the specified point.
        /// </summary>
        /// <param name="pt">The point in WebPage's coordinate system.</param>
        /// <returns>An object of type <see cref="IWebFrame" /></returns>
        public IWebFrame GetFrameAtPoint(DrawingPoint pt)
        {
            CheckDisposed();
            IntPtr pQWebFrame = QTC.WebPage.melviren_qt_WebPage_getQWebFrameAtPoint(_pMelvirenWebPage, pt);

            // Zero means no frame at that point, and the result is null.
            if (pQWebFrame != IntPtr.Zero)
            {
                return WebFrame.FromQWebFramePtr(pQWebFrame);
            }
            return null;
        }

        /// <summary>
        /// Sets the callback object for the web page. 
        /// </summary>
        public void SetCallbackObject(IWebPageCallback obj)
        {
            // No CheckDisposed check. Passing null stops events from reaching any callback.
            _callbackObj = obj;
        }

        #endregion IWebPage

        #region Static/utility methods

        /// <summary>
        /// Obtains the .NET wrapper object for the specified QWebPage pointer.
        /// </summary>
        internal static WebPage FromQWebPagePtr(IntPtr pQWebPage)
        {
            // Reuses a WebPage already found for this pointer. Only otherwise is a new native
            // wrapper and callback set created.
            WebPage w = FromPtr(pQWebPage) as WebPage;
            if (w != null)
            {
                return w;
            }

            // Only reached when no WebPage wrapper was found for this pointer.
            return new WebPage(pQWebPage);
        }
        #endregion

        internal IntPtr pQWebPage
        {
            get
            {
                return _pQWebPage;
            }

        }
        /// <summary>
        /// Disposes of the melviren_qt_WebPage object.
        /// </summary>
        /// <param name="explicitCall">Used to indicate whether the Dispose method was explicitly called by the user or if its being disposed by the Finalizer.</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return;
            }

            // References are dropped only on an explicit call. On the finalizer path the fields
            // are left as they are.
            if (explicitCall)
            {
                _callbackObj = null;
                _geometryChangedRequestedEventDel = null;
                _navigationRequestedEventDel = null;
                _javaScriptAlertEventDel = null;
                _javaScriptConfirmEventDel = null;
            }

            // Runs on both paths, before base.Dispose, while _pMelvirenWebPage still holds the
            // handle.
            QTC.WebPage.delete_melviren_qt_WebPage(_pMelvirenWebPage);
            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Returns the native Qt object associated with this WebPage object.
        /// Do not call this method directly.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            // Returns the QWebPage pointer, not the wrapper handle.
            get { return _pQWebPage; }
        }

        /// <summary>
        /// Mark the WebPage object as disposed.
        /// </summary>
        protected override void MarkDisposed()
        {
            // Only the wrapper handle is cleared. _pQWebPage keeps its value.
            _pMelvirenWebPage = IntPtr.Zero;
        }

        #region Internal methods

        protected virtual void OnGeometryChangeRequested(DrawingRectangle bounds)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnGeometryChangeRequested(new WebPageGeometryChangeRequestedEventArgs(bounds));
            }
        }

        /// <summary>
        /// With no callback object set, cancel keeps the value the native side supplied.
        /// </summary>
        protected virtual void OnNavigationRequested(IntPtr pQWebFrame, String url, int type, ref bool cancel)
        {
            if (_callbackObj != null)
            {
                // The event args get null for the frame argument. pQWebFrame is not passed on.
                WebPageNavigationRequestedArgs arg = new WebPageNavigationRequestedArgs(url, null, (NavigationType)type);
                _callbackObj.OnNavigationRequested(arg);
                // The callback's choice is copied back through the ref parameter after the handler
                // returns.
                cancel = arg.Cancel;
            }
        }

        protected virtual void OnJavaScriptAlert(String msg, ref bool result, ref bool handled)
        {
            if (_callbackObj != null)
            {
                WebPageJavaScriptDialogEventArgs arg = new WebPageJavaScriptDialogEventArgs(msg);
                _callbackObj.OnJavaScriptAlert(arg);
                // For an alert only handled is written back. result keeps the native value.
                handled = arg.Handled;
            }
        }

        protected virtual void OnJavaScriptConfirm(String msg, ref bool result, ref bool handled)
        {
            if (_callbackObj != null)
            {
                WebPageJavaScriptDialogEventArgs arg = new WebPageJavaScriptDialogEventArgs(msg);
                _callbackObj.OnJavaScriptConfirm(arg);
                // A confirm copies both the dialog answer and the handled flag back to the native
                // side.
                result = arg.Result;
                handled = arg.Handled;
            }
        }

        protected virtual void OnJavaScriptTimeout(ref bool cancel)
        {
            if (_callbackObj != null)
            {
                WebPageJavaScriptTimeoutEventArgs arg = new WebPageJavaScriptTimeoutEventArgs();
                _callbackObj.OnJavaScriptTimeout(arg);
                // Setting StopJavaScriptExecution becomes the native cancel flag.
                cancel = arg.StopJavaScriptExecution;
            }
        }
        #endregion
    }
}
