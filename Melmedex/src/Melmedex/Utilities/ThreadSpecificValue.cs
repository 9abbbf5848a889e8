/*
 * Keeps a separate T for each thread, keyed by managed thread id in one lock-guarded dictionary. A
 * thread that reads before any write gets a fresh new T(), which is stored for later reads.
 */
namespace Melmedex.Utilities
{
    using System.Collections.Generic;

    public class ThreadSpecificValue<T> where T : new()
    {
        public ThreadSpecificValue() : this(new T())
        {
        }

        public ThreadSpecificValue(T value)
        {
            // The initial value goes only to the constructing thread's slot.
            Value = value;
        }

        public T Value
        {
            get 
            {
                lock (_lock)
                {
                    T result;
                    if (!_values.TryGetValue(System.Threading.Thread.CurrentThread.ManagedThreadId, out result))
                    {
                        result = new T();
                        _values.Add(System.Threading.Thread.CurrentThread.ManagedThreadId, result);
                    }
                    return result;
                }
            }
            set 
            {
                lock (_lock)
                {
                    _values[System.Threading.Thread.CurrentThread.ManagedThreadId] = value;
                }
            }
        }

        /// <summary>
        /// Entries are never removed, so one remains for each thread id that has used Value.
        /// </summary>
        readonly Dictionary<int, T> _values = new Dictionary<int, T>();
        
        readonly object _lock = new object();
    }
}
