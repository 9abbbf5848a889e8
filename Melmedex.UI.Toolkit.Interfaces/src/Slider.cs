/*
 * Slider control with orientation, an integer range, tick interval and style, and a Position.
 * Movement is reported to the callback through OnSliderMoved.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ISlider : IControl
  {
    Orientation Orientation { get; set; }
    int Minimum { get; set; }
    int Maximum { get; set; }
    int TickInterval { get; set; }
    TickStyle TickStyle { get; set; }
    int Position { get; set; }

    void SetCallbackObject(ISliderCallback obj);
  }

  public interface ISliderCallback : IControlCallback
  {
    void OnSliderMoved(SliderMovedEventArgs args);
  }
}
