using System.Collections.Generic;
using System.Collections.Specialized;

namespace LormeLix.Collections
{
	/// <summary>
	/// Typed implementation of <see cref="IOrderedDictionary"/>.
	/// </summary>
	/// <typeparam name="TKey">Type of the keys.</typeparam>
	/// <typeparam name="TValue">Type of values maintained within this instance.</typeparam>
	public interface IOrderedDictionary<TKey, TValue> : IOrderedDictionary, IDictionary<TKey, TValue>
	{
		/// <summary>
		/// Adds a key/value pair.
		/// </summary>
		int Add(TKey key, TValue value);
		/// <summary>
		/// Adds a key/value pair to the index specified.
		/// </summary>
		void Insert(int index, TKey key, TValue value);
		/// <summary>
		/// Gets or sets the <typeparamref name="TValue"/> at index <paramref name="index"/>.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		new TValue this[int index] { get; set; }
	}
}
