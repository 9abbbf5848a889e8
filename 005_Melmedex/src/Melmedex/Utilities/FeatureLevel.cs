namespace Melmedex.Utilities
{
    /// <summary>
    /// The release level of a feature, as the "level" attribute of a features XML file names it.
    /// </summary>
    public enum FeatureLevel
    {
        Off,
        Release,
        Beta,
        Development
    }
}
