namespace Melmedex.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Utility for the management of blocked threads
    /// to automatically notify some external entity (such as a GUI)
    /// of their blocked state and respond to whatever
    /// the external party might decide to do (such as provide a cancellation
    /// signal).
    /// </summary>
    public static class ThreadWaitNotifier
    {
        /// <summary>
        /// Client code may expose itself to being invoked as part of
        /// notification of a blocked thread in case it can take some useful
        /// reaction depending on the state of the notifier.
        /// </summary>
        /// <param name="signaledOrTimedOut">If false, we have detected a blocked thread,
        /// if true, we should be just checking on whether or not some information is still
        /// useful.</param>
        public delegate void WaitHandler(bool signaledOrTimedOut);

        /// <summary>
        /// Default time in milliseconds between invocations of a thread's handler while it waits.
        /// </summary>
        private const int _defaultNotifyInterval = 200;

        /// <summary>
        /// Per-thread state about the behavior of WaitOne that can vary through the run of an application
        /// per thread.
        /// </summary>
        private class ThreadStaticData
        {
            /// <summary>
            /// Client code may supply a method to the notifier to be invoked between occurrences of the Wait variants
            /// for this thread.
            /// </summary>
            public WaitHandler WaitHandler = null;

            /// <summary>
            /// How long this thread waits on a Wait variant before invoking the handler, if any,
            /// to decide whether to keep waiting.
            /// </summary>
            public int NotifyInterval = _defaultNotifyInterval;

            /// <summary>
            /// Depth of nested waits currently in progress on this thread.
            /// </summary>
            public uint RecursiveWaitCount = 0;

            /// <summary>
            /// Wait on this to wake up threads.
            /// </summary>
            public EventWaitHandle WakeupHandle = new AutoResetEvent(false);


            static int ThreadId = 0;
            int _myId = 0;

            public ThreadStaticData()
            {
                lock (((ICollection) _wakeupHandles).SyncRoot)
                {
                    // The counter is advanced under the dictionary lock, so each instance gets a
                    // unique key, independent of the thread's ManagedThreadId.
                    _myId = ThreadId++;
                    // Registering the handle here is what lets WakeUpThreads reach this thread's
                    // waits.
                    _wakeupHandles[_myId] = WakeupHandle;
                }
            }

            ~ThreadStaticData()
            {
                lock (((ICollection) _wakeupHandles).SyncRoot)
                {
                    _wakeupHandles.Remove(_myId);
                }
            }
        }

        /// <summary>
        /// Specify how this thread should handle long waits in the future.
        /// Unless this value is specified, the thread runs as if no one
        /// is listening at all.
        /// </summary>
        public static WaitHandler CurrentThreadWaitHandler
        {
            get 
            {
                return GetThreadStaticData().WaitHandler;
            }
            set 
            {
                GetThreadStaticData().WaitHandler = value;
            }
        }

        /// <summary>
        /// Specify how often this thread should invoke its handler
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

        /// <summary>
        /// Equivalent to EventWaitHandle.WaitOne, but via the notifier.
        /// </summary>
        public static void Wait(WaitHandle handle)
        {
            // Timeout.Infinite means no deadline check in WaitAny, so only a supplied handle ends
            // the wait.
            Wait(handle, System.Threading.Timeout.Infinite, false);
        }

        /// <summary>
        /// Equivalent to EventWaitHandle.WaitOne, but via the notifier.
        /// </summary>
        public static bool Wait(WaitHandle handle, int millisecondsTimeout)
        {
            return Wait(handle, millisecondsTimeout, false);
        }

        /// <summary>
        /// Equivalent to EventWaitHandle.WaitOne, but via the notifier.
        /// </summary>
        public static bool Wait(WaitHandle handle, int millisecondsTimeout, Boolean exitContext)
        {
            // WaitTimeout maps to false, and any signaled index maps to true.
            return (WaitAny(new WaitHandle [] { handle }, millisecondsTimeout, exitContext) != WaitHandle.WaitTimeout);
        }

        /// <summary>
        /// Equivalent to WaitHandle.WaitAny, but calls to the notifier occur while blocked.
        /// </summary>
        public static int WaitAny(WaitHandle [] handles, int millisecondsTimeout, Boolean exitContext)
        {
            ThreadStaticData data = GetThreadStaticData();
            if (data.WaitHandler != null)
            {
                // Avoid extra notifications when we're already waiting somewhere on a nested call
                data.RecursiveWaitCount++;
                // With a negative timeout, each slice lasts exactly NotifyInterval.
                int lastNotifierTime = data.NotifyInterval;

                System.DateTime startTime = System.DateTime.Now;
                int waitInterval = millisecondsTimeout;

                int result;
                try
                {
                    // The wakeup handle goes at index 0, so a result of 0 means a wakeup and
                    // supplied handle i reports as i + 1.
                    WaitHandle [] allHandles = new WaitHandle [handles.Length + 1];

                    // Craft the handle array to add the wakeup to it.
                    allHandles [0] = data.WakeupHandle;
                    handles.CopyTo(allHandles, 1);

                    // Need to wait at least once to support stacking with the
                    // requirement that we notify when return, so use a do-while here
                    do
                    {
                        // The handler gets false before every slice, including the first.
                        data.WaitHandler.Invoke(false);

                        if (millisecondsTimeout >= 0)
                        {
                            // Enforce timeout semantics on top of the notifier time semantics
                            TimeSpan elapsed = System.DateTime.Now - startTime;
                            // Example with a timeout of 500 and an interval of 200: slices of 200,
                            // 200 and then about 100. After that, the remaining time is at most
                            // zero and the supplied handles are checked once without waiting.
                            waitInterval = millisecondsTimeout - (int) elapsed.TotalMilliseconds;
                            if (waitInterval <= 0)
                            {
                                return WaitHandle.WaitAny(handles, 0, exitContext);
                            }

                            lastNotifierTime = Math.Min(data.NotifyInterval, waitInterval);
                        }

                        result = WaitHandle.WaitAny(allHandles, lastNotifierTime, exitContext);
                        
                        // We leave this loop only when one the supplied handles is signaled or
                        // when a timeout has occured. Wakeups to trigger a GUI update do not
                        // cause an exit from this loop.
                    } while (result == WaitHandle.WaitTimeout || result == 0);
                }
                finally
                {
                    // Runs on the timeout return too. The handler gets true only when the
                    // outermost notifier wait on this thread ends.
                    data.RecursiveWaitCount--;
                    data.WaitHandler.Invoke(data.RecursiveWaitCount == 0);
                }

                // Undoes the index shift caused by the wakeup handle at position 0.
                return result - 1;
            }
            else
            {
                // Without a handler there is no wakeup handle and no notification; this is a plain
                // WaitAny.
                return WaitHandle.WaitAny(handles, millisecondsTimeout, exitContext);
            }
        }

        /// <summary>
        /// The caller must hold monitorObject, as Monitor.Wait requires. With a handler set, this
        /// returns after at most one NotifyInterval, so callers must recheck their condition in a
        /// loop.
        /// </summary>
        public static void MonitorWait(object monitorObject)
        {
            ThreadStaticData data = GetThreadStaticData();
            if (data.WaitHandler == null)
            {
                Monitor.Wait(monitorObject);
            }
            else
            {
                data.RecursiveWaitCount++;
                try
                {
                    if (!Monitor.Wait(monitorObject, data.NotifyInterval))
                    {
                        // If we timed out, do periodic stuff
                        Monitor.Exit(monitorObject);
                        try
                        {
                            data.WaitHandler.Invoke(false);
                        }
                        finally
                        {
                            Monitor.Enter(monitorObject);
                        }
                    }
                }
                finally
                {
                    data.RecursiveWaitCount--;
                }
            }
        }

        /// <summary>
        /// Assume oversleeping and force all notifier waits to wake up and become
        /// responsive, unless a particular thread has marked itself as wanting to 
        /// disable this behavior.
        /// </summary>
        public static void WakeUpThreads()
        {
            // Each AutoResetEvent stays set until one wait consumes it. A thread that is not
            // waiting sees the signal at its next notifier wait as an immediate extra
            // notification, which does not end that wait.
            lock (((ICollection) _wakeupHandles).SyncRoot)
            {
                foreach (EventWaitHandle wakeupHandle in _wakeupHandles.Values)
                {
                    wakeupHandle.Set();
                }
            }
        }

        /// <summary>
        /// Move stack allocations for thread-specific data
        /// </summary>
        [ThreadStatic]
        static ThreadStaticData _threadStaticData = null;
        static ThreadStaticData GetThreadStaticData()
        {
            // A [ThreadStatic] field initializer runs only for the first thread, so every other
            // thread gets its instance from this null check.
            if (_threadStaticData == null)
            {
                _threadStaticData = new ThreadStaticData();
            }
            return _threadStaticData;
        }

        /// <summary>
        /// Keyed by the per-instance counter, not the thread id. All access locks its
        /// ICollection.SyncRoot.
        /// </summary>
        static Dictionary<int, EventWaitHandle> _wakeupHandles = new Dictionary<int, EventWaitHandle>();
    }
}
