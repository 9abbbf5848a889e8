using System;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Menu item.
	/// </summary>
	[PublishedAttribute]
	public class MenuItem
		: MenuEntity
	{
		private IMenuItem _menuItem;
		private object _tag = null;

		[PublishedAttribute]
		public event MenuItemClickEventDelegate Clicked;

		/// <summary>
		/// Default constructor.
		/// </summary>
		[PublishedAttribute]
		public MenuItem()
		{
			_menuItem = UIFactory.newMenuItem();
			// The native item stores this wrapper in its Tag so collections and Owner lookups can
			// map back to it.
			_menuItem.Tag = this;
			// Native click notifications go through this callback to OnClicked and the Clicked
			// event.
			_menuItem.SetCallbackObject(new Callback(this));
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="text">Text of the menu item.</param>
		[PublishedAttribute]
		public MenuItem(string text)
			: this()
		{
			Text = text;
		}

		/// <summary>
		/// Gets or sets the text associated with the menu entity.
		/// </summary>
		[PublishedAttribute]
		public string Text
		{
			get { return _menuItem.Text; }
			set { _menuItem.Text = value; }
		}

		/// <summary>
		/// Gets or sets a tag for associating any custom data with this menu item.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			// Caller data kept only on the wrapper; it is separate from the native Tag that holds
			// the wrapper itself.
			set { _tag = value; }
		}

		/// <summary>
		/// Gets or sets the image associated with the menu entity.
		/// </summary>
		[PublishedAttribute]
		public Image Image
		{
			get
			{
				object tag = (_menuItem.Image == null ? null : _menuItem.Image.Tag);
				return (tag == null ? null : tag as Image);
			}
			set
			{
				_menuItem.Image = (value == null ? null : value.InternalImage);
			}
		}

		/// <summary>
		/// Returns the index of this menu item in the parents list of menu items.
		/// </summary>
		/// <remarks>
		/// Returns -1 if the menu item is not owned by a menu.
		/// </remarks>
		[PublishedAttribute]
		public int Index
		{
			get
			{
				Menu parent = Owner;
				return (parent == null ? -1 : parent.Items.IndexOf(this));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the entity is enabled.
		/// </summary>
		[PublishedAttribute]
		public bool Enabled
		{
			get { return _menuItem.Enabled; }
			set { _menuItem.Enabled = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating if the entity is visible.
		/// </summary>
		[PublishedAttribute]
		public bool Visible
		{
			get { return _menuItem.Visible; }
			set { _menuItem.Visible = value; }
		}

		/// <summary>
		/// Gets or sets the font of the menu entity.
		/// </summary>
		public Font Font
		{
			// A new Font wrapper is created on every read, so changing the returned object does
			// not affect the item until it is assigned back.
			get { return new Font(_menuItem.Font); }
			// A null value throws NullReferenceException.
			set { _menuItem.Font = value.InternalObject; }
		}

		/// <summary>
		/// Gets or sets a value indicating if the inner menu entity is bold text.
		/// </summary>
		[PublishedAttribute]
		public bool Bold
		{
			get { return Font.Bold; }
			set
			{
				Font font = Font;
				// Read-modify-write: family, size and the other style bits are kept; only the Bold
				// flag is set or cleared.
				Font = new Font(font.FamilyName, font.PointSize, (value ? (font.Style | FontStyle.Bold) : (font.Style & ~FontStyle.Bold)));
			}
		}

		/// <summary>
		/// Gets the menu that directly owns this entity.
		/// </summary>
		[PublishedAttribute]
		public Menu Owner
		{
			get
			{
				IMenu iMenu = _menuItem.Owner;
				// Null when the item has no owner or the owner's Tag is not a Menu.
				return ((iMenu == null) ? null : iMenu.Tag as Menu);
			}
		}

		/// <summary>
		/// Gets a value indicating if the object is disposed.
		/// </summary>
		public bool Disposed
		{
			get { return _menuItem.Disposed; }
		}

		/// <summary>
		/// Gets or sets a value indicating if the menu item can be checked.
		/// </summary>
		[PublishedAttribute]
		public bool IsCheckable
		{
			get { return _menuItem.IsCheckable; }
			set { _menuItem.IsCheckable = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating if the menu item is checked.
		/// </summary>
		[PublishedAttribute]
		public bool IsChecked
		{
			get { return _menuItem.Checked; }
			set { _menuItem.Checked = value; }
		}

		/// <summary>
		/// Gets the bounding rectangle of the menu item in the local coordinate system of its menu owner.
		/// </summary>
		[PublishedAttribute]
		public Rectangle Bounds
		{
			get { return _menuItem.Bounds; }
		}

		#region Methods

		/// <summary>
		/// Sets the shortcut keys of the menu entity.
		/// </summary>
		/// <param name="keys">Key.</param>
		[PublishedAttribute]
		public void SetShortcut(Keys keys)
		{
			_menuItem.SetShortcut(keys);
		}

		/// <summary>
		/// Clicks the menu item.
		/// </summary>
		[PublishedAttribute]
		public void PerformClick()
		{
			_menuItem.PerformClick();
		}

		#endregion

		internal IMenuItem InternalObject
		{
			get { return _menuItem; }
		}

		internal override IMenuEntity InternalEntityObject
		{
			get { return _menuItem; }
		}

		#region Events

		/// <summary>
		/// Raises the click event.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		[PublishedAttribute]
		protected virtual void OnClicked(MenuItemClickEventArgs args)
		{
			if (Clicked != null)
				Clicked(this, args);
		}

		private class Callback
			: IMenuItemCallback
		{
			private MenuItem _callback;

			internal Callback(MenuItem callback)
			{
				_callback = callback;
			}

			public void OnMenuItemClick(MenuItemClickEventArgs args)
			{
				// Forwards a native click, whether from the user or from PerformClick, to the
				// overridable raiser.
				_callback.OnClicked(args);
			}
		}

		#endregion Events
	}
}
