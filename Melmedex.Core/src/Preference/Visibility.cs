namespace Melmedex.Core.Preference
{
    /// <summary>How a preference or a preference category is shown in the preferences dialog.</summary>
    public enum Visibility
    {
        Normal,
        Enabled,
        Disabled,
        Hidden
    }
}
