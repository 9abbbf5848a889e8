using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// A GraphicsControl is a surface which can be used for external rendering.
    /// Child controls can be placed on top of the rendered image.
    /// </summary>
    public class GraphicsControl : Control, IGraphicsControl
    {
        private IntPtr _pGraphicsControl = IntPtr.Zero;
        private IUserControlCallback _callbackObj = null;
        /// <summary>
        /// These fields hold the delegates handed to native code. A delegate passed through interop
        /// must stay referenced from managed code, or the garbage collector may reclaim it while
        /// native code still calls it.
        /// </summary>
        private GraphicsControlEvents.RegisterControl _registerControlEventCallback = null;
        private GraphicsControlEvents.UnregisterControl _unregisterControlEventCallback = null;
        private GraphicsControlEvents.RefreshControlImage _refreshControlImageEventCallback = null;
        private GraphicsControlEvents.RefreshZOrder _refreshZOrderEventCallback = null;

        /// <summary>
        /// Constructor for QT Graphics control
        /// </summary>
        public GraphicsControl()
        {
            // The native control is created first. The out parameter fills _pMelvirenCtrl, and the
            // collection is replaced before InitializeControl runs.
            _pGraphicsControl = QTC.GraphicsControl.new_melviren_qt_GraphicsControl(out _pMelvirenCtrl, _deletedDel);

            // Replace the default control collection with one that adds
            // children through this graphics control.
            _controlCollection = new GraphicsControlControlCollection(this);

            InitializeControl();
        }

        /// <summary>
        /// Expose the window handle so external children may
        /// be made children of this window.
        /// </summary>
        public override IntPtr Handle
        {
            get
            {
                CheckDisposed();
                // Returns the render surface's handle, not the InternalQtControl pointer.
                return QTC.GraphicsControl.melviren_qt_GraphicsControl_getRenderSurfaceHandle(this._pGraphicsControl);
            }
        }

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
        /// If no cursor is set use the default (standard) cursor.
        /// </summary>
        public override ICursor Cursor
        {
            get
            {
                // Reads through the graphics control pointer. A zero result means no cursor is set and
                // is returned as null.
                IntPtr pQCursor = QTC.GraphicsControl.melviren_qt_GraphicsControl_getCursorAsQCursor(this._pGraphicsControl);
                if (pQCursor == IntPtr.Zero)
                    return null;
                else
                    return new Cursor(pQCursor, true);
            }
            set
            {
                // Null passes IntPtr.Zero to restore the default cursor. An ICursor that is not
                // this toolkit's Cursor is rejected.
                if (value != null)
                {
                    Cursor cursor = value as Cursor;
                    if (cursor == null)
                        throw new ArgumentException("Type mismatch. Incorrect Cursor type.");
                    QTC.GraphicsControl.melviren_qt_GraphicsControl_setCursor(this._pGraphicsControl, cursor.InternalObject);
                }
                else
                    QTC.GraphicsControl.melviren_qt_GraphicsControl_setCursor(this._pGraphicsControl, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Gets the owner drawn state of the control.
        /// Setting it has no effect.
        /// </summary>
        public override bool OwnerDrawn
        {
            get
            {
                return base.OwnerDrawn;
            }
            // Writes are discarded, and the base value is always returned.
            set
            {
            }
        }

        /// <summary>
        /// Returns a Boolean indicating whether pressing the TAB key in
        /// a control will do normal navigation - selecting the next or 
        /// previous control - or instead allow the user to enter a TAB character.
        /// </summary>
        public bool IsTabAnInputKey
        {
            get
            { 
                // This always returns false, and writes are discarded.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Sets the layout algorithm.
        /// Not supported.
        /// </summary>
        /// <param name="layoutEngine">The layout engine.</param>
        public void SetLayout(ILayoutEngine layoutEngine)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Used to set mnemonic function key.
        /// Not supported.
        /// </summary>
        /// <param name="charCode">Mnemonic character</param>
        public void SetMnemonic(char charCode)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Registers the function that need to be called to track the graphics control and register in screen
        /// event table, so that this graphics control can receive the mouse/key events.
        /// </summary>
        /// <param name="del">Function pointer that need to be called when to register the control in screen
        /// event table.</param>
        public void SetRegisterControlEventHandler(GraphicsControlEvents.RegisterControl del)
        {
            CheckDisposed();
            // Stored before being handed to native code so the delegate stays reachable. The same
            // holds for the other three handler setters.
            _registerControlEventCallback = del;
            QTC.GraphicsControl.melviren_qt_GraphicsControl_setRegisterControlEventCallback(_pGraphicsControl, del);
        }

        /// <summary>
        /// Registers the function that need to be called to track the Graphics control and unregister it from
        /// screen event table.
        /// </summary>
        /// <param name="del">Function pointer that need to be called when to unregister the 
        /// control from the screen event table.</param>
        public void SetUnregisterControlEventHandler(GraphicsControlEvents.UnregisterControl del)
        {
            CheckDisposed();
            _unregisterControlEventCallback = del;
            QTC.GraphicsControl.melviren_qt_GraphicsControl_setUnregisterControlEventCallback(_pGraphicsControl, del);
        }

        /// <summary>
        /// Registers the function that need to be called in screen events to update the contents of the image
        /// compositor of this graphics control.
        /// </summary>
        /// <param name="del">Function pointer that need to be called to update the drawing buffer of the control.</param>
        public void SetRefreshControlImageEventHandler(GraphicsControlEvents.RefreshControlImage del)
        {
            CheckDisposed();
            _refreshControlImageEventCallback = del;
            QTC.GraphicsControl.melviren_qt_GraphicsControl_setRefreshControlImageEventCallback(_pGraphicsControl, del);
        }

        /// <summary>
        /// Registers the function that need to be called in screen events to update the ZOrder in the image compositor.
        /// </summary>
        /// <param name="del">Function pointer that need to be called to update the ZOrder.</param>
        public void SetRefreshZOrderEventHandler(GraphicsControlEvents.RefreshZOrder del)
        {
            CheckDisposed();
            _refreshZOrderEventCallback = del;
            QTC.GraphicsControl.melviren_qt_GraphicsControl_setRefreshZOrderEventCallback(_pGraphicsControl, del);
        }

        /// <summary>
        /// Sets the reference to the callback object in the managed layer
        /// </summary>
        /// <param name="obj">The reference to the callback object</param>
        public virtual void SetCallbackObject(IUserControlCallback obj)
        {
            CheckDisposed();
            // This only stores the reference; nothing is sent to native code.
            _callbackObj = obj;
        }

        /// <summary>
        /// Sets noGraphics property. If true - no paint event for external rendering.
        /// </summary>
        /// <param name="noGraphicsOnPaint"> no paint event for external rendering</param>
        public void setNoGraphicsOnPaint(bool noGraphicsOnPaint)
        {
            CheckDisposed();
            QTC.GraphicsControl.melviren_qt_GraphicsControl_setNoGraphicsOnPaint(_pGraphicsControl, noGraphicsOnPaint);
        }

        /// <summary>
        /// Gets the QT control from input point
        /// </summary>
        public IControl GetControlAtPoint(Point point)
        {
            CheckDisposed();
            // Zero means no child is under the point. Otherwise the native child is mapped back to
            // its managed wrapper.
            IntPtr pChild = QTC.GraphicsControl.melviren_qt_GraphicsControl_getControlAtPoint(_pGraphicsControl, point);
            if (pChild == IntPtr.Zero)
                return null;
            else
                return Control.FromPtr(pChild);
        }

        /// <summary>
        /// Read-only pointer to the instance of the graphics control
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pGraphicsControl;
            }
        }

        /// <summary>
        /// Defines the callback object
        /// </summary>        
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Get the pointer to the graphics control instance that 
        /// needs to be disposed.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pGraphicsControl;
            }
        }

        /// <summary>
        /// An on-paint event handler. Called when the 
        /// GraphicsControl. receives a paint message.
        /// </summary>
        /// <param name="pGraphics">Pointer to graphics object</param>
        /// <param name="bounds">Bounds</param>
        protected override void OnPaint(IntPtr pGraphics, Rectangle bounds)
        {
            base.OnPaint(pGraphics, bounds);
        }

        /// <summary>
        /// A mouse-move event handler.
        /// </summary>
        /// <param name="button">[in] mouse button identifier</param>
        /// <param name="x">[in] X coordinate of point relative to control client area</param>
        /// <param name="y">[in] Y coordinate of point relative to control client area.</param>
        /// <param name="globalX">[in] X coordinate of point relative to screen coordinates.</param>
        /// <param name="globalY">[in] Y coordinate of point relative to screen coordinates.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while mouse is moving.</param>
        protected override void OnMouseMove(Int32 button, Int32 x, Int32 y, Int32 globalX, Int32 globalY, Int32 modifiers)
        {
            base.OnMouseMove(button, x, y, globalX, globalY, modifiers);
        }

        /// <summary>
        /// A mouse-down event handler. 
        /// </summary>
        /// <param name="button">[in] mouse button identifier</param>
        /// <param name="x">[in] X coordinate of point relative to control client area</param>
        /// <param name="y">[in] Y coordinate of point relative to control client area.</param>
        /// <param name="globalX">[in] X coordinate of point relative to screen coordinates.</param>
        /// <param name="globalY">[in] Y coordinate of point relative to screen coordinates.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while mouse transitions.</param>
        protected override void OnMouseDown(Int32 button, Int32 x, Int32 y, Int32 globalX, Int32 globalY, Int32 modifiers)
        {
            base.OnMouseDown(button, x, y, globalX, globalY, modifiers);
        }

        /// <summary>
        /// A mouse-up event handler. Called when 
        /// GraphicsControl receives a message.
        /// </summary>
        /// <param name="button">[in] mouse button identifier</param>
        /// <param name="x">[in] X coordinate of point relative to control client area</param>
        /// <param name="y">[in] Y coordinate of point relative to control client area.</param>
        /// <param name="globalX">[in] X coordinate of point relative to screen coordinates.</param>
        /// <param name="globalY">[in] Y coordinate of point relative to screen coordinates.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while mouse transitions.</param>
        protected override void OnMouseUp(Int32 button, Int32 x, Int32 y, Int32 globalX, Int32 globalY, Int32 modifiers)
        {
            base.OnMouseUp(button, x, y, globalX, globalY, modifiers);
        }

        /// <summary>
        /// A mouse-wheel event handler. Called when mouse wheel gets rotated.
        /// </summary>
        /// <param name="delta">[in] Mouses wheel rotation delta value.</param>
        /// <param name="x">[in] X coordinate of point relative to control client area</param>
        /// <param name="y">[in] Y coordinate of point relative to control client area.</param>
        /// <param name="globalX">[in] X coordinate of point relative to screen coordinates.</param>
        /// <param name="globalY">[in] Y coordinate of point relative to screen coordinates.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while mouse wheel is rotating.</param>
        protected override void OnMouseWheel(Int32 delta, Int32 x, Int32 y, Int32 globalX, Int32 globalY, Int32 modifiers)
        {
            base.OnMouseWheel(delta, x, y, globalX, globalY, modifiers);
        }

        /// <summary>
        /// A key-down event handler. Called when a key is pressed.
        /// If User want to suppress the key event, handler needs to
        /// assign the suppress parameter true.
        /// </summary>
        /// <param name="keyData">[in] key value for pressed key.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while key transitions.</param>
        /// <param name="suppress">[out] Set to true if you want to suppress the event.False by default.</param>
        protected override void OnKeyDown(int keyData, int modifiers, ref bool suppress)
        {
            base.OnKeyDown(keyData, modifiers, ref suppress);
        }

        /// <summary>
        /// A key-up event handler. Called when key released.
        /// If User want to suppress the key event, handler needs to
        /// assign the suppress parameter true.
        /// </summary>
        /// <param name="keyData">[in] key value for pressed key.</param>
        /// <param name="modifiers">[in] Identifier of modifiers being held while key transitions.</param>
        /// <param name="suppress">[out] Set to true if you want to suppress the event.False by default.</param>
        protected override void OnKeyUp(int keyData, int modifiers, ref bool suppress)
        {
            base.OnKeyUp(keyData, modifiers, ref suppress);
        }

        /// <summary>
        /// A key-press event handler. Called when a key is pressed.
        /// </summary>
        /// <param name="character">[in] key character value.</param>
        /// <param name="handled">[out] Set to true if you want to mark the message handled.
        /// Default to false.</param>
        protected override void OnKeyPress(char character, ref bool handled)
        {
            base.OnKeyPress(character, ref handled);
        }

        /// <summary>
        /// Mark the control for disposal
        /// </summary>
        protected override void MarkDisposed()
        {
            _pGraphicsControl = IntPtr.Zero;
        }

        /// <summary>
        /// Perform pre-disposal operations
        /// </summary>
        /// <param name="explicitCall">Indicator to suggest whether 
        /// the disposal is due to an explicit call to Dispose by a user or not</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return;
            }

            // The callback is cleared only on explicit disposal. The handler delegates stay
            // referenced until this object is collected.
            if (explicitCall)
            {
                _callbackObj = null;
            }

            // The native control is deleted before the base class finishes disposal.
            QTC.GraphicsControl.delete_melviren_qt_GraphicsControl(_pGraphicsControl);

            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Add the child control to this GraphicsControl
        /// </summary>
        /// <param name="childControl">Child control to be added to graphics control container.</param>
        protected override void AddControl(Control childControl)
        {
            // Children added through the plain Add path pass false, so they get the transparency
            // check. The child's base control pointer is passed, not its InternalQtControl.
            QTC.GraphicsControl.melviren_qt_GraphicsControl_addChild(_pGraphicsControl, childControl.InternalMelvirenQtControlObject, false);
        }

        /// <summary>
        /// Remove the child control to this GraphicsControl
        /// </summary>
        /// <param name="childControl">Child control to be removed</param>
        protected override void RemoveControl(Control childControl)
        {
            // Uses the same base control pointer that AddControl registered.
            QTC.GraphicsControl.melviren_qt_GraphicsControl_removeChild(_pGraphicsControl, childControl.InternalMelvirenQtControlObject);
        }
        /// <summary>
        /// Represents a GraphicsControl's control collection
        /// </summary>
        public class GraphicsControlControlCollection : ControlCollection, IGraphicsControlControlCollection
        {
            /// <summary>
            /// Constructor for Qt graphics control collection
            /// </summary>
            /// <param name="parent">Handle to the control to which this control collection will belong</param>
            public GraphicsControlControlCollection(GraphicsControl parent) :
                base(parent)
            {
            }

            /// <summary>
            /// Add a control to the parent containing this control's collection
            /// </summary>
            /// <param name="control">Control to add to the collection</param>
            /// <param name="screenEventsRegardlessOfTransparency">Indicates if we want events 
            /// (mouse and keyboard) regardless of transparency.
            /// This parameter can be used to skip the transparency check for controls whose image has 
            /// transparency (like images).</param>
            public void Add(IControl control, bool screenEventsRegardlessOfTransparency)
            {
                // The managed list is updated first. The native add then goes straight to the
                // graphics control instead of through AddControl, so the caller's transparency
                // choice reaches native code.
                _items.Add(control);
                // Owner's InternalQtControl checks for disposal, so this fails once the owner is
                // disposed.
                QTC.GraphicsControl.melviren_qt_GraphicsControl_addChild(((Control)Owner).InternalQtControl, 
                                                    ((Control)control).InternalMelvirenQtControlObject, 
                                                    screenEventsRegardlessOfTransparency);
            }
        }
    }
}
