/*
 * Tabbed container. Each ITab holds one control set through SetControl, plus a caption and an
 * optional image. The control keeps tabs in an ITabCollection, and the selection can be read or
 * set either by index or by tab object. The callback reports selection changes.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITab : IControl
  {
    string Text { get; set; }
    Drawing.IImage Image { get; set; }

    void SetControl(IControl control);

    void SetCallbackObject(ITabCallback obj);
  }

  public interface ITabCollection : IToolkitList<ITab>
  {
    /// <summary>
    /// Unlike the status bar and toolbar collections, this indexer has a setter, so a tab can be
    /// assigned at a position.
    /// </summary>
    ITab this [int index] { get; set; }
  }

  public interface ITabControl : IControl
  {
    ITabCollection Tabs { get; }
    TabAlignment TabAlignment { get; set; }
    int SelectedIndex { get; set; }
    ITab SelectedTab { get; set; }

    Melmedex.UI.Toolkit.Drawing.Rectangle GetTabRect(int index);

    void SetCallbackObject(ITabControlCallback obj);
  }

  public interface ITabControlCallback : IControlCallback
  {
    void OnSelectedTabChanged(SelectedTabChangedEventArgs args);
  }
}
