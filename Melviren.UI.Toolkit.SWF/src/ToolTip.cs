using System;
using System.Windows.Forms;
using System.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
  /// <summary>
  /// SWF implementation of ToolTip. Implements IToolTip
  /// </summary>
  public class ToolTip : IToolTip
  {
    /// <summary>
    /// Internal tool tip object
    /// </summary>
    System.Windows.Forms.ToolTip _toolTip;
    /// <summary>
    /// Tag
    /// </summary>
    private object _tag;
    /// <summary>
    /// Parent window
    /// </summary>
    IWin32Window _parentWindow;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ToolTip()
    {
      _toolTip = new System.Windows.Forms.ToolTip();
      _toolTip.Popup += new PopupEventHandler(_toolTip_Popup);
      // The native Tag points back to this wrapper. The public Tag property is separate storage
      // for applications.
      _toolTip.Tag = this;
    }

    /// <summary>
    /// Handler for Popup listener
    /// </summary>
    private void _toolTip_Popup(object sender, PopupEventArgs e)
    {
      // Width adjustment for each popup is left to Control.AdjustToolTipWidth.
      Control.AdjustToolTipWidth(e);
    }

    /// <summary>
    /// Tag object for applications to use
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
    /// Show tool tip, given the display string, parent control and the point to display at
    /// </summary>
    public void Show(string text, IControl parent, Melmedex.UI.Toolkit.Drawing.Point pt)
    {
      Control ctrl = parent as Control;
      if (ctrl == null) 
      { 
        throw new ArgumentException("Type mismatch. Incorrect Control type.");
      }
      // Kept so that Hide targets the window that showed the tip last.
      _parentWindow = ctrl.InternalSWFControl;

      int x = pt.X;
      int y = pt.Y;
      System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursor.Current;

      if (cursor != null)
      {
        // Moves the tip below the cursor image. Example: cursor height 32 and hot spot Y 0 give y
        // + 32. Without a current cursor, pt is used as given.
        y += cursor.Size.Height - cursor.HotSpot.Y;
      }

      // The duration is in milliseconds, so the tip hides itself after 20 seconds.
      _toolTip.Show(text, _parentWindow, new Point(x, y), 20000);
    }

    /// <summary>
    /// Hide tool tip
    /// </summary>
    public void Hide()
    {
      if (_parentWindow == null)
      {
        // Nothing has been shown yet, so there is no window to hide the tip from.
        return;
      }
      _toolTip.Hide(_parentWindow);
    }
  }
}
