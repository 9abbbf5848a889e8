using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Cache
{
    /// <summary>
    /// A basic cache that is safe to be accessed from multiple threads.
    /// </summary>
    /// <typeparam name="TKey">Key type to look up the cache.</typeparam>
	/// <typeparam name="TValue">The value that is stored in the cache.</typeparam>
	public class ThreadSafeCache<TKey, TValue> : Cache<TKey, TValue>
    {
        /// <summary>
        /// Creates a new instance of a ThreadSafeCache
        /// </summary>
        public ThreadSafeCache() : base(new DictionaryLockingCacheStrategy()) { }

        /// <summary>
        /// Lets code in this assembly supply the backing dictionary, so the caller decides the
        /// initial contents and comparer; each cache still gets its own locking strategy.
        /// </summary>
        internal ThreadSafeCache(IDictionary<TKey, TValue> dictionary) : base(new DictionaryLockingCacheStrategy(), dictionary) { }
    }
}
