/*
 * Wraps a native Qt widget behind the toolkit's IControl interface. A subclass assigns
 * _pMelvirenCtrl and then calls InitializeControl, which registers one native callback per event.
 * Properties and methods mostly forward to native functions on that pointer. Native events come
 * back through static handlers, which map the pointer to its managed Control with FromPtr and pass
 * converted event arguments to ControlCallbackObj. Invoke and BeginInvoke hand delegates to
 * native-triggered callbacks through two locked queues, and the nested ControlCollection rebuilds
 * its managed child list from the native child list whenever children are added, removed or
 * restacked.
 */
namespace Melmedex.UI.Toolkit.QT
{
    using Melmedex.UI.Toolkit.QT.CustomMarshalers;
    using Melmedex.UI.Toolkit.QT.UtilityFunctions;
    using Melmedex.UI.Toolkit.QTC;
    using Melmedex.UI.Toolkit.QTC.Drawing;
    using Melmedex.Utilities;
    using System;
    using EventArgs = Melmedex.UI.Toolkit.EventArgs;
    using System.Collections.Generic;
    using Melmedex.UI.Toolkit.Drawing;
    using IMelvirenRectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;
    using IMelvirenToolkitControl = Melmedex.UI.Toolkit.Interfaces.IControl;

    /// <summary>
    /// Keeps two native pointers: _pMelvirenCtrl serves properties, events and invokes, while the
    /// abstract InternalQtControl serves adding and removing children, restacking, text measuring
    /// and reading the native child list.
    /// </summary>
    public abstract class Control : DisposableObject, Interfaces.IControl
    {
        #region Constants (internal)
        /// <summary>
        /// These four callbacks carry the control pointer and need no per-instance state, so one
        /// static delegate each is registered on every control. Static readonly fields keep them
        /// reachable for the life of the type, so the garbage collector cannot reclaim a delegate
        /// that native code may still call.
        /// </summary>
        private static readonly Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_parentChanged ParentChangedDel = new QTC.Control.melviren_qt_ControlObject_parentChanged(OnParentChanged);
        private static readonly Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_controlAdded ControlAddedDel = new QTC.Control.melviren_qt_ControlObject_controlAdded(OnControlAdded);
        private static readonly Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_controlRemoved ControlRemovedDel = new QTC.Control.melviren_qt_ControlObject_controlRemoved(OnControlRemoved);
        private static readonly Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_qtZOrderChanged QtZOrderChangedDel = new QTC.Control.melviren_qt_ControlObject_qtZOrderChanged(OnQtZOrderChanged);
        /// <summary>
        /// Native wrapper object for this control. It is zero until a subclass assigns it, and an
        /// explicit Dispose sets it back to zero. Nearly every forwarding member passes it to
        /// native code, and InitializeControl registers every callback on it.
        /// </summary>
        protected IntPtr _pMelvirenCtrl;
        #endregion
        #region Fields (private)
        private object _tag;
        /// <summary>
        /// Each per-instance delegate is stored in a field before it goes to native code, so it
        /// stays alive as long as the control. A delegate handed to native code with no managed
        /// reference left could be collected while the native side still calls it.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_gotFocus _gotFocusDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_lostFocus _lostFocusDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_visibleChanged _visibleChangedDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseMove _mouseMoveDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseDown _mouseDownDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseUp _mouseUpDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseWheel _mouseWheelDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseDoubleClick _mouseDoubleClickDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseEnter _mouseEnterDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_mouseLeave _mouseLeaveDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_keyDown _keyDownDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_keyPress _keyPressDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_keyUp _keyUpDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_sizeChanged _sizeChangedDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_locationChanged _locationChangedDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_fontChanged _fontChangedDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_dragEnter _dragEnterDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_dragMove _dragMoveDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_dragLeave _dragLeaveDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_dragDrop _dragDropDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_toolTip _toolTipDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_whatsThis _whatsThisDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_whatsThisLinkClicked _whatsThisLinkClickedDel;
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_paint _paintDel;
        /// <summary>
        /// Target of the native invoke callback; each time it fires, it drains one entry from
        /// _invokeStructs.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_handleInvokeCallback _invokeDel;
        /// <summary>
        /// Target of the native begin-invoke callback; each time it fires, it drains one entry from
        /// _beginInvokeStructs.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_handleBeginInvokeCallback _beginInvokeDel;
        /// <summary>
        /// Pending synchronous Invoke requests, in first-in first-out order. The calling thread and
        /// the native callback both use the queue, so every access locks the queue object itself.
        /// The queue is created in InitializeControl and set to null by an explicit Dispose.
        /// </summary>
        private Queue<InvokeClass> _invokeStructs;
        /// <summary>
        /// Pending BeginInvoke requests, kept apart from the Invoke queue so each native callback
        /// kind dequeues only its own requests.
        /// </summary>
        private Queue<InvokeClass> _beginInvokeStructs;
        private string _name;
        /// <summary>
        /// Managed mirror of the child controls, rebuilt from the native child list on every sync.
        /// Dispose sets it to null while holding _controlCollectionLockObject, and
        /// SyncQtControlCollection checks it for null under the same lock.
        /// </summary>
        protected ControlCollection _controlCollection;
        /// <summary>
        /// A separate lock object is used because the collection itself is set to null on dispose,
        /// and a null reference cannot be locked.
        /// </summary>
        private object _controlCollectionLockObject;
        /// <summary>
        /// Set once a double-click has already raised a MouseDown, so the next mouse-down that
        /// OnMouseDown receives is dropped once and the flag is cleared.
        /// </summary>
        private bool _suppressNextMouseDown = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds only managed state. The native pointer and all callbacks come later, when the
        /// subclass sets _pMelvirenCtrl and calls InitializeControl.
        /// </summary>
        public Control()
        {
            _controlCollection = new ControlCollection(this);
            _controlCollectionLockObject = new object();
        }
        #endregion
        #region Finalizer
        /// <summary>
        /// The finalizer passes false, so the clean-up branch in Dispose is skipped and only the
        /// base class disposal runs.
        /// </summary>
        ~Control()
        {
            Dispose(false);
        }
        #endregion
        #region Properties (public)
        /// <summary>
        /// Beyond holding user data, Tag decides membership: GetQtControlList leaves out any child
        /// whose Tag is null, so such a child drops out of Controls after the next sync.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Reads the native handle through the wrapper pointer. CheckDisposed runs first, so
        /// reading it after disposal takes that path.
        /// </summary>
        public virtual IntPtr Handle
        {
            get
            {
                CheckDisposed();
                return QTC.Control.melviren_qt_ControlObject_getHandle(_pMelvirenCtrl);
            }
        }

        /// <summary>
        /// The native side reports, through an out flag, whether the caller must marshal work
        /// through Invoke or BeginInvoke.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                CheckDisposed();
                bool invoke = false;
                QTC.Control.melviren_qt_ControlObject_getInvokeRequired(_pMelvirenCtrl, out invoke);
                return invoke;
            }
        }

        /// <summary>
        /// The direct native parent may be an inner widget with no managed wrapper, so the getter
        /// climbs native ancestors until a pointer maps to a Control. For example, if the parent
        /// and the next two ancestors have no wrapper but the third one has, the loop runs four
        /// times and returns that ancestor. A zero pointer at any step, or 20 misses in a row,
        /// returns null.
        /// </summary>
        public virtual Interfaces.IControl Parent
        {
            get
            {
                CheckDisposed();
                IntPtr pCtrl = QTC.Control.melviren_qt_ControlObject_getParent(_pMelvirenCtrl);
                Control ctrl = null;
                int count = 0;
                // The post-increment compares before adding one, so the body runs for counts 0
                // through 19, at most 20 times.
                while (ctrl == null && count++ < 20)
                {
                    if (pCtrl == IntPtr.Zero)
                    {
                        return null;
                    }
                    ctrl = FromPtr(pCtrl);
                    if (ctrl == null)
                    {
                        pCtrl = QTC.Control.melviren_qt_ControlObject_getParentFromQWidget(pCtrl);
                        if (pCtrl == IntPtr.Zero)
                        {
                            return null;
                        }
                    }
                }
                return ctrl;
                
            }
            // A null value detaches the control by passing a zero parent pointer. Any other
            // IControl must be this toolkit's Control, since only that type carries the native
            // pointer to pass on; other types throw ArgumentException.
            set
            {
                CheckDisposed();
                // set to null
                if (value == null)
                {
                    QTC.Control.melviren_qt_ControlObject_setParent(_pMelvirenCtrl, IntPtr.Zero);
                    return;
                }
                Control ctrl = value as Control;
                if (ctrl == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Control type.");
                }
                QTC.Control.melviren_qt_ControlObject_setParent(_pMelvirenCtrl, ctrl._pMelvirenCtrl);
            }
        }

        public virtual bool OwnerDrawn
        {
            get
            {
                CheckDisposed();
                bool ownerDrawn = false;
                QTC.Control.melviren_qt_ControlObject_getOwnerDrawn(_pMelvirenCtrl, out ownerDrawn);
                return ownerDrawn;
            }
            set
            {
                QTC.Control.melviren_qt_ControlObject_setOwnerDrawn(_pMelvirenCtrl, value);
            }
        }

        public virtual bool Enabled
        {
            get
            {
                CheckDisposed();
                bool en = false;
                QTC.Control.melviren_qt_ControlObject_getEnabled(_pMelvirenCtrl, out en);
                return en;
            }
            set
            {
                QTC.Control.melviren_qt_ControlObject_setEnabled(_pMelvirenCtrl, value);
            }
        }

        public virtual bool Visible
        {
            get
            {
                CheckDisposed();
                bool visible = false;
                QTC.Control.melviren_qt_ControlObject_getVisible(_pMelvirenCtrl, out visible);
                return visible;
            }
            set
            {
                QTC.Control.melviren_qt_ControlObject_setVisible(_pMelvirenCtrl, value);
            }
        }

        /*
         * This property is not for general use. It has been added for performance
         * reasons.
         * 
         * "Explicit visible" relates to a control that gets "shown" implicitly
         * when its parent gets shown. This property tells us whether the control
         * has been explicitly shown (as opposed to being implicitly shown).
         */
        public bool ExplicitVisible
        {
            get
            {
                CheckDisposed();
                bool explicitVisible = false;
                QTC.Control.melviren_qt_ControlObject_getExplicitVisible(_pMelvirenCtrl, out explicitVisible);
                return explicitVisible;
            }
        }

        /// <summary>
        /// Each read wraps the native cursor in a new Cursor object, passing true to its
        /// constructor, or returns null when native code reports none. The setter clears the cursor
        /// on null and accepts only this toolkit's Cursor.
        /// </summary>
        public virtual Interfaces.ICursor Cursor
        {
            get 
            {
                IntPtr qCursor = QTC.Control.melviren_qt_ControlObject_getCursorAsQCursor(_pMelvirenCtrl);
                if (qCursor == IntPtr.Zero)
                {
                    return null;
                }
                return new Melmedex.UI.Toolkit.QT.Cursor(qCursor, true);
            }
            set
            {
                if (value == null)
                {
                    QTC.Control.melviren_qt_ControlObject_setCursor(_pMelvirenCtrl, IntPtr.Zero);
                }
                else
                {
                    Melmedex.UI.Toolkit.QT.Cursor melvirenCursor = value as Melmedex.UI.Toolkit.QT.Cursor;
                    if (melvirenCursor == null)
                    {
                        throw new ArgumentException("Type mismatch. Incorrect Cursor type.");
                    }
                    QTC.Control.melviren_qt_ControlObject_setCursor(_pMelvirenCtrl, melvirenCursor.InternalObject);
                }
            }
        }

        /// <summary>
        /// Returns the same collection object on every read until an explicit Dispose sets it to
        /// null.
        /// </summary>
        public Interfaces.IControlCollection Controls
        {
            get
            {
                return _controlCollection;
            }
        }

        /// <summary>
        /// Each read builds a new Font wrapper around the native font pointer. The setter accepts
        /// only this toolkit's Font and passes its native object; any other IFont, or null, throws
        /// ArgumentException.
        /// </summary>
        public Interfaces.Drawing.IFont Font
        {
            get 
            {
                return new QT.Drawing.Font(QTC.Control.melviren_qt_ControlObject_getQFont(_pMelvirenCtrl), true);
            }
            set
            {
                QT.Drawing.Font font = value as QT.Drawing.Font;
                if (font == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.Control.melviren_qt_ControlObject_setFont(_pMelvirenCtrl, font.InternalObject);
            }
        }

        /// <summary>
        /// Native code returns the channels in a, r, g, b order, while the Color constructor takes
        /// r, g, b, a, hence the reordering. Each int is cast to byte, which keeps only its low 8
        /// bits, so a native 300 would read as 44. The setter sends Alpha first to match the native
        /// order.
        /// </summary>
        public virtual Melmedex.Utilities.Color BackColor
        {
            get 
            {
                CheckDisposed();
                int a; int r; int g; int b;
                QTC.Control.melviren_qt_ControlObject_getBackColor(_pMelvirenCtrl, out a, out r, out g, out b);
                return new Melmedex.Utilities.Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setBackColor(_pMelvirenCtrl, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        /// <summary>
        /// Uses the same channel reordering and byte casts as BackColor.
        /// </summary>
        public virtual Melmedex.Utilities.Color ForeColor
        {
            get 
            {
                CheckDisposed();
                int a; int r; int g; int b;
                QTC.Control.melviren_qt_ControlObject_getForeColor(_pMelvirenCtrl, out a, out r, out g, out b);
                return new Melmedex.Utilities.Color((byte)r, (byte)g, (byte)b, (byte)a);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setForeColor(_pMelvirenCtrl, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public bool Focused
        {
            get 
            {
                CheckDisposed();
                bool focus = false;
                QTC.Control.melviren_qt_ControlObject_getFocused(_pMelvirenCtrl, out focus);
                return focus;
            }
        }

        /// <summary>
        /// Whether the control accepts drops; the drag callbacks registered in InitializeControl
        /// deliver the drop events.
        /// </summary>
        public bool AllowDrop
        {
            get 
            {
                CheckDisposed();
                bool allowDrop = false;
                QTC.Control.melviren_qt_ControlObject_getAllowDrop(_pMelvirenCtrl, out allowDrop);
                return allowDrop;
            }
            set 
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setAllowDrop(_pMelvirenCtrl, value);
            }
        }

        /// <summary>
        /// Forwards the mouse-capture flag to and from native code, with a disposal check on both
        /// sides.
        /// </summary>
        public bool CaptureMouse
        {
            get
            {
                CheckDisposed();
                bool capture = false;
                QTC.Control.melviren_qt_ControlObject_getCaptureMouse(_pMelvirenCtrl, out capture);
                return capture;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setCaptureMouse(_pMelvirenCtrl, value);
            }
        }

        public virtual int Width
        {
            get
            {
                CheckDisposed();
                return QTC.Control.melviren_qt_ControlObject_getWidth(_pMelvirenCtrl);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setWidth(_pMelvirenCtrl, value);
            }
        }

        public virtual int Height
        {
            get
            {
                CheckDisposed();
                return QTC.Control.melviren_qt_ControlObject_getHeight(_pMelvirenCtrl);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setHeight(_pMelvirenCtrl, value);
            }
        }

        public virtual Size Size
        {
            get
            {
                CheckDisposed();
                Size size;
                QTC.Control.melviren_qt_ControlObject_getSize(_pMelvirenCtrl, out size);
                return size;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setSize(_pMelvirenCtrl, value);
            }
        }

        public int Left
        {
            get
            {
                CheckDisposed();
                return QTC.Control.melviren_qt_ControlObject_getXCoordinate(_pMelvirenCtrl);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setXCoordinate(_pMelvirenCtrl, value);
            }
        }

        public int Top
        {
            get
            {
                CheckDisposed();
                return QTC.Control.melviren_qt_ControlObject_getYCoordinate(_pMelvirenCtrl);
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setYCoordinate(_pMelvirenCtrl, value);
            }
        }

        public Padding Margins
        {
            get
            {
                CheckDisposed();
                Padding margins;
                QTC.Control.melviren_qt_ControlObject_getMargins(_pMelvirenCtrl, out margins);
                return margins;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setMargins(_pMelvirenCtrl, value);
            }
        }

        /// <summary>
        /// Read-only: the native side computes the preferred size, and it cannot be set from here.
        /// </summary>
        public Size PreferredSize
        {
            get
            {
                CheckDisposed();
                Size preferred;
                QTC.Control.melviren_qt_ControlObject_getPreferredSize(_pMelvirenCtrl, out preferred);
                return preferred;
            }
        }

        public Size MinimumSize
        {
            get
            {
                CheckDisposed();
                Size preferred;
                QTC.Control.melviren_qt_ControlObject_getMinimumSize(_pMelvirenCtrl, out preferred);
                return preferred;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setMinimumSize(_pMelvirenCtrl, value);
            }
        }

        public Size MaximumSize
        {
            get
            {
                CheckDisposed();
                Size preferred;
                QTC.Control.melviren_qt_ControlObject_getMaximumSize(_pMelvirenCtrl, out preferred);
                return preferred;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setMaximumSize(_pMelvirenCtrl, value);
            }
        }

        /// <summary>
        /// Held purely in managed memory. Null and empty both read back as an empty string, so the
        /// getter never returns null.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    return string.Empty;
                }
                else
                {
                    return _name;
                }
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Native code returns an allocated string. It is copied into a managed string and the
        /// native buffer is then released with CleanUpNativeData, so pText must not be used after
        /// that call.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                CheckDisposed();
                IntPtr pText = QTC.Control.melviren_qt_ControlObject_getToolTipText(_pMelvirenCtrl);
                string str = CustomMarshalers.String.MarshalNativeToManaged(pText) as string;
                CustomMarshalers.String.CleanUpNativeData(pText);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setToolTipText(_pMelvirenCtrl, value);
            }
        }

        /// <summary>
        /// Uses the same copy-then-release pattern as ToolTipText for the native string.
        /// </summary>
        public string WhatsThisText
        {
            get
            {
                CheckDisposed();
                IntPtr pText = QTC.Control.melviren_qt_ControlObject_getWhatsThisText(_pMelvirenCtrl);
                string str = CustomMarshalers.String.MarshalNativeToManaged(pText) as string;
                CustomMarshalers.String.CleanUpNativeData(pText);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setWhatsThisText(_pMelvirenCtrl, value);
            }
        }

        /// <summary>
        /// The rectangle is read and written as a single value, so position and size change
        /// together in one native call.
        /// </summary>
        public virtual IMelvirenRectangle Bounds
        {
            get
            {
                CheckDisposed();
                IMelvirenRectangle bounds;
                QTC.Control.melviren_qt_ControlObject_getBounds(_pMelvirenCtrl, out bounds);
                return bounds;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setBounds(_pMelvirenCtrl, value);
            }
        }

        public Point Location
        {
            get
            {
                CheckDisposed();
                Point location;
                QTC.Control.melviren_qt_ControlObject_getLocation(_pMelvirenCtrl, out location);
                return location;
            }
            set
            {
                CheckDisposed();
                QTC.Control.melviren_qt_ControlObject_setLocation(_pMelvirenCtrl, value);
            }
        }
        #endregion

        #region Properties (internal)
        /// <summary>
        /// Native widget pointer that the child add and remove calls, setChildIndex, the native
        /// child list and text measuring use, as opposed to the wrapper in _pMelvirenCtrl.
        /// </summary>
        internal abstract IntPtr InternalQtControl { get; }
        /// <summary>
        /// Receives every converted event. Each instance handler below checks it for null before
        /// dispatching, so when it is null native events are silently dropped.
        /// </summary>
        protected abstract Interfaces.IControlCallback ControlCallbackObj { get; }

        /// <summary>
        /// Gives other toolkit classes the raw wrapper pointer without a disposal check.
        /// </summary>
        internal IntPtr InternalMelvirenQtControlObject
        {
            get
            {
                return _pMelvirenCtrl;
            }
        }

        #endregion

        #region Methods (static, internal)
        /// <summary>
        /// Maps a native pointer to its managed object through the DisposableObject lookup. It
        /// returns null when the pointer is unknown or its object is not a Control, and every
        /// static callback treats that as a signal to ignore the event.
        /// </summary>
        internal static Control FromPtr(IntPtr ptr)
        {
            return DisposableObject.FromPtr(ptr) as Control;
        }
        #endregion

        #region Methods (public)
        public Point PointToClient(Point point)
        {
            CheckDisposed();
            return QTC.Control.melviren_qt_ControlObject_pointToClient(_pMelvirenCtrl, point);
        }

        public Point PointToGlobal(Point point)
        {
            CheckDisposed();
            return QTC.Control.melviren_qt_ControlObject_pointToGlobal(_pMelvirenCtrl, point);
        }

        public void Focus()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_focus(_pMelvirenCtrl);
        }

        /// <summary>
        /// Moves focus forward or backward in native tab order and returns the success flag that
        /// native code reports through an out parameter.
        /// </summary>
        public bool FocusNextControl(bool forward)
        {
            CheckDisposed();
            bool result;
            QTC.Control.melviren_qt_ControlObject_focusNextControl(_pMelvirenCtrl, forward, out result);
            return result;
        }

        public void SendToBack()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_sendToBack(_pMelvirenCtrl);
        }

        public virtual void BringToFront()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_bringToFront(_pMelvirenCtrl);
        }

        public virtual void Show()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_show(_pMelvirenCtrl);
        }
        
        public virtual void Hide()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_hide(_pMelvirenCtrl);
        }

        public int GetPreferredHeightForWidth(int width)
        {
            CheckDisposed();
            return QTC.Control.melviren_qt_ControlObject_getPreferredHeightForWidth(_pMelvirenCtrl, width);
        }

        public int GetPreferredWidthForHeight(int height)
        {
            CheckDisposed();
            return QTC.Control.melviren_qt_ControlObject_getPreferredWidthForHeight(_pMelvirenCtrl, height);
        }

        /// <summary>
        /// Returns null when native code yields no graphics object; otherwise the caller gets a new
        /// Graphics wrapper around the pointer.
        /// </summary>
        public Interfaces.Drawing.IGraphics CreateGraphics()
        {
            CheckDisposed();
            IntPtr graphics;
            QTC.Control.melviren_qt_ControlObject_createGraphics(_pMelvirenCtrl, out graphics);
            if (graphics == IntPtr.Zero)
            {
                return null;
            }
            return new Melmedex.UI.Toolkit.QT.Drawing.Graphics(graphics);
        }

        public void Invalidate()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_invalidate(_pMelvirenCtrl);
        }

        /// <summary>
        /// Region variant of Invalidate: only the given rectangle goes to native code.
        /// </summary>
        public void Invalidate(IMelvirenRectangle rect)
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_invalidateRegion(_pMelvirenCtrl, rect);
        }

        public void Update()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_update(_pMelvirenCtrl);
        }

        public void Refresh()
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_refresh(_pMelvirenCtrl);
        }

        /// <summary>
        /// Region variant of Refresh, forwarded to its own native call.
        /// </summary>
        public void Refresh(IMelvirenRectangle rect)
        {
            CheckDisposed();
            QTC.Control.melviren_qt_ControlObject_refreshRegion(_pMelvirenCtrl, rect);
        }

        /// <summary>
        /// Converts the toolkit effects to native flags, runs the native drag and converts the
        /// resulting effect back. The data must be this toolkit's DataObject, since the cast throws
        /// InvalidCastException for any other type.
        /// </summary>
        public UI.Toolkit.DragDropEffects DoDragDrop(Interfaces.IDataObject data, UI.Toolkit.DragDropEffects allowedEffects)
        {
            CheckDisposed();
            return MiscFunctions.ConvertQTDragDropEffects(QTC.Control.melviren_qt_ControlObject_doDragDrop(_pMelvirenCtrl, ((DataObject)data).InternalObject, MiscFunctions.ConvertMelvirenDragDropEffects(allowedEffects)));
        }

        /// <summary>
        /// Queues the request, asks native code to fire the invoke callback, then blocks on the
        /// request's event until HandleInvoke has run it. Each native callback dequeues exactly one
        /// entry, so requests run in the order they were queued. An exception from the delegate is
        /// rethrown here as a new Exception whose inner exception is the original.
        /// </summary>
        public virtual object Invoke(Delegate method, object[] args)
        {
            CheckDisposed();
            InvokeClass inv = new InvokeClass(method, args, false);
            lock (_invokeStructs)
            {
                _invokeStructs.Enqueue(inv);
            }
            QTC.Control.melviren_qt_ControlObject_HandleInvoke(_pMelvirenCtrl);
            // Waits with no timeout, so the call only returns after HandleInvoke signals this
            // request.
            inv.Event.WaitOne();
            if (inv.ThrownException != null)
            {
                throw new Exception(inv.ThrownException.Message, inv.ThrownException);
            }
            return inv.ReturnValue;
        }

        /// <summary>
        /// Uses the same queuing as Invoke, but on the second queue and without waiting. The
        /// returned InvokeClass serves as the IAsyncResult that EndInvoke later polls.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            CheckDisposed();
            InvokeClass inv = new InvokeClass(method, args, true);
            lock (_beginInvokeStructs)
            {
                _beginInvokeStructs.Enqueue(inv);
            }
            QTC.Control.melviren_qt_ControlObject_HandleBeginInvoke(_pMelvirenCtrl);
            return inv;
        }

        /// <summary>
        /// Accepts only the InvokeClass that BeginInvoke returns. It pumps events, excluding user
        /// input, until the request completes, which lets a pending begin-invoke callback run when
        /// this thread is the one that processes them. Only ReturnValue is returned; any recorded
        /// ThrownException stays on the result object.
        /// </summary>
        public object EndInvoke(IAsyncResult res)
        {
            if (res == null)
            {
                throw new ArgumentNullException("res");
            }
            InvokeClass inv = res as InvokeClass;
            if (inv == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect IAsyncResult type.");
            }
            while (!inv.IsCompleted)
            {
                Application.DoEventsExcludeUserInputEvents_Static();
            }
            return inv.ReturnValue;
        }
        #endregion

        #region Methods (protected , virtual)
        /// <summary>
        /// The default child placement calls native addChild on the two InternalQtControl pointers.
        /// ControlCollection.Add reaches this method through AddItem, and subclasses may override
        /// it.
        /// </summary>
        protected virtual void AddControl(Control childControl)
        {
            QTC.Control.melviren_qt_ControlObject_addChild(InternalQtControl, childControl.InternalQtControl);
        }

        /// <summary>
        /// Reached from the collection's private RemoveControl and undoes AddControl through native
        /// removeChild.
        /// </summary>
        protected virtual void RemoveControl(Control childControl)
        {
            QTC.Control.melviren_qt_ControlObject_removeChild(InternalQtControl, childControl.InternalQtControl);
        }

        /// <summary>
        /// The base class has no insertion; ControlCollection.InsertItem routes here, so the call
        /// throws unless a subclass overrides it.
        /// </summary>
        protected virtual void InsertControl(int index, Control childControl)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
        #endregion

        #region Methods (protected)
        protected void InitializeControl()
        {
            // Requires _pMelvirenCtrl to be set already, since every callback is registered on it.
            // Each delegate is stored in its field before it is handed to native code. The invoke
            // queues are created here, so Invoke and BeginInvoke must not be called before this
            // method has run; locking a null queue throws.
            _gotFocusDel = new QTC.Control.melviren_qt_ControlObject_gotFocus(OnGotFocus);
            QTC.Control.melviren_qt_ControlObject_setGotFocusCallback(_pMelvirenCtrl, _gotFocusDel);
            _lostFocusDel = new QTC.Control.melviren_qt_ControlObject_lostFocus(OnLostFocus);
            QTC.Control.melviren_qt_ControlObject_setLostFocusCallback(_pMelvirenCtrl, _lostFocusDel);
            _visibleChangedDel = new QTC.Control.melviren_qt_ControlObject_visibleChanged(OnVisibleChanged);
            QTC.Control.melviren_qt_ControlObject_setVisibleChangedCallback(_pMelvirenCtrl, _visibleChangedDel);
            _mouseMoveDel = new QTC.Control.melviren_qt_ControlObject_mouseMove(OnMouseMove);
            QTC.Control.melviren_qt_ControlObject_setMouseMoveCallback(_pMelvirenCtrl, _mouseMoveDel);
            _mouseDownDel = new QTC.Control.melviren_qt_ControlObject_mouseDown(OnMouseDown);
            QTC.Control.melviren_qt_ControlObject_setMouseDownCallback(_pMelvirenCtrl, _mouseDownDel);
            _mouseUpDel = new QTC.Control.melviren_qt_ControlObject_mouseUp(OnMouseUp);
            QTC.Control.melviren_qt_ControlObject_setMouseUpCallback(_pMelvirenCtrl, _mouseUpDel);
            _mouseWheelDel = new QTC.Control.melviren_qt_ControlObject_mouseWheel(OnMouseWheel);
            QTC.Control.melviren_qt_ControlObject_setMouseWheelCallback(_pMelvirenCtrl, _mouseWheelDel);
            _mouseDoubleClickDel = new QTC.Control.melviren_qt_ControlObject_mouseDoubleClick(OnMouseDoubleClick);
            QTC.Control.melviren_qt_ControlObject_setMouseDoubleClickCallback(_pMelvirenCtrl, _mouseDoubleClickDel);
            _mouseEnterDel = new QTC.Control.melviren_qt_ControlObject_mouseEnter(OnMouseEnter);
            QTC.Control.melviren_qt_ControlObject_setMouseEnterCallback(_pMelvirenCtrl, _mouseEnterDel);
            _mouseLeaveDel = new QTC.Control.melviren_qt_ControlObject_mouseLeave(OnMouseLeave);
            QTC.Control.melviren_qt_ControlObject_setMouseLeaveCallback(_pMelvirenCtrl, _mouseLeaveDel);
            _keyDownDel = new QTC.Control.melviren_qt_ControlObject_keyDown(OnKeyDown);
            QTC.Control.melviren_qt_ControlObject_setKeyDownCallback(_pMelvirenCtrl, _keyDownDel);
            _keyPressDel = new QTC.Control.melviren_qt_ControlObject_keyPress(OnKeyPress);
            QTC.Control.melviren_qt_ControlObject_setKeyPressCallback(_pMelvirenCtrl, _keyPressDel);
            _keyUpDel = new QTC.Control.melviren_qt_ControlObject_keyUp(OnKeyUp);
            QTC.Control.melviren_qt_ControlObject_setKeyUpCallback(_pMelvirenCtrl, _keyUpDel);
            _sizeChangedDel = new QTC.Control.melviren_qt_ControlObject_sizeChanged(OnSizeChanged);
            QTC.Control.melviren_qt_ControlObject_setSizeChangedCallback(_pMelvirenCtrl, _sizeChangedDel);
            _locationChangedDel = new QTC.Control.melviren_qt_ControlObject_locationChanged(OnLocationChanged);
            QTC.Control.melviren_qt_ControlObject_setLocationChangedCallback(_pMelvirenCtrl, _locationChangedDel);
            _fontChangedDel = new QTC.Control.melviren_qt_ControlObject_fontChanged(OnFontChanged);
            QTC.Control.melviren_qt_ControlObject_setFontChangedCallback(_pMelvirenCtrl, _fontChangedDel);
            // The shared static delegate is registered here instead of a per-instance one, so
            // there is no instance field to clear for it.
            QTC.Control.melviren_qt_ControlObject_setParentChangedCallback(_pMelvirenCtrl, ParentChangedDel); // We don't need to unsubscribe global callback.
            QTC.Control.melviren_qt_ControlObject_setControlAddedCallback(_pMelvirenCtrl, ControlAddedDel); // We don't need to unsubscribe global callback.
            QTC.Control.melviren_qt_ControlObject_setControlRemovedCallback(_pMelvirenCtrl, ControlRemovedDel); // We don't need to unsubscribe global callback.
            _dragEnterDel = new QTC.Control.melviren_qt_ControlObject_dragEnter(OnDragEnter);
            QTC.Control.melviren_qt_ControlObject_setDragEnterCallback(_pMelvirenCtrl, _dragEnterDel);
            _dragMoveDel = new QTC.Control.melviren_qt_ControlObject_dragMove(OnDragMove);
            QTC.Control.melviren_qt_ControlObject_setDragMoveCallback(_pMelvirenCtrl, _dragMoveDel);
            _dragLeaveDel = new QTC.Control.melviren_qt_ControlObject_dragLeave(OnDragLeave);
            QTC.Control.melviren_qt_ControlObject_setDragLeaveCallback(_pMelvirenCtrl, _dragLeaveDel);
            _dragDropDel = new QTC.Control.melviren_qt_ControlObject_dragDrop(OnDragDrop);
            QTC.Control.melviren_qt_ControlObject_setDragDropCallback(_pMelvirenCtrl, _dragDropDel);
            _toolTipDel = new QTC.Control.melviren_qt_ControlObject_toolTip(OnToolTip);
            QTC.Control.melviren_qt_ControlObject_setToolTipCallback(_pMelvirenCtrl, _toolTipDel);
            _whatsThisDel = new QTC.Control.melviren_qt_ControlObject_whatsThis(OnWhatsThis);
            QTC.Control.melviren_qt_ControlObject_setWhatsThisCallback(_pMelvirenCtrl, _whatsThisDel);
            _whatsThisLinkClickedDel = new QTC.Control.melviren_qt_ControlObject_whatsThisLinkClicked(OnWhatsThisLinkClicked);
            QTC.Control.melviren_qt_ControlObject_setWhatsThisLinkClickedCallback(_pMelvirenCtrl, _whatsThisLinkClickedDel);
            _paintDel = new QTC.Control.melviren_qt_ControlObject_paint(OnPaint);
            QTC.Control.melviren_qt_ControlObject_setPaintCallback(_pMelvirenCtrl, _paintDel);
            _invokeDel = new QTC.Control.melviren_qt_ControlObject_handleInvokeCallback(HandleInvoke);
            QTC.Control.melviren_qt_ControlObject_setHandleInvokeCallback(_pMelvirenCtrl, _invokeDel);
            _beginInvokeDel = new QTC.Control.melviren_qt_ControlObject_handleBeginInvokeCallback(HandleBeginInvoke);
            QTC.Control.melviren_qt_ControlObject_setHandleBeginInvokeCallback(_pMelvirenCtrl, _beginInvokeDel);
            QTC.Control.melviren_qt_ControlObject_setQtZOrderChangedCallback(_pMelvirenCtrl, QtZOrderChangedDel); // We don't need to unsubscribe global callback.
            // The queues are created only after every callback is registered, right before the
            // final base initialization.
            _invokeStructs = new Queue<InvokeClass>();
            _beginInvokeStructs = new Queue<InvokeClass>();
            // The base initialization is the last step, after the native callbacks and queues are
            // in place.
            InitializeDisposableObject();
        }

        /// <summary>
        /// Only the explicit path drops the native pointer and the managed references; the base
        /// Dispose runs on both paths. Clearing the collection under the lock means a concurrent
        /// SyncQtControlCollection sees either the live collection or null.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (explicitCall)
            {
                // free unmanaged resources
                _pMelvirenCtrl = IntPtr.Zero;
                // free managed resources
                _tag = null;
                _gotFocusDel = null;
                _lostFocusDel = null;
                _visibleChangedDel = null;
                _mouseMoveDel = null;
                _mouseDownDel = null;
                _mouseUpDel = null;
                _mouseWheelDel = null;
                _mouseDoubleClickDel = null;
                _mouseEnterDel = null;
                _mouseLeaveDel = null;
                _keyDownDel = null;
                _keyUpDel = null;
                _sizeChangedDel = null;
                _dragEnterDel = null;
                _dragMoveDel = null;
                _dragLeaveDel = null;
                _dragDropDel = null;
                _toolTipDel = null;
                _whatsThisDel = null;
                _paintDel = null;
                _invokeDel = null;
                _beginInvokeDel = null;
                _invokeStructs = null;
                _beginInvokeStructs = null;
                // Prevent recursion into the control collection
                // on parent disposal. The child will already
                // be disposed (or disposing) at this point
                lock (_controlCollectionLockObject)
                {
                    _controlCollection = null;
                }
            }
            base.Dispose(explicitCall);
        }

        protected virtual void OnGotFocus()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnGotFocus(new EventArgs());
        }

        protected virtual void OnLostFocus()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnLostFocus(new EventArgs());
        }

        protected virtual void OnVisibleChanged()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnVisibleChanged(new EventArgs());
        }
        
        protected virtual void OnMouseMove(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseMove(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
        }

        /// <summary>
        /// The suppress flag is read and cleared only while ControlCallbackObj is non-null. After a
        /// double-click, the next mouse-down is dropped and the one after it dispatches normally.
        /// </summary>
        protected virtual void OnMouseDown(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            if (ControlCallbackObj != null)
            {
                // suppress MouseDown event if it is passed from MouseDoubleClick()
                if (_suppressNextMouseDown)
                {
                    _suppressNextMouseDown = false;
                    return;
                }
                ControlCallbackObj.OnMouseDown(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
            }
        }

        protected virtual void OnMouseUp(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseUp(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
        }

        /// <summary>
        /// Trace: a double-click raises MouseDown and then MouseDoubleClick, each from its own
        /// conversion of the same native values, and then sets the flag so that OnMouseDown
        /// swallows the next native mouse-down once.
        /// </summary>
        protected virtual void OnMouseDoubleClick(int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            // this is null on dispose
            if(ControlCallbackObj != null)
            {
                // Workaround for a double-click on a template in the template manager causing a "stuck" image:
                // We must call MouseDown handler before MouseDoubleClick handler to prevent the above problem
                ControlCallbackObj.OnMouseDown(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));
                // The event arguments are converted again here, not reused from the MouseDown call
                // just made.
                ControlCallbackObj.OnMouseDoubleClick(MouseFunctions.ConvertQtMouseEvent(button, x, y, globalX, globalY, (Keys)modifiers));

                // It was decided that because MouseDown is called before MouseDoubleClick that MouseDown will also
                // be called after MouseDoubleClick (which normally wouldn't happen) but we don't want it to so we
                // ingore the event when the _suppressNextMouseDown flag is TRUE
                _suppressNextMouseDown = true;
            }
        }

        protected virtual void OnMouseWheel(int delta, int x, int y, int globalX, int globalY, int modifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseWheel(MouseFunctions.ConvertQtWheelEvent(delta, x, y, globalX, globalY, (Keys)modifiers));
        }

        protected virtual void OnMouseEnter()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseEnter(new EventArgs());
        }

        protected virtual void OnMouseLeave()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseLeave(new EventArgs());
        }

        /// <summary>
        /// The handler's SuppressKeyPress goes back to native code through the ref flag. When no
        /// callback object exists, suppress keeps the value native code passed in.
        /// </summary>
        protected virtual void OnKeyDown(int keyData, int modifiers, ref bool suppress)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                KeyEventArgs args = new KeyEventArgs(KeyFunctions.ConvertQtKeysToMelvirenKeys(keyData, modifiers));
                ControlCallbackObj.OnKeyDown(args);
                suppress = args.SuppressKeyPress;
            }
        }

        /// <summary>
        /// The handler's Handled flag goes back to native code. When no callback object exists,
        /// handled is left unchanged.
        /// </summary>
        protected virtual void OnKeyPress(char character, ref bool handled)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                KeyPressEventArgs args = new KeyPressEventArgs(character);
                ControlCallbackObj.OnKeyPress(args);
                handled = args.Handled;
            }
        }

        /// <summary>
        /// Mirrors OnKeyDown: the key code and modifiers are converted together, and
        /// SuppressKeyPress flows back through the ref flag.
        /// </summary>
        protected virtual void OnKeyUp(int keyData, int modifiers, ref bool suppress)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                KeyEventArgs args = new KeyEventArgs(KeyFunctions.ConvertQtKeysToMelvirenKeys(keyData, modifiers));
                ControlCallbackObj.OnKeyUp(args);
                suppress = args.SuppressKeyPress;
            }
        }

        /// <summary>
        /// The new width and height come straight from native code and are wrapped unchanged.
        /// </summary>
        protected virtual void OnSizeChanged(int width, int height)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnSizeChanged(new SizeChangedEventArgs(width, height));
        }

        /// <summary>
        /// Native code reports the full geometry, so the location event carries the size as well.
        /// </summary>
        protected virtual void OnLocationChanged(int x, int y, int width, int height)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnLocationChanged(new LocationChangedEventArgs(x, y, width, height));
        }

        protected virtual void OnFontChanged()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnFontChanged(new EventArgs());
            
        }

        protected virtual void OnParentChanged()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnParentChanged(new EventArgs());
        }

        /// <summary>
        /// Called from the static OnControlAdded after the collection sync, so handlers already see
        /// the updated Controls.
        /// </summary>
        protected virtual void OnControlAdded(Control addedControl)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnControlAdded(new Interfaces.ControlEventArgs(addedControl));
        }

        protected virtual void OnControlRemoved(Control removedControl)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnControlRemoved(new Interfaces.ControlEventArgs(removedControl));
        }

        /// <summary>
        /// Wraps the native data, lets the handler choose an effect, writes the converted effect
        /// back to native code, and then disposes the data wrapper. A handler must therefore not
        /// keep de.Data after it returns.
        /// </summary>
        protected virtual void OnDragEnter(IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                UI.Toolkit.Interfaces.DragEventArgs de = MiscFunctions.ConvertQTDragEvent(pDataObject, location, allowedEffect, effect, keyboardModifiers);
                ControlCallbackObj.OnDragEnter(de);
                effect = MiscFunctions.ConvertMelvirenDragDropEffects(de.Effect);
                ((IDisposable)de.Data).Dispose();
            }
        }

        /// <summary>
        /// Uses the same wrap, dispatch, write-back and dispose sequence as OnDragEnter, once for
        /// each move.
        /// </summary>
        protected virtual void OnDragMove(IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                UI.Toolkit.Interfaces.DragEventArgs de = MiscFunctions.ConvertQTDragEvent(pDataObject, location, allowedEffect, effect, keyboardModifiers);
                ControlCallbackObj.OnDragMove(de);
                effect = MiscFunctions.ConvertMelvirenDragDropEffects(de.Effect);
                ((IDisposable)de.Data).Dispose();
            }
        }

        protected virtual void OnDragLeave()
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnDragLeave(new EventArgs());
        }

        /// <summary>
        /// The drop uses the same sequence, so the effect the handler picks becomes the native drop
        /// result.
        /// </summary>
        protected virtual void OnDragDrop(IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                UI.Toolkit.Interfaces.DragEventArgs de = MiscFunctions.ConvertQTDragEvent(pDataObject, location, allowedEffect, effect, keyboardModifiers);
                ControlCallbackObj.OnDragDrop(de);
                effect = MiscFunctions.ConvertMelvirenDragDropEffects(de.Effect);
                ((IDisposable)de.Data).Dispose();
            }
        }

        /// <summary>
        /// The incoming handled value seeds the event arguments, and their Cancel value comes back
        /// out. After that, whether or not a callback object exists, the current tool tip text is
        /// read again and replaced with its wrapped form.
        /// </summary>
        protected virtual void OnToolTip(Point pt, ref bool handled)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                ToolTipEventArgs args = new ToolTipEventArgs(handled);
                ControlCallbackObj.OnToolTip(args);
                handled = args.Cancel;
            }

            // This step runs on every tool tip request, so the text is measured and possibly
            // rewrapped each time.
            string toolTipText = this.ToolTipText;
            this.ToolTipText = VerifyToolTipText(toolTipText, this);
        }

        /// <summary>
        /// Measures the text in a fixed font against 90% of the working-area width of the control's
        /// screen and wraps only text wider than that. For example, a working width of 1000 gives a
        /// limit of 900: text measuring 2000 is wrapped, while text measuring 800 comes back
        /// unchanged.
        /// </summary>
        internal static string VerifyToolTipText(string toolTipText, Control control)
        {
            Screen screenObj = ScreenFromControl(control);

            // The temporary font exists only to supply a native font object for measuring and is
            // disposed right after that.
            QT.Drawing.Font font = new QT.Drawing.Font("Arial", 14F, UI.Toolkit.Drawing.FontStyle.Regular);
            SizeF origStringSize = FontMetrics.melviren_qt_FontMetrics_MeasureString(control.InternalQtControl, toolTipText, font.InternalObject);
            font.Dispose();
            float origStringWidth = origStringSize.Width;

            double screenWidth = screenObj.WorkingArea.Width;
            screenWidth = .9 * screenWidth;
            if (origStringWidth > screenWidth)
            {
                toolTipText = WrapToolTipText(toolTipText, origStringWidth, screenWidth);

                return toolTipText;
            }
            else
            {
                return toolTipText;
            }
        }


        /// <summary>
        /// The line count is the measured width divided by the limit, rounded with Math.Round,
        /// which rounds midpoints to even: 2000 / 900 ≈ 2.22 gives 2 lines. Break points are then
        /// chosen by character count, not by width. A limit of zero, or a count below one, returns
        /// the text unchanged.
        /// </summary>
        private static string WrapToolTipText(string toolTipText, float origStringWidth, double screenWidth)
        {
            if (screenWidth == 0)
            {

                return toolTipText;
            }

            int numLines;
            numLines = (int)Math.Round(origStringWidth / screenWidth);
            if (numLines < 1)
            {
                return toolTipText;
            }
            int spaceIndex = 0;
            int subcurrStringIndex = 0;
            // For a 101-character text, strLength is 100, and with 2 lines the target segment
            // length subNewStringSpacing is 50.
            int strLength = toolTipText.Length - 1;
            int subNewStringSpacing = strLength / numLines;

            int subSpacing = subNewStringSpacing;
            int offset = subNewStringSpacing;

            int subStrLength = 0;
            // Trace for 101 characters and 2 lines: the loop runs once, with offset 50.
            // LastIndexOf searches backward from index 50 over 50 characters. If a space sits at
            // index 46, a newline is inserted at 47, subStrLength becomes 47 and
            // subcurrStringIndex becomes 48.
            for (int i = 1; i < numLines; i++)
            {
                if (toolTipText[offset].Equals(" "))
                {
                    subStrLength = spaceIndex - subcurrStringIndex + 1;
                    string extStr = toolTipText.Substring(subcurrStringIndex, subStrLength);
                    subcurrStringIndex = spaceIndex + 2;
                    extStr.Remove(0);
                    toolTipText = toolTipText.Insert(subNewStringSpacing + 1, "\n");
                }
                else
                {
                    // search back at most subSpacing characters from offset for a space
                    spaceIndex = toolTipText.LastIndexOf(" ", offset, subSpacing);
                    // no space found: break the line at the offset
                    if (spaceIndex == -1)
                    {
                        // No space lies within range, so the line is broken directly after the
                        // offset character, and the next segment is counted from the offset.
                        toolTipText = toolTipText.Insert(offset + 1, "\n");
                        subcurrStringIndex = offset;
                    }
                    else
                    {
                        subStrLength = spaceIndex - subcurrStringIndex + 1;
                        string extStr = toolTipText.Substring(subcurrStringIndex, subStrLength);
                        subcurrStringIndex = spaceIndex + 2;
                        extStr.Remove(0);
                        toolTipText = toolTipText.Insert(spaceIndex + 1, "\n");
                    }
                }
                // The next offset is the start of the next segment plus the larger of the target
                // spacing and the segment just cut. In the trace, 50 > 47, so the offset becomes
                // 48 + 50 = 98.
                if (subSpacing <= subStrLength)
                {
                    offset = subcurrStringIndex + subStrLength;

                }
                else
                {
                    offset = subcurrStringIndex + subSpacing;
                }

            }
            // index out of range exception with this last substr, thus testing when we have a small string
            if (offset < strLength)
            {
                // The final break searches backward from the last offset. In the trace, 98 < 100,
                // so one more newline is inserted after the nearest space; if none is found,
                // spaceIndex is -1 and the newline goes in at index 0.
                spaceIndex = toolTipText.LastIndexOf(" ", offset, subSpacing);
                toolTipText = toolTipText.Insert(spaceIndex + 1, "\n");
            }

            return toolTipText;
        }


        /// <summary>
        /// Builds a Screen for every native screen index and returns the first one whose bounds
        /// contain the control's Location, used as reported with no conversion. If no screen
        /// contains it, the primary screen index is wrapped instead.
        /// </summary>
        private static Screen ScreenFromControl(Control control)
        {
            Point localPoint = control.Location;
            int numberOfScreens = QTC.Screen.melviren_qt_Screen_getNumberOfScreens();
            UI.Toolkit.Interfaces.IScreen[] screenList = new UI.Toolkit.Interfaces.IScreen[numberOfScreens];
            for (int s = 0; s < numberOfScreens; s++)
            {
                screenList[s] = new QT.Screen(s);
            }

            // The foreach loop casts each IScreen element to Screen.
            foreach (Screen currScreen in screenList)
            {
                if (currScreen.Bounds.Contains(localPoint))
                {
                    return currScreen;
                }
            }

            // if not inside a screen, just return default 
            return new QT.Screen(QTC.Screen.melviren_qt_Screen_getPrimaryScreen());

        }

        /// <summary>
        /// Same handled round trip as OnToolTip, but the text is not rewritten afterwards.
        /// </summary>
        protected virtual void OnWhatsThis(Point pt, ref bool handled)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                WhatsThisEventArgs args = new WhatsThisEventArgs(handled);
                ControlCallbackObj.OnWhatsThis(args);
                handled = args.Cancel;
            }
        }

        /// <summary>
        /// Whenever a callback object exists, the link is marked handled, whatever the handler did.
        /// The native URL string is released only in that branch, after it has been copied for the
        /// event arguments.
        /// </summary>
        protected virtual void OnWhatsThisLinkClicked(IntPtr url, ref bool handled)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
            {
                WhatsThisLinkClickedEventArgs args = new WhatsThisLinkClickedEventArgs(CustomMarshalers.String.MarshalNativeToManaged(url) as string);
                ControlCallbackObj.OnWhatsThisLinkClicked(args);
                handled = true;
                CustomMarshalers.String.CleanUpNativeData(url);
            }
        }

        /// <summary>
        /// The native painter pointer and dirty rectangle become toolkit paint arguments for the
        /// callback.
        /// </summary>
        protected virtual void OnPaint(IntPtr pGraphics, IMelvirenRectangle bounds)
        {
            // this is null on dispose
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnPaint(DrawingFunctions.ConvertQTPaintEventArgs(pGraphics, bounds));
        }
        #endregion

        #region Methods (private)
        /// <summary>
        /// Runs one queued Invoke request per native callback. DynamicInvoke wraps exceptions
        /// thrown by the target in TargetInvocationException, which is why the inner exception is
        /// stored when there is one. The finally block marks completion and signals the event, so
        /// the thread blocked in Invoke always wakes, even when the delegate fails.
        /// </summary>
        private void HandleInvoke()
        {
            InvokeClass inv = null;
            lock (_invokeStructs)
            {
                // Queue.Dequeue throws InvalidOperationException on an empty queue, so each
                // callback must match exactly one Enqueue made in Invoke.
                inv = _invokeStructs.Dequeue();
            }
            if (inv != null)
            {
                try
                {
                    inv.ReturnValue = inv.Method.DynamicInvoke(inv.Args);
                }
                catch (Exception e)
                {
                    if (e.InnerException != null)
                    {
                        inv.ThrownException = e.InnerException;
                    }
                    else
                    {
                        inv.ThrownException = e;
                    }
                }
                finally
                {
                    inv.Completed();
                    inv.Event.Set();
                }
            }
        }

        /// <summary>
        /// Works like HandleInvoke for BeginInvoke requests, except that the exception is recorded
        /// and then rethrown into the native caller. The finally block still marks completion
        /// first, so the polling loop in EndInvoke ends.
        /// </summary>
        private void HandleBeginInvoke()
        {
            InvokeClass inv = null;
            lock (_beginInvokeStructs)
            {
                inv = _beginInvokeStructs.Dequeue();
            }
            if (inv != null)
            {
                try
                {
                    inv.ReturnValue = inv.Method.DynamicInvoke(inv.Args);
                }
                catch (Exception e)
                {
                    if (e.InnerException != null)
                    {
                        inv.ThrownException = e.InnerException;
                    }
                    else
                    {
                        inv.ThrownException = e;
                    }
                    // A bare throw rethrows the caught exception with its original stack, out of
                    // this callback and into the native caller.
                    throw;
                }
                finally
                {
                    inv.Completed();
                    inv.Event.Set();
                }
            }
        }
        #endregion

        #region Callback methods (private)
        /// <summary>
        /// Static entry point for a native focus event. It resolves the pointer, ignores pointers
        /// without a managed Control, and calls the virtual instance handler. The static handlers
        /// below follow the same pattern for their events.
        /// </summary>
        private static void OnGotFocus(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnGotFocus();
        }

        private static void OnLostFocus(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnLostFocus();
        }

        private static void OnVisibleChanged(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnVisibleChanged();
        }
        
        private static void OnMouseMove(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseMove(button, x, y, globalX, globalY, modifiers);
        }

        private static void OnMouseDown(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseDown(button, x, y, globalX, globalY, modifiers);
        }

        private static void OnMouseUp(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseUp(button, x, y, globalX, globalY, modifiers);
        }

        private static void OnMouseDoubleClick(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseDoubleClick(button, x, y, globalX, globalY, modifiers);
        }

        private static void OnMouseWheel(IntPtr pCtrl, int delta, int x, int y, int globalX, int globalY, int modifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseWheel(delta, x, y, globalX, globalY, modifiers);
        }

        private static void OnMouseEnter(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseEnter();
        }

        private static void OnMouseLeave(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnMouseLeave();
        }

        /// <summary>
        /// Syncs the managed child list before raising the event, so handlers see Controls already
        /// updated. An added child with no managed wrapper still triggers the sync but raises no
        /// event.
        /// </summary>
        private static void OnControlAdded(IntPtr pCtrl, IntPtr pAddedChildControl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            SyncQtControlCollection(ctrl);

            Control addedChildCtrl = FromPtr(pAddedChildControl);
            if (addedChildCtrl != null)
            {
                ctrl.OnControlAdded(addedChildCtrl);
            }
        }

        /// <summary>
        /// Follows the same order as OnControlAdded: sync first, then raise the event only when the
        /// removed child pointer resolves to a Control.
        /// </summary>
        private static void OnControlRemoved(IntPtr pCtrl, IntPtr pRemovedChildControl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            // sync up Qt control list
            SyncQtControlCollection(ctrl);

            Control removedChildCtrl = FromPtr(pRemovedChildControl);
            if (removedChildCtrl != null)
            {
                ctrl.OnControlRemoved(removedChildCtrl);
            }
        }

        private static void OnParentChanged(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnParentChanged();
        }

        /// <summary>
        /// Always resets handled to false so that native processing continues. When this control's
        /// stacking changes, its siblings' order changes too, so the parent's collection is synced
        /// again. Parent walks the native chain, and when it finds no managed ancestor, nothing is
        /// synced.
        /// </summary>
        private static void OnQtZOrderChanged(IntPtr pCtrl, ref bool handled)
        {
            handled = false;  // Set this false, thus QtZorderChanged event does not stop
            Control ctrl = FromPtr(pCtrl);
            if (ctrl == null)
            {
                return;
            }

            Control parent = ctrl.Parent as Control;
            if (parent == null)
            {
                return;
            }
            else
            {
                // sync both collections if a sibling control has changed its z order
                SyncQtControlCollection(parent);
            }
        }

        /// <summary>
        /// Takes the same lock that Dispose holds while clearing the collection, and skips the sync
        /// when the collection is null or the control is disposed, because native callbacks can
        /// still arrive during teardown.
        /// </summary>
        private static void SyncQtControlCollection(Control ctrl)
        {
            // sync up Qt control list if control is still alive - this WILL get called
            // during deallocation and we must guard against it
            lock (ctrl._controlCollectionLockObject)
            {
                if (ctrl._controlCollection != null && !ctrl.IsDisposed)
                {
                    ctrl._controlCollection.ValidateQtControlLists();
                }
            }
        }

        private static void OnDragEnter(IntPtr pCtrl, IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnDragEnter(pDataObject, location, allowedEffect, ref effect, keyboardModifiers);
        }

        private static void OnDragMove(IntPtr pCtrl, IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            Control ctrl = FromPtr(pCtrl);
            if (ctrl == null)
            {
                return;
            }

            ctrl.OnDragMove(pDataObject, location, allowedEffect, ref effect, keyboardModifiers);
        }

        private static void OnDragLeave(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);
            if (ctrl == null)
            {
                return;
            }

            ctrl.OnDragLeave();
        }

        private static void OnDragDrop(IntPtr pCtrl, IntPtr pDataObject, UI.Toolkit.Drawing.Point location, DragDropEffects allowedEffect, ref DragDropEffects effect, int keyboardModifiers)
        {
            Control ctrl = FromPtr(pCtrl);
            if (ctrl == null)
            {
                return;
            }

            ctrl.OnDragDrop(pDataObject, location, allowedEffect, ref effect, keyboardModifiers);
        }

        private static void OnKeyDown(IntPtr pCtrl, int keyData, int modifiers, ref bool suppress)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnKeyDown(keyData, modifiers, ref suppress);
        }

        private static void OnKeyPress(IntPtr pCtrl, char character, ref bool handled)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnKeyPress(character, ref handled);
        }

        private static void OnKeyUp(IntPtr pCtrl, int keyData, int modifiers, ref bool suppress)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnKeyUp(keyData, modifiers, ref suppress);
        }

        private static void OnSizeChanged(IntPtr pCtrl, int width, int height)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnSizeChanged(width, height);
        }

        private static void OnLocationChanged(IntPtr pCtrl, int x, int y, int width, int height)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnLocationChanged(x, y, width, height);
        }

        private static void OnFontChanged(IntPtr pCtrl)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnFontChanged();
        }

        private static void OnToolTip(IntPtr pCtrl, UI.Toolkit.Drawing.Point pt, ref bool handled)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnToolTip(pt, ref handled);
        }

        private static void OnWhatsThis(IntPtr pCtrl, UI.Toolkit.Drawing.Point pt, ref bool handled)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnWhatsThis(pt, ref handled);
        }

        private static void OnWhatsThisLinkClicked(IntPtr pCtrl, IntPtr url, ref bool handled)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnWhatsThisLinkClicked(url, ref handled);
        }

        private static void OnPaint(IntPtr pCtrl, IntPtr pGraphics, IMelvirenRectangle bounds)
        {
            Control ctrl = FromPtr(pCtrl);

            if (ctrl == null)
            {
                return;
            }

            ctrl.OnPaint(pGraphics, bounds);
        }
        #endregion
        #region Inner Class
        /// <summary>
        /// Keeps the children in QtToolkitList's _items. Add and Remove change _items first and
        /// then call native code through the owner; the resulting native add and remove callbacks
        /// then rebuild _items from the native order through ValidateQtControlLists.
        /// </summary>
        public class ControlCollection : QtToolkitList<IMelvirenToolkitControl, Control>,
            Melmedex.UI.Toolkit.Interfaces.IControlCollection
        {
            private Control _owner;
            private object _tag;

            internal ControlCollection(Control owner)
            {
                _owner = owner;
            }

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

            public IMelvirenToolkitControl Owner
            {
                get { return _owner; }
            }

            /// <summary>
            /// Read-only indexer; the list cannot be written by position, and SetItemAt throws
            /// NotSupportedException.
            /// </summary>
            public IMelvirenToolkitControl this[int index]
            {
                get { return GetItemAt(index); }
            }

            /// <summary>
            /// Each read marshals the native child list of the owner's InternalQtControl into a new
            /// IntPtr array.
            /// </summary>
            internal IntPtr[] QtControlListPtrArray
            {
                get
                {

                    IntPtr pControlList = Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_getControlList(_owner.InternalQtControl);
                    IntPtr[] controlListArray = Melmedex.UI.Toolkit.QT.CustomMarshalers.IntPtrArray.MarshalNativeToManaged(pControlList) as IntPtr[];
                    Melmedex.UI.Toolkit.QT.CustomMarshalers.IntPtrArray.CleanUpManagedData(pControlList);
                    return controlListArray;
                }
            }
           

            #region method (public)
            /// <summary>
            /// The managed list is updated before the native add, so it already holds the item when
            /// the native added callback resyncs.
            /// </summary>
            public override void Add(IMelvirenToolkitControl item)
            {
                _items.Add(item);
                AddItem(item as Control);
            }

            /// <summary>
            /// A null sequence throws before anything is added. Otherwise items are added one at a
            /// time, so a failure partway through leaves the earlier items added.
            /// </summary>
            public override void AddRange(IEnumerable<IMelvirenToolkitControl> items)
            {
                if (items == null)
                {
                    throw new ArgumentNullException("items");
                }
                foreach (IMelvirenToolkitControl item in items)
                {
                    Add(item);
                }
            }

            /// <summary>
            /// Removes the item from the managed list and then from the native side through the
            /// owner's RemoveControl.
            /// </summary>
            public override void Remove(IMelvirenToolkitControl item)
            {
                _items.Remove(item);
                RemoveControl(item as Control);
            }

            /// <summary>
            /// The index refers to the current managed order, which the last sync may have rebuilt.
            /// </summary>
            public override void RemoveAt(int index)
            {
                Remove(_items[index]);
            }

            /// <summary>
            /// Trace with 5 children, child at index 3 and newIndex 1: the child is reinserted at
            /// 1, and since 1 &lt;= 3 and 1 is not 0, the displaced index is 0. Native
            /// setChildIndex then receives the child, the control now at 0, and 1. A newIndex of
            /// -1, or one at or past Count, is clamped to the last index, 4 here.
            /// </summary>
            public void SetChildIndex(Interfaces.IControl child, int newIndex)
            {
                // Get the index of the child
                int childIndex = IndexOf(child);

                // If different than requested...
                if (childIndex != newIndex)
                {
                    // Bound the requested index
                    if ((newIndex >= this.Count) || (newIndex == -1))
                    {
                        newIndex = this.Count - 1;
                    }

                    // Move the item in the list
                    _items.RemoveAt(childIndex);
                    _items.Insert(newIndex, child);

                    // Find the index of the control to place this one before
                    int displacedIndex;
                    if ((newIndex <= childIndex) && (newIndex != 0))
                    {
                        displacedIndex = newIndex - 1;
                    }
                    else
                    {
                        displacedIndex = newIndex;
                    }

                    //  Clamp the display index to point to something within the control collection
                    Control displacedControl = (Control)GetItemAt(displacedIndex);
                    IntPtr pChild = ((Control)child).InternalQtControl;
                    Melmedex.UI.Toolkit.QTC.Control.melviren_qt_ControlObject_setChildIndex(_owner.InternalQtControl, pChild, displacedControl.InternalQtControl, newIndex);
                }
            }

            #endregion

            #region Methods (protected, override)
            protected override void AddItem(Control ctrl)
            {
                _owner.AddControl(ctrl);
            }

            /// <summary>
            /// Private helper under the same name as the owner's virtual method; it runs the native
            /// half of Remove by delegating to that method.
            /// </summary>
            private void RemoveControl(Control ctrl)
            {
                _owner.RemoveControl(ctrl);
            }

            /// <summary>
            /// Removal by position is not supported here; RemoveAt goes through Remove instead.
            /// </summary>
            protected override void RemoveItemAt(int index)
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }

            /// <summary>
            /// Routes to the owner's InsertControl, which the base Control implements by throwing
            /// NotImplementedException.
            /// </summary>
            protected override void InsertItem(int index, Control item)
            {
                _owner.InsertControl(index, item);
            }

            protected override void SetItemAt(int index, IMelvirenToolkitControl item)
            {
                throw new NotSupportedException();
            }
            #endregion

            #region method (internal)
            /// <summary>
            /// Called only through SyncQtControlCollection, which holds the owner's lock, whenever
            /// the native side adds, removes or restacks children.
            /// </summary>
            public void ValidateQtControlLists()
            {
                // get the Qt internal collection
                List<Control> innerCollection = GetQtControlList();

                // sync up the collections
                SyncQtControlLists(innerCollection);
            }

            /// <summary>
            /// Reads the native list from last to first, so the managed order is the reverse of the
            /// native array. Pointers without a managed wrapper, and controls whose Tag is null,
            /// are left out. An empty native list, or one where every entry is filtered out, yields
            /// a new empty list.
            /// </summary>
            private List<Control> GetQtControlList()
            {
                IntPtr[] controlListArray = QtControlListPtrArray;

               if (controlListArray.Length != 0)
                {
                    List<Control> list = new List<Control>();
                    for (int i = (controlListArray.Length - 1); i >= 0; i--)
                    {
                        Control ctrl = Control.FromPtr(controlListArray[i]);
                        // even though this list SHOULD only consist of items with a non null Tag property, if Tooltips
                        // are used it will include one additional item which has a null Tag property - we will just ignore
                        // that item for our purposes
                        if (ctrl != null && ctrl.Tag != null)
                        {
                            list.Add(ctrl);
                        }
                    }
                    if (list.Count != 0)
                    {
                        return list;
                    }
                }
                return new List<Control>();
            }
            #endregion

            #region method (private)
            /// <summary>
            /// When the counts match, only positions that differ are replaced: for _items [A, B]
            /// and an inner list [B, A], position 0 becomes B and position 1 becomes A. When the
            /// counts differ, _items is cleared and refilled in the inner list's order.
            /// </summary>
            private void SyncQtControlLists(List<Control> innerList)
            {
                // check for same count and same item objects
                // else replace with the contents of innerList
                int count = _items.Count;
                if (count == innerList.Count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (!_items[i].Equals(innerList[i]))
                        {
                            _items.RemoveAt(i);
                            _items.Insert(i, innerList[i]);
                        }
                    }
                }
                else
                {
                    _items.Clear();
                    foreach (Control ctrl in innerList)
                    {
                        _items.Add(ctrl);
                    }
                }

            }
            #endregion
        }

        #endregion
    }
}
