/*
 * Wraps a native menu and exposes its text, state, colours, image and child entries. The native
 * menu is either created by this class through the virtual InstantiateMenu or handed in through
 * the internal constructor. Items is a MenuEntityCollection built over the native item list, and
 * every add, insert and remove shown here, including the deprecated helpers, goes through it. The
 * native menu reports opening, opened and closed to the nested Callback, which raises BeforeOpen,
 * then AfterOpen together with the static MenuOpened, and Closed. Tag on the native menu points
 * back to this wrapper.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Compatibility;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class Menu : MenuEntity
    {
        /// <summary>
        /// Set in the constructors; every property here reads and writes through it.
        /// </summary>
        protected IMenu _menu;
        protected MenuEntityCollection _menuEntityCollection;

        [Published]
        public Menu()
        {
            // InstantiateMenu is virtual and runs inside this constructor. An override therefore
            // executes before a derived class's constructor body and cannot rely on fields that
            // body sets.
            _menu = InstantiateMenu();
            _menuEntityCollection = new MenuEntityCollection(_menu.Items);

            // The font is applied only after the native menu exists, because the Font setter
            // writes to it.
            Font = Theme.MenuFont;
        }

        [Published]
        public Menu(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>
        /// Wraps a native menu created elsewhere. Because InstantiateMenu is not called on this
        /// path, Tag and the callback are set here instead.
        /// </summary>
        internal Menu(IMenu iMenu)
        {
            _menu = iMenu;
            _menu.Tag = this;
            _menu.SetCallbackObject(new Callback(this));
            _menuEntityCollection = new MenuEntityCollection(_menu.Items);

            Font = Theme.MenuFont;
        }

        [Published]
        public string Text
        {
            get
            {
                return _menu.Text;
            }
            set
            {
                _menu.Text = value;
            }
        }

        [Published]
        public bool Enabled
        {
            get
            {
                return _menu.Enabled;
            }
            set
            {
                _menu.Enabled = value;
            }
        }

        [Published]
        public bool Visible
        {
            get
            {
                return _menu.Visible;
            }
            set
            {
                _menu.Visible = value;
            }
        }

        [Published]
        public Font Font
        {
            get
            {
                // Each read builds a new Font wrapper around the native font, so two reads return
                // separate wrapper instances.
                return new Font(_menu.Font);
            }
            set
            {
                _menu.Font = value.InternalObject;
            }
        }

        [Published]
        public Color BackColor
        {
            get
            {
                return _menu.BackColor;
            }
            set
            {
                _menu.BackColor = value;
            }
        }

        [Published]
        public Color ForeColor
        {
            get
            {
                return _menu.ForeColor;
            }
            set
            {
                _menu.ForeColor = value;
            }
        }

        [Published]
        public bool IsDisposed
        {
            get
            {
                return _menu.Disposed;
            }
        }

        [Published]
        public Image Image
        {
            get
            {
                // The wrapper is recovered from the native image's Tag, which Image sets to
                // itself. A native image whose Tag is not an Image reads as null.
                return _menu.Image == null ? null : _menu.Image.Tag as Image;
            }
            set
            {
                // Assigning null clears the native image.
                _menu.Image = value == null ? null : value.InternalImage;
            }
        }

        [Published]
        public MenuEntityCollection Items
        {
            get
            {
                return _menuEntityCollection;
            }
        }

        [Published]
        public Drawing.Rectangle Bounds
        {
            get
            {
                return _menu.Bounds;
            }
        }

        /// <summary>
        /// Returns the native entity, not a wrapper.
        /// </summary>
        internal IMenuEntity SelectedItem
        {
            get
            {
                return _menu.SelectedItem;
            }
        }

        /// <summary>
        /// Returns the first MenuItem whose bounds contain the point, or null. Entries in Items
        /// that are not MenuItems, such as submenus or separators, are skipped.
        /// </summary>
        [Published]
        public MenuItem GetMenuItemAtPoint(Drawing.Point point)
        {
            foreach (object entry in Items)
            {
                MenuItem menuItem = entry as MenuItem;
                if (menuItem != null && menuItem.Bounds.Contains(point))
                {
                    return menuItem;
                }
            }
            return null;
        }

        [Published] public event EventDelegate BeforeOpen;
        [Published] public event EventDelegate AfterOpen;

        [Published] public event EventDelegate Closed;

        /// <summary>
        /// Static, so one subscription hears every menu. OnAfterOpen raises it right after that
        /// menu's own AfterOpen handlers.
        /// </summary>
        [Published] public static event EventDelegate MenuOpened;

        #region Deprecated Methods
        [Obsolete("Menu.AddMenuItem has been deprecated. Please use the Items collection instead.")]
        public MenuItem AddMenuItem()
        {
            // The empty text gives a MenuItem with no caption.
            return AddMenuItem(string.Empty);
        }

        [Obsolete("Menu.AddMenuItem has been deprecated. Please use the Items collection instead.")]
        public MenuItem AddMenuItem(string text)
        {
            MenuItem menuItem = new MenuItem(text);
            Items.Add(menuItem);
            return menuItem;
        }

        [Obsolete("Menu.InsertMenuItemBefore has been deprecated. Please use the Items collection instead.")]
        public MenuItem InsertMenuItemBefore(MenuItem beforeMenuItem)
        {
            // When the given item is not in Items, IndexOf returns a negative index and the new
            // item is appended at the end instead.
            int idx = Items.IndexOf(beforeMenuItem);
            if (idx < 0)
            {
                return AddMenuItem();
            }

            // Inserting at the found index places the new item directly before the given one; for
            // example, index 2 pushes the old entry to index 3.
            MenuItem newMenuItem = new MenuItem();
            Items.Insert(idx, newMenuItem);
            return newMenuItem;
        }

        [Obsolete("Menu.InsertMenuItemBefore has been deprecated. Please use the Items collection instead.")]
        public MenuItem InsertMenuItemBefore(Menu beforeMenu)
        {
            int idx = Items.IndexOf(beforeMenu);
            if (idx < 0)
            {
                return AddMenuItem();
            }

            MenuItem newMenuItem = new MenuItem();
            Items.Insert(idx, newMenuItem);
            return newMenuItem;
        }

        [Obsolete("Menu.InsertMenuItemAt has been deprecated. Please use the Items collection instead.")]
        public MenuItem InsertMenuItemAt(int index)
        {
            return InsertMenuItemAt(index, string.Empty);
        }

        [Obsolete("Menu.InsertMenuItemAt has been deprecated. Please use the Items collection instead.")]
        public MenuItem InsertMenuItemAt(int index, string text)
        {
            MenuItem menuItem = new MenuItem(text);
            Items.Insert(index, menuItem);
            return menuItem;
        }

        [Obsolete("Menu.RemoveMenuItem has been deprecated. Please use the Items collection instead.")]
        public void RemoveMenuItem(MenuItem item)
        {
            Items.Remove(item);
        }

        [Obsolete("Menu.RemoveAt has been deprecated. Please use the Items collection instead.")]
        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
        }

        [Obsolete("Menu.IndexOf has been deprecated. Please use the Items collection instead.")]
        public int IndexOf(MenuItem item)
        {
            return Items.IndexOf(item);
        }

        [Obsolete("Menu.AddMenu has been deprecated. Please use the Items collection instead.")]
        public Menu AddMenu()
        {
            // The new submenu takes this menu's own Text as its caption.
            return AddMenu(Text);
        }

        [Obsolete("Menu.AddMenu has been deprecated. Please use the Items collection instead.")]
        public Menu AddMenu(string text)
        {
            Menu menu = new Menu(text);
            Items.Add(menu);
            return menu;
        }

        [Obsolete("Menu.InsertMenuBefore has been deprecated. Please use the Items collection instead.")]
        public Menu InsertMenuBefore(MenuItem beforeItem)
        {
            int idx = Items.IndexOf(beforeItem);
            if (idx < 0)
            {
                // Falls back to AddMenu(), which appends a submenu captioned with this menu's
                // Text. A successful insert below instead creates a submenu with no text.
                return AddMenu();
            }

            Menu newMenu = new Menu();
            Items.Insert(idx, newMenu);
            return newMenu;
        }

        [Obsolete("Menu.InsertMenuBefore has been deprecated. Please use the Items collection instead.")]
        public Menu InsertMenuBefore(Menu beforeMenu)
        {
            int idx = Items.IndexOf(beforeMenu);
            if (idx < 0)
            {
                return AddMenu();
            }

            Menu newMenu = new Menu();
            Items.Insert(idx, newMenu);
            return newMenu;
        }

        [Obsolete("Menu.InsertMenuAt has been deprecated. Please use the Items collection instead.")]
        public Menu InsertMenuAt(int index)
        {
            // There is no text parameter here, so the inserted submenu starts with no caption.
            Menu menu = new Menu();
            Items.Insert(index, menu);
            return menu;
        }

        [Obsolete("Menu.RemoveMenu has been deprecated. Please use the Items collection instead.")]
        public void RemoveMenu(Menu menu)
        {
            Items.Remove(menu);
        }

        [Obsolete("Menu.IndexOf has been deprecated. Please use the Items collection instead.")]
        public int IndexOf(Menu item)
        {
            return Items.IndexOf(item);
        }

        [Obsolete("Menu.ItemAt has been deprecated. Please use the Items collection instead.")]
        public object ItemAt(int index)
        {
            // Returns whatever entry sits at that index, so callers must check its type.
            return Items[index];
        }

        [Obsolete("Menu.AddMenuSeparator has been deprecated. Please use the Items collection instead.")]
        public MenuSeparator AddMenuSeparator()
        {
            MenuSeparator separator = new MenuSeparator();
            Items.Add(separator);
            return separator;
        }

        [Obsolete("Menu.InsertMenuSeparatorAt has been deprecated. Please use the Items collection instead.")]
        public MenuSeparator InsertMenuSeparatorAt(int index)
        {
            MenuSeparator separator = new MenuSeparator();
            Items.Insert(index, separator);
            return separator;
        }

        #endregion

        internal IMenu InternalObject
        {
            get
            {
                return _menu;
            }
        }

        internal override IMenuEntity InternalEntityObject
        {
            get
            {
                return _menu;
            }
        }

        /// <summary>
        /// An override should call the base method to keep BeforeOpen subscribers notified.
        /// </summary>
        [Published]
        protected virtual void OnBeforeOpen(EventArgs args)
        {
            if (BeforeOpen != null)
            {
                BeforeOpen(this, args);
            }
        }

        [Published]
        protected virtual void OnAfterOpen(EventArgs args)
        {
            if (AfterOpen != null)
            {
                AfterOpen(this, args);
            }
            // MenuOpened is raised second, with this menu as the sender and the same args.
            if (MenuOpened != null)
            {
                MenuOpened(this, args);
            }
        }

        [Published]
        protected virtual void OnClosed(EventArgs args)
        {
            if (Closed != null)
            {
                Closed(this, args);
            }
        }

        /// <summary>
        /// Creates the native menu for the public constructors. It sets Tag and Callback before
        /// returning, so the native object can report events as soon as it exists.
        /// </summary>
        protected virtual IMenu InstantiateMenu()
        {
            IMenu menu = UIFactory.newMenu();
            menu.Tag = this;
            menu.SetCallbackObject(new Callback(this));
            return menu;
        }

        /// <summary>
        /// Maps the native menu's notifications onto the owning Menu's protected raisers: opening
        /// goes to OnBeforeOpen, opened to OnAfterOpen and closed to OnClosed. It is protected, so
        /// subclasses that override InstantiateMenu can wire it to their own native object.
        /// </summary>
        protected class Callback : IMenuCallback
        {
            private Menu _callback;

            internal Callback(Menu callback)
            {
                _callback = callback;
            }

            public void OnOpening(EventArgs args)
            {
                _callback.OnBeforeOpen(args);
            }

            public void OnOpened(EventArgs args)
            {
                _callback.OnAfterOpen(args);
            }

            public void OnClosed(EventArgs args)
            {
                _callback.OnClosed(args);
            }
        }
    }
}
