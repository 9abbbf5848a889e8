/*
 * Holds a snapshot of the APIP settings. The constructor reads them once from a Configuration
 * built over the given files provider, and afterwards the properties return the stored values.
 * When the "Framework.APIP" feature is off nothing is copied: every flag stays false,
 * AnalyticsServerUrl stays null, and SaveUserSetting does nothing. SaveUserSetting is the only
 * path that changes the stored values after construction.
 */
using Melmedex.Apip.Client;
using Melmedex.Utilities.FeatureManagement;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{
    internal class ReadOnlyApipConfiguration : IApipConfiguration
    {
        /// <summary>
        /// The Configuration is kept so that SaveUserSetting writes through the same object the
        /// values were read from.
        /// </summary>
        internal Configuration ApipConfig;

        public ReadOnlyApipConfiguration(IConfigurationFilesProvider filesProvider)
        {
            ApipConfig = new Configuration(filesProvider);

            if (Features.Current.GetFeatureState("Framework.APIP").IsEnabled)
            {
                IsAllowedByGlobalConfiguration = ApipConfig.IsAllowedByGlobalConfiguration;
                IsAllowedInRegion = ApipConfig.IsAllowedInRegion;
                HasUserConfiguration = ApipConfig.HasUserConfiguration;
                ShowAsEnabledInDialog = ApipConfig.IsEnabledByUser;
                AnalyticsServerUrl = ApipConfig.GetAnalyticsServerUrl();
                // The debug-mode feature forces this flag true even when the user has not opted
                // in. ShowAsEnabledInDialog, set above, keeps the user's own choice, so the dialog
                // does not show the forced state.
                IsEnabledByUser = Features.Current.GetFeatureState("Framework.APIP.DebugMode").IsEnabled ||
                                  ApipConfig.IsEnabledByUser;
            }           
        }

        public bool IsAllowedByGlobalConfiguration { get; private set; }

        public bool IsAllowedInRegion { get; private set; }

        public bool IsEnabledByUser { get; private set; }

        public bool HasUserConfiguration { get; private set; }

        public void SaveUserSetting(bool isEnabled)
        {
            if (Features.Current.GetFeatureState("Framework.APIP").IsEnabled)
            {
                ApipConfig.SaveUserSetting(isEnabled);
                ShowAsEnabledInDialog = isEnabled;
                HasUserConfiguration = true;

                // Only disabling clears the flag. Saving true leaves IsEnabledByUser as it was
                // read at construction, so enabling during a session does not turn the flag on
                // until a new instance is built.
                if (!isEnabled)
                    IsEnabledByUser = false;
            }
        }

        public bool ShowAsEnabledInDialog { get; private set; }

        public string AnalyticsServerUrl { get; private set; }
    }
}
