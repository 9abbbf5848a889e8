namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for Control events.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public delegate void ControlEventDelegate(object sender, ControlEventArgs args);
}
