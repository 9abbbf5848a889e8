/*
 * Progress bar control with int Value, Minimum and Maximum, and an IProgressBarCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IProgressBar : IControl, System.IDisposable, ITag
    {
        int Value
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

        void SetCallbackObject(IProgressBarCallback obj);
    }
}
