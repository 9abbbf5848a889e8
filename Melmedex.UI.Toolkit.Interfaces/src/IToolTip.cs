/*
 * Tooltip shown with given text at a point for a parent control, and hidden again by Hide.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IToolTip
  {
    object Tag { get; set; }
    void Show(string text, IControl parent, Melmedex.UI.Toolkit.Drawing.Point pt);
    void Hide();
  }
}
