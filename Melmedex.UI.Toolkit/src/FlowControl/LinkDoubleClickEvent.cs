namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// Event handler delegate type for when a link has been double clicked in the FlowControl.
    /// </summary>
    public delegate void LinkDoubleClickEventDelegate(object sender, LinkDoubleClickEventArgs args);
}
