namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when the selection in a TreeView has changed.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void TreeViewSelectionChangedEventDelegate(object sender, TreeViewSelectionChangedEventArgs args);
}
