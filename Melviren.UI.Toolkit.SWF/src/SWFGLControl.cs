/*
 * Hosts an OpenGL surface in a WinForms UserControl. The constructor gives the window's device
 * context a pixel format derived from a GLFormat and creates a GLContext on it. Drawing is
 * delegated to an IGLControlCallback registered with SetCallback. On the first resize or paint,
 * the callback's OnCreateGLContext runs once, and every callback call runs inside a using block
 * over GetContextLock. Dispose calls OnDestroyGLContext if creation happened, disposes the context
 * and releases the device context.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;
using Tao.Platform.Windows;

namespace Melmedex.UI.Toolkit.SWF
{
    internal class SWFGLControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// _initialized records whether OnCreateGLContext has run, so the creation and destruction
        /// callbacks stay paired.
        /// </summary>
        private GLContext _context;
        private GLFormat _format;
        private IGLControlCallback _cb;
        private bool _initialized;

        public SWFGLControl(GLFormat format)
        {
            _initialized = false;

            // Notify WinForms of the OpenGL constraints on the control
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // WinForms double buffering is off and the control is opaque, so WinForms neither
            // draws into an off-screen bitmap nor erases the background under the GL output.
            // ResizeRedraw repaints on every size change.
            this.SetStyle(ControlStyles.DoubleBuffer, false);
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            // Create and set the pixel format
            Trace.Assert(this.Handle != IntPtr.Zero, "Failed to retrieve Control Handle");

            Gdi.PIXELFORMATDESCRIPTOR pfd = GLFormatConverters.Convert(format);
            IntPtr device = User.GetDC(this.Handle);
            Trace.Assert(device != IntPtr.Zero, "Failed to retrieve the device context");

            // ChoosePixelFormat returns the index of the closest pixel format the device offers,
            // or 0 when none matches.
            int pf = Gdi.ChoosePixelFormat(device, ref pfd);
            Trace.Assert(pf != 0, "Failed to finding a matching pixel format");
            // Format is rebuilt from the requested descriptor by the reverse conversion, so buffer
            // sizes requested as -1 come back as the defaults of GLFormatConverters.
            _format = GLFormatConverters.Convert(pfd);
            Trace.Assert(Gdi.SetPixelFormat(device, pf, ref pfd), "Failed to set an available pixel format");

            Trace.Assert(device != IntPtr.Zero, "Failed to create a GL Context");
            _context = new GLContext(device);
            _cb = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (_context != null)
            {
                // The destroy callback runs first, while the context still exists. The device is
                // then read before the context is disposed, because ReleaseDC needs it afterwards.
                UninitializeGL();
                _cb = null;
                IntPtr device = _context.Device;
                _context.Dispose();
                Trace.Assert(User.ReleaseDC(this.Handle, device),
                    "SWFGLControl: Failed to release the device context!");
                _context = null;
            }

            base.Dispose(disposing);
        }

        public GLFormat Format
        {
            get { return _format; }
        }

        /// <summary>
        /// Registers an IGLControlCallback object with the control. The callback object must be
        /// set before any drawing can be performed.
        /// </summary>
        /// <param name="cb"></param>
        public void SetCallback(IGLControlCallback cb)
        {
            Trace.Assert(cb != null);
            _cb = cb;
        }

        #region OpenGL Callbacks

        private void InitializeGL()
        {
            // Creation is deferred to the first resize or paint because the constructor leaves _cb
            // null, so no callback can exist yet.
            if (!_initialized)
            {
                System.Diagnostics.Trace.Assert(_cb != null, "SWF: opengl cannot be initialized without a valid callbacks reference");

                using (GetContextLock())
                {
                    _cb.OnCreateGLContext();
                }

                _initialized = true;
            }
        }

        private void UninitializeGL()
        {
            // Nothing happens unless creation ran and the context still exists, so a control never
            // resized or painted gets no destroy call.
            if (_cb != null && _initialized && _context != null)
            {
                using (GetContextLock())
                {
                    _cb.OnDestroyGLContext();
                    _initialized = false;
                }
            }
        }

        private void ResizeGL()
        {
            // Initializing first means OnCreateGLContext always precedes the first OnResizeGL.
            InitializeGL();

            Melmedex.UI.Toolkit.Drawing.Size size = new Melmedex.UI.Toolkit.Drawing.Size(Size.Width, Size.Height);
            Trace.Assert(_cb != null);

            using (GetContextLock())
            {
                _cb.OnResizeGL(size);
            }
        }

        public void PaintGL()
        {
            // A zero-sized or hidden control skips painting entirely, so initialization can wait
            // until the control is shown with a size.
            if (Size.Width <= 0 || Size.Height <= 0 || Visible == false)
            {
                return;
            }

            InitializeGL();

            Trace.Assert(_cb != null);

            // Lock the GL context for rendering
            using (GetContextLock())
            {
                // Perform custom rendering
                _cb.OnPaintGL();

                // Swap the OpenGL buffers if required by the viewport's pixel format
                if ((_format.Buffers & GLFormat.NamedBuffers.BUF_SWAP) ==
                    GLFormat.NamedBuffers.BUF_SWAP)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("SWF: Swap Buffer (thread={0}, count={1})",
                        System.Threading.Thread.CurrentThread.ManagedThreadId, _context.LockCount));

                    // The swap happens inside the lock, after OnPaintGL, and a failed swap throws
                    // InvalidOperationException.
                    if (!_context.SwapBuffers())
                    {
                        throw new System.InvalidOperationException("SWFGLControl: failed to swap gl buffers on the current thread");
                    }
                }
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            // GL work comes before the base call, so Resize event handlers run after the callback
            // has seen the new size.
            ResizeGL();

            base.OnResize(e);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // base.OnPaint then raises Paint for any subscribers after the GL frame is drawn.
            PaintGL();

            base.OnPaint(e);
        }

        #endregion

        public IDisposable GetContextLock()
        {
            // Each call builds a new locker for the current context and Format. Every callback
            // above is wrapped in a using block over it, so the locker is disposed even if the
            // callback throws.
            return new GLContextLocker(_context, Format);
        }
    }
}
