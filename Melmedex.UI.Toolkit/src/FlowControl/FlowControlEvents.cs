namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// Event handler delegate type for the FlowControl context menu event.
    /// </summary>
    public delegate void FlowControlContextMenuEventDelegate(object sender, FlowControlContextMenuEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a block has been moved in the FlowControl.
    /// </summary>
    public delegate void FlowControlBlockMovedEventDelegate(object sender, FlowControlBlockMovedEventArgs args);
}
