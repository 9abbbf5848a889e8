namespace Melmedex.Utilities
{
    using System;
    using System.Threading;

    /// <summary>
    /// <para>Utility for initialization of static fields that allows for more parallelism during Framework 
    /// startup, but makes sure that threaded access after initialization is guaranteed safe.</para>
    ///
    /// <para>Rationale: Launcher.exe and Framework.dll make use of this to spend more time on different CPUs
    /// (if you have multiple cores and enough work to fill them).
    /// This works by doing some initialization (e.g. of ComponentMessages dictionaries) on
    /// ThreadPool threads at the same time other stuff is running on the primary thread of the process.
    /// The ThreadPool is a shared resource both within this process and among Melmedex processes, so we don't
    /// spin up new threads, we just get a work item assigned.</para>
    /// 
    /// <para>You still need to be careful about e.g. dependencies among these types. You have to put the
    /// expression for the type you use in the lambda you pass to the constructor, and all static state
    /// manipulations in the called code will happen on a disjoint thread from one another and from process startup code
    /// running on the main thread.</para>
    ///
    /// <para>The constructor may return before the lambda has actually been called. In that case, a short delay
    /// may internally occur when invoking <see cref="Value"/>. This is basically correct, though, because
    /// we want to ensure that the initialization completes just before you use it, once you try to use it.</para>
    /// </summary>
    public class ThreadPoolInitialized<T>
    {
        /// <summary>
        /// Code you give to initialize the object returned by Value.
        /// </summary>
        public delegate T Initializer();

        private T _value;
        private Exception _failure;
        /// <summary>
        /// Starts true, so a Value read that wins the race for the lock, before the work item runs,
        /// waits instead of returning default(T).
        /// </summary>
        private bool _initializing = true;
        private object _lock = new Object();

        /// <summary>
        /// References to <see cref="_initializing"/> and <see cref="_value"/> are synchronized using <see cref="_lock"/>
        /// members because those variables will eventually be used on a non-initializing thread.
        /// </summary>
        public ThreadPoolInitialized(Initializer callback)
        {
            // The constructor returns as soon as the work item is queued. The callback runs while
            // holding _lock, so Value readers block on the lock until it finishes. The callback
            // must not read this instance's Value: it would wait on a pulse that never comes.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                lock (_lock)
                {
                    try
                    {
                        _value = callback();
                    }
                    catch (Exception e)
                    {
                        // The exception is kept and rethrown, wrapped, on every Value read instead
                        // of surfacing on the pool thread.
                        _failure = e;
                    }
                    finally
                    {
                        // This runs in finally, so waiters are released even when the callback
                        // throws.
                        _initializing = false;

                        // wake up any threads waiting on Value
                        Monitor.PulseAll(_lock);
                    }
                }
            }
            );
        }

        /// <summary>
        /// Takes its data from the callback supplied to <see cref="ThreadPoolInitialized"/>.
        /// It blocks until that data is available, but should generally not cause significant latency at any
        /// point in the program.
        /// </summary>
        public T Value
        {
            get
            {
                lock (_lock)
                {
                    // A loop rather than a single Wait, so the flag is rechecked after every
                    // wakeup.
                    while (_initializing)
                    {
                        Monitor.Wait(_lock);
                    }

                    if (_failure != null)
                    {
                        throw new InvalidOperationException(
                            string.Format("Construction of {0} failed: {1}", typeof(T), _failure.Message),
                            _failure);
                    }

                    return _value;
                }
            }
        }
    }
}
