using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace LormeLix.Collections {

  /// <summary>
  /// A Set of unique items.
  /// </summary>
  /// <typeparam name="T">Type of items contained in the set.</typeparam>
  public class Set<T> : IReadOnlySet<T> {

    /// <summary>
    /// Items are stored as dictionary keys, and the bool values are always false. A null item is
    /// rejected with ArgumentNullException by Dictionary.
    /// </summary>
    Dictionary<T, bool> _set;
    
    /// <summary>
    /// Initializes the Set with <paramref name="items"/>.
    /// </summary>
    /// <param name="items">IEnumerable array that is used to build IEnumerable Set.</param>
    public Set(IEnumerable<T> items) {
      _set = new Dictionary<T, bool>();
      foreach(T item in items)
        _set[item] = false;
    }

    /// <summary>
    /// Initialized the Set with <paramref name="items"/>.
    /// </summary>
    /// <param name="items">Set is used to build IEnumerable Set.</param>
    public Set(Set<T> items) {
      // Copies the dictionary, so later changes to either set do not affect the other.
      _set = new Dictionary<T, bool>(items._set);
    }


    /// <summary>
    /// Initializes the Set with <paramref name="items"/>.
    /// </summary>
    /// <param name="items">Array that is used to build IEnumerable Set.</param>
    public Set(params T[] items) : this((IEnumerable<T>)items) { }

    /// <summary>
    /// Initializes empty set.
    /// </summary>
    public Set() {
      _set = new Dictionary<T, bool>();
    }
    
    /// <summary>
    /// Gets the number of items in the set.
    /// </summary>
    public int Count {
      get {
        return _set.Count;
      }
    }

    /// <summary>
    /// Gets the set of items.
    /// </summary>
    public IEnumerable<T> Items {
      get {
        // The live key collection, not a snapshot.
        return _set.Keys;
      }
    }

    /// <summary>
    /// Adds a new item to the set.
    /// </summary>
    /// <param name="item">New item to add.</param>
    /// <returns>Returns true if the Set did not already contain item, false otherwise.</returns>
    public bool Add(T item) {

      // The check comes first because Dictionary.Add throws on a key that is already present.
      if(!Contains(item)) {
        _set.Add(item, false);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Adds many items to the Set.
    /// </summary>
    /// <param name="items">Items to add.</param>
    public void AddMany(IEnumerable<T> items) {
      foreach(T item in items)
        this.Add(item);
    }

    /// <summary>
    /// Clears the Set.
    /// </summary>
    public void Clear() {
      _set.Clear();
    }
    
    /// <summary>
    /// Check if the Set contains <paramref name="item"/>.
    /// </summary>
    /// <param name="item">Item the Set may contain.</param>
    /// <returns>Returns true is the Set contains item, false otherwise.</returns>
    public bool Contains(T item) {
  
      return _set.ContainsKey(item);
    }
    

    /// <summary>
    /// Gets a value describing whether this set is a subset of <paramref name="superSet"/>.
    /// </summary>
    /// <param name="superSet">Possible super set.</param>
    /// <returns>Returns true if this is contained in <paramref name="superSet"/>, false otherwise.</returns>
    public bool IsSubsetOf(IReadOnlySet<T> superSet) {
      // An empty set returns true here for any superSet.
      foreach(T item in _set.Keys)
        if(!superSet.Contains(item))
          return false;

      return true;
    }

    /// <summary>
    /// Gets a value describing whether this set is a superset of <paramref name="subSet"/>.
    /// </summary>
    /// <param name="subSet">Possible subset.</param>
    /// <returns>Returns true of this is the superset of the subSet, false otheriwse.</returns>
    public bool IsSupersetOf(IReadOnlySet<T> subSet) {
      return subSet.IsSubsetOf(this);
    }

    /// <summary>
    /// Gets a value describing whether this set is a strict subset of superSet.
    /// </summary>
    /// <param name="superSet">Possible strict superset.</param>
    /// <returns>Returns true if this is a strict subset of <paramref name="superSet"/>, false otherwise.</returns>
    public bool IsStrictSubsetOf(IReadOnlySet<T> superSet) {
      // A strict subset needs a strictly larger superset, so equal counts fail at once. {1,2}
      // against {1,2} returns false without looking at the items.
      if(superSet.Count<=Count)
        return false;
      return IsSubsetOf(superSet);
    }

    /// <summary>
    /// Gets a value descriving whether this set is a strict superset of subSet.
    /// </summary>
    /// <param name="subSet">Seet to test.</param>
    /// <returns>Returns true if this is a stric superset of <paramref name="subSet"/>, false otherwise.</returns>
    public bool IsStrictSupersetOf(IReadOnlySet<T> subSet) {
      return subSet.IsStrictSubsetOf(this);
    }
    
    /// <summary>
    /// Gets a value describing whether this set and <paramref name="rhs"/> are disjoint.
    /// </summary>
    /// <param name="rhs">Set to test with.</param>
    /// <returns>Returns true if this and rhs are disjoint i.e., they have no items in common, false otherwise.</returns>
    public bool IsDisjointFrom(IReadOnlySet<T> rhs) {
      // Runs over rhs, so the cost grows with the size of rhs rather than this set.
      foreach(T item in rhs.Items) {
        if(_set.ContainsKey(item))
          return false;
      }

      return true;
    }
    
    /// <summary>
    /// Gets the set differece of this and <paramref name="otherSet"/>.
    /// </summary>
    /// <param name="otherSet">Right hand set.</param>
    /// <returns>Returns [this set]\[otherSet].</returns>
    public Set<T> Difference(IReadOnlySet<T> otherSet) {
      Set<T> result = new Set<T>();
      // The result's order follows dictionary enumeration and carries no meaning.
      foreach(T item in this) {
        if(!otherSet.Contains(item))
          result.Add(item);
      }
      return result;
    }

    /// <summary>
    /// Gets a value describing whether this set is identical to <paramref name="rhs"/>.
    /// </summary>
    /// <param name="rhs">Set to test with.</param>
    /// <returns>Returns true if the sets contain the exact same items in the ordinary sense, false otherwise.</returns>
    public bool IsEqualTo(IReadOnlySet<T> rhs) {
      // With equal counts and unique items, containment in one direction proves equality.
      if(Count!=rhs.Count)
        return false;
      foreach(T item in this)
        if(!rhs.Contains(item))
          return false;
      return true;
    }

    
    /// <summary>
    /// Gets the intersection of this and <paramref name="with"/>.
    /// </summary>
    /// <param name="with">Right hand argument to the intersection operation.</param>
    /// <returns>Returns [items in both sets].</returns>
    public Set<T> Intersection(IReadOnlySet<T> with) {
      Set<T> result = new Set<T>();
      foreach(T item in this) {
        if(with.Contains(item))
          result.Add(item);
      }
      return result;
    }

    /// <summary>
    /// Removes <paramref name="item"/> in Set.
    /// </summary>
    /// <param name="item"> may be removed from the Set.</param>
    /// <returns>Removed is sucessful, otherwise false.</returns>
    public bool Remove(T item) {
      if(Contains(item)) {
        _set.Remove(item);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Removes many items from the Set.
    /// </summary>
    /// <param name="items">Items to remove.</param>
    /// <returns>The number of items that were removed.</returns>
    public int RemoveMany(IEnumerable<T> items) {
      int removed = 0;
      foreach(T item in items) {
        if(Remove(item))
          removed++;
      }
      return removed;
    }
    
    /// <summary>
    /// Gets the symmetric difference.
    /// </summary>
    /// <param name="otherSet">Sumemtric setto check</param>
    /// <returns>Returns symmetric difference.</returns>
    public Set<T> SymmetricDifference(IReadOnlySet<T> otherSet) {
      Set<T> result = Difference(otherSet);
      result.AddMany(otherSet.Difference(this));
      return result;
    }
    
    /// <summary>
    /// Gets all the items in the Set as an array.
    /// </summary>
    /// <returns>An array containing all the items in the Set.</returns>
    public T[] ToArray() {
      // Sized from Count before the loop, which fills exactly Count slots.
      T[] array = new T[Count];
      int i = 0;
      foreach(T item in this) {
        array[i++] = item;
      }
      return array;
    }

    
    /// <summary>
    /// Gets an enumerator for the Set.
    /// </summary>
    /// <returns>Enumerator for the Set.</returns>
    public IEnumerator<T> GetEnumerator() {
      // Changing the set while enumerating makes the enumerator throw InvalidOperationException.
      return (IEnumerator<T>)_set.Keys.GetEnumerator();
    }

    /// <summary>
    /// Gets an enumerator for the Set.
    /// </summary>
    /// <returns>Returns an enumerator for the Set.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
      return (IEnumerator)_set.Keys.GetEnumerator();
    }

  }

  /// <summary>
  /// Static class with utility methods for creating sets.
  /// </summary>
  public static class Set {
    
    /// <summary>
    /// Creates a the set union of sets given in <paramref name="sets"/>.
    /// </summary>
    /// <typeparam name="T">Type of collection items.</typeparam>
    /// <param name="sets">The sets for set union.</param>
    /// <returns>Returns Set&lt;T&gt; that is the set union of the sets passed.</returns>
    public static Set<T> UnionOf<T>(params IEnumerable<T>[] sets) {
      // Items repeated across inputs appear once. Inputs [1,2] and [2,3] give {1,2,3}, and no
      // inputs give an empty set.
      Set<T> set = new Set<T>();
      foreach(IEnumerable<T> other in sets)
        set.AddMany(other);

      return set;
    }
  }
}
