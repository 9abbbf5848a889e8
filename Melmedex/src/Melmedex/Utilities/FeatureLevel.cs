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
        Development,
        // Other names for Beta and Development (the UI writes them so); declared last so that the first names stay
        // the ones printed.
        BetaDefault = Beta,
        DevelopmentOnly = Development
    }
}
