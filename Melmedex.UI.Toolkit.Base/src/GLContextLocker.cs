using System;
using System.Threading;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Holds a GL context for the calling thread from construction until Dispose: it waits for the
    /// context's wait handle, makes the context current and, on the last Dispose, clears it and lets
    /// the next waiting thread in. A thread that already holds the context only counts one more hold.
    /// The pixel format is that of the control the context belongs to; holding does not depend on it.
    /// </summary>
    public class GLContextLocker : IDisposable
    {
        private static int _waitingCount;

        private IGLContext _context;

        public GLContextLocker(IGLContext context, GLFormat format)
        {
            _context = context;

            if (context.LockCount > 0 && context.CurrentThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                context.LockCount++;
                return;
            }

            Interlocked.Increment(ref _waitingCount);
            try
            {
                context.WaitHandle.WaitOne();
            }
            finally
            {
                Interlocked.Decrement(ref _waitingCount);
            }
            context.LockCount = 1;
            context.MakeCurrent();
        }

        /// <summary>
        /// True while some thread waits for a GL context held by another.
        /// </summary>
        public static bool IsWaitingForLock
        {
            get { return Volatile.Read(ref _waitingCount) > 0; }
        }

        public void Dispose()
        {
            if (_context == null)
                return;

            if (--_context.LockCount == 0)
            {
                _context.ClearCurrent();
                _context.WaitHandle.Set();
            }
            _context = null;
        }
    }
}
