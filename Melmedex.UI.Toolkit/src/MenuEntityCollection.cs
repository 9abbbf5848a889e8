using System;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Menu entity collection.
	/// </summary>
	[PublishedAttribute]
	public class MenuEntityCollection
		: IToolkitList<MenuEntity>
	{
		/// <summary>
		/// Native entity list; wrappers are recovered from each entity's Tag.
		/// </summary>
		private IMenuEntityCollection _menuEntityCollection;

		internal MenuEntityCollection(IMenuEntityCollection entityCollection)
		{
			_menuEntityCollection = entityCollection;
		}

		/// <summary>
		/// Gets the number of items in the collection.
		/// Read-only.
		/// </summary>
		[PublishedAttribute]
		public int Count
		{
			get { return _menuEntityCollection.Count; }
		}

		/// <summary>
		/// Gets the zero-based index of the first occurrence of the specified item in the collection.
		/// </summary>
		/// <param name="item">The object to find in this list.</param>
		/// <returns>The zero-based index of the first occurrence of the specified object in this list.</returns>
		[PublishedAttribute]
		public int IndexOf(MenuEntity item)
		{
			// A null item throws NullReferenceException here, because the null-checking conversion
			// helper is not used.
			return _menuEntityCollection.IndexOf(item.InternalEntityObject);
		}

		/// <summary>
		/// Determines whether the collection contains a specific item.
		/// </summary>
		/// <param name="item">The item being checked for.</param>
		/// <returns>True, if the item is found in the collection, false otherwise.</returns>
		[PublishedAttribute]
		public bool Contains(MenuEntity item)
		{
			return _menuEntityCollection.Contains(item.InternalEntityObject);
		}

		/// <summary>
		/// Gets the item at the specified index.
		/// </summary>
		[PublishedAttribute]
		public new MenuEntity this[int index]
		{
			get
			{
				ITag tag = _menuEntityCollection[index];
				// An entity whose Tag is not a MenuEntity yields null here, whereas CopyTo throws
				// ArgumentException for it.
				return tag.Tag as MenuEntity;
			}
		}

		/// <summary>
		/// Adds an object to the end of this list.
		/// </summary>
		/// <param name="item">The item to be added.</param>
		[PublishedAttribute]
		public void Add(MenuEntity item)
		{
			_menuEntityCollection.Add(item.InternalEntityObject);
		}

		/// <summary>
		/// Insert an object at the specified index in this list.
		/// </summary>
		/// <param name="index">Zero-based index at which it should be inserted.</param>
		/// <param name="item">The item to be inserted.</param>
		[PublishedAttribute]
		public void Insert(int index, MenuEntity item)
		{
			_menuEntityCollection.Insert(index, item.InternalEntityObject);
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item being removed.</param>
		[PublishedAttribute]
		public void Remove(MenuEntity item)
		{
			_menuEntityCollection.Remove(item.InternalEntityObject);
		}

		/// <summary>
		/// Adds a range of objects to the end of this list.
		/// </summary>
		/// <param name="items">The items to be added.</param>
		[PublishedAttribute]
		public void AddRange(System.Collections.Generic.IEnumerable<MenuEntity> items)
		{
			if (items != null)
			{
				// The whole sequence is converted before the native AddRange, so a null element
				// throws before anything is added.
				System.Collections.Generic.List<IMenuEntity> internalList = new System.Collections.Generic.List<IMenuEntity>();
				foreach (MenuEntity item in items)
				{
					internalList.Add(item.InternalEntityObject);
				}
				_menuEntityCollection.AddRange(internalList);
			}
		}

		int System.Collections.IList.Add(object value)
		{
			MenuEntity item = ConvertObjectToMenuEntity(value);
			Add(item);
			// Reports the first occurrence, so a duplicate reports its earlier index.
			return IndexOf(item);
		}

		/// <summary>
		/// Removes all items from this list.
		/// </summary>
		[PublishedAttribute]
		public void Clear()
		{
			_menuEntityCollection.Clear();
		}

		bool System.Collections.IList.Contains(object value)
		{
			MenuEntity item = ConvertObjectToMenuEntity(value);
			return Contains(item);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			MenuEntity item = ConvertObjectToMenuEntity(value);
			return IndexOf(item);
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			MenuEntity item = ConvertObjectToMenuEntity(value);
			Insert(index, item);
		}

		bool System.Collections.IList.IsFixedSize
		{
			get { return _menuEntityCollection.IsFixedSize; }
		}

		bool System.Collections.IList.IsReadOnly
		{
			get { return _menuEntityCollection.IsReadOnly; }
		}

		void System.Collections.IList.Remove(object value)
		{
			MenuEntity item = ConvertObjectToMenuEntity(value);
			Remove(item);
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index of the item to remove.</param>
		[PublishedAttribute]
		public void RemoveAt(int index)
		{
			_menuEntityCollection.RemoveAt(index);
		}

		object  System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			// Replacing an entry through the indexer is not supported.
			set { throw new System.NotSupportedException(); }
		}

		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			for (int i = 0; i < Count; ++i)
			{
				// The array must have room from index onward, or Array.SetValue throws after
				// earlier slots are written.
				array.SetValue(ConvertIMenuEntityToMenuEntity(this[i].InternalEntityObject), index);
				++index;
			}
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			// This list gives no synchronization. SyncRoot throws, so callers cannot lock on it.
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { throw new System.NotSupportedException(); }
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
		[PublishedAttribute]
		public System.Collections.Generic.IEnumerator<MenuEntity> GetEnumerator()
		{
			return new TagEnumerator<MenuEntity>(_menuEntityCollection.GetEnumerator());
		}

		#region Conversion methods.

		private static IMenuEntity ConvertMenuEntityToIMenuEntity(MenuEntity item)
		{
			if (item == null)
				throw new System.ArgumentNullException("item");

			return item.InternalEntityObject;
		}

		private static MenuEntity ConvertIMenuEntityToMenuEntity(IMenuEntity iItem)
		{
			if (iItem == null)
				return null;

			ITag iTag = iItem;
			MenuEntity item = iTag.Tag as MenuEntity;

			if (item == null)
				throw new System.ArgumentException("Type mismatch. Incorrect object type.");

			return item;
		}

		private static MenuEntity ConvertObjectToMenuEntity(object obj)
		{
			if (obj == null)
				throw new System.ArgumentNullException("obj");

			// The explicit type test separates a wrong type from the null case handled above.
			MenuEntity item = obj as MenuEntity;

			if (!(obj is MenuEntity))
				throw new System.ArgumentException("Type mismatch. Incorrect object type.");

			return item;
		}

		#endregion
	}
}
