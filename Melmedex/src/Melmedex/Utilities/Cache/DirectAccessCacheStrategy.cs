using System;

namespace Melmedex.Utilities.Cache
{
    /// <summary>
    /// This strategy will not do anything which might throw when accessing the cache.
    /// </summary>
    /// <remarks>
    /// A dictionary is not necessarily unusable for any thread
    /// other than the one through which it was last accessed, but better to be safe.
    /// </remarks>
    public class DirectAccessCacheStrategy : ICacheStrategy
    {
        /// <summary>
        /// No locking is done, so the dictionary must only be used from one thread at a time.
        /// </summary>
        public IDisposable DuringDictionaryAccess()
        {
            return _nullDisposable;           
        }

        /// <summary>
        /// One shared no-op disposable; disposing it any number of times does nothing.
        /// </summary>
        private static IDisposable _nullDisposable = new ScopedOperation(() => { });
    }
}
