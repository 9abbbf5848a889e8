namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Receives the button presses of a 3D input device.
    /// </summary>
    public interface ISupport3DButtons
    {
        void On3DButtonPress(int keycode);
        void On3DButtonRelease(int keycode);
    }
}
