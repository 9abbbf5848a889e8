using System;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC.LayoutEngine;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// Qt specific implementation of the LayoutEngine interface <see cref="Interfaces.ILayoutEngine" />.
  ///
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class LayoutEngine : DisposableObject, Interfaces.ILayoutEngine
  {
    /// <summary>
    /// Creates a new instance of the Qt LayoutEngine class <see cref="LayoutEngine" />
    /// </summary>
    public LayoutEngine() : base()
    {
      m_pLayoutEngine = Melviren_UI_Toolkit.new_melviren_qt_LayoutEngine(_deletedDel);
      // The delegate is kept in a field so the GC cannot collect it while native code still holds
      // its function pointer.
      m_layoutEventDel = new Melviren_UI_Toolkit.melviren_qt_LayoutEngine_layoutEvent(Layout);
      Melviren_UI_Toolkit.melviren_qt_LayoutEngine_setLayoutEventCallback(m_pLayoutEngine, m_layoutEventDel);

      // The layout callback is registered before the disposable-object setup.
      InitializeDisposableObject();
    }

    /// <summary>
    /// Finalizer called by the GC, which releases the unmanaged layout engine
    /// if it was not disposed explicitly.
    /// </summary>
    ~LayoutEngine()
    {
      // Ensure that the control is destroyed if it was not explicitly
      // destroyed by client code.
      Dispose(false);
    }

    #region Other Members
    /// <summary>
    /// The callback may be replaced or cleared with null at any time. There is no disposal check.
    /// </summary>
    public void SetCallbackObject(Interfaces.ILayoutEngineCallback obj)
    {
      m_callback = obj;
    }
    #endregion

    /// <summary>
    /// Returns the internal pointer to the LayoutEngine contained within the Qt subsystem.
    /// </summary>
    internal IntPtr InternalObject
    {
      get { return m_pLayoutEngine; }
    }

    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return m_pLayoutEngine;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      m_pLayoutEngine = IntPtr.Zero;
    }

    /// <inheritdoc />
    protected override void Dispose(bool explicitCall)
    {
      // This guard makes the native delete run at most once, whether disposal is explicit or comes
      // from the finalizer.
      if (IsDisposed)
      {
        return;
      }

      // In C++, destroys the unmanaged object which in turn destroys the qt object
      Melviren_UI_Toolkit.delete_melviren_qt_LayoutEngine(m_pLayoutEngine);

      base.Dispose(explicitCall);
    }

    #region Private functions
    /// <summary>
    /// Native code calls this when a layout is requested. Without a callback, the request is
    /// ignored.
    /// </summary>
    protected virtual void Layout()
    {
      if (m_callback != null)
      {
        m_callback.Layout();
      }
    }

    #endregion

    #region Private variables
    private IntPtr                              m_pLayoutEngine;
    private Interfaces.ILayoutEngineCallback m_callback;
    private Melviren_UI_Toolkit.melviren_qt_LayoutEngine_layoutEvent m_layoutEventDel;
    #endregion
  }
}
