#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;

#endregion

namespace LormeLix
{
    /// <summary>
    /// Wait functions that periodically notify a per-thread handler while a wait is in progress.
    /// </summary>                     
    public static class ThreadWaitNotifier
    {
        // -----------------------------------------------------------------------------
        #region Public Types

        /// <summary>
        /// Delegate type which can be passed to <see cref="CurrentThreadWaitHandler"/> to provide thread-safe notification
        /// that a wait is about to happen in the wait function. A matching completion callback is guaranteed to be
        /// made as soon as a wait ends. The argument is false on entry to the wait and true at the final exit.
        /// </summary>
        public delegate void WaitHandler(bool signaledOrTimedOut);

        #endregion

        // -----------------------------------------------------------------------------
        #region Public Properties
        /// <summary>
        /// Get/set a thread-static callback handler that will be called just before a thread starts a wait.
        /// Used when updating the user interface in single-threaded code.
        /// </summary>
        /// <remarks>
        /// Note that the callback is supplied on a per-thread basis and needs setting at least
        /// once per running thread before it will have effect.
        /// </remarks>
        public static WaitHandler CurrentThreadWaitHandler
        {
            get
            {
                // Reading this creates the per-thread data and registers it in _wakeupHandles as a
                // side effect.
                return GetThreadStaticData().WaitHandler;
            }
            set
            {
                GetThreadStaticData().WaitHandler = value;
            }
        }

        /// <summary>
        /// <para>Get/set the notification interval. Waits will be split into this duration anmd the handler called if necessary.
        /// Used to ensure a UI update observes the other properties. Default value is 200 ms.</para>
        /// <para>This value is specified on a per-thread basis and can be changed while a wait is running.</para>
        /// </summary>
        public static int NotifyInterval
        {
            get
            {
                return GetThreadStaticData().NotifyInterval;
            }
            set
            {
                GetThreadStaticData().NotifyInterval = value;
            }
        }

        #endregion

        // -----------------------------------------------------------------------------
        #region Public Interface
        /// <summary>
        /// Drop-in replacement for <see cref="WaitHandle.WaitOne(int,bool)"/> with an infinite timeout.
        /// </summary>
        /// <param name="handle"></param>
        public static void Wait(WaitHandle handle)
        {
            Wait(handle, Timeout.Infinite, false);
        }

        /// <summary>
        /// Drop-in replacement for <see cref="WaitHandle.WaitOne(int,bool)"/> with exitContext defaulting to false.
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <returns></returns>
        public static bool Wait(WaitHandle handle, int millisecondsTimeout)
        {
            return Wait(handle, millisecondsTimeout, false);
        }

        /// <summary>
        /// Drop-in replacement for <see cref="WaitHandle.WaitOne(int,bool)"/>
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <param name="exitContext"></param>
        /// <returns></returns>
        public static bool Wait(WaitHandle handle, int millisecondsTimeout, bool exitContext)
        {
            WaitHandle[] waits = { handle };
            return (WaitAny(waits, millisecondsTimeout, exitContext) != WaitHandle.WaitTimeout);
        }

        /// <summary>
        /// Drop-in replacement for <see cref="WaitHandle.WaitAny(WaitHandle[],int,bool)"/>
        /// </summary>
        /// <param name="handles"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <param name="exitContext"></param>
        /// <returns></returns>
        public static int WaitAny(WaitHandle[] handles, int millisecondsTimeout, bool exitContext)
        {
            // When no handler is set on this thread, the call falls straight through to
            // WaitHandle.WaitAny with no slicing.
            ThreadStaticData tsd = GetThreadStaticData();
            if (tsd.WaitHandler != null)
            {
                // Tracks nesting, because a handler may itself wait. Only the outermost exit
                // reports true.
                tsd.RecursiveWaitCount++;

                int msWaitTime = tsd.NotifyInterval;
                DateTime startTime = DateTime.Now;
                int msTimeLeft = millisecondsTimeout;
                int ret;

                try
                {
                    // Slot 0 is this thread's wakeup event, so caller indices shift by one. The
                    // shift is undone when the method returns.
                    WaitHandle[] trueHandles = new WaitHandle[handles.Length + 1];
                    trueHandles[0] = tsd.WakeupHandle;
                    handles.CopyTo(trueHandles, 1);

                    do
                    {
                        // The handler runs with false before the first slice and again after each
                        // timeout or wakeup.
                        tsd.WaitHandler(false);
                        // A negative timeout, such as Timeout.Infinite, waits in NotifyInterval
                        // slices forever.
                        if (millisecondsTimeout >= 0)
                        {
                            TimeSpan ts = (DateTime.Now - startTime);
                            // For example, a 500 ms timeout with the default 200 ms interval gives
                            // slices of 200, 200 and 100 ms, minus handler time.
                            msTimeLeft = millisecondsTimeout - (int)ts.TotalMilliseconds;
                            if (msTimeLeft <= 0)
                                return WaitHandle.WaitAny(handles, 0, exitContext);
                            msWaitTime = Math.Min(tsd.NotifyInterval, msTimeLeft);
                        }
                        // A signal on the wakeup event (index 0) only re-runs the handler. The
                        // loop keeps waiting on the caller's handles.
                        ret = WaitHandle.WaitAny(trueHandles, msWaitTime, exitContext);
                    } while (ret == WaitHandle.WaitTimeout || ret == 0);

                }
                finally
                {
                    tsd.RecursiveWaitCount--;
                    // The handler is called here even on exceptions, so it must be set again
                    // before the next wait and must cope with a nested exit reporting false.
                    tsd.WaitHandler(tsd.RecursiveWaitCount == 0);
                }
                return ret - 1;
            }
            return WaitHandle.WaitAny(handles, millisecondsTimeout, exitContext);
        }

        /// <summary>
        /// Each thread's AutoResetEvent stays set until that thread next waits, which then wakes
        /// immediately once to run its handler.
        /// </summary>
        public static void WakeUpThreads()
        {
            // Every access to the registry takes this same SyncRoot lock, including the finalizer.
            lock (((System.Collections.ICollection)_wakeupHandles).SyncRoot)
            {
                foreach (AutoResetEvent wakupHandle in _wakeupHandles.Values)
                {
                    wakupHandle.Set();
                }
            }
        }
        #endregion

        // -----------------------------------------------------------------------------
        #region Private Implementation

        private static ThreadStaticData GetThreadStaticData()
        {
            // [ThreadStatic] fields are null on each new thread, so every thread lazily gets its
            // own instance.
            if (_threadStaticData == null)
            {
                _threadStaticData = new ThreadStaticData();
            }
            return _threadStaticData;
        }

        private class ThreadStaticData
        {
            public WaitHandler WaitHandler;
            public int NotifyInterval = _defaultNotifyInterval;
            public EventWaitHandle WakeupHandle = new AutoResetEvent(false);
            public uint RecursiveWaitCount;
            private Thread _ownerThread;

            public ThreadStaticData()
            {
                _ownerThread = Thread.CurrentThread;
                lock (((System.Collections.ICollection)_wakeupHandles).SyncRoot)
                {
                    _wakeupHandles[_ownerThread] = this.WakeupHandle;
                }
            }

            /// <summary>
            /// The registry holds only the Thread and the event, not this object, so the finalizer
            /// can run. Until it does, an ended thread's entry remains.
            /// </summary>
            ~ThreadStaticData()
            {
                lock (((System.Collections.ICollection)_wakeupHandles).SyncRoot)
                {
                    _wakeupHandles.Remove(_ownerThread);
                }
            }
        }

        const int _defaultNotifyInterval = 200;
        private static Dictionary<Thread, EventWaitHandle> _wakeupHandles = new Dictionary<Thread, EventWaitHandle>();
        [ThreadStatic]
        private static ThreadStaticData _threadStaticData;

        #endregion
    }

}
