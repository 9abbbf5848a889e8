using System;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF
{
  using SWF = System.Windows.Forms;

  /// <summary>
  /// Tool bar control host. Implements IToolBarControlHost
  /// </summary>
  public class ToolBarControlHost : ToolBarItem, IToolBarControlHost
  {
    #region Private Fields

    /// <summary>
    /// Tool bar control host
    /// </summary>
    private SWF.ToolStripControlHost _controlHost;
    /// <summary>
    /// Callback object
    /// </summary>
    private IToolBarControlHostCallback _callbackObj;

    #endregion

    #region C'tors

    /// <summary>
    /// Constructor.
    /// </summary>
    public ToolBarControlHost(IControl iCtrl)
    {
      // Only the toolkit's own Control wrapper is accepted. Any other IControl, and null, throws
      // ArgumentException.
      Control ctrl = iCtrl as Control;
      if (ctrl == null)
      {
        throw new ArgumentException("Type mismatch. Incorrect Control type.");
      }

      // The host takes the wrapped native control, so disposing this item also disposes that
      // control.
      _controlHost = new SWF.ToolStripControlHost(ctrl.InternalSWFControl);
      // Back-reference used by ToolBarItemCollection to find this wrapper. Without it the item is
      // skipped by Count and enumeration.
      _controlHost.Tag = this;
    }

    #endregion

    #region Public Properties

    #region IToolBarControlHost Implementation
    /// <summary>
    /// Tool tip text
    /// </summary>
    public string ToolTipText
    {
      get
      {
        return _controlHost.ToolTipText;
      }
      set
      {
        _controlHost.ToolTipText = value;
      }
    }

    /// <summary>
    /// Enabled
    /// </summary>
    public bool Enabled
    {
      get
      {
        return _controlHost.Enabled;
      }
      set
      {
        _controlHost.Enabled = value;
      }
    }

    /// <summary>
    /// Visible
    /// </summary>
    public bool Visible
    {
      get
      {
        return _controlHost.Visible;
      }
      set
      {
        _controlHost.Visible = value;
      }
    }
    #endregion

    #endregion

    #region Public Methods

    #region IToolBarControlHost implementation

    /// <summary>
    /// Register a callback object that implements IToolBarControlHostCallback.
    /// </summary>
    public void SetCallbackObject(IToolBarControlHostCallback obj)
    {
      _callbackObj = obj;
    }

    #endregion

    #endregion
    #region Internal Properties

    /// <summary>
    /// Internal tool strip item 
    /// </summary>
    internal override SWF.ToolStripItem InternalToolStripItem
    {
      get 
      {
        return _controlHost;
      }
    }


    #endregion
  }
}
