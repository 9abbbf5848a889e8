namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Receives the commands of a 3D input device.
    /// </summary>
    public interface ISupport3DCommands
    {
        void OnCommand(int command);
    }
}
