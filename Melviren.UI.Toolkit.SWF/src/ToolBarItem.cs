using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
  using SWF = System.Windows.Forms;

  /// <summary>
  /// Abstract class for all tool bar items
  /// </summary>
  public abstract class ToolBarItem : IToolBarItem
  {
    #region Private Fields

    /// <summary>
    /// Tag
    /// </summary>
    private object _tag;

    #endregion

    #region Public Property

    /// <summary>
    /// Tag
    /// </summary>
    public object Tag
    {
      get
      {
        return _tag;
      }
      set
      {
        _tag = value;
      }
    }

    /// <summary>
    /// Bounds
    /// </summary>
    public Rectangle Bounds
    {
      get
      {
        // Converted from the native item on every read. The rectangle is in the coordinates of the
        // strip that owns the item.
        return DrawingFunctions.ConvertSDRectangle(InternalToolStripItem.Bounds);
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      // Disposes the single native item the subclass exposes, including any control it hosts.
      InternalToolStripItem.Dispose();
    }
    #endregion

    #region Internal Properties

    /// <summary>
    /// Abstract property to expose SWF object for the concrete class
    /// </summary>
    internal abstract SWF.ToolStripItem InternalToolStripItem { get; }

    #endregion
  }
}
