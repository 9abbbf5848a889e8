using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public abstract class MenuEntity : DisposableObject, Interfaces.IMenuEntity
  {
    /// <summary>
    /// Gets or sets an arbitrary object associated with this entity.
    /// </summary>
    public object Tag
    {
      get
      {
        return m_tag;
      }

      set
      {
        // Tag is kept only on the managed side and is never passed to Qt.
        m_tag = value;
      }
    }
    /// <summary>
    /// The finalizer calls the derived Dispose(false) override, so each entity releases its native
    /// object even when client code never disposes it.
    /// </summary>
    ~MenuEntity()
    {
      // Ensure that the control is destroyed if it was not explicitly
      // destroyed by client code.
      Dispose(false);
    }

    private object m_tag;
  }
}
