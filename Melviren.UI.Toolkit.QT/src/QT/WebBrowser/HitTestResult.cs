/*
 * Wraps a native web hit-test result that already exists when the constructor runs, exposing the
 * element and the link element under the hit point, plus its bounding rectangle. Every getter runs
 * CheckDisposed and then queries the native result through _pHitTestResult. Dispose makes no
 * native delete call of its own and leaves release to the base class.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    public class HitTestResult : DisposableObject, IHitTestResult
    {
        internal HitTestResult(IntPtr pMelvirenHitTestResult)
        {
            _pHitTestResult = pMelvirenHitTestResult;

            // Gives the native result the inherited _deletedDel callback before
            // InitializeDisposableObject runs.
            QTC.HitTestResult.melviren_qt_WebHitTestResult_setDeletedDel(_pHitTestResult, _deletedDel);

            InitializeDisposableObject();
        }

        ~HitTestResult()
        {
            Dispose(false);
        }

        public IWebElement Element
        {
            get
            {
                CheckDisposed();

                IntPtr pElement = QTC.HitTestResult.melviren_qt_WebHitTestResult_element(_pHitTestResult);
                // A zero pointer means there is no element and yields null. Otherwise every read
                // creates a new WebElement wrapper, so two reads do not return the same instance.
                if (pElement != IntPtr.Zero)
                {
                    return new WebElement(pElement);
                }
                else
                    return null;
            }
        }

        public IWebElement LinkElement
        {
            get
            {
                CheckDisposed();

                IntPtr pElement = QTC.HitTestResult.melviren_qt_WebHitTestResult_linkElement(_pHitTestResult);
                if (pElement != IntPtr.Zero)
                {
                    return new WebElement(pElement);
                }
                else
                    return null;
            }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                CheckDisposed();

                Rectangle rect;
                // The native call fills rect through the out parameter.
                QTC.HitTestResult.melviren_qt_WebHitTestResult_getBoundingRectangle(_pHitTestResult, out rect);
                return rect;
            }
        }

        #region Code specific to managed implementation

        private IntPtr _pHitTestResult = IntPtr.Zero;

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pHitTestResult; }
        }

        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            base.Dispose(explicitCall);
        }

        protected override void MarkDisposed()
        {
            _pHitTestResult = IntPtr.Zero;
        }

        #endregion Code specific to managed implementation
    }
}
