/*
 * Wraps a native status-bar progress bar behind IStatusBarProgressBar. Value, Minimum and Maximum
 * are read through out parameters and written directly on the handle _pStatusBarProgressBar, and
 * geometry and visibility follow the same pattern. The constructor creates the native object and
 * then initializes the disposable base, with no callbacks registered; Dispose deletes the native
 * object once, and MarkDisposed zeroes the handle.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using QTC = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    public class StatusBarProgressBar : StatusBarItem, IStatusBarProgressBar
    {
        #region Constructor and private member variables

        /// <summary>
        /// The handle must be assigned before InitializeDisposableObject runs, so creation comes
        /// first.
        /// </summary>
        public StatusBarProgressBar()
        {
            _pStatusBarProgressBar = QTC.StatusBarProgressBar.new_melviren_qt_StatusBarProgressBar(_deletedDel);
            InitializeDisposableObject();
        }

        nint _pStatusBarProgressBar;
        object _tag;

        #endregion

        #region IStatusBarProgressBar - public properties/methods

        /// <summary>
        /// Read back from native code through an out parameter on every access; no managed copy of
        /// the value is kept.
        /// </summary>
        public int Value
        {
            get
            {
                int val;
                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getValue(_pStatusBarProgressBar, out val);
                return val;
            }
            set
            {
                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setValue(_pStatusBarProgressBar, value);
            }
        }

        /// <summary>
        /// Like Maximum, this checks disposal before both reading and writing the native bound; no
        /// comparison against the other bound is made on the managed side.
        /// </summary>
        public int Minimum
        {
            get
            {
                CheckDisposed();

                int val;
                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getMinimum(_pStatusBarProgressBar, out val);
                return val;
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setMinimum(_pStatusBarProgressBar, value);
            }
        }

        public int Maximum
        {
            get
            {
                CheckDisposed();

                int val;
                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getMaximum(_pStatusBarProgressBar, out val);
                return val;
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setMaximum(_pStatusBarProgressBar, value);
            }
        }

        // properties that wanted in IStatusBarItem interface
        public int Width
        {
            get { CheckDisposed(); return QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getWidth(_pStatusBarProgressBar); }
            set { CheckDisposed(); QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setWidth(_pStatusBarProgressBar, value); }
        }

        public int Height
        {
            get { CheckDisposed(); return QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getHeight(_pStatusBarProgressBar); }
            set { CheckDisposed(); QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setHeight(_pStatusBarProgressBar, value); }
        }

        public Size Size
        {
            get { CheckDisposed(); Size size; QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getSize(_pStatusBarProgressBar, out size); return size; }
            set { CheckDisposed(); QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setSize(_pStatusBarProgressBar, value); }
        }

        public bool Visible
        {
            // Visibility comes back through an out bool rather than a return value.
            get { CheckDisposed(); bool vis; QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_getVisible(_pStatusBarProgressBar, out vis); return vis; }
            set { QTC.StatusBarProgressBar.melviren_qt_StatusBarProgressBar_setVisible(_pStatusBarProgressBar, value); }
        }

        #endregion

        #region ITag - public properties

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        #endregion

        #region StatusBarItem - implementation of abstract methods/properties

        /// <summary>
        /// Checks disposal before exposing the raw handle, unlike InternalQtDisposableObject, which
        /// returns it unchecked and yields IntPtr.Zero after MarkDisposed.
        /// </summary>
        internal override nint InternalObject
        {
            get
            {
                CheckDisposed();
                return _pStatusBarProgressBar;
            }
        }

        protected override nint InternalQtDisposableObject
        {
            get
            {
                return _pStatusBarProgressBar;
            }
        }

        /// <summary>
        /// Zeroing the handle means any later native call here receives IntPtr.Zero rather than the
        /// deleted progress bar's address.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pStatusBarProgressBar = IntPtr.Zero;
        }

        /// <summary>
        /// The IsDisposed guard prevents deleting the same native progress bar twice; the native
        /// delete uses the still-set handle, then the base class finishes disposal.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return; // don't do this multiple times
            }

            // free native resources
            QTC.StatusBarProgressBar.delete_melviren_qt_StatusBarProgressBar(_pStatusBarProgressBar);

            base.Dispose(explicitCall);
        }

        #endregion

    }
}
