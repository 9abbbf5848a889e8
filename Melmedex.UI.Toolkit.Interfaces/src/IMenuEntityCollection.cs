/*
 * List of menu entities, such as items, separators or menus, with indexed read.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuEntityCollection : IToolkitList<IMenuEntity>
    {
        IMenuEntity this[int index]
        {
            get;
        }
    }
}
