/*
 * Abstract disposable base that holds a native brush pointer in a protected field. It hands that
 * pointer to the disposal base class, and to internal callers only after a disposed check.
 */
using System;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
    public abstract class Brush : DisposableObject
    {
        protected IntPtr _pBrush;

        ~Brush()
        {
            Dispose(false);
        }

        internal IntPtr InternalBrush
        {
            get
            {
                CheckDisposed();
                return _pBrush;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pBrush; }
        }
    }
}
