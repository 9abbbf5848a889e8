using System;

namespace Melmedex.Utilities.Cache
{
	/// <summary>
	/// A Cache that can be safely accessed from any thread. However, this must be guaranteed by
	/// the user of this type. When it is safe to access a Cache without locking, this is the 
	/// kind to use, because it has the most performance.
	/// </summary>
	/// <typeparam name="TKey">Key type to look up the cache.</typeparam>
	/// <typeparam name="TValue">The value that is stored in the cache.</typeparam>
    public class ThreadNeutralCacheOfExceptionsAndData<TKey, TValue> : CacheOfExceptionsAndData<TKey, TValue>
	{
		/// <summary>
		/// Create a new ThreadNeutralCacheOfExceptionsAndData
		/// </summary>
        public ThreadNeutralCacheOfExceptionsAndData(Func<TKey, TValue> valueConstructor) : base(_strategy, valueConstructor) { }

		/// <summary>
		/// Shared by all instances through the static field, so the strategy must carry no
		/// per-cache state. Callers still provide any synchronization this cache needs.
		/// </summary>
		private static DirectAccessCacheStrategy _strategy = new DirectAccessCacheStrategy();
	}
}
