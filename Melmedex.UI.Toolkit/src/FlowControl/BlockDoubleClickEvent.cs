namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// Event handler delegate type for when a block has been double clicked in the FlowControl.
    /// </summary>
    public delegate void BlockDoubleClickEventDelegate(object sender, BlockDoubleClickEventArgs args);
}
