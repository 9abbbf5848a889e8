namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when a palette is about to display context menu.
    /// </summary>
    public delegate void PaletteContextMenuEventDelegate(object sender, PaletteContextMenuEventArgs args);
}
