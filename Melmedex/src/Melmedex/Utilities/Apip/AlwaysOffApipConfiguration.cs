using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// Default configuration for In-App and In-Composite. Applications might set the configuration with
    /// <see cref="ApplicationConfiguration"/>
    /// </summary>
    public class AlwaysOffApipConfiguration : IApipConfiguration
    {
        /// <summary>
        /// APIP is always disallowed inside the In-App and In-Composite.
        /// </summary>
        public bool IsAllowedByGlobalConfiguration
        {
            // These results are constant, whatever files, features or saved settings exist.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// APIP is always disallowed inside the In-App and In-Composite.
        /// </summary>
        public bool IsAllowedInRegion
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// APIP is always disallowed inside the In-App and In-Composite.
        /// </summary>
        public bool IsEnabledByUser
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// APIP is always disallowed inside the In-App and In-Composite.
        /// </summary>
        public bool HasUserConfiguration
        {
            get
            {
                // Stays false even after SaveUserSetting, because that method stores nothing.
                return false;
            }
        }

        /// <summary>
        /// APIP is always disallowed inside the In-App and In-Composite.
        /// </summary>
        public void SaveUserSetting(bool isEnabled)
        {
        }

        /// <summary>
        /// APIP is always disabled inside the In-App and In-Composite.
        /// </summary>
        public bool ShowAsEnabledInDialog
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Empty, in keeping with every allow check here returning false.
        /// </summary>
        public string AnalyticsServerUrl
        {
            get { return string.Empty; }
        }
    }
}
