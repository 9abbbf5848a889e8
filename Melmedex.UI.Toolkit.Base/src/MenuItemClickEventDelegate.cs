using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used for MenuItemClick event when a menu item is clicked.
    /// </summary>
    [Published]
    public delegate void MenuItemClickEventDelegate(object sender, MenuItemClickEventArgs args);
}
