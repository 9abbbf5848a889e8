/*
 * Context help popup with the same Show and Hide shape as IToolTip. It adds entering and leaving a
 * help mode and a callback for clicked links.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IWhatsThis
  {
    object Tag { get; set; }
    void Show(string text, IControl parent, Melmedex.UI.Toolkit.Drawing.Point pt);
    void Hide();
    void EnterWhatsThisMode();
    void LeaveWhatsThisMode();

    void SetCallbackObject(IWhatsThisCallback obj);
  }

  public interface IWhatsThisCallback
  {
    void OnLinkClicked(WhatsThisLinkClickedEventArgs args);
  }
}
