/*
 * Menu entity with only visibility and a Tag, kept among menu items.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuSeparator : IMenuEntity, ITag
    {
        bool Visible
        {
            get;
            set;
        }

        object Tag
        {
            get;
            set;
        }

    }
}
