/*
 * Hosts an OpenGL rendering surface inside a Qt-backed control. GLControl creates the native
 * widget from a requested GLFormat and wraps its handle in a GLContext. It then registers four
 * native callbacks that forward initialize, uninitialize, resize and paint events to the attached
 * IGLControlCallback, each while holding a lock from GetContextLock. GLContext keeps the widget
 * handle and records which managed thread last made it current. QGLFormat owns a native format
 * object and converts between it and the managed GLFormat in both directions, including buffer
 * flags and sizes.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using System.Threading;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Holds the native widget handle that every GLControl native call goes through, plus the
    /// bookkeeping exposed through the IGLContext members.
    /// </summary>
    internal class GLContext : IGLContext, IDisposable
    {
        IntPtr _widget;
        /// <summary>
        /// Backing value for LockCount; nothing in this class changes it, so any counting is done
        /// by whoever sets the property.
        /// </summary>
        int _lockCount;
        AutoResetEvent _waitHandle;
        /// <summary>
        /// -1 means no thread has made the context current here; MakeCurrent sets it to the
        /// caller's managed thread id and ClearCurrent puts it back to -1.
        /// </summary>
        int _currentThreadId = -1;

        public IntPtr Widget
        {
            get { return _widget; }
        }

        /// <summary>
        /// The wait handle starts signaled, so the first wait on it returns at once and the event
        /// then resets itself to unsignaled.
        /// </summary>
        public GLContext(IntPtr widget)
        {
            _widget = widget;

            // Create the AutoResetEvent.
            _waitHandle = new AutoResetEvent(true);
        }

        /// <summary>
        /// Only forgets the handle, so Widget returns IntPtr.Zero afterwards; GLControl.Dispose
        /// deletes the native widget before calling this.
        /// </summary>
        public void Dispose()
        {
            _widget = IntPtr.Zero;
        }

        public int LockCount
        {
            get { return _lockCount; }
            set { _lockCount = value; }
        }

        /// <summary>
        /// Makes the widget's context current natively and records the calling thread, so
        /// CurrentThreadId shows who holds it. It always reports true because the native call
        /// returns nothing.
        /// </summary>
        public bool MakeCurrent()
        {
            QTC.GLControl.melviren_qt_GLControl_MakeContextCurrent(Widget);
            _currentThreadId = Thread.CurrentThread.ManagedThreadId;
            return true;
        }

        public bool ClearCurrent()
        {
            QTC.GLControl.melviren_qt_GLControl_ClearCurrentContext(Widget);
            _currentThreadId = -1;
            return true;
        }

        public bool SwapBuffers()
        {
            QTC.GLControl.melviren_qt_GLControl_SwapBuffers(Widget);
            return true;
        }

        public AutoResetEvent WaitHandle
        {
            get { return _waitHandle; }
        }

        public int CurrentThreadId
        {
            get { return _currentThreadId; }

        }
    }

    public class GLControl : Control, Interfaces.IGLControl
    {
        GLContext _context;
        /// <summary>
        /// The delegates are kept in fields so the garbage collector cannot reclaim them while the
        /// native widget still holds pointers to them.
        /// </summary>
        QTC.GLControl.melviren_qt_GLControl_InitializeGL _OnInitializeGL;
        QTC.GLControl.melviren_qt_GLControl_UninitializeGL _OnUninitializeGL;
        QTC.GLControl.melviren_qt_GLControl_ResizeGL _OnResizeGL;
        QTC.GLControl.melviren_qt_GLControl_PaintGL _OnPaintGL;
        Interfaces.IGLControlCallback _callback;

        /// <summary>
        /// Order matters: the widget must exist before callbacks can be registered on its handle,
        /// and InitializeControl runs last, after the handle and the out value from the native
        /// constructor are set.
        /// </summary>
        public GLControl(GLFormat format)
        {
            QGLFormat qtFormat = new QGLFormat();
            qtFormat.Format = format;

            _context = new GLContext(QTC.GLControl.new_melviren_qt_GLControl(qtFormat.Handle, out _pMelvirenCtrl, _deletedDel));

            _OnInitializeGL = new QTC.GLControl.melviren_qt_GLControl_InitializeGL(OnInitializeGL);
            QTC.GLControl.melviren_qt_GLControl_SetOnInitializeGLCallback(_context.Widget, _OnInitializeGL);

            _OnUninitializeGL = new QTC.GLControl.melviren_qt_GLControl_UninitializeGL(OnUninitializeGL);
            QTC.GLControl.melviren_qt_GLControl_SetOnUninitializeGLCallback(_context.Widget, _OnUninitializeGL);

            _OnResizeGL = new QTC.GLControl.melviren_qt_GLControl_ResizeGL(OnResizeGL);
            QTC.GLControl.melviren_qt_GLControl_SetOnResizeGLCallback(_context.Widget, _OnResizeGL);

            _OnPaintGL = new QTC.GLControl.melviren_qt_GLControl_PaintGL(OnRepaintGL);
            QTC.GLControl.melviren_qt_GLControl_SetOnPaintGLCallback(_context.Widget, _OnPaintGL);

            InitializeControl();
        }

        /// <summary>
        /// Zeroes the stored handle without deleting the native widget, unlike Dispose.
        /// </summary>
        protected override void MarkDisposed()
        {
            _context.Dispose();
        }

        /// <summary>
        /// Repeat calls return at once. The native widget is deleted whether disposal is explicit
        /// or comes from finalization. The callback reference is dropped only on an explicit call,
        /// and then the base class finishes.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;
            QTC.GLControl.delete_melviren_qt_GLControl(_context.Widget);
            _context.Dispose();
            if (explicitCall)
            {
                _callback = null;
            }
            base.Dispose(explicitCall);
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _context.Widget; }
        }

        #region IGLControl Members

        public GLFormat Format
        {
            get
            {
                // The native getter returns a new format object; wrapping it and disposing after
                // conversion deletes it. A zero handle makes the QGLFormat constructor throw
                // ArgumentException.
                QGLFormat format = new QGLFormat(QTC.GLControl.melviren_qt_GLControl_GetGLFormat(_context.Widget));
                GLFormat glformat = format.Format;
                format.Dispose();
                return glformat;
            }
        }


        /// <summary>
        /// Asks the widget to redraw while the context lock is held.
        /// </summary>
        public void UpdateGL()
        {
            using (GetContextLock())
            {
                QTC.GLControl.melviren_qt_GLControl_UpdateGL(_context.Widget);
            }
        }

        /// <summary>
        /// Reads Format, a native round trip, on every call; callers dispose the returned object,
        /// as the methods here do with using.
        /// </summary>
        public IDisposable GetContextLock()
        {
            return new GLContextLocker(_context, Format);
        }

        #endregion

        internal override IntPtr InternalQtControl
        {
            get { return _context.Widget; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callback; }
        }

        public void SetCallbackObject(IGLControlCallback obj)
        {
            CheckDisposed();
            _callback = obj;
        }

        /// <summary>
        /// Each native callback below runs the matching IGLControlCallback method inside a context
        /// lock. This means _callback must be set through SetCallbackObject before the widget fires
        /// any event.
        /// </summary>
        void OnInitializeGL()
        {            
            using (GetContextLock())
            {
                _callback.OnCreateGLContext();
            }
        }

        void OnUninitializeGL()
        {
            using (GetContextLock())
            {
                _callback.OnDestroyGLContext();
            }
        }

        void OnResizeGL(int width, int height)
        {
            using (GetContextLock())
            {
                _callback.OnResizeGL(new Melmedex.UI.Toolkit.Drawing.Size(width, height));
            }
        }

        void OnRepaintGL()
        {
            using (GetContextLock())
            {
                // Buffers are swapped only after the client has drawn, and still inside the lock,
                // so the frame shown is the one just painted.
                _callback.OnPaintGL();
                _context.SwapBuffers();
            }
        }

    }

    /// <summary>
    /// Owns one native format handle, which is never zero after construction; Dispose deletes it
    /// once, and later calls do nothing.
    /// </summary>
    class QGLFormat : IDisposable
    {
        IntPtr _qtGLFormat;

        public QGLFormat(IntPtr qtFormat)
        {
            if (qtFormat == IntPtr.Zero)
                throw new ArgumentException("qtFormat");
            _qtGLFormat = qtFormat;
        }

        public QGLFormat()
            : this(QTC.GLFormat.new_melviren_qt_GLFormat())
        { }

        public IntPtr Handle { get { return _qtGLFormat; } }

        public void Dispose()
        {
            if (_qtGLFormat == IntPtr.Zero)
                return;
            QTC.GLFormat.delete_melviren_qt_GLFormat(_qtGLFormat);
            _qtGLFormat = IntPtr.Zero;
        }

        public GLFormat Format
        {
            get
            {
                // Builds a managed format from the native one. Each Has* query that returns true
                // adds its flag, so a native format with depth and double buffering yields Buffers
                // = Depth | Double.
                GLFormat glf = new GLFormat();

                glf.RGBA = QTC.GLFormat.melviren_qt_GLFormat_HasRGBA(_qtGLFormat);
                glf.DirectRendering = QTC.GLFormat.melviren_qt_GLFormat_HasDirectRendering(_qtGLFormat);

                GLFormat.NamedBuffers buffers = GLFormat.NamedBuffers.None;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasAccum(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Accum;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasAlpha(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Alpha;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasDepth(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Depth;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasDouble(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Double;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasSample(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Sample;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasStereo(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Stereo;

                if (QTC.GLFormat.melviren_qt_GLFormat_HasStencil(_qtGLFormat))
                    buffers |= GLFormat.NamedBuffers.Stencil;

                glf.Buffers = buffers;

                glf.SamplesPerPixel = QTC.GLFormat.melviren_qt_GLFormat_SamplesPerPixel(_qtGLFormat);
                // Sizes are read back only for the accum, alpha, depth and stencil buffers.
                glf.SetBufferSize(GLFormat.NamedBuffers.Accum, QTC.GLFormat.melviren_qt_GLFormat_AccumSize(_qtGLFormat));
                glf.SetBufferSize(GLFormat.NamedBuffers.Alpha, QTC.GLFormat.melviren_qt_GLFormat_AlphaSize(_qtGLFormat));
                glf.SetBufferSize(GLFormat.NamedBuffers.Depth, QTC.GLFormat.melviren_qt_GLFormat_DepthSize(_qtGLFormat));
                glf.SetBufferSize(GLFormat.NamedBuffers.Stencil, QTC.GLFormat.melviren_qt_GLFormat_StencilSize(_qtGLFormat));

                return glf;
            }
            set
            {
                // Every flag is written, so a flag absent from value.Buffers switches that buffer
                // off natively.
                QTC.GLFormat.melviren_qt_GLFormat_SetRGBA(_qtGLFormat, value.RGBA);
                QTC.GLFormat.melviren_qt_GLFormat_SetDirectRendering(_qtGLFormat, value.DirectRendering);

                QTC.GLFormat.melviren_qt_GLFormat_SetAccum(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Accum) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetAlpha(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Alpha) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetDepth(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Depth) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetDouble(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Double) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetSample(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Sample) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetStencil(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Stencil) != GLFormat.NamedBuffers.None);
                QTC.GLFormat.melviren_qt_GLFormat_SetStereo(_qtGLFormat, (value.Buffers & GLFormat.NamedBuffers.Stereo) != GLFormat.NamedBuffers.None);

                // -1 means unspecified and leaves the native setting as it is. For example, a
                // depth size of 24 is sent, while -1 skips the call.
                if (value.SamplesPerPixel != -1)
                    QTC.GLFormat.melviren_qt_GLFormat_SetSamplesPerPixel(_qtGLFormat, value.SamplesPerPixel);

                if (value.GetBufferSize(GLFormat.NamedBuffers.Accum) != -1)
                    QTC.GLFormat.melviren_qt_GLFormat_SetAccumSize(_qtGLFormat, value.GetBufferSize(GLFormat.NamedBuffers.Accum));

                if (value.GetBufferSize(GLFormat.NamedBuffers.Alpha) != -1)
                    QTC.GLFormat.melviren_qt_GLFormat_SetAlphaSize(_qtGLFormat, value.GetBufferSize(GLFormat.NamedBuffers.Alpha));

                if (value.GetBufferSize(GLFormat.NamedBuffers.Depth) != -1)
                    QTC.GLFormat.melviren_qt_GLFormat_SetDepthSize(_qtGLFormat, value.GetBufferSize(GLFormat.NamedBuffers.Depth));

                if (value.GetBufferSize(GLFormat.NamedBuffers.Stencil) != -1)
                    QTC.GLFormat.melviren_qt_GLFormat_SetStencilSize(_qtGLFormat, value.GetBufferSize(GLFormat.NamedBuffers.Stencil));

            }
        }
    }
}
