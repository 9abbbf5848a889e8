/*
 * Keeps keys in a list, for their order and index, and values in a dictionary, for lookup by key.
 * Every change updates both, so they always hold the same keys. Access by index goes through the
 * list to the key and then to the dictionary. Values and enumeration work on copies made at the
 * moment of the call, so changing the dictionary while enumerating does not throw. The non-generic
 * interface members cast their arguments and forward to the generic ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Collections
{
  /// <summary>
  /// A dictionary that keeps its entries in the order they were added (or inserted at), reachable by key and by index.
  /// </summary>
  public class OrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>
  {
    /// <summary>
    /// A key's position in this list is its index.
    /// </summary>
    private readonly List<TKey> _order;
    private readonly Dictionary<TKey, TValue> _values;

    public OrderedDictionary() : this(0) { }

    public OrderedDictionary(int capacity)
    {
      _order = new List<TKey>(capacity);
      _values = new Dictionary<TKey, TValue>(capacity);
    }

    public int Count { get { return _order.Count; } }

    public ICollection<TKey> Keys { get { return _order.AsReadOnly(); } }

    /// <summary>
    /// Builds a new list on each call, so later changes do not show in it.
    /// </summary>
    public ICollection<TValue> Values { get { return _order.Select(k => _values[k]).ToList().AsReadOnly(); } }

    public TValue this[TKey key]
    {
      get { return _values[key]; }
      // A new key is appended, while an existing key keeps its position. Setting "b" on [a, b, c]
      // changes only its value.
      set { if (!_values.ContainsKey(key)) _order.Add(key); _values[key] = value; }
    }

    public TValue this[int index]
    {
      get { return _values[_order[index]]; }
      // Replaces only the value; the key at that index stays. An index out of range throws from
      // the list.
      set { _values[_order[index]] = value; }
    }

    public int Add(TKey key, TValue value)
    {
      // The dictionary is changed first, so a duplicate key throws before the order list changes.
      _values.Add(key, value);
      _order.Add(key);
      // The new index, for example 2 for the third key added.
      return _order.Count - 1;
    }

    public void Insert(int index, TKey key, TValue value)
    {
      // A duplicate key throws here before the list changes. An index equal to Count appends.
      _values.Add(key, value);
      _order.Insert(index, key);
    }

    /// <summary>
    /// The dictionary check gives -1 for an absent key without searching the list.
    /// </summary>
    public int IndexOfKey(TKey key) { return _values.ContainsKey(key) ? _order.IndexOf(key) : -1; }

    public bool ContainsKey(TKey key) { return _values.ContainsKey(key); }

    public bool TryGetValue(TKey key, out TValue value) { return _values.TryGetValue(key, out value); }

    /// <summary>
    /// The list is searched only when the key was found in the dictionary.
    /// </summary>
    public bool Remove(TKey key) { return _values.Remove(key) && _order.Remove(key); }

    public void RemoveAt(int index)
    {
      // The key is read from the list before it is removed there.
      _values.Remove(_order[index]);
      _order.RemoveAt(index);
    }

    public void Clear()
    {
      _values.Clear();
      _order.Clear();
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
      // Enumerates a copy made now.
      return _order.Select(k => new KeyValuePair<TKey, TValue>(k, _values[k])).ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    void IDictionary<TKey, TValue>.Add(TKey key, TValue value) { Add(key, value); }

    bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return false; } }
    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) { Add(item.Key, item.Value); }
    /// <summary>
    /// The match needs both the key and an equal value.
    /// </summary>
    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)_values).Contains(item); }
    /// <summary>
    /// The pair is removed only when the value matches too.
    /// </summary>
    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key); }
    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index) { this.ToList().CopyTo(array, index); }

    // The non-generic views (System.Collections.Specialized.IOrderedDictionary).
    object System.Collections.Specialized.IOrderedDictionary.this[int index] { get { return this[index]; } set { this[index] = (TValue)value; } }
    void System.Collections.Specialized.IOrderedDictionary.Insert(int index, object key, object value) { Insert(index, (TKey)key, (TValue)value); }
    IDictionaryEnumerator System.Collections.Specialized.IOrderedDictionary.GetEnumerator() { return ((IDictionary)this).GetEnumerator(); }
    object IDictionary.this[object key] { get { return this[(TKey)key]; } set { this[(TKey)key] = (TValue)value; } }
    ICollection IDictionary.Keys { get { return _order.ToArray(); } }
    ICollection IDictionary.Values { get { return Values.ToArray(); } }
    bool IDictionary.IsReadOnly { get { return false; } }
    bool IDictionary.IsFixedSize { get { return false; } }
    void IDictionary.Add(object key, object value) { Add((TKey)key, (TValue)value); }
    /// <summary>
    /// A key that is null or not a TKey gives false instead of a cast exception.
    /// </summary>
    bool IDictionary.Contains(object key) { return key is TKey && ContainsKey((TKey)key); }
    void IDictionary.Remove(object key) { if (key is TKey) Remove((TKey)key); }
    IDictionaryEnumerator IDictionary.GetEnumerator()
    {
      // Copies the entries into the framework's OrderedDictionary to get an IDictionaryEnumerator
      // that yields them in order.
      var table = new System.Collections.Specialized.OrderedDictionary();
      foreach (TKey key in _order) table.Add(key, _values[key]);
      return table.GetEnumerator();
    }
    bool ICollection.IsSynchronized { get { return false; } }
    object ICollection.SyncRoot { get { return this; } }
    void ICollection.CopyTo(Array array, int index) { this.ToArray().CopyTo(array, index); }
  }
}
