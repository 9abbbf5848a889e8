namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when a Palette has detected a mouse click down on one of its child controls.
    /// </summary>
    public delegate void PaletteItemMouseClickEventDelegate(object sender, PaletteItemMouseClickEventArgs args);
}
