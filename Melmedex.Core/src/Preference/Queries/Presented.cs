namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The presentation hints a preference carries for the preferences dialog.</summary>
    public enum Presented
    {
        Indentation
    }
}
