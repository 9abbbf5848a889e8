using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Melmedex.Utilities.Collections
{
  /// <summary>
  /// Creates a new generic OrderedDictionary class whose keys and values are maintained in the order in which they were added.
  /// 
  /// Inherits from IOrderedDictionary as well as IDictionary.Handy!
  /// </summary>
  public interface IOrderedDictionary<TKey, TValue> : IOrderedDictionary, IDictionary<TKey, TValue>
  {
    /// <summary>
    /// Returns the index at which the new entry was placed in insertion order.
    /// </summary>
    int Add(TKey key, TValue value);

    /// <summary>
    /// Places the entry at the given position, shifting later entries one place back.
    /// </summary>
    void Insert(int index, TKey key, TValue value);

    /// <summary>
    /// Indexes by position in insertion order, not by key.
    /// </summary>
    new TValue this[int index]
    {
      get;
      set;
    }
  }
}
