namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when the selection in a ListBox has changed.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void ListBoxSelectionChangedEventDelegate(object sender, ListBoxSelectionChangedEventArgs args);
}
