namespace Melmedex.UI.Toolkit
{
    // The palette hit-test result.
    enum PaletteHitResult
    {
        /// <summary>
        /// None is member 0, so a default-initialized result means nothing was hit.
        /// </summary>
        None,
        Header,
        ExpansionBox,
        Item
    }
}
