/*
 * Menu item receiver with one click event, outside the IControlCallback family.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuItemCallback
    {
        void OnMenuItemClick(MenuItemClickEventArgs args);
    }
}
