namespace Melmedex.Utilities.Cache
{
	/// <summary>
	/// A Cache that can be safely accessed from any thread. However, this must be guaranteed by
	/// the user of this type. When it is safe to access a Cache without locking, this is the 
	/// kind to use, because it has the most performance.
	/// </summary>
	/// <typeparam name="TKey">Key type to look up the cache.</typeparam>
	/// <typeparam name="TValue">The value that is stored in the cache.</typeparam>
	public class ThreadNeutralCache<TKey, TValue> : Cache<TKey, TValue>
	{
		/// <summary>
		/// Create a new ThreadNeutralCache
		/// </summary>
		public ThreadNeutralCache() : base(_strategy) { }

		/// <summary>
		/// One strategy instance is shared by every ThreadNeutralCache of any key and value type,
		/// since the field is static.
		/// </summary>
		private static DirectAccessCacheStrategy _strategy = new DirectAccessCacheStrategy();
	}
}
