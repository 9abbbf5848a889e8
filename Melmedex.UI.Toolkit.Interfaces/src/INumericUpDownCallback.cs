/*
 * Spin control event receiver that adds OnValueChanged.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface INumericUpDownCallback : IControlCallback
    {
        void OnValueChanged(NumericUpDownValueChangedEventArgs args);
    }
}
