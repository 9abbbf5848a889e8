namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// Event handler delegate type for when the selection in the FlowControl has changed.
    /// </summary>
    public delegate void FlowControlSelectionChangedEventDelegate(object sender, FlowControlSelectionChangedEventArgs args);
}
