/*
 * Wraps a native button handle and forwards its properties and actions to the native library. The
 * constructor creates the native button and registers OnClick as its click callback. OnClick
 * passes each click on to whatever IButtonCallback was last set through SetCallbackObject. The
 * Image property keeps the full-colour image and builds a grayscale copy lazily. CheckImage then
 * pushes one of the two to the native side, and it runs again whenever Image or Enabled changes.
 * Dispose deletes the native button before base cleanup, and MarkDisposed zeroes the handle
 * afterwards.
 */
using System;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Interfaces;
using MarshalString = Melmedex.UI.Toolkit.QT.CustomMarshalers.String;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using QtImage = Melmedex.UI.Toolkit.QT.Drawing.Image;
using ARC_COLOR = Melmedex.Utilities.Color;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// QT's implementation of IButton.
    /// </summary>
    public class Button : Control, IButton
    {
        #region Private members
        /// <summary>
        /// Native button handle passed to every native call in this class; MarkDisposed sets it to
        /// IntPtr.Zero.
        /// </summary>
        private System.IntPtr _pButton;
        private QtImage _image = null;
        /// <summary>
        /// Cached grayscale copy of _image, built on first use while disabled and cleared whenever
        /// Image is replaced.
        /// </summary>
        private QtImage _grayscaleImage = null;
        /// <summary>
        /// Receives click notifications and is also handed to the base class through
        /// ControlCallbackObj; null means clicks are ignored.
        /// </summary>
        private IButtonCallback _callbackObj = null;

        /// <summary>
        /// Kept in a field because native code holds only a function pointer to this delegate,
        /// which does not keep the delegate alive for the garbage collector.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_clickEvent _clickEventDel;

        #endregion

        #region Constructors
        public Button()
        {
            // The native constructor also writes the base control handle into _pMelvirenCtrl, so
            // this call must come before InitializeControl.
            _pButton = Melmedex.UI.Toolkit.QTC.Button.new_melviren_qt_Button(out _pMelvirenCtrl, _deletedDel);
            _clickEventDel = new Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_clickEvent(OnClick);
            // Registers OnClick with the native button; the delegate passed here is the one stored
            // in _clickEventDel.
            Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setClickEventCallback(_pButton, _clickEventDel);
            InitializeControl();
        }
        #endregion

        #region Public Properties
        public override bool Enabled
        {
            set
            {
                // The base value is set first because CheckImage reads Enabled to decide between
                // the normal and grayscale image.
                base.Enabled = value;
                CheckImage();
            }
            get { return base.Enabled; }
        }

        public override ARC_COLOR BackColor
        {
            get
            {
                CheckDisposed();
                int alpha, red, green, blue;
                // The native side reports alpha first, while the ARC_COLOR constructor takes red,
                // green, blue, then alpha; each int is narrowed to its low byte.
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_getBackColor(_pButton, out alpha, out red, out green, out blue);
                return new ARC_COLOR((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }
            set
            {
                CheckDisposed();
                // Components are passed in the native order, alpha first.
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setBackColor(_pButton, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public override ARC_COLOR ForeColor
        {
            get
            {
                CheckDisposed();
                int alpha, red, green, blue;
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_getForeColor(_pButton, out alpha, out red, out green, out blue);
                return new ARC_COLOR((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }
            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setForeColor(_pButton, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public string Text
        {
            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setText(_pButton, value);
            }
            get
            {
                CheckDisposed();
                System.IntPtr strPtr = Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_getText(_pButton);
                // The managed string is produced before the native buffer is released, so these
                // two calls must stay in this order.
                string s = MarshalString.MarshalNativeToManaged(strPtr) as string;
                MarshalString.CleanUpNativeData(strPtr);
                return s;
            }
        }

        public bool IsDefaultButton
        {
            get
            {
                CheckDisposed();
                bool isDefault;
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_getIsDefaultButton(_pButton, out isDefault);
                return isDefault;
            }
            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setIsDefaultButton(_pButton, value);
            }
        }

        public bool IsCancelButton
        {
            get
            {
                CheckDisposed();
                bool isCancel;
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_getIsCancelButton(_pButton, out isCancel);
                return isCancel;
            }
            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setIsCancelButton(_pButton, value);
            }
        }

        public void PerformClick()
        {
            CheckDisposed();
            Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_performClick(_pButton);
        }

        public void SetCallbackObject(IButtonCallback obj)
        {
            CheckDisposed();
            // Replaces any earlier callback object; passing null stops click forwarding because
            // OnClick checks for null.
            _callbackObj = obj;
        }

        #endregion

        #region Internal Properties
        internal override System.IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pButton;
            }
        }
        protected override System.IntPtr InternalQtDisposableObject
        {
            get { return _pButton; }
        }
        #endregion

        #region Protected Properties
        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region Dispose
        protected override void MarkDisposed()
        {
            // After this, any native call made with _pButton receives IntPtr.Zero.
            _pButton = System.IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // A second Dispose returns here, so the native delete runs only once.
            if (IsDisposed)
                return;
            // Managed references are cleared only on an explicit Dispose; on the finalizer path
            // only the native delete and base cleanup run.
            if (explicitCall)
            {
                _callbackObj = null;
                _clickEventDel = null;
            }

            Melmedex.UI.Toolkit.QTC.Button.delete_melviren_qt_Button(_pButton);
            base.Dispose(explicitCall);
        }
        #endregion

        #region Events
        protected virtual void OnClick()
        {
            // A fresh EventArgs is created for every click.
            if (_callbackObj != null) _callbackObj.OnClick(new EventArgs());
        }
        #endregion

        #region IButton Interface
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

                // A null value is accepted and clears the image; any IImage that is not this
                // toolkit's image type throws ArgumentException.
                QtImage setImage = value as QtImage;
                if (value != null && setImage == null)
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");

                // Setting the same image again returns early, so the grayscale cache is kept.
                if (setImage == _image)
                    return;

                _image = setImage;

                // The old grayscale copy belongs to the previous image, so it is dropped here and
                // rebuilt on demand.
                _grayscaleImage = null;

                CheckImage();
            }
        }
        #endregion

        #region Private Functions
        private void CheckImage()
        {
            if (_image == null)
            {
                // IntPtr.Zero tells the native button to show no image.
                Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setImage(_pButton, System.IntPtr.Zero);
                return;
            }

            QtImage img = _image;
            // Example: set an image, then disable the button, and the grayscale copy is built
            // once; enable and it shows the original; disable again and it reuses the cached copy.
            if (!Enabled)
            {
                if (_grayscaleImage == null)
                    _grayscaleImage = QtImage.CreateGrayscaleImage(_image);
                img = _grayscaleImage;
            }
            Melmedex.UI.Toolkit.QTC.Button.melviren_qt_Button_setImage(_pButton, img.InternalObject);
        }
        #endregion

    }
}
