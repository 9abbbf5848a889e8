/*
 * Notification-area icon with an icon, text, visibility, a write-only context menu and balloon
 * tips. The callback reports double clicks and the context menu opening.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ISystemTrayIcon
  {
    Drawing.IIcon Icon { get; set; }
    string Text { get; set; }
    bool Visible { get; set; }

    void SetCallbackObject(ISystemTrayIconCallback obj);

    /// <summary>
    /// Write-only: the menu can be assigned but not read back through this interface.
    /// </summary>
    IContextMenu ContextMenu { set; }

    void ShowBalloonTip(int timeOut, string tipTittle, string tipText,
                        SystemTrayBalloonTipIcon tipIcon);
  }

  public interface ISystemTrayIconCallback
  {
    void OnDoubleClick(MouseEventArgs args);
    void OnContextMenuOpening(EventArgs args);
  }
}
