using System;
using System.Collections.Generic;
using System.Collections;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
  using SWF = System.Windows.Forms;

  /// <summary>
  /// SWF implementation of tool bar item collection. Implements IToolBarItemCollection
  /// </summary>
  public class ToolBarItemCollection : IToolBarItemCollection
  {
    #region private types
    /// <summary>
    /// Represents an enumerator for tool bar item collection
    /// </summary>
    private class ToolStripItemTagEnumerator : IEnumerator<IToolBarItem>
    {
      #region private variables
      /// <summary>
      /// current item
      /// </summary>
      private IToolBarItem _current;
      /// <summary>
      /// enumerator
      /// </summary>
      private IEnumerator _enumerator;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="enumerator">Enumerator</param>
      public ToolStripItemTagEnumerator(IEnumerator enumerator)
      {
        // Wraps the native strip's enumerator. Items are read live, not from a copy.
        _enumerator = enumerator;
      }
      #endregion

      #region IEnumerator<IToolBarItem> Members

      /// <summary>
      /// Current item
      /// </summary>
      public IToolBarItem Current
      {
        get { return _current; }
      }

      #endregion

      #region IDisposable Members
      /// <summary>
      /// Dispose method
      /// </summary>
      public void Dispose()
      {
        // After Dispose, MoveNext fails with NullReferenceException because the inner enumerator
        // is gone.
        _enumerator = null;
        _current = null;
      }

      #endregion

      #region IEnumerator Members

      /// <summary>
      /// Current item
      /// </summary>
      object IEnumerator.Current
      {
        get { return _current; }
      }

      /// <summary>
      /// Move to next item
      /// </summary>
      /// <returns>True, if successfully moves to next item; false, otherwise</returns>
      public bool MoveNext()
      {
        // Native items whose Tag is not an IToolBarItem are skipped. This filter defines every
        // position in the collection. Example: strip [A, X, B] with X untagged gives [A, B], Count
        // 2 and this[1] == B.
        while (_enumerator.MoveNext())
        {
          SWF.ToolStripItem swfItem = (SWF.ToolStripItem)_enumerator.Current;
          _current = swfItem.Tag as IToolBarItem;

          if (_current != null)
          {
            return true;
          }
        }

        return false;
      }

      /// <summary>
      /// Resets the enumerator
      /// </summary>
      public void Reset()
      {
        _current = null;
        _enumerator.Reset();
      }

      #endregion
    }
    #endregion

    #region private variables
    /// <summary>
    /// Tool bar whose items are to be maintained by this item collection
    /// </summary>
    private ToolBar _owner;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="owner">Owner tool bar</param>
    public ToolBarItemCollection(ToolBar owner)
    {
      // Nothing is stored here. Every member reads the owner's native strip at the time of the
      // call.
      _owner = owner;
    }

    #endregion

    #region IToolBarItemCollection Members

    /// <summary>
    /// Count of tool bar items
    /// </summary>
    public int Count
    {
      get
      {
        // Rebuilt by a full enumeration on each call, so Count costs O(n).
        return FilteredList.Count;
      }
    }

    /// <summary>
    /// External sync not possible
    /// </summary>
    bool ICollection.IsSynchronized
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Not fixed size
    /// </summary>
    bool IList.IsFixedSize
    {
      get { return false; }
    }

    /// <summary>
    /// Not read only
    /// </summary>
    bool IList.IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Sync not permitted
    /// </summary>
    object ICollection.SyncRoot
    {
      // No sync object is offered, so callers must not lock on SyncRoot.
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Add a tool bar item to the tail.
    /// </summary>
    /// <param name="item">Tool bar item to add</param>
    public void Add(IToolBarItem item)
    {
      ToolBarItem swfItem = ConvertIToolBarItemToSWFToolBarItem(item);
      _owner.InternalToolStrip.Items.Add(swfItem.InternalToolStripItem);
    }

    /// <summary>
    /// Add a tool bar item to the tail.
    /// </summary>
    /// <param name="obj">Tool bar item to add</param>
    /// <returns>Index in the item collection</returns>
    int IList.Add(object obj)
    {
      // Null throws ArgumentNullException. A non-IToolBarItem object throws ArgumentException.
      IToolBarItem item = ConvertObjectToIToolBarItem(obj);
      Add(item);
      // Returns the filtered index, which is -1 if the item is not reachable through its Tag.
      return IndexOf(item);
    }

    /// <summary>
    /// Add a collection of tool bar items
    /// </summary>
    /// <param name="items">Collection to add</param>
    public void AddRange(IEnumerable<IToolBarItem> items)
    {
      if (items == null) 
      {
        throw new ArgumentNullException("items");
      }

      // Layout is suspended so the strip lays out once for the whole range instead of after each
      // Add. A null element in items throws partway through.
      _owner.InternalToolStrip.SuspendLayout();
      foreach (IToolBarItem item in items)
      {
        Add(item);
      }

      _owner.InternalToolStrip.ResumeLayout();
    }

    /// <summary>
    /// Insert a tool bar item to an index position.
    /// If index is less than zero or not less than Count, the item is added to the end of the collection
    /// </summary>
    /// <param name="index">Index to be added at</param>
    /// <param name="item">Tool bar item</param>
    public void Insert(int index, IToolBarItem item)
    {
      // Any index outside 0..Count-1 appends. Insert(-1, x) and Insert(Count, x) both add at the
      // end.
      if ((index < 0) || (index >= Count))
      {
        Add(item);
        return;
      }

      ToolBarItem swfItem = ConvertIToolBarItemToSWFToolBarItem(item);
      object target = this[index];
      int nativeIndex = 0;
      while (_owner.InternalToolStrip.Items[nativeIndex].Tag != target)
      {
        nativeIndex++;
      }
      _owner.InternalToolStrip.Items.Insert(nativeIndex,swfItem.InternalToolStripItem);
    }

    /// <summary>
    /// Insert a tool bar item to an index position.
    /// If index is less than zero or not less than Count, the item is added to the end of the collection
    /// </summary>
    /// <param name="index">Index to be added at</param>
    /// <param name="obj">Tool bar item</param>
    void IList.Insert(int index, object obj)
    {
      IToolBarItem item = ConvertObjectToIToolBarItem(obj);
      Insert(index, item);
    }

    /// <summary>
    /// Remove a tool bar item from the collection
    /// </summary>
    /// <param name="item">Tool bar item to remove</param>
    public void Remove(IToolBarItem item)
    {
      ToolBarItem swfItem = ConvertIToolBarItemToSWFToolBarItem(item);
      _owner.InternalToolStrip.Items.Remove(swfItem.InternalToolStripItem);
    }

    /// <summary>
    /// Remove a tool bar item from the collection
    /// </summary>
    /// <param name="obj">Tool bar item to remove</param>
    void IList.Remove(object obj)
    {
      IToolBarItem item = ConvertObjectToIToolBarItem(obj);
      Remove(item);
    }

    /// <summary>
    /// Remove a tool bar item at index index in the collection.
    /// </summary>
    /// <param name="index">Index of the item to be removed</param>
    public void RemoveAt(int index)
    {
      // Indexes the filtered view. Out-of-range values throw ArgumentOutOfRangeException from the
      // list.
      Remove(FilteredList[index]);
    }

    /// <summary>
    /// Remove all items from the collection
    /// </summary>
    public void Clear()
    {
      // Removes every native item, including items with no wrapper Tag.
      _owner.InternalToolStrip.Items.Clear();
    }

    /// <summary>
    /// Determines the index of a specific tool bar item in the collection
    /// </summary>
    /// <param name="item">Tool bar item</param>
    /// <returns>Index of the tool bar item, -1 if not found</returns>
    public int IndexOf(IToolBarItem item)
    {
      // Compares against a fresh snapshot. Null simply yields -1, while Contains and Remove throw
      // on null.
      return FilteredList.IndexOf(item);
    }

    /// <summary>
    /// Determines the index of a specific tool bar item in the collection.
    /// obj should represent an IToolBarItem.
    /// </summary>
    /// <param name="obj">Tool bar item</param>
    /// <returns>Index of the tool bar item, -1 if not found</returns>
    int IList.IndexOf(object obj)
    {
      IToolBarItem item = ConvertObjectToIToolBarItem(obj);
      return IndexOf(item);
    }

    /// <summary>
    /// Determine whether an item is present in the collection
    /// </summary>
    /// <param name="item">Tool bar item to search for</param>
    /// <returns>True, if found; false, if not</returns>
    public bool Contains(IToolBarItem item)
    {
      ToolBarItem swfItem = ConvertIToolBarItemToSWFToolBarItem(item);
      // Checks membership in the native strip directly, without building the filtered list.
      return _owner.InternalToolStrip.Items.Contains(swfItem.InternalToolStripItem);
    }

    /// <summary>
    /// Determine whether an item is present in the collection
    /// </summary>
    /// <param name="obj">Tool bar item to search for</param>
    /// <returns>True, if found; false, if not</returns>
    bool IList.Contains(object obj)
    {
      IToolBarItem item = ConvertObjectToIToolBarItem(obj);
      return Contains(item);
    }

    /// <summary>
    /// Copies the items in the collection to an array
    /// </summary>
    /// <param name="array">Array to receive the collection items</param>
    /// <param name="index">Index at the array to be copied from</param>
    void ICollection.CopyTo(Array array, int index)
    {
      foreach (IToolBarItem item in FilteredList)
      {
        array.SetValue(item,index);
        index++;
      }
    }
   
    /// <summary>
    /// Gets an enumerator for the collection
    /// </summary>
    /// <returns>IEnumerator instance</returns>
    public IEnumerator<IToolBarItem> GetEnumerator()
    {
      return new ToolStripItemTagEnumerator(_owner.InternalToolStrip.Items.GetEnumerator());
    }

    /// <summary>
    /// Gets an enumerator for the collection
    /// </summary>
    /// <returns>IEnumerator instance</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Get a tool bar item at a index position.
    /// </summary>
    public IToolBarItem this[int index]
    {
      get
      {
        return FilteredList[index];
      }
    }

    /// <summary>
    /// Index based property. Setting is not supported.
    /// 
    /// The returned object represents an IToolBarItem
    /// </summary>
    object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        // Items can only be changed through Add, Insert and Remove. Index assignment always
        // throws.
        throw new NotSupportedException();
      }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Converts IToolBarItem type object to ToolBarItem type object. If incorrect type, throws ArgumentException;
    /// if null, throws ArgumentNullException
    /// </summary>
    /// <param name="iItem">IToolBarItem object</param>
    /// <returns>ToolBarItem object</returns>
    private static ToolBarItem ConvertIToolBarItemToSWFToolBarItem(IToolBarItem iItem)
    {
      // Null throws ArgumentNullException. An IToolBarItem not derived from ToolBarItem throws
      // ArgumentException, because only ToolBarItem exposes a native item.
      if (iItem == null) 
      {
        throw new ArgumentNullException("iItem");
      }

      ToolBarItem item = iItem as ToolBarItem;
      if (item == null)
      {
        throw new ArgumentException("Type mismatch. Incorrect ToolBarItem type.");
      }

      return item;
    }

    /// <summary>
    /// Converts an object to IToolBarItem type object. If incorrect type, throws ArgumentException;
    /// if null, throws ArgumentNullException
    /// </summary>
    /// <param name="obj">Object representing an IToolBarItem</param>
    /// <returns>IToolBarItem object</returns>
    private static IToolBarItem ConvertObjectToIToolBarItem(object obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      IToolBarItem item = obj as IToolBarItem;
      if (item == null)
      {
        throw new ArgumentException("Type mismatch. Incorrect object type.");
      }

      return item;
    }
    #endregion

    #region Private Properties
    /// <summary>
    /// Returns a list of IToolBarItem for all valid tool bar items in the repository
    /// </summary>
    private List<IToolBarItem> FilteredList
    {
      get 
      {
        // Copies through this collection's enumerator. The result is a snapshot, unaffected by
        // later changes to the strip.
        return new List<IToolBarItem>(this);
      }      
    }
    #endregion
  }
}
