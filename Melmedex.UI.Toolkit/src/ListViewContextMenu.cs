namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when a ListView is about to display context menu.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void ListViewContextMenuEventDelegate(object sender, ListViewContextMenuEventArgs args);
}
