/*
 * Gathers machine and user facts for usage reports: network domain, region, time zone, graphics
 * card, memory and processor. isUnix chooses the source. Windows values come from the first WMI
 * instance through wmiValue, and Unix values from text files that fieldOf parses.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace Melmedex.Apip.Client
{
    /// <summary>
    /// Facts about the machine and user that usage reports carry. Windows answers through WMI; Linux through /proc and
    /// /sys.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The DNS domain of the maker's internal network.
        /// </summary>
        private const string InternalDomain = "melmedex.example";

        private static bool isUnix
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
        }

        public static bool IsUserOnMelmedexNetwork()
        {
            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName ?? string.Empty;
            // A null domain becomes empty and fails both tests. The dot before the constant means
            // only the domain itself or its subdomains match, not a name that merely ends in the
            // same letters.
            return domain.Equals(InternalDomain, StringComparison.OrdinalIgnoreCase) ||
                   domain.EndsWith("." + InternalDomain, StringComparison.OrdinalIgnoreCase);
        }

        public static long GetGeoID()
        {
            return RegionInfo.CurrentRegion.GeoId;
        }

        public static string GetIso3CountryCode()
        {
            return RegionInfo.CurrentRegion.ThreeLetterISORegionName;
        }

        public static string GetTimezone()
        {
            return TimeZoneInfo.Local.Id;
        }

        public static string GetGraphicsCardName()
        {
            if (!isUnix)
                return wmiValue("Win32_VideoController", "Name");
            // The kernel names the first display device by its PCI vendor and device ids.
            string uevent = "/sys/class/drm/card0/device/uevent";
            return File.Exists(uevent) ? fieldOf(File.ReadAllLines(uevent), "PCI_ID", '=') : string.Empty;
        }

        public static double GetTotalPhysicalMemoryInGB()
        {
            // Example: the meminfo line MemTotal: 16777216 kB yields 16777216, and times 1024 that
            // is 17179869184 bytes, which divides to 16 GB. The WMI value is already in bytes.
            double bytes = isUnix
                               ? double.Parse(fieldOf(File.ReadAllLines("/proc/meminfo"), "MemTotal", ':').Split(' ')[0], CultureInfo.InvariantCulture) * 1024
                               : double.Parse(wmiValue("Win32_ComputerSystem", "TotalPhysicalMemory"), CultureInfo.InvariantCulture);
            return bytes / (1024.0 * 1024.0 * 1024.0);
        }

        public static string GetProcessorName()
        {
            return isUnix ? fieldOf(File.ReadAllLines("/proc/cpuinfo"), "model name", ':') : wmiValue("Win32_Processor", "Name");
        }

        private static string wmiValue(string className, string property)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + className))
            {
                var first = searcher.Get().Cast<ManagementBaseObject>().FirstOrDefault();
                // Only the first instance is read. No instance gives an empty string, and so does
                // a null property, which Convert.ToString turns into empty.
                return first == null ? string.Empty : Convert.ToString(first[property], CultureInfo.InvariantCulture).Trim();
            }
        }

        private static string fieldOf(string[] lines, string name, char separator)
        {
            // Matches on the trimmed text before the first separator, so the cpuinfo line model
            // name, a tab, then a colon matches model name. The value is everything after that
            // separator, trimmed, and it is empty when no line matches.
            var line = lines.FirstOrDefault(l => l.Split(separator)[0].Trim() == name);
            return line == null ? string.Empty : line.Substring(line.IndexOf(separator) + 1).Trim();
        }
    }
}
