using System;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Menu bar.
	/// </summary>
	[PublishedAttribute]
	public class MenuBar
		: Control
	{
		/// <summary>
		/// Native menu bar wrapped by this control; it is also returned as the InternalControl.
		/// </summary>
		private IMenuBar _menuBar;
		private MenuBarMenuCollection _menuCollection;

		internal MenuBar(IMenuBar menuBar)
		{
			_menuBar = menuBar;
			// The callback is attached before the collection and the base initialization, so
			// native notifications reach this instance as soon as it exists.
			_menuBar.SetCallbackObject(new Callback(this));

			// The collection wraps the native item list directly and keeps no copy, so Count and
			// order always reflect the native bar.
			_menuCollection = new MenuBarMenuCollection(menuBar.Items);

			// Initialize common items in the super class.
			InitializeControl();
		}

		/// <summary>
		/// Gets the menus contained in the menu bar.
		/// </summary>
		[PublishedAttribute]
		public MenuBarMenuCollection Items
		{
			get { return _menuCollection; }
		}

		/// <summary>
		/// Gets the menu that is positioned at the specified point in the menu bar.
		/// </summary>
		/// <param name="point">Point in screen coordinates.</param>
		/// <returns>Returns the menu, otherwise null.</returns>
		[PublishedAttribute]
		public Menu GetMenuAtPoint(Point point)
		{
			// Menus are tested in collection order, so when bounds overlap the first menu in the
			// list wins.
			foreach (Menu menu in Items)
			{
				if (menu.Bounds.Contains(point))
					return menu;
			}

			return null;
		}


		#region Obsolete methods

		/// <summary>
		/// Adds a menu.
		/// </summary>
		/// <returns>Returns the added menu.</returns>
		[Obsolete("MenuBar.AddMenu has been deprecated. Please use the Items collection instead.")]
		public Menu AddMenu()
		{
			return AddMenu(string.Empty);
		}

		/// <summary>
		/// Adds a menu.
		/// </summary>
		/// <param name="text">Menu's text.</param>
		/// <returns>Returns the added menu.</returns>
		[Obsolete("MenuBar.AddMenu has been deprecated. Please use the Items collection instead.")]
		public Menu AddMenu(string text)
		{
			Menu newMenu = new Menu(text);
			Items.Add(newMenu);
			return newMenu;
		}

		/// <summary>
		/// Inserts a new menu before the specified menu.
		/// </summary>
		/// <param name="beforeMenu">Menu reference.</param>
		/// <returns>Returns the new menu.</returns>
		[Obsolete("MenuBar.InsertMenuBefore has been deprecated. Please use the Items collection instead.")]
		public Menu InsertMenuBefore(Menu beforeMenu)
		{
			// IndexOf returns -1 when the menu is not in this bar; a null menu throws
			// ArgumentNullException.
			int index = Items.IndexOf(beforeMenu);
			// For an unknown menu the new menu is appended with empty text rather than failing.
			if (index < 0) // Menu is not owned by this control.
				return AddMenu();
			else // Insert new menu.
			{
				Menu newMenu = new Menu();
				// Inserting at the found index pushes beforeMenu one place right. For example, if
				// beforeMenu is at 2, the new menu takes 2 and beforeMenu moves to 3.
				Items.Insert(index, newMenu);
				return newMenu;
			}
		}

		/// <summary>
		/// Insert a new menu at the specified index.
		/// </summary>
		/// <param name="index">Target index for the new menu.</param>
		/// <returns>Returns the new menu.</returns>
		[Obsolete("MenuBar.InsertMenuAt has been deprecated. Please use the Items collection instead.")]
		public Menu InsertMenuAt(int index)
		{
			Menu newMenu = new Menu();
			Items.Insert(index, newMenu);
			return newMenu;
		}

		/// <summary>
		/// Removes the specified menu.
		/// </summary>
		/// <param name="menu">Menu reference.</param>
		[Obsolete("MenuBar.RemoveMenu has been deprecated. Please use the Items collection instead.")]
		public void RemoveMenu(Menu menu)
		{
			Items.Remove(menu);
		}

		/// <summary>
		/// Determines the index of a specified menu.
		/// </summary>
		/// <param name="menu">Menu to be located.</param>
		/// <returns>Returns the index of the menu. Returns -1, if menu is not owned by this control.</returns>
		[Obsolete("MenuBar.IndexOf has been deprecated. Please use the Items collection instead.")]
		public int IndexOf(Menu menu)
		{
			return Items.IndexOf(menu);
		}

		/// <summary>
		/// Gets the object at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index into list of menus.</param>
		/// <returns>Returns the object at the index.</returns>
		[Obsolete("MenuBar.MenuAt has been deprecated. Please use the Items collection instead.")]
		public Menu MenuAt(int index)
		{
			return Items[index];
		}

		#endregion

		internal override IControl InternalControl
		{
			get { return _menuBar; }
		}

		protected override void SetControlStylesForCurrentTheme()
		{
			base.SetControlStylesForCurrentTheme();
			// Runs after the base styles so the theme's menu font replaces whatever font the base
			// applied.
			Font = Theme.MenuFont;
		}

		private class Callback
			: Control.ControlCallback, IMenuBarCallback
		{
			private MenuBar _callback;

			internal Callback(MenuBar callback)
				: base(callback)
			{
				_callback = callback;
			}
		}

		/// <summary>
		/// Menu bar menu collection.
		/// </summary>
		[PublishedAttribute]
		public class MenuBarMenuCollection
			: IToolkitList<Menu>
		{
			/// <summary>
			/// Native list of IMenu objects; Menu wrappers are recovered through each native
			/// object's Tag.
			/// </summary>
			private IMenuBarMenuCollection _menuCollection;

			internal MenuBarMenuCollection(IMenuBarMenuCollection menuCollection)
			{
				_menuCollection = menuCollection;
			}

			/// <summary>
			/// Gets the number of items in the collection. Read-only.
			/// </summary>
			[PublishedAttribute]
			public int Count
			{
				get { return _menuCollection.Count; }
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get { return _menuCollection.IsSynchronized; }
			}

			bool System.Collections.IList.IsFixedSize
			{
				get { return _menuCollection.IsFixedSize; }
			}

			bool System.Collections.IList.IsReadOnly
			{
				get { return _menuCollection.IsReadOnly; }
			}

			object System.Collections.ICollection.SyncRoot
			{
				get { return _menuCollection.SyncRoot; }
			}

			/// <summary>
			/// Adds an object to the end of this list.
			/// </summary>
			/// <param name="item">The item to be added.</param>
			[PublishedAttribute]
			public void Add(Menu item)
			{
				_menuCollection.Add(ConvertMenuToIMenu(item));
			}

			/// <summary>
			/// Returns the index of the first occurrence after the add, so a menu already present
			/// earlier reports that earlier index.
			/// </summary>
			int System.Collections.IList.Add(object obj)
			{
				Menu item = ConvertObjectToMenu(obj);
				Add(item);
				return IndexOf(item);
			}

			/// <summary>
			/// Adds a range of objects to the end of this list.
			/// </summary>
			/// <param name="items">The items to be added.</param>
			[PublishedAttribute]
			public void AddRange(System.Collections.Generic.IEnumerable<Menu> items)
			{
				if (items != null)
				{
					// All items are converted before anything is added, so a null item throws
					// before the native list changes.
					System.Collections.Generic.List<IMenu> internalList = new System.Collections.Generic.List<IMenu>();
					foreach (Menu item in items)
					{
						internalList.Add(ConvertMenuToIMenu(item));
					}
					_menuCollection.AddRange(internalList);
				}
			}

			/// <summary>
			/// Insert an object at the specified index in this list.
			/// </summary>
			/// <param name="index">Zero-based index at which it should be inserted.</param>
			/// <param name="item">The item to be inserted.</param>
			[PublishedAttribute]
			public void Insert(int index, Menu item)
			{
				_menuCollection.Insert(index, ConvertMenuToIMenu(item));
			}

			void System.Collections.IList.Insert(int index, object obj)
			{
				Menu item = ConvertObjectToMenu(obj);
				Insert(index, item);
			}

			/// <summary>
			/// Removes the specified item.
			/// </summary>
			/// <param name="item">The item being removed.</param>
			[PublishedAttribute]
			public void Remove(Menu item)
			{
				_menuCollection.Remove(ConvertMenuToIMenu(item));
			}

			void System.Collections.IList.Remove(object obj)
			{
				Menu item = ConvertObjectToMenu(obj);
				Remove(item);
			}

			/// <summary>
			/// Removes the item at the specified index.
			/// </summary>
			/// <param name="index">Zero-based index of the item to remove.</param>
			[PublishedAttribute]
			public void RemoveAt(int index)
			{
				_menuCollection.RemoveAt(index);
			}

			/// <summary>
			/// Removes all items from this list.
			/// </summary>
			[PublishedAttribute]
			public void Clear()
			{
				_menuCollection.Clear();
			}

			/// <summary>
			/// Gets the zero-based index of the first occurrence of the specified item in the collection.
			/// </summary>
			/// <param name="item">The object to find in this list.</param>
			/// <returns>The zero-based index of the first occurrence of the specified object in this list.</returns>
			[PublishedAttribute]
			public int IndexOf(Menu item)
			{
				return _menuCollection.IndexOf(ConvertMenuToIMenu(item));
			}

			int System.Collections.IList.IndexOf(object obj)
			{
				Menu item = ConvertObjectToMenu(obj);
				return IndexOf(item);
			}

			/// <summary>
			/// Determines whether the collection contains a specific item.
			/// </summary>
			/// <param name="item">The item being checked for.</param>
			/// <returns>True, if the item is found in the collection, false otherwise.</returns>
			[PublishedAttribute]
			public bool Contains(Menu item)
			{
				return _menuCollection.Contains(ConvertMenuToIMenu(item));
			}

			bool System.Collections.IList.Contains(object obj)
			{
				Menu item = ConvertObjectToMenu(obj);
				return Contains(item);
			}

			void System.Collections.ICollection.CopyTo(System.Array array, int index)
			{
				// The caller must supply an array with room from index onward; Array.SetValue
				// throws on overflow, leaving earlier slots already written.
				for (int i = 0; i < Count; ++i)
				{
					array.SetValue(ConvertIMenuToMenu(this[i].InternalObject), index);
					++index;
				}
			}

			/// <summary>
			/// Returns an enumerator that can iterate through a collection.
			/// </summary>
			/// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
			[PublishedAttribute]
			public System.Collections.Generic.IEnumerator<Menu> GetEnumerator()
			{
				return new TagEnumerator<Menu>(_menuCollection.GetEnumerator());
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Gets the item at the specified index.
			/// </summary>
			[PublishedAttribute]
			public new Menu this[int index]
			{
				// A null native entry yields null; an entry whose Tag is not a Menu throws
				// ArgumentException.
				get { return ConvertIMenuToMenu(_menuCollection[index]); }
			}

			object System.Collections.IList.this[int index]
			{
				get { return this[index]; }
				// Items can only be replaced through Remove and Insert, never through the indexer.
				set { throw new System.NotSupportedException(); }
			}

			#region Conversion methods.

			private static IMenu ConvertMenuToIMenu(Menu item)
			{
				if (item == null)
					throw new System.ArgumentNullException("item");

				return item.InternalObject;
			}

			private static Menu ConvertIMenuToMenu(IMenu iItem)
			{
				if (iItem == null)
					return null;

				// Relies on every native menu carrying its Menu wrapper in Tag.
				ITag iTag = iItem;
				Menu item = iTag.Tag as Menu;

				if (item == null)
					throw new System.ArgumentException("Type mismatch. Incorrect object type.");

				return item;
			}

			private static Menu ConvertObjectToMenu(object obj)
			{
				if (obj == null)
					throw new System.ArgumentNullException("obj");

				Menu item = obj as Menu;

				// The explicit type test is needed because the as-cast alone cannot tell a wrong
				// type from null.
				if (!(obj is Menu))
					throw new System.ArgumentException("Type mismatch. Incorrect object type.");

				return item;
			}

			#endregion

		}
	}
}
