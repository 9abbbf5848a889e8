/*
 * Numeric spin control with alignment, Minimum, Maximum, Step and Value, all four numbers as int.
 * Value changes go to an INumericUpDownCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface INumericUpDown : IControl, System.IDisposable, ITag
    {
        HorizontalAlignment Alignment
        {
            get;
            set;
        }
        int Minimum
        {
            get;
            set;
        }

        int Maximum
        {
            get;
            set;
        }

        int Step
        {
            get;
            set;
        }

        int Value
        {
            get;
            set;
        }

        void SetCallbackObject(INumericUpDownCallback obj);
    }
}
