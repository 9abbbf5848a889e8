/*
 * Wraps a native owner-drawn status-bar item and forwards its mouse and paint events to a single
 * managed IStatusBarUserItemCallback. Construction creates the native object, registers seven
 * native callbacks whose delegates are kept in fields, and then initializes the disposable base.
 * Each callback lands in a protected virtual On method that does nothing until SetCallbackObject
 * has supplied a callback object, and that converts raw Qt mouse or paint data into toolkit event
 * arguments before passing them on. Geometry, font, colors, Spring and Invalidate go straight to
 * QTC functions on _pStatusBarUserItem, and an explicit Dispose drops the delegates and callback
 * before deleting the native item.
 */
using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using CustomMarshalers = Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Font = Melmedex.UI.Toolkit.QT.Drawing.Font;
using Util_Drawing = Melmedex.UI.Toolkit.QT.UtilityFunctions.DrawingFunctions;
using UtilityFuncs = Melmedex.UI.Toolkit.QT.UtilityFunctions;
using QTC = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    public class StatusBarUserItem : StatusBarItem, IStatusBarUserItem
    {
        #region Constructor and private member variables

        /// <summary>
        /// Callbacks need the native handle, so the object is created first; the disposable base is
        /// initialized last, after all seven callbacks are registered.
        /// </summary>
        public StatusBarUserItem()
        {
            _pStatusBarUserItem = QTC.StatusBarUserItem.new_melviren_qt_StatusBarUserItem(_deletedDel);
            InitializeStatusBarUserItem();
            InitializeDisposableObject();
        }

        nint _pStatusBarUserItem;
        object _tag;

        // additional properties for IStatusBarUserItem interface
        public int Width
        {
            get
            {
                CheckDisposed();
                return QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getWidth(_pStatusBarUserItem);
            }
            set
            {
                CheckDisposed();
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setWidth(_pStatusBarUserItem, value);
            }
        }

        public int Height
        {
            get
            {
                CheckDisposed();
                return QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getHeight(_pStatusBarUserItem);
            }
            set
            {
                CheckDisposed();
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setHeight(_pStatusBarUserItem, value);
            }
        }

        public Melmedex.UI.Toolkit.Drawing.Size Size
        {
            get
            {
                CheckDisposed();
                // Size is filled in by native code through an out parameter.
                Size size; QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getSize(_pStatusBarUserItem, out size); return size;
            }
            set
            {
                CheckDisposed();
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setSize(_pStatusBarUserItem, value);
            }
        }

        public IFont Font
        {
            get
            {
                // A new Font wrapper is built around the native font pointer on each read.
                return new Font(QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getQFont(_pStatusBarUserItem), true);
            }
            set
            {
                // Only a QT Font can supply the native pointer; any other IFont, or null, throws
                // ArgumentException.
                QT.Drawing.Font f = value as QT.Drawing.Font;
                if (f == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setFont(_pStatusBarUserItem, f.InternalObject);
            }
        }

        public virtual Color BackColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                // The four channels come back as ints, alpha first, and are narrowed to byte, so
                // only the low eight bits count; with a=255, r=200, g=100, b=0 the result is
                // Color(200, 100, 0, 255).
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getBackColor(_pStatusBarUserItem, out a, out r, out g, out b);
                return new Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setBackColor(_pStatusBarUserItem, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public virtual Color ForeColor
        {
            get
            {
                CheckDisposed();

                int a, r, g, b;
                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getForeColor(_pStatusBarUserItem, out a, out r, out g, out b);
                return new Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();

                QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setForeColor(_pStatusBarUserItem, value.Alpha, value.Red, value.Green, value.Blue);
            }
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

        #region IStatusBarUserItem - public methods/properties

        /// <summary>
        /// Asks the native item to redraw; any drawing is done by the callback object, which is
        /// reached through the registered paint callback.
        /// </summary>
        public void Invalidate()
        {
            CheckDisposed();
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_invalidate(_pStatusBarUserItem);
        }

        /// <summary>
        /// Read back from native code through an out parameter on each access.
        /// </summary>
        public bool Spring
        {
            get
            {
                CheckDisposed();
                bool val; QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_getSpring(_pStatusBarUserItem, out val); return val;
            }
            set { QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setSpring(_pStatusBarUserItem, value); }
        }

        /// <summary>
        /// Replaces any previous callback object; passing null turns every event handler below into
        /// a no-op, since each one checks _callbackObj before forwarding.
        /// </summary>
        public void SetCallbackObject(IStatusBarUserItemCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        #endregion

        #region StatusBarUserItem - Internal initialization code

        /// <summary>
        /// Each delegate is stored in a field before it is registered, so the garbage collector
        /// cannot reclaim it while native code can still call it; the seven pairs cover enter,
        /// leave, down, up, move, double-click and paint.
        /// </summary>
        protected void InitializeStatusBarUserItem()
        {
            _mouseEnterDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseEnter(OnMouseEnter);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseEnterCallback(_pStatusBarUserItem, _mouseEnterDel);
            _mouseLeaveDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseLeave(OnMouseLeave);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseLeaveCallback(_pStatusBarUserItem, _mouseLeaveDel);
            _mouseDownDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseDown(OnMouseDown);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseDownCallback(_pStatusBarUserItem, _mouseDownDel);
            _mouseUpDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseUp(OnMouseUp);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseUpCallback(_pStatusBarUserItem, _mouseUpDel);
            _mouseMoveDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseMove(OnMouseMove);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseMoveCallback(_pStatusBarUserItem, _mouseMoveDel);
            _doubleClickDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseDoubleClick(OnDoubleClick);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setMouseDoubleClickCallback(_pStatusBarUserItem, _doubleClickDel);
            _paintDel = new QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_paint(OnPaint);
            QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_setPaintCallback(_pStatusBarUserItem, _paintDel);
        }

        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseEnter _mouseEnterDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseLeave _mouseLeaveDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseDown _mouseDownDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseUp _mouseUpDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseMove _mouseMoveDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_mouseDoubleClick _doubleClickDel;
        QTC.StatusBarUserItem.melviren_qt_StatusBarUserItem_paint _paintDel;
        /// <summary>
        /// Set only through SetCallbackObject and cleared on explicit disposal; while it is null,
        /// events are dropped.
        /// </summary>
        IStatusBarUserItemCallback _callbackObj;

        #endregion

        #region StatusBarItem - implementation of abstract methods/properties

        internal override nint InternalObject
        {
            get
            {
                CheckDisposed();
                return _pStatusBarUserItem;
            }
        }

        /// <summary>
        /// Returned without CheckDisposed, so it yields IntPtr.Zero once MarkDisposed has run,
        /// where InternalObject would first go through the disposal check.
        /// </summary>
        protected override nint InternalQtDisposableObject
        {
            get
            {
                return _pStatusBarUserItem;
            }
        }

        protected override void MarkDisposed()
        {
            _pStatusBarUserItem = IntPtr.Zero;
        }

        /// <summary>
        /// The IsDisposed guard keeps the native item from being deleted twice. Managed references
        /// are cleared only on an explicit call, because during finalization other managed objects
        /// may already have been collected; the native delete happens on both paths, before the
        /// base class finishes.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return; // don't do this multiple times
            }

            // free managed resources
            if (explicitCall)
            {
                _mouseEnterDel = null;
                _mouseLeaveDel = null;
                _mouseDownDel = null;
                _mouseUpDel = null;
                _mouseMoveDel = null;
                _doubleClickDel = null;
                _paintDel = null;
                _callbackObj = null;
            }

            // free native resources
            QTC.StatusBarUserItem.delete_melviren_qt_StatusBarUserItem(_pStatusBarUserItem);

            base.Dispose(explicitCall);
        }

        #endregion

        #region Event functions

        /// <summary>
        /// Called by native code through _mouseEnterDel; it forwards empty event arguments only
        /// when a callback object is set.
        /// </summary>
        protected virtual void OnMouseEnter()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseEnter(new EventArgs());
            }
        }

        protected virtual void OnMouseLeave()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseLeave(new EventArgs());
            }
        }

        /// <summary>
        /// The raw Qt button, local and global coordinates and modifier flags are converted into
        /// toolkit mouse event arguments; the modifier int is cast straight to Keys, so its bits
        /// are read as Keys values.
        /// </summary>
        protected virtual void OnMouseDown(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseDown(UtilityFuncs.MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
            }
        }

        protected virtual void OnMouseUp(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseUp(UtilityFuncs.MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
            }
        }

        protected virtual void OnMouseMove(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMouseMove(UtilityFuncs.MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
            }
        }

        /// <summary>
        /// Double-clicks are dropped for any button that ConvertQtMouseButton does not map to
        /// MouseButton.Left, and the forwarded arguments carry no position or button.
        /// </summary>
        protected virtual void OnDoubleClick(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (_callbackObj != null)
            {
                if (UtilityFuncs.MouseFunctions.ConvertQtMouseButton(button) == MouseButton.Left)
                {
                    _callbackObj.OnDoubleClick(new EventArgs());
                }
            }
        }

        /// <summary>
        /// The native graphics pointer and bounds are converted into paint event arguments for the
        /// callback object; without a callback object, nothing is drawn here.
        /// </summary>
        protected virtual void OnPaint(nint pGraphics, Melmedex.UI.Toolkit.Drawing.Rectangle bounds)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnPaint(Util_Drawing.ConvertQTPaintEventArgs(pGraphics, bounds));
            }
        }

        #endregion
    }
}
