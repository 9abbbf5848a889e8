/*
 * Event data for a menu item click; it holds no values and only signals the event.
 */
namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class MenuItemClickEventArgs : EventArgs
    {
        public MenuItemClickEventArgs()
        {}
    }
}
