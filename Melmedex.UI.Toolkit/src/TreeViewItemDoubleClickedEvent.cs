namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when a TreeView item has been double clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void TreeViewItemDoubleClickedEventDelegate(object sender, TreeViewItemDoubleClickedEventArgs args);
}
