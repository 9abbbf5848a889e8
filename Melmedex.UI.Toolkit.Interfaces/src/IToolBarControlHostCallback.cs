namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// Declares no members and, unlike the other callbacks here, extends no interface.
    /// </summary>
    public interface IToolBarControlHostCallback
    {
    }
}
