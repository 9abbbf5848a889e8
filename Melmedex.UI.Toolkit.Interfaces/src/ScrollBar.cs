/*
 * Scroll bar control with a value, a minimum and maximum, and small and large steps. Its callback
 * separates OnValueChanged from OnScroll.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IScrollBar : IControl
  {
    int Value { get; set; }
    int Minimum { get; set; }
    int Maximum { get; set; }
    int SmallChange { get; set; }
    int LargeChange { get; set; }

    void SetCallbackObject(IScrollBarCallback obj);
  }

  public interface IScrollBarCallback : IControlCallback
  {
    void OnValueChanged(ScrollBarValueChangedEventArgs args);
    void OnScroll(ScrollBarScrollEventArgs args);
  }

}
