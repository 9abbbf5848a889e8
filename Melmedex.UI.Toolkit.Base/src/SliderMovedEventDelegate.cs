using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate a change in the value of the Slider.
    /// </summary>
    [Published]
    public delegate void SliderMovedEventDelegate(object sender, SliderMovedEventArgs args);
}
