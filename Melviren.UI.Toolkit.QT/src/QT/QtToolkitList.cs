/*
 * Keeps a managed list of items in _items while subclasses mirror each change in a native control
 * through AddItem, InsertItem and RemoveItemAt. The typed methods accept INTERFACE_TYPE but
 * require each item to actually be a QT_TYPE. The non-generic IList members first convert object
 * to INTERFACE_TYPE and then delegate to the typed ones. Every removal, including Clear and the
 * indexer setter, passes through RemoveAt. Add and Insert update _items before calling their
 * native hook, whereas RemoveAt calls its hook first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
  public abstract class QtToolkitList<INTERFACE_TYPE, QT_TYPE> : IToolkitList<INTERFACE_TYPE>
    where INTERFACE_TYPE : class
    where QT_TYPE : class, INTERFACE_TYPE
  {
    protected List<INTERFACE_TYPE> _items;

    public QtToolkitList()
    {
      _items = new List<INTERFACE_TYPE>();
    }

    public int Count
    {
      get
      {
        return _items.Count;
      }
    }

    #region ICollection Implementation
    bool ICollection.IsSynchronized
    {
      get { return false; }
    }

    bool IList.IsFixedSize
    {
      get { return false; }
    }

    bool IList.IsReadOnly
    {
      get { return false; }
    }

    object ICollection.SyncRoot
    {
      // SyncRoot always throws NotSupportedException.
      get { throw new NotSupportedException(); }
    }

    public virtual void Add(INTERFACE_TYPE item)
    {
      QT_TYPE qItem = ConvertIItemToQtItem(item);
      _items.Add(qItem);
      AddItem(qItem);
    }

    int IList.Add(object obj)
    {
      INTERFACE_TYPE item = ConvertObjectToIItem(obj);
      Add(item);
      // This returns the first match, so adding an instance already in the list reports the
      // earlier index; for example, adding A to [A] returns 0, not 1.
      return IndexOf(item);
    }

    public virtual void AddRange(IEnumerable<INTERFACE_TYPE> items)
    {
      if (items == null)
      {
        throw new ArgumentNullException("items");
      }
      // Items are added one at a time, so a null or mistyped item throws after the earlier items
      // have already been added.
      foreach (INTERFACE_TYPE item in items)
      {
        Add(item);
      }
    }

    public virtual void Insert(int index, INTERFACE_TYPE item)
    {
      QT_TYPE qItem = ConvertIItemToQtItem(item);
      _items.Insert(index, qItem);
      InsertItem(index, qItem);
    }

    void IList.Insert(int index, object obj)
    {
      INTERFACE_TYPE item = ConvertObjectToIItem(obj);
      Insert(index, item);
    }

    public virtual void Remove(INTERFACE_TYPE item)
    {
      // A missing item is ignored, and when an instance appears twice only its first occurrence is
      // removed.
      int index = _items.IndexOf(item);
      if (index < 0)
      {
        return;
      }
      RemoveAt(index);
    }

    void IList.Remove(object obj)
    {
      INTERFACE_TYPE item = ConvertObjectToIItem(obj);
      Remove(item);
    }

    public virtual void RemoveAt(int index)
    {
      // The native hook runs while the item is still in _items, so both lists agree on what sits
      // at that index.
      RemoveItemAt(index);
      _items.RemoveAt(index);
    }

    public void Clear()
    {
      // Removing from the front one item at a time sends each removal through RemoveItemAt, and
      // Count is re-read on every pass.
      while (Count != 0)
      {
        RemoveAt(0);
      }
    }

    public int IndexOf(INTERFACE_TYPE item)
    {
      return _items.IndexOf(item);
    }

    int IList.IndexOf(object obj)
    {
      INTERFACE_TYPE item = ConvertObjectToIItem(obj);
      return IndexOf(item);
    }

    public bool Contains(INTERFACE_TYPE item)
    {
      return _items.Contains(item);
    }

    bool IList.Contains(object obj)
    {
      INTERFACE_TYPE item = ConvertObjectToIItem(obj);
      return Contains(item);
    }

    /// <summary>
    /// Items are written from the given index onward, and Array.SetValue throws if the array is too
    /// short or of an incompatible type.
    /// </summary>
    void ICollection.CopyTo(Array array, int index)
    {
      for (int i = 0; i < Count; i++)
      {
        array.SetValue(_items[i], index);
        index++;
      }
    }
    #endregion

    #region IEnumerable<T> Implementation
    public IEnumerator<INTERFACE_TYPE> GetEnumerator()
    {
      return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion

    #region IList Implementation
    object IList.this[int index]
    {
      get
      {
        return GetItemAt(index);
      }
      set
      {
        INTERFACE_TYPE item = ConvertObjectToIItem(value);
        SetItemAt(index, item);
      }
    }
    #endregion

    protected virtual INTERFACE_TYPE GetItemAt(int index)
    {
      return _items[index];
    }

    /// <summary>
    /// Replacing is a remove followed by an insert at the same index: setting index 1 in [A,B,C] to
    /// X gives [A,C] and then [A,X,C]. If X is not a QT_TYPE, Insert throws after B has already
    /// been removed.
    /// </summary>
    protected virtual void SetItemAt(int index, INTERFACE_TYPE item)
    {
      RemoveAt(index);
      Insert(index, item);
    }

    protected static QT_TYPE ConvertIItemToQtItem(INTERFACE_TYPE iItem)
    {
      // A null item throws ArgumentNullException, and an item that is not a QT_TYPE throws
      // ArgumentException.
      if (iItem == null)
      {
        throw new ArgumentNullException("iItem");
      }
      QT_TYPE qItem = iItem as QT_TYPE;
      if (qItem == null)
      {
        throw new ArgumentException("Type mismatch. Incorrect object type.");
      }
      return qItem;
    }

    protected static INTERFACE_TYPE ConvertObjectToIItem(object obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }
      INTERFACE_TYPE item = obj as INTERFACE_TYPE;
      if (item == null)
      {
        throw new ArgumentException("Type mismatch. Incorrect object type.");
      }
      return item;
    }

    /// <summary>
    /// Subclasses apply each change to the native control with these hooks, using the same index
    /// that _items uses.
    /// </summary>
    protected abstract void AddItem(QT_TYPE item);
    protected abstract void InsertItem(int index, QT_TYPE item);
    protected abstract void RemoveItemAt(int index);
  }
}
