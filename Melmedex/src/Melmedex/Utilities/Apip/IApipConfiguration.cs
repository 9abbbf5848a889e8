namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// APIP configuration interface.
    /// </summary>
    public interface IApipConfiguration
    {
        /// <summary>
        /// True if APIP can be turned on by user by default, i.e.:
        /// a) The APIP is not enabled globally by user (default APIP configuration file is not found)  and 
        /// b) The APIP is enabled globally (file is found).
        /// </summary>
        bool IsAllowedByGlobalConfiguration { get; }

        /// <summary>
        /// True if APIP is supported in the current Region. <see cref="ApipManager"/> will not use
        /// APIP services if this property returns false.
        /// </summary>
        bool IsAllowedInRegion { get; }

        /// <summary>
        /// True if APIP is enabled by the user.
        /// </summary>
        bool IsEnabledByUser { get; }

        /// <summary>
        /// True if there is a user setting (file) for APIP.
        /// </summary>
        bool HasUserConfiguration { get; }

        /// <summary>
        /// Saves the user setting of APIP.
        /// </summary>
        /// <param name="isEnabled">True if APIP has been enabled.</param>
        void SaveUserSetting(bool isEnabled);

        /// <summary>
        /// Indicated whether to show "APIP: Enabled" as True or False in the APIP dialog.
        /// If APIP is enabled by the user using region, it should be disabled.
        /// </summary>
        bool ShowAsEnabledInDialog { get; }

        /// <summary>
        /// Non-published string representation of analytics (data collection) server URL .
        /// This property also determines the URL scheme (http/s), domain name, 
        /// port number, and optionally a path (if applicable).
        /// </summary>
        string AnalyticsServerUrl { get; }
    }
}
