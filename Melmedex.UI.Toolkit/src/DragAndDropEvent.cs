namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for drag events.
    /// </summary>
    public delegate void DragEventDelegate(object sender, DragEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a drag-and-drop operation has completed.
    /// </summary>
    public delegate void DragDropCompletedEventDelegate(object sender, DragDropCompletedEventArgs args);
}
