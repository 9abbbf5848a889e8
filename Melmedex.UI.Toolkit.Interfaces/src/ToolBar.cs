/*
 * Toolbar control and its item kinds: buttons, combo boxes, control hosts, drop-down buttons with
 * a menu, and separators. Every kind extends IToolBarItem, which adds read-only Bounds to
 * IDisposable and ITag. The bar lists the items in a collection with a read-only indexer.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IToolBar : IControl
  {
    IToolBarItemCollection Items { get; }

    void SetCallbackObject(IToolbarCallback obj);
  }

  public interface IToolBarButton : IDisposable, ITag, IToolBarItem
  {
    string Text { get; set; }
    string ToolTipText { get; set; }
    bool IsCheckable { get; set; }
    bool Checked { get; set; }
    bool Visible { get; set; }
    bool Enabled { get; set; }
    Drawing.IFont Font { get; set; }
    Drawing.IImage Image { get; set; }
    ToolBarButtonStyle ButtonStyle { get; set; }
    /// <summary>
    /// Write-only: button clicks are delivered through this delegate rather than through a callback
    /// object, and the delegate cannot be read back.
    /// </summary>
    ToolBarButtonClickEventDelegate ToolBarButtonClickEventDelegate { set; }
  }

  public interface IToolBarComboBox : IDisposable, ITag, IToolBarItem
  {
    string ToolTipText { get; set; }
    bool TextEditable { get; set; }
    bool Enabled { get; set; }
    bool Visible { get; set; }
    int SelectedIndex { get; set; }
    /// <summary>
    /// SelectedText is get-only; the selection changes through SelectedIndex.
    /// </summary>
    string SelectedText { get; }
    int Count { get; }
    /// <summary>
    /// Items are plain strings, managed by append, by index-based insert and by delete; Count gives
    /// the current number of items.
    /// </summary>
    void AddItem(string item);
    void InsertItem(int index, string item);
    void DeleteItemAt(int index);
    void Dispose();

    void SetCallbackObject(IToolBarComboBoxCallback obj);
  }

  public interface IToolBarComboBoxCallback
  {
    void OnCurrentSelectionChanged(ComboBoxSelectionChangedEventArgs args);
    void OnEditTextFinalized(ComboBoxEditTextFinalizedEventArgs args);
  }

  public interface IToolBarControlHost : IDisposable, ITag, IToolBarItem
  {
    string ToolTipText { get; set; }
    bool Enabled { get; set; }
    bool Visible { get; set; }
    void Dispose();
    /// <summary>
    /// The hosted control is the one passed to IUIFactory.newToolBarControlHost.
    /// </summary>
    void SetCallbackObject(IToolBarControlHostCallback obj);
  }

  public interface IToolBarDropDownButton : IDisposable, ITag, IToolBarItem
  {
    string Text { get; set; }
    string ToolTipText { get; set; }
    bool Visible { get; set; }
    bool Enabled { get; set; }
    Drawing.IFont Font { get; set; }
    Drawing.IImage Image { get; set; }
    ToolBarButtonStyle ButtonStyle { get; set; }
    /// <summary>
    /// Get-only, so the drop-down menu is reached and filled through IMenu rather than assigned.
    /// </summary>
    IMenu Menu { get; }
  }

  public interface IToolBarItem : IDisposable, ITag
  {
    /// <summary>
    /// Bounds is the one member every toolbar item shares beyond disposal and the tag.
    /// </summary>
    Melmedex.UI.Toolkit.Drawing.Rectangle Bounds { get; }
  }

  public interface IToolBarItemCollection : IToolkitList<IToolBarItem>
  {
    IToolBarItem this[int index] { get; }
  }

  public interface IToolBarSeparator : IDisposable, ITag, IToolBarItem
  {
    bool Visible { get; set; }
  }

}
