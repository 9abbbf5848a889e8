/*
 * Wraps a native status-bar label behind IStatusBarLabel, forwarding text, font, colors and
 * geometry to QTC functions on the handle _pStatusBarLabel. The constructor creates the native
 * label and then initializes the disposable base; no callbacks are registered. The image is held
 * only as a managed wrapper in _image. Dispose deletes the native label once, and MarkDisposed
 * zeroes the handle so later calls pass IntPtr.Zero.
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
    public class StatusBarLabel : StatusBarItem, IStatusBarLabel
    {
        #region Constructor and private member variables

        /// <summary>
        /// InitializeDisposableObject runs only after the handle field has been assigned.
        /// </summary>
        public StatusBarLabel()
        {
            _pStatusBarLabel = QTC.StatusBarLabel.new_melviren_qt_StatusBarLabel(_deletedDel);
            InitializeDisposableObject();
        }

        nint _pStatusBarLabel;
        Image _image;
        object _tag;

        #endregion

        #region IStatusBarLabel - public properties/methods

        public string Text
        {
            get
            {
                CheckDisposed();

                // The native pointer is converted to a managed string before CleanUpNativeData is
                // called on it, so the returned string outlives that cleanup.
                var p = QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getText(_pStatusBarLabel);
                string s = CustomMarshalers.String.MarshalNativeToManaged(p) as string;
                CustomMarshalers.String.CleanUpNativeData(p);
                return s;
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setText(_pStatusBarLabel, value);
            }
        }

        public IFont Font
        {
            get
            {
                // Every read builds a new Font wrapper around the native font pointer.
                return new Font(QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getQFont(_pStatusBarLabel), true);
            }
            set
            {
                // Other IFont types, and null, throw ArgumentException because only a QT Font
                // carries the native pointer passed on.
                QT.Drawing.Font f = value as QT.Drawing.Font;
                if (f == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setFont(_pStatusBarLabel, f.InternalObject);
            }
        }

        public IImage Image
        {
            get
            {
                CheckDisposed();
                return _image;
            }
            set
            {
                CheckDisposed();

                // Unlike the button, null is rejected here too, because the cast yields null; the
                // accepted wrapper is only stored in _image for the getter, and nothing is sent to
                // the native label.
                Image real = value as Image;
                if (real == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }
                _image = real;
            }
        }

        public virtual Color BackColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                // Channels arrive as ints in alpha, red, green, blue order and are cast to byte,
                // keeping only the low eight bits; the Color is built red, green, blue, alpha, so
                // a=128, r=1, g=2, b=3 gives Color(1, 2, 3, 128).
                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getBackColor(_pStatusBarLabel, out a, out r, out g, out b);
                return new Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                // Alpha goes first, the same order the getter reads the channels in.
                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setBackColor(_pStatusBarLabel, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public virtual Color ForeColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getForeColor(_pStatusBarLabel, out a, out r, out g, out b);
                return new Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setForeColor(_pStatusBarLabel, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        // properties that wanted in IStatusBarItem interface
        public int Width
        {
            get { CheckDisposed(); return QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getWidth(_pStatusBarLabel); }
            set { CheckDisposed(); QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setWidth(_pStatusBarLabel, value); }
        }

        public int Height
        {
            get { CheckDisposed(); return QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getHeight(_pStatusBarLabel); }
            set { CheckDisposed(); QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setHeight(_pStatusBarLabel, value); }
        }

        public Size Size
        {
            // The native call fills size through an out parameter.
            get { CheckDisposed(); Size size; QTC.StatusBarLabel.melviren_qt_StatusBarLabel_getSize(_pStatusBarLabel, out size); return size; }
            set { CheckDisposed(); QTC.StatusBarLabel.melviren_qt_StatusBarLabel_setSize(_pStatusBarLabel, value); }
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

        internal override nint InternalObject
        {
            get
            {
                CheckDisposed();
                return _pStatusBarLabel;
            }
        }

        /// <summary>
        /// Returns the handle without CheckDisposed, so after MarkDisposed it yields IntPtr.Zero
        /// instead of going through the disposal check in InternalObject.
        /// </summary>
        protected override nint InternalQtDisposableObject
        {
            get
            {
                return _pStatusBarLabel;
            }
        }

        protected override void MarkDisposed()
        {
            _pStatusBarLabel = IntPtr.Zero;
        }

        /// <summary>
        /// The IsDisposed guard stops a second deletion of the same native label; the delete runs
        /// before base.Dispose, while the handle field still holds the label.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {

            if (IsDisposed)
            {
                return; // don't do this multiple times
            }

            QTC.StatusBarLabel.delete_melviren_qt_StatusBarLabel(_pStatusBarLabel);

            base.Dispose(explicitCall);
        }

        #endregion

    }
}
