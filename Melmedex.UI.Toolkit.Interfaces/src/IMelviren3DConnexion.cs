/*
 * Connect takes one ISupport3DMotion and one ISupport3DButtons target and returns a bool. The
 * contract also has Disconnect, IsConnected, and settable Active3DMotionControl and
 * Active3DButtonsControl to swap targets.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMelviren3DConnexion
    {
        bool Connect(ISupport3DMotion motionControl, ISupport3DButtons buttonControl);
        void Disconnect();

        bool IsConnected
        {
            get;
        }

        ISupport3DMotion Active3DMotionControl
        {
            get;
            set;
        }

        ISupport3DButtons Active3DButtonsControl
        {
            get;
            set;
        }
    }
}
