/*
 * Two-pane split control. Each pane gets one control through SetPanel1 or SetPanel2 along with a
 * panelFixed flag, the divider is placed by SplitPercent, and either pane can be collapsed. The
 * callback hears OnSplitterMoving.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ISplitContainer : IControl
  {
    void SetPanel1(IControl ctrl, bool panelFixed);
    void SetPanel2(IControl ctrl, bool panelFixed);
    float SplitPercent { get; set; }
    BorderStyle BorderStyle { get; set; }
    bool Panel1Collapsed { get; set; }
    bool Panel2Collapsed { get; set; }

    void SetCallbackObject(ISplitContainerCallback obj);
  }

  public interface ISplitContainerCallback : IControlCallback
  {
    void OnSplitterMoving(SplitContainerSplitterMovingEventArgs args);
  }
}
