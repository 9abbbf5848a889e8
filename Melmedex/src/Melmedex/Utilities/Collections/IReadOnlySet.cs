using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Collections
{
    /// <summary>
    /// Interface declaring functionality for a non-destructive set of unique elements accessible in fast (average O(1)) time.
    /// </summary>
    /// <remarks> 
    /// In all operations between two instantiated and popuated objects that are any combination of <see cref="Set{T}"/> or <see cref="IReadOnlySet{T}"/>,
    /// neither operand is changed by the operation; operations that produce a set return a new set.
    /// </remarks>
    /// <example>
    /// The following example demonstrates how to query <see cref="Set{T}"/> objects through this interface.
    /// <code language="cs">
    /// Set&lt;int&gt; set1;
    /// Set&lt;int&gt; set2;
    /// Set&lt;int&gt; set3;
    /// Set&lt;int&gt; set4;
    /// set1 = new Set&lt;int&gt;();
    /// set2 = new Set&lt;int&gt;(new int[] {2, 4});
    /// set3 = new Set&lt;int&gt;(new int[] {1, 2, 3});
    /// set4 = new Set&lt;int&gt;(new int[] {1, 2, 3});
    /// 
    /// System.Diagnostics.Debug.Assert(set1.Count == 0);
    /// System.Diagnostics.Debug.Assert(set3.Contains(1));
    /// System.Diagnostics.Debug.Assert(set4.IsEqualTo(set3));
    /// 
    /// System.Diagnostics.Debug.Assert(set2.Intersection(set1).Count == 0);
    /// System.Diagnostics.Debug.Assert(set1.IsSubsetOf(set2));
    /// System.Diagnostics.Debug.Assert(set2.IsSupersetOf(set1));
    /// 
    /// System.Diagnostics.Debug.Assert(!(set4.IsStrictSupersetOf(set3)));
    /// 
    /// System.Diagnostics.Debug.Assert(set2.IsDisjointFrom(set1));
    /// </code>
    /// </example>
    [Published(SupportLevel.MelmedexInternal)]
    public interface IReadOnlySet<T> : IEnumerable<T>
    {
        /// <summary>Number of elements in the list.</summary>
        [Published(SupportLevel.MelmedexInternal)]
        int Count { get; }

        /// <summary>Gets the items in the list.</summary>
        [Published(SupportLevel.MelmedexInternal)]
        IEnumerable<T> Items { get; }

        /// <summary>
        /// Checks if this Set is a subset of the given Set.
        /// <para> The following will return true:
        /// 
        /// <para><code language="cs">    {1, 2, 3}.IsSubsetOf({1, 2, 3, 4}),</code></para>
        /// <para><code language="cs">    and</code></para>
        /// <para><code language="cs">    {1, 2, 3, 4}.IsSubsetOf({1, 2, 3, 4}).</code></para>
        /// </para>
        /// 
        /// </summary>
        /// <param name="superSet">Super list to check subset.</param>
        /// <returns>True if this Set is subset of the given Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsSubsetOf(IReadOnlySet<T> superSet);

        /// <summary>
        /// Checks if this Set is a superset of the given Set.
        /// 
        /// <para>The following will return true:
        /// <para><code language="cs">{1, 2, 3, 4}.IsSupersetOf({1, 2, 3})</code></para>
        /// <para><code language="cs">and</code></para>
        /// <para><code language="cs">{1, 2, 3, 4}.IsSupersetOf({1, 2, 3, 4})</code></para>
        /// </para>
        /// </summary>
        /// <param name="subSet">Sub Set to check superset.</param>
        /// <returns>True if this Set is a superset of the given.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsSupersetOf(IReadOnlySet<T> subSet);

        /// <summary>
        /// Checks weather a specified element is mamber of this Set or not.
        /// 
        /// Attension!!! <paramref name="item"/> must be of the a type implementing <see cref="IEquatable{T}"/>, or <br /> 
        /// Equals must otherwise have been properly implemented for that type as reference types are unique by reference not value.
        /// </summary>
        /// <param name="item">Element to check for the membership.</param>
        /// <returns>True if the specified element is mamber of this Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool Contains(T item);

        /// <summary>
        /// Checks if this Set shares no element with the specified Set
        /// ie: if this is disjoint from the given set, then they do not share any members.
        /// 
        /// <para>The following example will return true:</para>
        /// <para><code language="cs">{1, 2, 3}.IsDisjointFrom({4, 5})</code></para>
        /// </summary>
        /// <param name="rhs">Set of unique elements to check against. </param>
        /// <returns>True only there are NO elements of this Set in the specied Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsDisjointFrom(IReadOnlySet<T> rhs);

        /// <summary>
        /// Creates a new Set that is formed by all of the elemnets that are contained
        /// in this Set but not in the specified Set.
        /// <para>The following example will return true (\ for difference operation):</para>
        /// <para>
        /// <code language="cs">
        /// { 1, 2, 3} \ { 1, 2} == { 3}
        /// </code>
        /// </para>
        /// </summary>
        /// <param name="otherSet">Set to exclude from this Set</param>
        /// <returns>Pointer to a new set represents this Set - specified Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        Set<T> Difference(IReadOnlySet<T> otherSet);

        /// <summary>
        /// Checks if this Set is a real subset of the given Set.
        /// 
        /// <para>The following example will return true:</para>
        /// 
        /// <para>
        /// <code language="cs">
        /// {1, 2}.IsStrictSubsetOf({1, 2, 3})
        /// 
        /// but
        /// 
        /// !({1, 2, 3}.IsStrictSubset({1, 2, 3}))
        /// </code>
        /// </para>
        /// </summary>
        /// <param name="superSet">Super list to check superset.</param>
        /// <returns>True if this Set is a real subset of the given Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsStrictSubsetOf(IReadOnlySet<T> superSet);

        /// <summary>
        /// Checks if this Set is a real superset of the given Set.
        /// 
        /// <para>The following will return true:</para>
        /// 
        /// <para>
        /// <code language="cs">
        /// {1, 2, 3}.IsStrictSupersetOf({2})
        /// 
        /// but 
        /// 
        /// !({1, 2, 3}.IsStrictSupersetOf({1, 2, 3}))
        /// </code>
        /// </para>
        /// </summary>
        /// <param name="subSet">Sub Set to check superset.</param>
        /// <returns>True if this Set is a real superset of the given.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsStrictSupersetOf(IReadOnlySet<T> subSet);

        /// <summary>
        /// checks weather two sets match each other or not.
        /// <para>The following will return true:</para>
        /// 
        /// <para>
        /// <code language="cs">
        /// {1, 2, 3}.IsEqualTo({1, 2, 3})
        /// 
        /// but
        /// 
        /// !({1, 2, 3}.IsEqualTo({1, 2, 3, 4}))
        /// </code>
        /// 
        /// </para>
        /// </summary>
        /// <param name="rhs">Set to compare to</param>
        /// <returns>True only the given set is exactly the same as this Set.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        bool IsEqualTo(IReadOnlySet<T> rhs);

        /// <summary>
        /// Creates a new Set that includes every elements that are in both this and the given Sets.
        /// 
        /// <para>The following example will return true (^ for intersection operation):</para>
        /// <para>
        /// <code language="cs">
        /// {1} ^ {1, 2, 3} == {1}
        /// 
        /// {1, 3} ^ {6} == {}  // is empty
        /// </code>
        /// </para>
        /// </summary>
        /// <param name="with">Set that used to be intersected with this Set.</param>
        /// <returns>Pointer to a new set that represents intersection of this and given Sets </returns>
        [Published(SupportLevel.MelmedexInternal)]
        Set<T> Intersection(IReadOnlySet<T> with);
    }
}
