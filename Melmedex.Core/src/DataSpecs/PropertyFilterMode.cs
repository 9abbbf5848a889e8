namespace Melmedex.Core.DataSpecs
{
    /// <summary>Which properties a view shows; a spec whose filter is below the view's mode is hidden.</summary>
    public enum PropertyFilterMode
    {
        ProductSystem,
        Configuration
    }
}
