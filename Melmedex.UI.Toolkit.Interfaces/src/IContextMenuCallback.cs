namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// Declares no members beyond those of IMenuCallback.
    /// </summary>
    public interface IContextMenuCallback : IMenuCallback
    {
    }
}
