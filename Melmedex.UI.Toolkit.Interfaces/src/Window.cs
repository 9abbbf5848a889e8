/*
 * Top-level window with title, icon, style, topmost flag, window state, native handle and client
 * size. Child controls go in through Add, and a menu bar and toolbar are created with AddMenuBar
 * and AddToolBar. Its callback extends IControlCallback with activation, deactivation and close
 * notifications.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IWindow : IControl, Interfaces.IControl3DConnexion
  {
    /// <summary>
    /// The platform window handle, exposed as an IntPtr.
    /// </summary>
    IntPtr WindowHandle { get; }
    string Text { get; set; }
    Drawing.IIcon Icon { get; set; }
    DialogStyle Style { get; set; }
    bool TopMost { get; set; }
    WindowState WindowState { get; set; }

    bool HideWhenMinimized { get; set; }

    /// <summary>
    /// Get-only: the menu bar comes from AddMenuBar rather than being assigned here.
    /// </summary>
    IMenuBar MenuBar { get; }

    IStatusBar StatusBar { get; }

    Melmedex.UI.Toolkit.Drawing.Size ClientSize { get; set; }

    void Add(IControl ctrl);

    IMenuBar AddMenuBar();

    IToolBar AddToolBar();

    void SetCallbackObject(IWindowCallback obj);

    void Close();

    /// <summary>
    /// Forces a resize and reposition of the window.
    /// </summary>
    void JiggleWindowSize();
  }

  public interface IWindowCallback : IControlCallback
  {
    void OnActivated(EventArgs args);
    void OnDeactivated(EventArgs args);
    /// <summary>
    /// The close notification carries WindowCloseEventArgs rather than plain EventArgs, unlike the
    /// activation pair above it.
    /// </summary>
    void OnClose(WindowCloseEventArgs args);
  }
}
