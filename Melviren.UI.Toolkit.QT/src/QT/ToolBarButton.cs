/*
 * Managed front for a native Qt toolbar button. Most properties read or write the native object
 * directly; Font, Image and ButtonStyle also cache the last value set and their getters return
 * that cache. Clicks come back from native code through a delegate held in a field and are
 * forwarded to the single handler set through ToolBarButtonClickEventDelegate. Visibility changes
 * go through the parent toolbar when the button belongs to one, because the toolbar addresses
 * items by index. Disposal deletes the native button on both the explicit and finalizer paths.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBarButton : ToolBarItem, IToolBarButton
    {
        public ToolBarButton()
        {
            // The click callback is registered right after the native object exists and before
            // InitializeDisposableObject runs.
            _pButton = QTC.ToolBarButton.new_melviren_qt_ToolBarButton(_deletedDel);
            // Storing the delegate in a field keeps it reachable by the garbage collector while
            // native code may call it; a delegate passed only as a temporary could be collected
            // while the native side still holds its pointer.
            _clickEventDel = OnClicked;
            QTC.ToolBarButton.melviren_qt_ToolBarButton_setClickEventCallback(_pButton, _clickEventDel);

            InitializeDisposableObject();
        }

        #region IToolBarButton Members

        public string Text
        {
            get
            {
                CheckDisposed();
                // The native string is converted to a managed string and then freed, so each read
                // allocates and releases one native buffer.
                var nativeStr = QTC.ToolBarButton.melviren_qt_ToolBarButton_getText(_pButton);
                var str = QT.CustomMarshalers.String.MarshalNativeToManaged(nativeStr) as string;
                QT.CustomMarshalers.String.CleanUpNativeData(nativeStr);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setText(_pButton, value);
            }
        }

        public string ToolTipText
        {
            get
            {
                CheckDisposed();
                var nativeStr = QTC.ToolBarButton.melviren_qt_ToolBarButton_getToolTipText(_pButton);
                var str = QT.CustomMarshalers.String.MarshalNativeToManaged(nativeStr) as string;
                QT.CustomMarshalers.String.CleanUpNativeData(nativeStr);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setToolTipText(_pButton, value);
            }
        }

        public override Toolkit.Drawing.Rectangle Bounds
        {
            get
            {
                CheckDisposed();
                Toolkit.Drawing.Rectangle rect;
                // The native call fills the rectangle through the out parameter; nothing is
                // cached, so each read asks the native button again.
                QTC.ToolBarButton.melviren_qt_ToolBarButton_getBounds(_pButton, out rect);
                return rect;
            }
        }

        public bool IsCheckable
        {
            get
            {
                CheckDisposed();
                bool bCheckable;
                QTC.ToolBarButton.melviren_qt_ToolBarButton_getCheckable(_pButton, out bCheckable);
                return bCheckable;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setCheckable(_pButton, value);
            }
        }

        public bool Checked
        {
            get
            {
                CheckDisposed();
                bool bChecked;
                QTC.ToolBarButton.melviren_qt_ToolBarButton_getChecked(_pButton, out bChecked);
                return bChecked;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setChecked(_pButton, value);
            }
        }

        public bool Visible
        {
            get
            {
                CheckDisposed();
                bool bVisibility;
                QTC.ToolBarButton.melviren_qt_ToolBarButton_getVisible(_pButton, out bVisibility);
                return bVisibility;
            }
            set
            {
                CheckDisposed();
                // A button inside a toolbar is shown or hidden by the toolbar at its index; a
                // button with no parent sets its own visibility. The getter always reads the
                // button itself.
                if (Parent != null)
                {
                    CallbackToParentAndSetVisible(value);
                }
                else
                {
                    QTC.ToolBarButton.melviren_qt_ToolBarButton_setVisible(_pButton, value);
                }
            }
        }

        public bool Enabled
        {
            get
            {
                CheckDisposed();
                bool bEnabled;
                QTC.ToolBarButton.melviren_qt_ToolBarButton_getEnabled(_pButton, out bEnabled);
                return bEnabled;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setEnabled(_pButton, value);
            }
        }

        public IFont Font
        {
            // Returns the cached font, null until one is set; it is not read back from the native
            // button.
            get
            {
                return _font;
            }
            set
            {
                // There is no disposed check here; a null or non-Qt font throws ArgumentException
                // before anything reaches the native button.
                var qtFont = value as QT.Drawing.Font;
                if (qtFont == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setFont(_pButton, qtFont.InternalObject);

                _font = qtFont;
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
                // A non-Qt image throws ArgumentException; null clears the image by passing
                // IntPtr.Zero.
                var qtImage = value as QT.Drawing.Image;
                if (qtImage == null && value != null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }

                QTC.ToolBarButton.melviren_qt_ToolBarButton_setImage(_pButton, qtImage == null ? IntPtr.Zero : qtImage.InternalObject);
                // The cached image, possibly null, is what the getter returns; it is not read back
                // from the native button.
                _image = qtImage;
            }
        }
        /// <summary>
        /// Setter only; assigning replaces any earlier handler rather than adding to it, and null
        /// stops click forwarding.
        /// </summary>
        public ToolBarButtonClickEventDelegate ToolBarButtonClickEventDelegate
        {
            set 
            {
                CheckDisposed();
                _ToolBarButtonClickEventDelegate = value;
            }
        }

        #endregion

        #region ToolBarButton Expose

        public ToolBarButtonStyle ButtonStyle
        {
            get
            {
                CheckDisposed();
                return _buttonStyle;
            }
            set
            {
                CheckDisposed();
                _buttonStyle = value;
                int nativeStyle;
                // Maps the enum to the native integer style 0 to 3 as listed. Any other value,
                // such as (ToolBarButtonStyle)7, sends 2, the same as TextUnderIcon, while the
                // getter still returns the stored 7.
                switch (_buttonStyle)
                {
                    case ToolBarButtonStyle.TextOnly:
                        nativeStyle = 0;
                        break;
                    case ToolBarButtonStyle.TextBesideIcon:
                        nativeStyle = 1;
                        break;
                    case ToolBarButtonStyle.TextUnderIcon:
                        nativeStyle = 2;
                        break;
                    case ToolBarButtonStyle.IconOnly:
                        nativeStyle = 3;
                        break;
                    default:
                        nativeStyle = 2;
                        break;
                }
                QTC.ToolBarButton.melviren_qt_ToolBarButton_setButtonStyle(_pButton, nativeStyle);
            }
        }

        #endregion

        /// <summary>
        /// This pointer is what the toolbar's native add and insert calls receive; it checks
        /// disposal first.
        /// </summary>
        internal override IntPtr InternalObject
        {
            get
            {
                CheckDisposed();
                return _pButton;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pButton; }
        }

        #region Underlying Qt Object Management

        /// <summary>
        /// Only zeroes the pointer; no native delete happens here.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pButton = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            // Managed references are dropped only on an explicit call; on the finalizer path other
            // managed objects may already have been finalized, so they are left alone.
            if (explicitCall)
            {
                _image = null;
                _clickEventDel = null;
                _ToolBarButtonClickEventDelegate = null;
            }

            // The native button is deleted on both paths.
            QTC.ToolBarButton.delete_melviren_qt_ToolBarButton(_pButton);
            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Called from native code through _clickEventDel; each click creates fresh event args and
        /// does nothing when no handler is set.
        /// </summary>
        protected virtual void OnClicked()
        {
            if (_ToolBarButtonClickEventDelegate != null)
            {
                _ToolBarButtonClickEventDelegate(this, new ToolBarButtonClickEventArgs());
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Callers check Parent first, but the repeated check keeps the helper harmless on its own.
        /// </summary>
        void CallbackToParentAndSetVisible(bool visible)
        {
            if (Parent == null)
                return;

            Parent.SetItemVisibility(this, visible);
        }

        #endregion

        #region Data

        private IntPtr _pButton;
        private ToolBarButtonStyle _buttonStyle;

        private QT.Drawing.Image _image;
        private QT.Drawing.Font _font;

        private QTC.ToolBarButton.melviren_qt_ToolBarButton_clickEvent _clickEventDel;

        private ToolBarButtonClickEventDelegate _ToolBarButtonClickEventDelegate;

        #endregion
    }
}
