using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace LormeLix.Collections {

  /// <summary>
  /// An ordered set of unique items.
  /// </summary>
  /// <typeparam name="T">Items in the set.</typeparam>
  public class OrderedSet<T> : IReadOnlySet<T> {

    /// <summary>
    /// Holds every item twice: _set answers membership and _list keeps insertion order. Every
    /// change must update both so they always hold the same items.
    /// </summary>
    Set<T> _set = new Set<T>();
    List<T> _list = new List<T>();

    /// <summary>
    /// Initializes an ordered set with <paramref name="items"/>.
    /// </summary>
    /// <param name="items">Items to initialize this set.</param>
    public OrderedSet(IEnumerable<T> items) {
      foreach(T item in items)
        Add(item);
    }

    /// <summary>
    /// Initializes the ordered set with <paramref name="items"/>
    /// </summary>
    /// <param name="items">Items to initialize this set.</param>
    public OrderedSet(params T[] items) : this((IEnumerable<T>)items) { }

    /// <summary>
    /// Initializes the empty set.
    /// </summary>
    public OrderedSet() { }

    /// <summary>
    /// Index.
    /// </summary>
    /// <param name="index">Position of the item in insertion order.</param>
    /// <returns>The item at <paramref name="index"/>.</returns>
    public T this[int index] {
      get {
        // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        return _list[index];
      }
    }

    /// <summary>
    /// Gets the number of items in the set.
    /// </summary>
    public int Count {
      get {
        // Equal to _list.Count while the two structures stay in step.
        return _set.Count;
      }
    }

    /// <summary>
    /// Gets the set items.
    /// </summary>
    public IEnumerable<T> Items {
      get {
        // Returns the internal list itself, so changes to the set show through an enumeration
        // taken earlier.
        return _list;
      }
    }

    /// <summary>
    /// Adds a new item to the set.
    /// </summary>
    /// <param name="item">New item to add.</param>
    /// <returns>Returns true if the Set did not already contain item, false otherwise.</returns>
    public bool Add(T item) {
      // Duplicates never reach _list, so an item keeps its first position. Adding a, b, a gives
      // order [a, b].
      bool wasAdded = _set.Add(item);
      if(wasAdded)
        _list.Add(item);

      return wasAdded;
    }

    /// <summary>
    /// Add multiple items to the set.
    /// </summary>
    /// <param name="items">Items to add.</param>
    public void AddMany(IEnumerable<T> items) {
      foreach(T item in items)
        this.Add(item);
    }

    /// <summary>
    /// Empties the set.
    /// </summary>
    public void Clear() {
      _set.Clear();
      _list.Clear();
    }

    /// <summary>
    /// Check if the Set contains <paramref name="item"/>.
    /// </summary>
    /// <param name="item">Item the Set may contain.</param>
    /// <returns>Returns true is the Set contains item, false otherwise.</returns>
    public bool Contains(T item) {
      return _set.Contains(item);
    }
    

    /// <summary>
    /// Gets a value describing whether this set is a subset of <paramref name="superSet"/>.
    /// </summary>
    /// <param name="superSet">Candidate superset.</param>
    /// <returns>Returns true if <paramref name="superSet"/> includes all items in this, false otherwise.</returns>
    public bool IsSubsetOf(IReadOnlySet<T> superSet) {
      return _set.IsSubsetOf(superSet);
    }

    /// <summary>
    /// Gets a value describing whether this set is a superset of <paramref name="subSet"/>.
    /// </summary>
    /// <param name="subSet">Candidate subset.</param>
    /// <returns>Returns true if this includes all items in <paramref name="subSet"/>, otherwise false.</returns>
    public bool IsSupersetOf(IReadOnlySet<T> subSet) {
      // The argument's own subset test runs against this, using this set's Contains.
      return subSet.IsSubsetOf(this);
    }

    /// <summary>
    /// Gets a value describing whether this set is a strict subset of <paramref name="superSet"/>.
    /// </summary>
    /// <param name="superSet">The superset.</param>
    /// <returns>Returns true if this is a strict subset of superset, false otherwise.</returns>
    public bool IsStrictSubsetOf(IReadOnlySet<T> superSet) {
      return _set.IsStrictSubsetOf(superSet);
    }

    /// <summary>
    /// Gets a value describing whether this set is a strict superset of <paramref name="subSet"/>.
    /// </summary>
    /// <param name="subSet">The subset.</param>
    /// <returns>Returns true if this is a strict superset of subset, false otherwise.</returns>
    public bool IsStrictSupersetOf(IReadOnlySet<T> subSet) {
      return subSet.IsStrictSubsetOf(this);
    }

    /// <summary>
    /// Gets a value describing whether this is disjoint from the right hand side.
    /// </summary>
    /// <param name="rhs">Set this should be disjoin.</param>
    /// <returns>Returns true if this and rhs are disjoint, false otherwise.</returns>
    public bool IsDisjointFrom(IReadOnlySet<T> rhs) {
      return _set.IsDisjointFrom(rhs);
    }


    /// <summary>
    /// Gets the set difference of this and <paramref name="otherSet"/>.
    /// </summary>
    /// <param name="otherSet">RHS set.</param>
    /// <returns>Returns [this set] \ [otherSet].</returns>
    public Set<T> Difference(IReadOnlySet<T> otherSet) {
      // Results from the inner set come back as a plain Set<T>, without insertion order.
      return _set.Difference(otherSet);
    }

    /// <summary>
    /// Gets a value describing whether this set is equal to rhs in the ordinary sense.
    /// </summary>
    /// <param name="rhs">Set to compare with.</param>
    /// <returns>Returns true if rhs and this are equal, false otherwise.</returns>
    public bool IsEqualTo(IReadOnlySet<T> rhs) {
      return _set.IsEqualTo(rhs);
    }

    
    /// <summary>
    /// Gets the intersection of this and <paramref name="with"/>.
    /// </summary>
    /// <param name="with">Right hand argument to the intersection operation.</param>
    /// <returns>Returns [this] &#8745; [with].</returns>
    public Set<T> Intersection(IReadOnlySet<T> with) {
      return _set.Intersection(with);
    }

    /// <summary>
    /// Removes item <paramref name="item"/> from the Set.
    /// </summary>
    /// <param name="item">Item to remove.</param>
    /// <returns>Returns true if the item was removed, false otherwise.</returns>
    public bool Remove(T item) {
      bool wasRemoved = _set.Remove(item);
      if(wasRemoved)
        _list.Remove(item);

      return wasRemoved;
    }

    /// <summary>
    /// Removes many items from the Set.
    /// </summary>
    /// <param name="items">Items to remove.</param>
    /// <returns>The number of items that were removed.</returns>
    public int RemoveMany(IEnumerable<T> items) {
      int removed = 0;
      foreach(T item in items) {
        if(this.Remove(item))
          removed++;
      }
      return removed;
    }

    /// <summary>
    /// Gets the symmetric difference or "xor" of this and <paramref name="otherSet"/>;
    /// </summary>
    /// <param name="otherSet">Right hand operand.</param>
    /// <returns>Returns the symmetric difference of this and otherSet.</returns>
    public Set<T> SymmetricDifference(IReadOnlySet<T> otherSet) {
      // {1,2} and {2,3} give {1} plus {3}, that is {1,3}.
      Set<T> result = Difference(otherSet);
      result.AddMany(otherSet.Difference(this));
      return result;
    }

    /// <summary>
    /// Gets all the items in the Set as an array sorted according to the order they were inserted.
    /// </summary>
    /// <returns>Returns an array containing all the items in the Set.</returns>
    public T[] ToArray() {
      return _list.ToArray();
    }

    /// <summary>
    /// Gets an enumerator for the Set.
    /// </summary>
    /// <returns>Returns the Set's enumerator.</returns>
    public IEnumerator<T> GetEnumerator() {
      // Changing the set while enumerating makes List<T>'s enumerator throw
      // InvalidOperationException.
      return (IEnumerator<T>)_list.GetEnumerator();
    }

    /// <summary>
    /// Gets the enumerator.
    /// </summary>
    /// <returns>Returns the Set's enumerator.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
      return _list.GetEnumerator();
    }
  }
}
