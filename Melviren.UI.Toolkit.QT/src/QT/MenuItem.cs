/*
 * Wraps one native menu item behind IMenuItem. The constructor creates the native item, then
 * AttachDelegates registers OnClick so that native click notifications reach the object given to
 * SetCallbackObject. Most properties call straight into native code on m_pMenuItem after
 * CheckDisposed; Image and visibility are also cached in fields, while Font builds a new wrapper
 * on each read. Owner is maintained by the entry collection in Menu. Dispose deletes the native
 * item, and MarkDisposed zeroes the pointer that Disposed reports.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.QT.Drawing;
using Image = Melmedex.UI.Toolkit.QT.Drawing.Image;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class MenuItem : MenuEntity, Interfaces.IMenuItem
  {
    internal MenuItem()
    {
      m_pMenuItem = Melviren_UI_Toolkit.MenuItem.new_melviren_qt_MenuItem(_deletedDel);
      // AttachDelegates passes m_pMenuItem to native code, so it must run after the native item
      // exists.
      AttachDelegates();
      InitializeDisposableObject();
    }

    #region Properties
    /// <inheritdoc cref="Interfaces.IMenuItem">
    /// 
    /// </inheritdoc>
    public string Text
    {
      get
      {
        CheckDisposed();
        IntPtr ptr = Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_get_Text(m_pMenuItem);
        // The native text is copied into a managed string before the pointer is given to
        // CleanUpNativeData.
        string title = CustomMarshalers.String.MarshalNativeToManaged(ptr) as string;
        CustomMarshalers.String.CleanUpNativeData(ptr);

        return title;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_put_Text(m_pMenuItem, value);
      }
    }

    /// <summary>
    /// Gets or sets the image associated to this menu item.
    /// </summary>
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

        IntPtr pQtImage = IntPtr.Zero;
        // m_image is cleared before validation, so a value of the wrong type throws with m_image
        // already null and no native call made.
        m_image = null;

        // A null value sends IntPtr.Zero to native code and leaves m_image null.
        if (value != null)
        {
          m_image = value as Image;
          if (m_image == null)
          {
            throw new ArgumentException("Type mismatch. Incorrect Image type.");
          }

          pQtImage = m_image.InternalObject;
        }

        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Image(m_pMenuItem, pQtImage);
      }
    }

    public bool Enabled
    {
      get
      {
        CheckDisposed();
        bool enabled;
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_get_Enabled(m_pMenuItem, out enabled);
        return enabled;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Enabled(m_pMenuItem, value);
      }
    }

    public bool Visible
    {
      get
      {
        CheckDisposed();
        // Refreshes the m_visible cache from the native state; the setter compares against this
        // cache.
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_get_Visible(m_pMenuItem, out m_visible);
        return m_visible;
      }

      set
      {
        CheckDisposed();
        // Skips the native call when the value matches the last one read or written here;
        // m_visible starts as true.
        if (m_visible != value)
        {
          m_visible = value;
          Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Visible(m_pMenuItem, value);
        }
      }
    }

    /// <inheritdoc cref="Interfaces.IMenu" />
    public Interfaces.Drawing.IFont Font
    {
      get
      {
        CheckDisposed();
        // Wraps the native font pointer in a new Font on every read, so two reads never return the
        // same object.
        return new Font(Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_getQFont(m_pMenuItem), true);
      }

      set
      {
        // Null and font objects of another type both fail the cast and throw; this setter does not
        // call CheckDisposed.
        Font qtFont = value as Font;
        if (qtFont == null)
        {
          throw new ArgumentException("Type mismatch. Incorrect Font type.");
        }

        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_setFont(m_pMenuItem, qtFont.InternalObject);
      }
    }

    public Interfaces.IMenu Owner
    {
      get
      {
        return m_owner;
      }

      // Set by the entry collection in Menu when the item is added or inserted, and reset to null
      // when the item is removed.
      internal set
      {
        m_owner = value;
      }
    }

    public bool Disposed
    {
      get
      {
        // Reads the field without CheckDisposed, so it can be queried after MarkDisposed has
        // zeroed it.
        return m_pMenuItem == IntPtr.Zero;
      }
    }

    public bool IsCheckable
    {
      get
      {
        CheckDisposed();
        bool isCheckable;
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_get_Checkable(m_pMenuItem, out isCheckable);
        return isCheckable;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Checkable(m_pMenuItem, value);
      }
    }

    public bool Checked
    {
      get
      {
        CheckDisposed();
        bool isChecked;
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_get_Checked(m_pMenuItem, out isChecked);
        return isChecked;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Checked(m_pMenuItem, value);
      }
    }

    public Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
    {
      get
      {
        CheckDisposed();

        Melmedex.UI.Toolkit.Drawing.Rectangle bounds;
        Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_getBounds(m_pMenuItem, out bounds);
        return bounds;
      }
    }

    #endregion
    /// <summary>
    /// Returns the internal pointer to the Menu Item contained within the Qt subsystem.
    /// </summary>
    internal IntPtr InternalObject
    {
      get
      {
        // The entry collection in Menu passes this pointer to its native add, insert and remove
        // calls, so those calls run CheckDisposed on the item.
        CheckDisposed();
        return m_pMenuItem;
      }
    }
    #region QMenuItem specific methods
    public void SetShortcut(Melmedex.UI.Toolkit.Keys keys)
    {
      CheckDisposed();
      // The keys are converted by KeyFunctions and then cast to int for the native call.
      var qtKeys = KeyFunctions.ConvertMelvirenKeysToQtKeys(keys);
      Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_set_Shortcut(m_pMenuItem, (int)qtKeys);
    }

    public void PerformClick()
    {
      CheckDisposed();
      Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_performClick(m_pMenuItem);
    }

    /// <summary>
    /// Sets the C# <see cref="Interfaces.IMenuItemCallback" /> that receives the events of the menu item.
    /// </summary>
    public void SetCallbackObject(Interfaces.IMenuItemCallback obj)
    {
      // There is no CheckDisposed here; a null callback is allowed and makes OnClick do nothing.
      m_callbackObj = obj;
    }

    #endregion

    #region Protected funcs

    protected virtual void OnClick()
    {
      // The callback object is allow to be null, so that means that the application that make these Melmedex.UI.
      // calls has no interest in receiving the signal. This is pretty much acceptable.
      if (m_callbackObj != null)
      {
        // Called from native code through m_clickEventDel; a new MenuItemClickEventArgs is created
        // for each click.
        m_callbackObj.OnMenuItemClick(new MenuItemClickEventArgs());
      }
    }

    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return m_pMenuItem;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      m_pMenuItem = IntPtr.Zero;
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
      Melviren_UI_Toolkit.MenuItem.delete_melviren_qt_MenuItem(m_pMenuItem);

      // The native delete runs while m_pMenuItem still holds the pointer, and base.Dispose
      // follows.
      base.Dispose(explicitCall);
    }
    #endregion
    #region Delegates

    private void AttachDelegates()
    {
      // The delegate is kept in m_clickEventDel so it stays reachable as long as this item does; a
      // delegate referenced only from native code can be collected by the GC, leaving the native
      // callback invalid.
      m_clickEventDel = new Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_clickEvent(OnClick);
      Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_setClickEventCallback(m_pMenuItem, m_clickEventDel);
    }

    #endregion

    #region Private variables

    private IntPtr                                   m_pMenuItem;
    private Interfaces.IMenu                         m_owner;
    private Image                                    m_image;
    private Interfaces.IMenuItemCallback             m_callbackObj;
    private Melviren_UI_Toolkit.MenuItem.melviren_qt_MenuItem_clickEvent m_clickEventDel;
    /// <summary>
    /// Cached visibility, starting true, refreshed by the getter and compared by the setter.
    /// </summary>
    private bool                                     m_visible = true;
    #endregion
  }
}
