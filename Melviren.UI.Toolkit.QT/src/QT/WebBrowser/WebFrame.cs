using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Base.WebBrowser;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    /// <summary>
    /// Wraps a QWebFrame.
    /// This is still under development and is only for internal use at this point.
    /// </summary>
    public class WebFrame : DisposableObject, IWebFrame
    {
        #region Class Data

        #region Fields

        /// <summary>
        /// Handle of the native wrapper built over the QWebFrame. Native calls in this class go
        /// through it, and MarkDisposed sets it to zero.
        /// </summary>
        private IntPtr _pMelvirenWebFrame;
        private IntPtr _pQWebFrame;

        #endregion Fields

        #endregion Class Data

        #region  Constructor, Finalizer, and Cleaning Up

        /// <summary>
        /// Constructs a QT WebFrame object.
        /// </summary>
        private WebFrame(IntPtr pQWebFrame)
        {
            _pQWebFrame = pQWebFrame;
            // The wrapper is built from the QWebFrame pointer before any member can be used. Every
            // getter below passes _pMelvirenWebFrame, never _pQWebFrame.
            _pMelvirenWebFrame = QTC.WebFrame.new_melviren_qt_WebFrameFromQWebFrame(_pQWebFrame, _deletedDel);
            // Runs only after _pMelvirenWebFrame is assigned, because InternalQtDisposableObject
            // returns that field.
            InitializeDisposableObject();
        }

        /// <summary>
        /// Destroys a QWebFrame object.
        /// </summary>
        ~WebFrame()
        {
            // Finalizer path, so explicitCall is false. The native wrapper is still deleted in
            // Dispose.
            Dispose(false);
        }

        #endregion Constructor, Finalizer, and Cleanin Up

        #region IWebFrame Interface

        /// <summary>
        /// Gets the name of the WebFrame.
        /// </summary>
        public string Name
        {
            get
            {
                CheckDisposed();
                // The name comes back as a native string block that this getter must release.
                IntPtr pName = QTC.WebFrame.melviren_qt_WebFrame_getName(_pMelvirenWebFrame);
                // Copy to a managed string first. The native block is freed on the next line, so
                // the order cannot be swapped.
                String ret = CustomMarshalers.String.MarshalNativeToManaged(pName) as String;
                CustomMarshalers.String.CleanUpNativeData(pName);
                return ret;
            }
        }

        /// <summary>
        /// Gets the bounding Rectangle in client coordinates.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                CheckDisposed();
                Rectangle rect;
                // The native side fills the rectangle through the out parameter. Nothing is
                // allocated that needs freeing.
                QTC.WebFrame.melviren_qt_WebFrame_getBounds(_pMelvirenWebFrame, out rect);
                return rect;
            }
        }

        /// <summary>
        /// Gets the parent WebFrame.
        /// </summary>
        public IWebFrame ParentFrame
        {
            get
            {
                CheckDisposed();
                IntPtr pQWebFrame = QTC.WebFrame.melviren_qt_WebFrame_getParentQWebFrame(_pMelvirenWebFrame);

                // Qt gives a null parent for a frame that has none, such as the main frame, so
                // this returns null rather than a wrapper.
                if (pQWebFrame != IntPtr.Zero)
                {
                    // Reuses an existing wrapper for this pointer when one is found, so repeated
                    // reads need not build new native wrappers.
                    return WebFrame.FromQWebFramePtr(pQWebFrame);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the list of child WebFrames.
        /// </summary>
        public IWebFrame[] ChildFrames
        {
            get
            {
                CheckDisposed();
                IntPtr pQWebFrames = QTC.WebFrame.melviren_qt_WebFrame_getChildQWebFrames(_pMelvirenWebFrame);
                // The native pointer list is converted to a managed IntPtr array.
                IntPtr[] pArray = CustomMarshalers.IntPtrArray.MarshalNativeToManaged(pQWebFrames) as IntPtr[];
                // The native list is released here. Only pArray is used after this point.
                CustomMarshalers.IntPtrArray.CleanUpNativeData(pQWebFrames);
                int iLength = pArray.Length;
                IWebFrame[] wframes = new IWebFrame[iLength];
                for (int i = 0; i < iLength; i++)
                {
                    // Child frames go through FromQWebFramePtr, so a frame already wrapped keeps
                    // its wrapper object.
                    wframes[i] = WebFrame.FromQWebFramePtr(pArray[i]);
                }
                return wframes;
            }
        }

        /// <summary>
        /// Gets the root element (HTML tag) of the document associated with the WebFrame.
        /// </summary>
        public IWebElement DocumentElement
        {
            get
            {
                CheckDisposed();
                IntPtr pQWebElement = QTC.WebFrame.melviren_qt_WebFrame_documentElement(_pMelvirenWebFrame);

                if (pQWebElement != IntPtr.Zero)
                {
                    // A new WebElement is made on every read. Two reads give two distinct wrapper
                    // objects for the same element.
                    return new WebElement(pQWebElement);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the size of the HTML contents(in pixels).
        /// </summary>
        public Size ContentSize
        {
            get
            {
                CheckDisposed();
                Size contentSize;
                // The size comes back through the out parameter.
                QTC.WebFrame.melviren_qt_WebFrame_getContentSize(_pMelvirenWebFrame, out contentSize);
                return contentSize;
            }
        }

        /// <summary>
        /// Gets and sets the horizontal scrollbar value.
        /// </summary>
        public int HorizontalScrollBarValue
        {
            get
            {
                CheckDisposed();
                return QTC.WebFrame.melviren_qt_WebFrame_getHorizontalScrollBarValue(_pMelvirenWebFrame);
            }
            set
            {
                CheckDisposed();
                // The value is passed to the native side unchanged. No range check against
                // HorizontalScrollBarMaximumValue is done here.
                QTC.WebFrame.melviren_qt_WebFrame_setHorizontalScrollBarValue(_pMelvirenWebFrame, value);
            }
        }

        /// <summary>
        /// Gets and sets the vertical scrollbar value.
        /// </summary>
        public int VerticalScrollBarValue
        {
            get
            {
                CheckDisposed();
                return QTC.WebFrame.melviren_qt_WebFrame_getVerticalScrollBarValue(_pMelvirenWebFrame);
            }
            set
            {
                CheckDisposed();
                // The value is passed to the native side unchanged. No range check against
                // VerticalScrollBarMaximumValue is done here.
                QTC.WebFrame.melviren_qt_WebFrame_setVerticalScrollBarValue(_pMelvirenWebFrame, value);
            }
        }

        /// <summary>
        /// Gets the horizontal scrollbar maximum value.
        /// </summary>
        public int HorizontalScrollBarMaximumValue
        {
            get
            {
                CheckDisposed();
                return QTC.WebFrame.melviren_qt_WebFrame_getHorizontalScrollBarMaximumValue(_pMelvirenWebFrame);
            }
        }

        /// <summary>
        /// Gets the vertical scrollbar maximum value.
        /// </summary>
        public int VerticalScrollBarMaximumValue
        {
            get
            {
                CheckDisposed();
                return QTC.WebFrame.melviren_qt_WebFrame_getVerticalScrollBarMaximumValue(_pMelvirenWebFrame);
            }
        }

        /// <summary>
        /// Gets the bounding Rectangle of the horizontal scrollbar.
        /// </summary>
        public Rectangle HorizontalScrollBarBounds
        {
            get
            {
                CheckDisposed();
                Rectangle bounds;
                QTC.WebFrame.melviren_qt_WebFrame_getHorizontalScrollBarBounds(_pMelvirenWebFrame, out bounds);
                return bounds;
            }
        }

        /// <summary>
        /// Gets the bounding Rectangle of the vertical scrollbar.
        /// </summary>
        public Rectangle VerticalScrollBarBounds
        {
            get
            {
                CheckDisposed();
                Rectangle bounds;
                QTC.WebFrame.melviren_qt_WebFrame_getVerticalScrollBarBounds(_pMelvirenWebFrame, out bounds);
                return bounds;
            }
        }

        /// <summary>
        /// Finds all elements inside a WebFrame that match the specified CSS selector.
        /// </summary>
        /// <param name="selectorQuery">The CSS expression to match against.</param>
        /// <returns>The list of matching <see cref="IWebElement">IWebElements</see>.</returns>
        public IWebElement[] FindAllElements(String selectorQuery)
        {
            CheckDisposed();
            // The selector string goes to the native side as is. Its syntax is checked there, not
            // here.
            IntPtr pQWebElements = QTC.WebFrame.melviren_qt_WebFrame_findAllElements(_pMelvirenWebFrame, selectorQuery);
            IntPtr[] pArray = CustomMarshalers.IntPtrArray.MarshalNativeToManaged(pQWebElements) as IntPtr[];
            // The native list is freed once converted, the same way as in ChildFrames.
            CustomMarshalers.IntPtrArray.CleanUpNativeData(pQWebElements);
            int iLength = pArray.Length;
            IWebElement[] webElements = new IWebElement[iLength];
            for (int i = 0; i < iLength; i++)
            {
                // Unlike frames, elements are not looked up. Each match gets a fresh WebElement.
                webElements[i] = new WebElement(pArray[i]);
            }
            return webElements;
        }

        /// <summary>
        /// Finds the first element inside the WebFrame that match the specified CSS selector.
        /// </summary>
        /// <param name="selectorQuery">The CSS expression to match against.</param>
        /// <returns>The first <see cref="IWebElement">IWebElement</see> which matches the query.</returns>
        public IWebElement FindFirstElement(String selectorQuery)
        {
            CheckDisposed();
            IntPtr pQWebElement = QTC.WebFrame.melviren_qt_WebFrame_findFirstElement(_pMelvirenWebFrame, selectorQuery);

            // Zero means no element matched, and the result is null.
            if (pQWebElement != IntPtr.Zero)
            {
                return new WebElement(pQWebElement);
            }
            return null;
        }

        /// <summary>
        /// A hit test on the HTML document in the frame at the specified point.
        /// </summary>
        /// <param name="pt">Point in the WebPages' coordinate system.</param>
        /// <returns>An <see cref="IHitTestResult"/> object.</returns>
        public IHitTestResult DoHitTest(Point pt)
        {
            CheckDisposed();
            IntPtr pQWebHitTestResult = QTC.WebFrame.melviren_qt_WebFrame_doHitTest(_pMelvirenWebFrame, pt);

            // Zero means no hit result was produced, and the result is null.
            if (pQWebHitTestResult != IntPtr.Zero)
            {
                return new HitTestResult(pQWebHitTestResult);
            }
            return null;
        }

        /// <summary>
        /// Executes the "script" on the frame.
        /// </summary>
        /// <param name="scriptSource">The script sent for execution.</param>
        public void ExecuteJavaScript(String scriptSource)
        {
            CheckDisposed();
            // The string is handed to the native frame unchanged.
            QTC.WebFrame.melviren_qt_WebFrame_executeJavaScript(_pMelvirenWebFrame, scriptSource);
        }
        #endregion IWebFrame Interface

        /// <summary>
        /// Disposes of the melviren_qt_WebFrame object.
        /// </summary>
        /// <param name="explicitCall">Used to indicate whether the Dispose method was explicitly called by the user or if its being disposed by the Finalizer.</param>
        protected override void Dispose(bool explicitCall)
        {
            // Guards against a second call. Without it, the native wrapper would be deleted twice.
            if (IsDisposed)
            {
                return;
            }

            // Deleted before base.Dispose. MarkDisposed clears _pMelvirenWebFrame, so the handle
            // has to be used before that can run.
            QTC.WebFrame.delete_melviren_qt_WebFrame(_pMelvirenWebFrame);
            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Used to mark this object as disposed.
        /// </summary>
        protected override void MarkDisposed()
        {
            // Only the wrapper handle is cleared. _pQWebFrame keeps its value.
            _pMelvirenWebFrame = IntPtr.Zero;
        }

        /// <summary>
        /// Returns the native Qt object associated with this WebFrame object.
        /// Do not call this method directly.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                // Returns the wrapper handle, not the QWebFrame pointer. WebPage returns its
                // QWebPage pointer here instead.
                return _pMelvirenWebFrame;
            }
        }

        #region Static/utility methods

        /// <summary>
        /// Obtains the .NET wrapper object for the specified QWebFrame pointer.
        /// </summary>
        internal static WebFrame FromQWebFramePtr(IntPtr pQWebFrame)
        {
            // Looks up a wrapper through FromPtr by the QWebFrame pointer. Any other object type
            // found there gives null, so a new wrapper is built.
            WebFrame wFrame = FromPtr(pQWebFrame) as WebFrame;
            if (wFrame != null)
            {
                return wFrame;
            }

            // Only reached when no WebFrame wrapper was found for this pointer.
            return new WebFrame(pQWebFrame);
        }

        #endregion
    }
}
