namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// HelpProviderType
    /// In 14SP, we support two help provider types, default provider and user defined provider
    /// </summary>
    public enum HelpProviderType
    {
        /// <summary>
        /// Value 0 is the default provider.
        /// </summary>
        defaultHelpProvider = 0,
        ACTUserDefinedCustomProvider = 1
    }
}
