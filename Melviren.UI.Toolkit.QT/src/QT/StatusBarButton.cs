/*
 * Wraps a native status-bar button behind IStatusBarButton, forwarding each property read or write
 * to a QTC function on the handle _pStatusBarButton. The constructor creates the native object,
 * registers a click callback that lands in OnClick and raises the managed Click event, and then
 * initializes the disposable base. Colors cross the boundary as four separate channel integers,
 * text comes back as a native pointer that is copied and then cleaned up, and the image is cached
 * as a managed wrapper. Dispose deletes the native object once, and MarkDisposed zeroes the
 * handle.
 */
using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using CustomMarshalers = Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Font = Melmedex.UI.Toolkit.QT.Drawing.Font;
using Image = Melmedex.UI.Toolkit.QT.Drawing.Image;
using QTC = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    internal class StatusBarButton : StatusBarItem, IStatusBarButton
    {
        #region Constructor and private member variables

        /// <summary>
        /// The callback can only be registered on an existing handle, so the native object is
        /// created first; InitializeDisposableObject runs last, after the handle field is set.
        /// </summary>
        public StatusBarButton()
        {
            _pStatusBarButton = QTC.StatusBarButton.new_melviren_qt_StatusBarButton(_deletedDel);
            // The delegate is kept in _clickEventDel rather than a local so the garbage collector
            // cannot reclaim it while native code still holds it as the click callback.
            _clickEventDel = new QTC.StatusBarButton.melviren_qt_StatusBarButton_clickEvent(OnClick);
            QTC.StatusBarButton.melviren_qt_StatusBarButton_setClickEventCallback(_pStatusBarButton, _clickEventDel);
            InitializeDisposableObject();
        }

        nint _pStatusBarButton;
        Image _image;
        QTC.StatusBarButton.melviren_qt_StatusBarButton_clickEvent _clickEventDel;

        #endregion

        #region IStatusBarButton - public properties/methods

        public Melmedex.Utilities.Color BackColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                // Native code returns alpha, red, green and blue as ints, and each is cast to
                // byte, so only the low eight bits survive (256 becomes 0 in the default unchecked
                // context); the Color is built red, green, blue, alpha, so a=255, r=16, g=32, b=48
                // gives Color(16, 32, 48, 255).
                QTC.StatusBarButton.melviren_qt_StatusBarButton_getBackColor(_pStatusBarButton, out a, out r, out g, out b);
                return new Melmedex.Utilities.Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                // Channels are passed alpha first, the same order the getter receives them in.
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setBackColor(_pStatusBarButton, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public bool CanSelect
        {
            get
            {
                return false;
            }
        }

        public bool Checked
        {
            get
            {
                return QTC.StatusBarButton.melviren_qt_StatusBarButton_getChecked(_pStatusBarButton);
            }
            set
            {
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setChecked(_pStatusBarButton, value);
            }
        }

        public CheckState CheckState
        {
            get
            {
                // Derived entirely from Checked, so only two states come out: true maps to
                // CheckState.Checked and false to CheckState.Unchecked; on write, any value other
                // than CheckState.Checked stores false.
                return Checked == true ? CheckState.Checked : CheckState.Unchecked;
            }
            set
            {
                Checked = (value == CheckState.Checked ? true : false);
            }
        }

        public bool Enabled
        {
            get
            {
                return QTC.StatusBarButton.melviren_qt_StatusBarButton_getEnabled(_pStatusBarButton);
            }
            set
            {
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setEnabled(_pStatusBarButton, value);
            }
        }

        public IFont Font
        {
            get
            {
                // Each read wraps the native font pointer in a new Font object, so two reads give
                // two distinct wrappers.
                return new Font(QTC.StatusBarButton.melviren_qt_StatusBarButton_getQFont(_pStatusBarButton), true);
            }
            set
            {
                // Only the toolkit's QT Font carries a native pointer to pass on; any other IFont,
                // and null as well because the cast yields null, raises ArgumentException.
                QT.Drawing.Font f = value as QT.Drawing.Font;
                if (f == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setFont(_pStatusBarButton, f.InternalObject);
            }
        }

        public Melmedex.Utilities.Color ForeColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                QTC.StatusBarButton.melviren_qt_StatusBarButton_getForeColor(_pStatusBarButton, out a, out r, out g, out b);
                return new Melmedex.Utilities.Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarButton.melviren_qt_StatusBarButton_setForeColor(_pStatusBarButton, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public IImage Image
        {
            get
            {
                CheckDisposed();
                // Returns the managed wrapper cached by the setter rather than reading back from
                // the native button; it is null until an image is assigned.
                return _image;
            }
            set
            {
                CheckDisposed();

                // Null clears the image by passing IntPtr.Zero.
                Image real = value as Image;
                if (real == null && value != null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }
                // The native call runs before the cache is updated, so _image changes only if that
                // call returns normally.
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setImage(_pStatusBarButton, real == null ? IntPtr.Zero : real.InternalObject);
                _image = real;
            }
        }

        public string Text
        {
            get
            {
                CheckDisposed();

                var p = QTC.StatusBarButton.melviren_qt_StatusBarButton_getText(_pStatusBarButton);
                // The native pointer is copied into a managed string first and only then handed to
                // CleanUpNativeData, so the returned string does not rely on the native buffer.
                string s = CustomMarshalers.String.MarshalNativeToManaged(p) as string;
                CustomMarshalers.String.CleanUpNativeData(p);
                return s;
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarButton.melviren_qt_StatusBarButton_setText(_pStatusBarButton, value);
            }
        }

        public bool Visible
        {
            get
            {
                return QTC.StatusBarButton.melviren_qt_StatusBarButton_getVisible(_pStatusBarButton);
            }
            set
            {
                QTC.StatusBarButton.melviren_qt_StatusBarButton_setVisible(_pStatusBarButton, value);
            }
        }

        // properties that wanted in IStatusBarItem interface
        public int Width
        {
            get { return QTC.StatusBarButton.melviren_qt_StatusBarButton_getWidth(_pStatusBarButton); }
            set { QTC.StatusBarButton.melviren_qt_StatusBarButton_setWidth(_pStatusBarButton, value); }
        }

        public int Height
        {
            get { return QTC.StatusBarButton.melviren_qt_StatusBarButton_getHeight(_pStatusBarButton); }
            set { QTC.StatusBarButton.melviren_qt_StatusBarButton_setHeight(_pStatusBarButton, value); }
        }

        public Size Size
        {
            get { CheckDisposed(); Size size; QTC.StatusBarButton.melviren_qt_StatusBarButton_getSize(_pStatusBarButton, out size); return size; }
            set { CheckDisposed(); QTC.StatusBarButton.melviren_qt_StatusBarButton_setSize(_pStatusBarButton, value); }
        }

        public event EventHandler Click;

        #endregion

        #region StatusBarItem - implementation of abstract methods/properties

        /// <summary>
        /// Checks disposal before handing out the handle, unlike InternalQtDisposableObject below,
        /// which returns it unchecked and so yields IntPtr.Zero once MarkDisposed has run.
        /// </summary>
        internal override nint InternalObject
        {
            get
            {
                CheckDisposed();
                return _pStatusBarButton;
            }
        }

        protected override nint InternalQtDisposableObject
        {
            get
            {
                return _pStatusBarButton;
            }
        }

        /// <summary>
        /// Zeroing the handle makes any later native call receive IntPtr.Zero rather than the
        /// address of the deleted object.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pStatusBarButton = IntPtr.Zero;
        }

        /// <summary>
        /// The IsDisposed guard keeps a second call from deleting the same native handle twice; the
        /// delete uses the handle while it is still set, and the base class then completes
        /// disposal.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return; // don't do this multiple times
            }

            // free native resources
            QTC.StatusBarButton.delete_melviren_qt_StatusBarButton(_pStatusBarButton);

            base.Dispose(explicitCall);
        }

        #endregion

        #region Event functions

        protected virtual void OnClick()
        {
            // Copying Click into a local before the null test means a handler removed on another
            // thread between the test and the call cannot leave a null delegate being invoked.
            EventHandler handler = Click;
            if (handler != null)
            {
                // Reached from native code through _clickEventDel; the sender is this button and
                // the arguments are always empty.
                handler(this, new EventArgs());
            }
        }

        #endregion
    }
}
