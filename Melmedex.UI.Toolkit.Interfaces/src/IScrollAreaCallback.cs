namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// Declares no members beyond those of IControlCallback.
    /// </summary>
    public interface IScrollAreaCallback : IControlCallback
    {
    }
}
