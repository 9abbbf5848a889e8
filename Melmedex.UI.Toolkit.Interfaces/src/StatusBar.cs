/*
 * Status bar control and the item kinds it holds: buttons, labels, progress bars, caller-drawn
 * user items and hosts for other controls. Every item kind extends IStatusBarItem, which adds its
 * parent bar and a disposed flag to IDisposable and ITag. The bar exposes its items through an
 * IToolkitList-based collection with a read-only indexer, and the item objects themselves come
 * from IUIFactory.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IStatusBar : IControl
  {
    /// <summary>
    /// Get-only: the item collection is changed through its own members and cannot be replaced.
    /// </summary>
    IStatusBarItemCollection Items { get; }
    bool ShowGrip { get; set; }

    void SetCallbackObject(IStatusBarCallback obj);
  }

  public interface IStatusBarButton : IStatusBarItem
  {
    /// <summary>
    /// The button is the only item kind in this file that reports through a .NET event rather than
    /// a callback object.
    /// </summary>
    event EventHandler Click;

    bool CanSelect { get; }
    bool Checked { get; set; }
    CheckState CheckState { get; set; }
    bool Enabled { get; set; }
    Drawing.IFont Font { get; set; }
    Utilities.Color ForeColor { get; set; }
    Utilities.Color BackColor { get; set; }
    Drawing.IImage Image { get; set; }
    object Tag { get; set; }
    string Text { get; set; }
    bool Visible { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    Melmedex.UI.Toolkit.Drawing.Size Size { get; set; }
  }

  public interface IStatusBarControlHost : IStatusBarItem
  {
    /// <summary>
    /// Get-only: the hosted control is fixed when IUIFactory.newStatusBarControlHost creates the
    /// host around it.
    /// </summary>
    IControl Control { get; }
  }

  public interface IStatusBarItem : IDisposable, ITag
  {
    IStatusBar Parent { get; }
    /// <summary>
    /// Items are disposable on their own, so IsDisposed lets holders check an item before using it.
    /// </summary>
    bool IsDisposed { get; }
  }

  public interface IStatusBarItemCollection : IToolkitList<IStatusBarItem>
  {
    IStatusBarItem this[int index] { get; }
  }

  public interface IStatusBarLabel : IStatusBarItem
  {
    string Text { get; set; }
    Drawing.IFont Font { get; set; }
    Utilities.Color BackColor { get; set; }
    Utilities.Color ForeColor { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    Melmedex.UI.Toolkit.Drawing.Size Size { get; set; }
    Drawing.IImage Image { get; set; }
  }

  public interface IStatusBarProgressBar : IStatusBarItem
  {
    int Minimum { get; set; }
    int Maximum { get; set; }
    int Value { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    Melmedex.UI.Toolkit.Drawing.Size Size { get; set; }
    bool Visible { get; set; }

  }

  /// <summary>
  /// Item drawn by the caller. Its callback receives OnPaint and the mouse events, and Invalidate
  /// asks for a repaint.
  /// </summary>
  public interface IStatusBarUserItem : IStatusBarItem
  {
    int Width { get; set; }
    int Height { get; set; }
    Melmedex.UI.Toolkit.Drawing.Size Size { get; set; }
    Drawing.IFont Font { get; set; }
    Utilities.Color BackColor { get; set; }
    Utilities.Color ForeColor { get; set; }
    void Invalidate();
    bool Spring { get; set; }

    void SetCallbackObject(IStatusBarUserItemCallback obj);
  }

  /// <summary>
  /// Unlike most callback interfaces here, this one does not extend IControlCallback, so it
  /// declares the mouse and paint members itself.
  /// </summary>
  public interface IStatusBarUserItemCallback
  {
    void OnMouseEnter(EventArgs args);
    void OnMouseLeave(EventArgs args);
    void OnMouseDown(MouseEventArgs args);
    void OnMouseUp(MouseEventArgs args);
    void OnMouseMove(MouseEventArgs args);
    void OnDoubleClick(EventArgs args);
    void OnPaint(PaintEventArgs args);
  }
}
