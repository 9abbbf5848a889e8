/*
 * Application-wide contract for running and quitting, pumping pending events with DoEvents, and
 * reporting input state (mouse buttons, modifier keys, double-click interval, wheel scroll lines).
 * It also exposes the focused control, the active window and the top-level controls, and maps a
 * Point to a control with GetControlAtPoint. It is disposable and raises UnhandledException and
 * OnIdle.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IApplication : System.IDisposable
    {
        void Run();
        void Quit();
        void DoEvents();
        int DoubleClickInterval
        {
            get;
        }

        int WheelScrollLines
        {
            get;
        }

        IControl FocusedControl
        {
            get;
        }

        IControl[] TopLevelControls
        {
            get;
        }

        MouseButton MouseButtons
        {
            get;
        }

        Keys ModifierKeys
        {
            get;
        }


        IControl ActiveWindow
        {
            get;
        }

        IControl GetControlAtPoint(Point point);

        event UnhandledExceptionHandler UnhandledException;
        event IdleHandler OnIdle;
    }
}
