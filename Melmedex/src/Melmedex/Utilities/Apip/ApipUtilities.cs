/*
 * Each forwarded call returns whatever the client library returns and fails however it fails. No
 * value is cached here, so every call asks again. ApipClientInfo.ApplicationName uses the network
 * check to choose between its Internal and External suffixes.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// Forwards to Melmedex.Apip.Client.Utilities. Only the operating-system name is worked out
    /// here.
    /// </summary>
    public static class ApipUtilities
    {
        public static bool IsUserOnMELMEDEXNetwork()
        {
            return Melmedex.Apip.Client.Utilities.IsUserOnMelmedexNetwork();
        }

        public static long GetGeoID()
        {
            return Melmedex.Apip.Client.Utilities.GetGeoID();
        }

        public static string GetTimezone()
        {
            return Melmedex.Apip.Client.Utilities.GetTimezone();
        }

        public static string GetGraphicsCardName()
        {
            return Melmedex.Apip.Client.Utilities.GetGraphicsCardName();
        }

        public static double GetTotalPhysicalMemoryInGB()
        {
            return Melmedex.Apip.Client.Utilities.GetTotalPhysicalMemoryInGB();
        }

        public static string GetProcessorName()
        {
            return Melmedex.Apip.Client.Utilities.GetProcessorName();
        }

        /// <summary>
        /// Returns a string containing the name of the operating system.
        /// </summary>
        public static string GetOperatingSystemName()
        {
            // There are only two possible outcomes. Whatever IsUnix reports true for is named
            // "Linux", and every other platform is named "Windows", with no further detection of
            // the operating system.
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                return "Linux";
            }
            else 
            {
                return "Windows";
            }
        }

        public static string GetIso3CountryCode()
        {
            return Melmedex.Apip.Client.Utilities.GetIso3CountryCode();
        }
    }
}
