using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.SWF
{
  using SWF = System.Windows.Forms;

  /// <summary>
  /// Tool bar separator. Implements IToolBarSeparator
  /// </summary>
  public class ToolBarSeparator : ToolBarItem, IToolBarSeparator
  {
    #region Private Fields
    /// <summary>
    /// SWF tool strip separator
    /// </summary>
    private SWF.ToolStripSeparator _separator;

    #endregion

    #region C'tors
    /// <summary>
    /// Constructor.
    /// </summary>
    public ToolBarSeparator()
    {
      // A separator raises no events and needs no callback, only a Tag and visibility.
      _separator = new SWF.ToolStripSeparator();
      // Back-reference through which ToolBarItemCollection finds this wrapper. An untagged
      // separator would be invisible to Count and the indexer.
      _separator.Tag = this;
    }

    #endregion

    #region Public Property

    /// <summary>
    /// Visible
    /// </summary>
    public bool Visible
    {
      get
      {
        return _separator.Visible;
      }
      set
      {
        _separator.Visible = value;
      }
    }

    #endregion

    #region Internal Properties
    /// <summary>
    /// Internal object
    /// </summary>
    internal SWF.ToolStripSeparator InternalObject
    {
      get
      {
        return _separator;
      }
    }

    /// <summary>
    /// Internal tool strip item 
    /// </summary>
    internal override SWF.ToolStripItem InternalToolStripItem
    {
      get 
      {
        return InternalObject;
      }
    }
    #endregion
  }
}
