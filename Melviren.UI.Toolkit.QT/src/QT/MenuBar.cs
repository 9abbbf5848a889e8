/*
 * Wraps one native menu bar as a Control that implements IMenuBar. The colors go straight to
 * native calls on m_pMenuBar after CheckDisposed. The nested MenuBarMenuCollection mirrors each
 * add, insert and removal on Items into the native bar by passing the bar's InternalQtControl and
 * the menu's InternalObject. The callback set through SetCallbackObject is handed to the base
 * Control as its control callback, and an explicit Dispose drops it before the native bar is
 * deleted.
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
using Melmedex.Utilities;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class MenuBar : Control, Interfaces.IMenuBar
  {
    public MenuBar()
    {
      // As with Label, the shim fills _pMelvirenCtrl for the base Control, and InitializeControl
      // runs after the native bar and its collection exist.
      m_pMenuBar = Melviren_UI_Toolkit.MenuBar.new_melviren_qt_MenuBar(out _pMelvirenCtrl, _deletedDel);
      m_menuCollection = new MenuBarMenuCollection(this);
      InitializeControl();
    }
    #region Colors
    /// <summary>
    /// Overrides the base Control colors with native menu-bar calls; the values narrow to bytes the
    /// same way as in Menu.
    /// </summary>
    public override Color BackColor
    {
      get
      {
        CheckDisposed();
        int alpha, red, green, blue;
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_getBackColor(m_pMenuBar, out alpha, out red, out green, out blue);
        return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_setBackColor(m_pMenuBar, value.Alpha, value.Red, value.Green, value.Blue);
      }
    }

    public override Color ForeColor
    {
      get
      {
        CheckDisposed();
        int alpha, red, green, blue;
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_getForeColor(m_pMenuBar, out alpha, out red, out green, out blue);
        return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_setForeColor(m_pMenuBar, value.Alpha, value.Red, value.Green, value.Blue);
      }
    }
    #endregion

    #region Qt specific methods

    public void SetCallbackObject(Interfaces.IMenuBarCallback obj)
    {
      CheckDisposed();
      // This object is also what the base Control receives through ControlCallbackObj.
      m_callbackObj = obj;
    }
    #endregion

    internal override IntPtr InternalQtControl
    {
      get
      {
        // The collection reaches the native bar through this property, so each add, insert or
        // removal runs CheckDisposed on the bar.
        CheckDisposed();
        return m_pMenuBar;
      }
    }

    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return m_pMenuBar;
      }
    }

    /// <inheritdoc />
    protected override IControlCallback ControlCallbackObj
    {
      get
      {
        return m_callbackObj;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      m_pMenuBar = IntPtr.Zero;
    }

    /// <inheritdoc />
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
      {
        return;
      }

      // Only an explicit Dispose drops the callback; the finalizer path leaves it untouched.
      if (explicitCall == true)
      {
        m_callbackObj = null;
      }

      // In C++, destroys the unmanaged object which in turn destroys the qt object
      Melviren_UI_Toolkit.MenuBar.delete_melviren_qt_MenuBar(m_pMenuBar);

      // The native delete runs while m_pMenuBar still holds the pointer, and base.Dispose is
      // called after it.
      base.Dispose(explicitCall);
    }

    #region MenuBar

    public Interfaces.IMenuBarMenuCollection Items
    {
      get
      {
        // The same collection object is returned on every call; it is created in the constructor.
        return m_menuCollection;
      }
    }

    #endregion

    #region QT helper classes

    /// <summary>
    /// Holds only Menu entries and, unlike the entry collection in Menu, sets no owner on the menus
    /// it attaches.
    /// </summary>
    class MenuBarMenuCollection : QtToolkitList<Interfaces.IMenu, Menu>, Interfaces.IMenuBarMenuCollection
    {
      public MenuBarMenuCollection(MenuBar owner)
      {
        m_menuBar = owner;
      }

      #region Specializations of methods from Microsoft's Base Class Library

      protected override void AddItem(Menu item)
      {
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_addMenu(m_menuBar.InternalQtControl, item.InternalObject);
      }

      protected override void InsertItem(int index, Menu item)
      {
        // The managed index is passed to native code unchanged.
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_insertMenu(m_menuBar.InternalQtControl, item.InternalObject, index);
      }

      protected override void RemoveItemAt(int index)
      {
        // Reads the entry at index from _items and casts it to Menu to get the native pointer to
        // detach.
        Melviren_UI_Toolkit.MenuBar.melviren_qt_MenuBar_removeMenu(m_menuBar.InternalQtControl, ((Menu)_items[index]).InternalObject);
      }

      #endregion

      #region Specializations of other methods
      public new Interfaces.IMenu this[int index]
      {
        get
        {
          return _items[index];
        }
      }
      #endregion

      /// <summary>
      /// The bar whose native pointer every call uses.
      /// </summary>
      private MenuBar m_menuBar;
    }

    #endregion

    #region Private variables
    private IntPtr                          m_pMenuBar;
    private Interfaces.IMenuBarCallback     m_callbackObj;
    private MenuBarMenuCollection           m_menuCollection;
    #endregion
  }
}
