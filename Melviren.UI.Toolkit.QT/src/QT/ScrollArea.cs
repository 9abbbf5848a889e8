/*
 * Wraps a native scroll area that hosts at most one child control. The policy, stretch and
 * compression properties forward directly to the native object through _pScrollArea, and only
 * BorderStyle runs CheckDisposed first. SetControl keeps the managed Controls collection and the
 * native child in step. The area owns its current child: an explicit Dispose disposes that child
 * before deleting the native object.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Layout;

namespace Melmedex.UI.Toolkit.QT
{
    public class ScrollArea : Control, IScrollArea
    {
        /// <summary>
        /// Native scroll-area handle; MarkDisposed sets it to IntPtr.Zero.
        /// </summary>
        private IntPtr _pScrollArea;
        /// <summary>
        /// The single hosted child, also present in Controls. It is disposed together with this
        /// area on an explicit Dispose.
        /// </summary>
        private Control _childCtrl;
        /// <summary>
        /// Stored by SetCallbackObject and handed to the base class through ControlCallbackObj. No
        /// events are raised from this class itself.
        /// </summary>
        private IScrollAreaCallback _callbackObj;

        public ScrollArea()
        {
            // The out argument and _deletedDel are inherited from Control. InitializeControl runs
            // once the native object exists.
            _pScrollArea = QTC.ScrollArea.new_melviren_qt_ScrollArea(out _pMelvirenCtrl, _deletedDel);
            InitializeControl();
        }

        #region IScrollArea

        /// <summary>
        /// Policies, stretch settings and compression limits are kept only on the native side; no
        /// managed copy exists, so every read asks the native object.
        /// </summary>
        public ScrollBarPolicy VScrollPolicy
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getVScrollBarPolicy(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setVScrollBarPolicy(_pScrollArea, value);
            }
        }

        public ScrollBarPolicy HScrollPolicy
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getHScrollBarPolicy(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setHScrollBarPolicy(_pScrollArea, value);
            }
        }

        public StretchPolicy VStretchPolicy
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getVStretchPolicy(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setVStretchPolicy(_pScrollArea, value);
            }
        }

        public int VMaximumCompression
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getVMaximumCompression(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setVMaximumCompression(_pScrollArea, value);
            }
        }

        public int VMaximumStretch
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getVMaximumStretch(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setVMaximumStretch(_pScrollArea, value);
            }
        }

        public StretchPolicy HStretchPolicy
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getHStretchPolicy(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setHStretchPolicy(_pScrollArea, value);
            }
        }

        public int HMaximumCompression
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getHMaximumCompression(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setHMaximumCompression(_pScrollArea, value);
            }
        }

        public int HMaximumStretch
        {
            get
            {
                return QTC.ScrollArea.melviren_qt_ScrollArea_getHMaximumStretch(_pScrollArea);
            }

            set
            {
                QTC.ScrollArea.melviren_qt_ScrollArea_setHMaximumStretch(_pScrollArea, value);
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                CheckDisposed();
                return (BorderStyle)QTC.ScrollArea.melviren_qt_ScrollArea_getBorderStyle(_pScrollArea);
            }

            set
            {
                CheckDisposed();
                QTC.ScrollArea.melviren_qt_ScrollArea_setBorderStyle(_pScrollArea, value);
            }
        }

        /// <summary>
        /// A null argument clears the child. A non-null IControl that is not this toolkit's Control
        /// throws before any state changes.
        /// </summary>
        public void SetControl(IControl ctrl)
        {
            Control newCtrl = ctrl as Control;

            if(ctrl != null && newCtrl == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Control type.");
            }

            // The previous child is only removed from Controls, not disposed, so after replacement
            // the caller is responsible for it. Passing the current child again removes it and
            // then re-adds it.
            if(_childCtrl != null)
            {
                Controls.Remove(_childCtrl);
            }
            _childCtrl = newCtrl;
            if(_childCtrl !=  null)
            {
                Controls.Add(_childCtrl);
            }

            // The native side is updated last. It receives IntPtr.Zero when the child is cleared
            // and otherwise the child's widget handle.
            QTC.ScrollArea.melviren_qt_ScrollArea_setControl(_pScrollArea, (newCtrl == null) ? IntPtr.Zero : newCtrl.InternalQtControl);
        }

        public void SetCallbackObject(IScrollAreaCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion

        #region Internal

        /// <summary>
        /// Runs CheckDisposed before returning the handle, whereas InternalQtDisposableObject
        /// returns it without that check.
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pScrollArea;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pScrollArea;
            }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        #endregion

        /// <summary>
        /// Only zeroes the handle; the native object is deleted in Dispose.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pScrollArea = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // This guard makes a repeated Dispose call a no-op.
            if (IsDisposed)
            {
                return;
            }

            // An explicit call disposes the hosted child and drops the callback object. A
            // non-explicit call leaves both managed objects untouched.
            if (explicitCall)
            {
                if (_childCtrl != null)
                {
                    _childCtrl.Dispose();
                    _childCtrl = null;
                }
                _callbackObj = null;
            }

            // The native scroll area is deleted before base.Dispose runs, and in the explicit path
            // after the child has been disposed.
            QTC.ScrollArea.delete_melviren_qt_ScrollArea(_pScrollArea);
            base.Dispose(explicitCall);
        }
    }
}
