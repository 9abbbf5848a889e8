/*
 * Wraps one native menu behind IMenu. The constructor creates the native object and registers
 * delegates so that native opening, opened and closed notifications reach OnOpening, OnOpened and
 * OnClosed, which forward them to the object given to SetCallbackObject. Most properties call
 * straight into native code on _pMenu after CheckDisposed; Font, Image and visibility are also
 * cached in fields. The nested MenuEntityCollection mirrors adds, inserts and removals on Items
 * into the native menu, picking the native call by whether the entry is a MenuItem, a Menu or a
 * MenuSeparator. Dispose deletes the native menu, and MarkDisposed zeroes _pMenu, which Disposed
 * reports.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.QT.Drawing;
using Image = Melmedex.UI.Toolkit.QT.Drawing.Image;
using Melmedex.Utilities;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class Menu : MenuEntity, Interfaces.IMenu
  {
    public Menu()
    {
      // _pMenu is assigned first because each callback registration below passes it to native
      // code.
      _pMenu = Melviren_UI_Toolkit.Menu.new_melviren_qt_Menu(_deletedDel);
      m_menuItems = new MenuEntityCollection(this);

      // attach opening event
      m_openingDel = new Melviren_UI_Toolkit.Menu.melviren_qt_Menu_opening(OnOpening);
      // Each delegate is kept in a field so it stays reachable as long as this Menu does; a
      // delegate referenced only from native code can be collected by the GC, leaving the native
      // callback invalid.
      Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setOpeningCallback(_pMenu, m_openingDel);

      m_openedDel = new Melviren_UI_Toolkit.Menu.melviren_qt_Menu_opened(OnOpened);
      Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setOpenedCallback(_pMenu, m_openedDel);

      m_closedDel = new Melviren_UI_Toolkit.Menu.melviren_qt_Menu_closed(OnClosed);
      Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setClosedCallback(_pMenu, m_closedDel);
      InitializeDisposableObject();
    }

    #region Properties
    /// <inheritdoc cref="Interfaces.IMenu">
    /// 
    /// </inheritdoc>
    public string Text
    {
      get
      {
        CheckDisposed();
        // The native title is copied into a managed string before the pointer is given to
        // CleanUpNativeData, so the returned string does not depend on the native buffer.
        IntPtr ptr = Melviren_UI_Toolkit.Menu.melviren_qt_Menu_get_Title(_pMenu);
        string title = CustomMarshalers.String.MarshalNativeToManaged(ptr) as string;
        CustomMarshalers.String.CleanUpNativeData(ptr);

        return title;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_put_Title(_pMenu, value);
      }
    }

    /// <inheritdoc cref="Interfaces.IMenu">
    /// 
    /// </inheritdoc>
    public bool Enabled
    {
      get
      {
        CheckDisposed();
        bool enabled;
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_getEnabled(_pMenu, out enabled);
        return enabled;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setEnabled(_pMenu, value);
      }
    }

    /// <inheritdoc cref="Interfaces.IMenu">
    /// 
    /// </inheritdoc>
    public bool Visible
    {
      get
      {
        CheckDisposed();
        // The getter also refreshes the m_visible cache from the native state, and the setter
        // compares against that cache.
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_getVisible(_pMenu, out m_visible);
        return m_visible;
      }

      set
      {
        CheckDisposed();
        // Compares with the last value read or written here, not with a fresh native query, and
        // makes no native call when they match; m_visible starts as true.
        if (m_visible != value)
        { 
          m_visible = value;

          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setVisible(_pMenu, m_visible);
        }
      }
    }

    /// <inheritdoc cref="Interfaces.IMenu" />
    public Interfaces.Drawing.IFont Font
    {
      get
      {
        // Returns the last Font assigned here, or null if none has been; this getter does not call
        // CheckDisposed.
        return m_font;
      }

      set
      {
        Font qtFont = value as Font;
        // A null value and a font of another type both fail the as cast and throw, leaving the
        // native font and m_font unchanged.
        if (qtFont == null)
        {
          throw new ArgumentException("Type mismatch. Incorrect Font type.");
        }

        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setFont(_pMenu, qtFont.InternalObject);
        m_font = qtFont;
      }
    }

    #region Colors

    public virtual Color BackColor
    {
      get
      {
        CheckDisposed();
        int alpha, red, green, blue;
        // Native code fills four ints in alpha, red, green, blue order; in an unchecked context
        // each byte cast keeps only the low eight bits, so 255 stays 255 but 256 would become 0.
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_getBackColor(_pMenu, out alpha, out red, out green, out blue);
        // The Color constructor takes red, green, blue and then alpha, a different order from the
        // native call.
        return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setBackColor(_pMenu, value.Alpha, value.Red, value.Green, value.Blue);
      }
    }

    public virtual Color ForeColor
    {
      get
      {
        CheckDisposed();
        int alpha, red, green, blue;
        // Same conversion as BackColor, applied to the foreground color.
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_getForeColor(_pMenu, out alpha, out red, out green, out blue);
        return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_setForeColor(_pMenu, value.Alpha, value.Red, value.Green, value.Blue);
      }
    }
    #endregion

    public Interfaces.IMenuEntityCollection Items
    {
      // The same collection object is returned on every call; it is created in the constructor and
      // is read without a disposal check.
      get
      {
        return m_menuItems;
      }
    }

    public Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
    {
      get
      {
        CheckDisposed();
        Melmedex.UI.Toolkit.Drawing.Rectangle bounds;
        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_getBounds(_pMenu, out bounds);
        return bounds;
      }
    }

    public Interfaces.IMenuEntity SelectedItem
    {
      get
      {
        CheckDisposed();

        // Native code returns a pointer to the selected entry, which is matched against the
        // wrappers by pointer identity.
        IntPtr selectedItemPtr = Melviren_UI_Toolkit.Menu.melviren_qt_Menu_get_Selected(_pMenu);

        // loop through each entry in the menu until we find the item that is selected
        foreach (Interfaces.IMenuEntity menuItem in Items)
        {
          // check if it is in menu object, we have to check every entry to see if it is a Menu or a MenuItem
          if (menuItem is Menu menu)
          {
            // Only direct entries of this menu are compared; entries inside a submenu are not
            // searched, and separators never match.
            if (menu.InternalObject == selectedItemPtr)
            {
              return menuItem;
            }
          }
          else if (menuItem is MenuItem item && item.InternalObject == selectedItemPtr)
          {
            return menuItem;
          }
        }

        // Reached when no Menu or MenuItem entry has the returned pointer, including when Items is
        // empty.
        return null;
      }
    }

    public Interfaces.Drawing.IImage Image
    {
      get
      {
        CheckDisposed();
        return m_image;
      }

      set
      {
        CheckDisposed();
        Image QtImage = value as Image;
        // Unlike Font, null is allowed here and sends IntPtr.Zero to native code; only a non-null
        // image of another type throws.
        if (QtImage == null && value != null)
        {
          throw new ArgumentException("Type mismatch. Incorrect Image type.");
        }

        Melviren_UI_Toolkit.Menu.melviren_qt_Menu_set_Image(_pMenu, QtImage == null ? IntPtr.Zero : QtImage.InternalObject);
        m_image = QtImage;
      }
    }
    #endregion
    public bool Disposed
    {
      get
      {
        // Reads the field directly without CheckDisposed, so it can be queried after MarkDisposed
        // has zeroed _pMenu.
        return _pMenu == IntPtr.Zero;
      }
    }

    #region QMenu specific methods

    public void SetCallbackObject(Interfaces.IMenuCallback obj)
    {
      CheckDisposed();
      // A null callback is allowed; OnOpening, OnOpened and OnClosed then do nothing.
      m_callbackObj = obj;
    }
    #endregion

    internal IntPtr InternalObject
    {
      get
      {
        // Both the menu and menu-bar collections hand this pointer to native calls, so the
        // disposal check runs on every add, insert or removal.
        CheckDisposed();
        return _pMenu;
      }
    }

    protected virtual void OnOpening()
    {
      // Called from native code through m_openingDel; a new EventArgs is created for each
      // notification.
      if (m_callbackObj != null)
      {
        // Call menu opening
        m_callbackObj.OnOpening(new EventArgs());
      }
    }

    protected virtual void OnOpened()
    {
      if (m_callbackObj != null)
      {
        m_callbackObj.OnOpened(new EventArgs());
      }
    }

    protected virtual void OnClosed()
    {
      if (m_callbackObj != null)
      {
        m_callbackObj.OnClosed(new EventArgs());
      }
    }
    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pMenu;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      _pMenu = IntPtr.Zero;
    }

    /// <inheritdoc />
    protected override void Dispose(bool explicitCall)
    {
      // When IsDisposed is already set, no native delete is issued.
      if (IsDisposed)
      {
        return;
      }

      // In C++, destroys the unmanaged object which in turn destroys the qt object
      Melviren_UI_Toolkit.Menu.delete_melviren_qt_Menu(_pMenu);

      // The native delete runs while _pMenu still holds the pointer, and base.Dispose is called
      // after it.
      base.Dispose(explicitCall);
    }

    #region QT helper classes

    /// <summary>
    /// A managed list of menu entries whose add, insert and remove hooks, overridden from
    /// QtToolkitList, push each change to the owner's native menu.
    /// </summary>
    public class MenuEntityCollection : QtToolkitList<Interfaces.IMenuEntity, MenuEntity>, Interfaces.IMenuEntityCollection
    {
      public MenuEntityCollection(Menu owner)
      {
        m_owner = owner;
      }
      #region Specializations of methods from .NET Framework's lists

      protected override void AddItem(MenuEntity item)
      {
        // Only a MenuItem gets its Owner set; submenus and separators are attached natively
        // without a back reference, and entries of any other MenuEntity type get no native call.
        if (item is MenuItem qtItem)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_addMenuItem(m_owner.InternalObject, qtItem.InternalObject);
          qtItem.Owner = m_owner;
        }
        else if (item is Menu qtSubmenu)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_addMenu(m_owner.InternalObject, qtSubmenu.InternalObject);
        }
        else if (item is MenuSeparator qtSep)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_addMenuSeparator(m_owner.InternalObject, qtSep.InternalObject);
        }
      }

      protected override void InsertItem(int index, MenuEntity item)
      {
        if (item is MenuItem qtItem)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_insertMenuItem(m_owner.InternalObject, qtItem.InternalObject, index);
          qtItem.Owner = m_owner;
        }
        else if (item is Menu qtSubmenu)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_insertMenu(m_owner.InternalObject, qtSubmenu.InternalObject, index);
        }
        else if (item is MenuSeparator qtSep)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_insertMenuSeparator(m_owner.InternalObject, qtSep.InternalObject, index);
        }
      }

      protected override void RemoveItemAt(int index)
      {
        // The entry is read from _items by index to choose the native call and pointer; if it is
        // not a MenuEntity, the cast yields null and no native call is made.
        MenuEntity item = (_items[index] as MenuEntity);
        if (item is MenuItem qtItem)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_removeMenuItem(m_owner.InternalObject, qtItem.InternalObject);
          // Clears the back reference that was set on add or insert.
          qtItem.Owner = null;
        }
        else if (item is Menu qtSubmenu)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_removeMenu(m_owner.InternalObject, qtSubmenu.InternalObject);
        }
        else if (item is MenuSeparator qtSep)
        {
          Melviren_UI_Toolkit.Menu.melviren_qt_Menu_removeMenuSeparator(m_owner.InternalObject, qtSep.InternalObject);
        }
      }
      #endregion

      #region Specializations of other methods
      public new Interfaces.IMenuEntity this[int index]
      {
        get
        {
          return _items[index];
        }
      }
      #endregion

      /// <summary>
      /// The owner whose native pointer every call uses; each call reaches it through
      /// InternalObject, which runs CheckDisposed on the owner.
      /// </summary>
      private Menu m_owner;
    }
    #endregion

    #region Private variables
    protected IntPtr                 _pMenu;
    MenuEntityCollection           m_menuItems;
    private Image                    m_image;
    private Font                     m_font;
    private Melviren_UI_Toolkit.Menu.melviren_qt_Menu_opening    m_openingDel;
    private Melviren_UI_Toolkit.Menu.melviren_qt_Menu_opened     m_openedDel;
    private Melviren_UI_Toolkit.Menu.melviren_qt_Menu_closed     m_closedDel;
    private Interfaces.IMenuCallback m_callbackObj;
    /// <summary>
    /// Cached visibility, starting true, refreshed by the getter and compared by the setter.
    /// </summary>
    private bool                     m_visible = true;
    #endregion
  }
}
