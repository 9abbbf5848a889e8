namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// Event handler delegate type for paint events.
    /// </summary>
    public delegate void PaintEventDelegate(object sender, PaintEventArgs args);
}
