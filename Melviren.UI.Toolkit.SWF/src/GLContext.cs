/*
 * Wraps a WGL rendering context for one device-context handle. The constructor creates the
 * context, MakeCurrent and ClearCurrent bind and unbind it on the calling thread while recording
 * that thread's managed id, SwapBuffers presents the main plane, and Dispose deletes it. The
 * AutoResetEvent and LockCount are only stored and exposed here; any waiting or counting is done
 * by callers. Every WGL failure goes through Assert, which only writes a console line, so each
 * method still returns true and continues after a failure.
 */
using System;
using Tao.Platform.Windows;
using System.Threading;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Abstraction of OpenGL Rendering Context
    /// </summary>
    class GLContext : IGLContext
    {
        nint _glContext;
        nint _devContext;
        int _lockCount;

        /// <summary>
        /// Get Global Wait handle
        /// </summary>
        AutoResetEvent _waitHandle;
   
        /// <summary>
        /// Current running thread
        /// </summary>
        int _currentThreadId = -1;

        public GLContext(nint device)
        {
            // If creation fails, Assert logs it and _glContext stays IntPtr.Zero, which makes
            // Dispose skip the delete.
            _glContext = Wgl.wglCreateContext(device);
            Assert(_glContext != IntPtr.Zero, "Toolkit.SWF.GLContext..ctor failed");
            
            _devContext = device;
            // Created signaled, so the first wait on WaitHandle passes at once and the event then
            // resets itself for the next waiter.
            _waitHandle = new AutoResetEvent(true);
        }

        public void Dispose()
        {
            if (_glContext != IntPtr.Zero)
            {
                // The context is bound before it is deleted, so it becomes current on the
                // disposing thread; _currentThreadId is set then and is not cleared afterwards.
                MakeCurrent();
                Assert(Wgl.wglDeleteContext(_glContext),
                    "Toolkit.SWF.GLContext.Dispose failed");
            }
            _glContext = IntPtr.Zero;
            _devContext = IntPtr.Zero;
        }

        public nint Context
        {
            get { return _glContext; }
        }

        public nint Device
        {
            get { return _devContext; }
        }

        public int LockCount
        {
            get { return _lockCount; }
            set { _lockCount = value; }
        }

        /// <summary>
        /// SWF implementation of MakeCurrent
        /// </summary>
        /// <returns></returns>
        public bool MakeCurrent()
        {
            Assert(Wgl.wglMakeCurrent(this.Device, this.Context),
                    "Toolkit.SWF.GLContext.MakeCurrent failed");

            _currentThreadId = Thread.CurrentThread.ManagedThreadId;
            return true;
        }

        /// <summary>
        /// SWF implement of ClearCurrent
        /// </summary>
        /// <returns></returns>
        public bool ClearCurrent()
        {
            Assert(Wgl.wglMakeCurrent(this.Device, IntPtr.Zero),
                "Toolkit.SWF.GLContext.ClearCurrent failed");

            // -1 is the value that means no thread has the context bound.
            _currentThreadId = -1;
            return true;
        }

        /// <summary>
        /// Implement SWF version of SwapBuffers
        /// </summary>
        /// <returns></returns>
        public bool SwapBuffers()
        {
            Assert(Wgl.wglSwapLayerBuffers(this.Device, Gdi.WGL_SWAP_MAIN_PLANE ),
                "Toolkit.SWF.GLContext.SwapBuffer failed");
            return true;
        }

        /// <summary>
        /// Global wait handle
        /// </summary>
        public AutoResetEvent WaitHandle
        {
            get { return _waitHandle;  }
        }

        /// <summary>
        /// Current thread accessing the resource.
        /// </summary>
        public int CurrentThreadId
        {
            get { return _currentThreadId; }
        }

        private void Assert(bool p_expr, string p_message)
        {
            if (p_expr == false)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                System.Console.WriteLine("{0} : Win32({1})", p_message, lastError);
            }

        }
    }
}
