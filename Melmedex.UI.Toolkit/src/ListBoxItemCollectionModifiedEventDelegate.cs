namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when a ListBox item collection modifying 
    /// operation completes.
    /// </summary>
    public delegate void ListBoxItemCollectionModifiedEventDelegate(object sender, ListBoxItemCollectionModifiedEventArgs args);
}
