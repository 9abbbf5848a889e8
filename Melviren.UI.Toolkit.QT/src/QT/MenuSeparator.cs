using System;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// Implementation of the Qt Menu Separator.
  ///
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class MenuSeparator : MenuEntity, Interfaces.IMenuSeparator
  {
    internal MenuSeparator()
    {
      // _deletedDel is handed to the shim together with the new native separator.
      m_pSeparator = Melviren_UI_Toolkit.MenuSeparator.new_melviren_qt_MenuSeparator(_deletedDel);
      InitializeDisposableObject();
    }

    /// <summary>
    /// Returns the internal pointer to the separator contained within the Qt subsystem.
    /// </summary>
    internal IntPtr InternalObject
    {
      // There is no disposal check, so after disposal this returns IntPtr.Zero instead of
      // throwing.
      get { return m_pSeparator; }
    }

    /// <inheritdoc cref="Interfaces.IMenuSeparator">
    /// 
    /// </inheritdoc>
    public bool Visible
    {
      get
      {
        CheckDisposed();
        bool isVisible;
        // Visibility is read from Qt on every call. Nothing is cached.
        Melviren_UI_Toolkit.MenuSeparator.melviren_qt_MenuSeparator_get_Visible(m_pSeparator, out isVisible);
        return isVisible;
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.MenuSeparator.melviren_qt_MenuSeparator_set_Visible(m_pSeparator, value);
      }
    }

    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return m_pSeparator;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      m_pSeparator = IntPtr.Zero;
    }

    /// <inheritdoc />
    protected override void Dispose(bool explicitCall)
    {
      // This guard makes the native delete run at most once.
      if (IsDisposed)
      {
        return;
      }

      // In C++, destroys the unmanaged object which in turn destroys the qt object
      Melviren_UI_Toolkit.MenuSeparator.delete_melviren_qt_MenuSeparator(m_pSeparator);

      base.Dispose(explicitCall);
    }

    #region Private variables
    private IntPtr m_pSeparator;
    #endregion
  }
}
