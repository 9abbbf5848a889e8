namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for TreeView events.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void TreeViewEventDelegate(object sender, TreeViewEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a TreeView is about to display context menu.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void TreeViewContextMenuEventDelegate(object sender, TreeViewContextMenuEventArgs args);
}
