// Stands in for Tao.Platform.Windows.Wgl (the WGL rendering-context calls). No GL driver is here:
// a context is a handle that can be made current on a device, swapped and deleted.
using System;
using System.Collections.Generic;

namespace Tao.Platform.Windows
{
    public static class Wgl
    {
        private static readonly HashSet<IntPtr> _contexts = new HashSet<IntPtr>();
        private static int _lastContext;

        public static IntPtr wglCreateContext(IntPtr deviceContext)
        {
            if (deviceContext == IntPtr.Zero)
                return IntPtr.Zero;
            lock (_contexts)
            {
                IntPtr context = new IntPtr(++_lastContext);
                _contexts.Add(context);
                return context;
            }
        }

        public static bool wglDeleteContext(IntPtr context)
        {
            lock (_contexts)
                return _contexts.Remove(context);
        }

        /// <summary>
        /// A zero context clears the current one; any other must be a live context.
        /// </summary>
        public static bool wglMakeCurrent(IntPtr deviceContext, IntPtr context)
        {
            if (context == IntPtr.Zero)
                return true;
            lock (_contexts)
                return deviceContext != IntPtr.Zero && _contexts.Contains(context);
        }

        public static bool wglSwapLayerBuffers(IntPtr deviceContext, int planes)
        {
            return deviceContext != IntPtr.Zero;
        }
    }
}
