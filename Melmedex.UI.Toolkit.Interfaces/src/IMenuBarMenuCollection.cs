/*
 * List of IMenu entries for a menu bar, with indexed read.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuBarMenuCollection : IToolkitList<IMenu>
    {
        IMenu this[int index]
        {
            get;
        }
    }
}
