namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Receives the motion of a 3D input device.
    /// </summary>
    public interface ISupport3DMotion
    {
        void OnMotion(Melviren3DMotionArgs args);
    }
}
