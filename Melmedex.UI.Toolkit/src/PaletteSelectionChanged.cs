namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when the selection in a Palette has changed.
    /// </summary>
    public delegate void PaletteSelectionChangedEventDelegate(object sender, PaletteSelectionChangedEventArgs args);
}
