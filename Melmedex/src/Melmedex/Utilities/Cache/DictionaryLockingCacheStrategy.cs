using System;
using System.Threading;

namespace Melmedex.Utilities.Cache
{
    /// <summary>
    /// A cache strategy which thread safety by locking the whole dictionary within a critical section.
    /// </summary>
    /// <remarks>
    /// At the expense of sometimes having unnecessary locks, this is a quite simple and effective means
    /// to ensure thread safety. An example of a usage which incurs unnecessary locks is memoizing a function
    /// which has a very long critical section within its body. Anecdotal evidence suggests that in typical
    /// memoization implementations, function bodies are non-trivial and therefore having to lock a dictionary 
    /// to memoize function results does not result in a significant penalty, though this needs to be tested. 
    /// </remarks>
    public class DictionaryLockingCacheStrategy : ICacheStrategy
    {
        /// <summary>
        /// Monitor.Enter is reentrant, so the same thread may nest access, but each call must be
        /// matched by exactly one Dispose.
        /// </summary>
        public IDisposable DuringDictionaryAccess()
        {
            Monitor.Enter(theLock);
            // One shared unlocker is returned every time; disposing it twice calls Exit twice,
            // which throws if the lock is not held.
            return unlocker;
        }

        private object theLock = new object();
        private IDisposable unlocker;

        /// <summary>
        /// Constructs a <see cref="DictionaryLockingCacheStrategy"/> instance.
        /// </summary>
        /// <remarks>
        /// DO NOT USE! USE ApplicationWideCacheStrategies instead!
        /// 
        /// This is just to temporarily get around lack of correct DI.
        /// </remarks>
        public DictionaryLockingCacheStrategy()
        {
            // Built in the constructor because the lambda needs theLock from this instance.
            unlocker = new ScopedOperation(() => {
                Monitor.Exit(theLock);
            });
        }
    }
}
