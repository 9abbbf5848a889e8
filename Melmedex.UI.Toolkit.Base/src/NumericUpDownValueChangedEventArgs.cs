/*
 * Carries the numeric up-down control's value as an integer, set at construction and read-only to
 * handlers.
 */
namespace Melmedex.UI.Toolkit
{
    public class NumericUpDownValueChangedEventArgs : System.EventArgs
    {
        private int _value;
        public NumericUpDownValueChangedEventArgs(int value)
        {
            _value = value;
        }
        public int Value
        {
            get { return _value; }
        }
    }
}
