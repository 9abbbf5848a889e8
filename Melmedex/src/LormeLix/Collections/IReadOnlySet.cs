/*
 * Defines a read-only set that offers membership and subset tests and returns Difference and
 * Intersection results as a Set<T>.
 */
using System.Collections.Generic;

namespace LormeLix.Collections
{
	public interface IReadOnlySet<T> : IEnumerable<T> {
		int Count { get; }
		IEnumerable<T> Items { get; }
		bool IsSubsetOf(IReadOnlySet<T> superSet);
		bool IsSupersetOf(IReadOnlySet<T> subSet);
		bool Contains(T item);
		bool IsDisjointFrom(IReadOnlySet<T> rhs);
		Set<T> Difference(IReadOnlySet<T> otherSet);
		/// <summary>
		/// Strict forms exclude equal sets.
		/// </summary>
		bool IsStrictSubsetOf(IReadOnlySet<T> superSet);
		bool IsStrictSupersetOf(IReadOnlySet<T> subSet);
		bool IsEqualTo(IReadOnlySet<T> rhs);
		Set<T> Intersection(IReadOnlySet<T> with);
	}
}
