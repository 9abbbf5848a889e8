/*
 * Event data that carries one IControl. IControlCallback passes it to OnControlAdded and
 * OnControlRemoved.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class ControlEventArgs : EventArgs
    {
        private IControl _control;
        public ControlEventArgs(IControl control)
        {
            _control = control;
        }

        public IControl Control
        {
            get
            {
                return _control;
            }
        }
    }
}
