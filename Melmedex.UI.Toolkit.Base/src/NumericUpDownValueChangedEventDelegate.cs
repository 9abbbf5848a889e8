namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate a change in the numerical value of the NumericUpDown.
    /// </summary>
    public delegate void NumericUpDownValueChangedEventDelegate(object sender, NumericUpDownValueChangedEventArgs args);
}
