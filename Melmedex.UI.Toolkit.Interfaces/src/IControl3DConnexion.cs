namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// The per-control counterpart of IMelviren3DConnexion that adds a commands target. Active
    /// targets are changed through setter methods, not properties.
    /// </summary>
    public interface IControl3DConnexion
    {
        bool Connect3D(ISupport3DMotion motionControl, ISupport3DButtons buttonControl, ISupport3DCommands commandControl);
        void Disconnect3D();

        bool IsConnected3D
        {
            get;
        } 

        void SetActive3DMotionControl(ISupport3DMotion control);
        void SetActive3DButtonsControl(ISupport3DButtons control);

        void Grab3D();
        void Release3D();
    }
}
