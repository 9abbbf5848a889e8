namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// An entry of a menu: a menu, a menu item or a separator.
    /// </summary>
    public interface IMenuEntity : ITag
    {
    }
}
