/*
 * Scrollable container for one child control given through SetControl. Each axis has its own
 * scroll bar policy and its own stretch policy, and each stretch policy comes with maximum
 * compression and stretch amounts.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IScrollArea : IControl
  {
    ScrollBarPolicy VScrollPolicy { get; set; }
    ScrollBarPolicy HScrollPolicy { get; set; }

    StretchPolicy VStretchPolicy { get; set; }
    int VMaximumCompression { get; set; }
    int VMaximumStretch { get; set; }

    StretchPolicy HStretchPolicy { get; set; }
    int HMaximumCompression { get; set; }
    int HMaximumStretch { get; set; }

    BorderStyle BorderStyle { get; set; }

    void SetControl(IControl ctrl);

    void SetCallbackObject(IScrollAreaCallback obj);
  }
}
