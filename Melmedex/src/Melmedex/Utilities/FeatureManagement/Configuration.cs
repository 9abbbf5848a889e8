using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Apip.Client;

namespace Melmedex.Utilities.FeatureManagement
{
    /// <summary>
    /// The usage-report settings as the files of <see cref="IConfigurationFilesProvider"/> give them. The global file
    /// allows reporting by being there. The region file reads
    /// <c>&lt;ApipRC ServerUrl="http://host:port/path"&gt;&lt;Region Iso3="DEU"/&gt;...&lt;/ApipRC&gt;</c>: the server URL
    /// and the regions (three-letter ISO codes, or "*") that may report. The user file holds True or False.
    /// </summary>
    public class Configuration
    {
        private readonly IConfigurationFilesProvider _filesProvider;

        public Configuration(IConfigurationFilesProvider filesProvider)
        {
            _filesProvider = filesProvider;
        }

        public bool IsAllowedByGlobalConfiguration
        {
            get { return File.Exists(_filesProvider.GetGlobalConfigurationFilePath()); }
        }

        public bool IsAllowedInRegion
        {
            get
            {
                var regionFile = loadRegionFile();
                string country = global::Melmedex.Apip.Client.Utilities.GetIso3CountryCode();
                return regionFile != null && regionFile.Elements("Region").Any(region =>
                    (string)region.Attribute("Iso3") == "*" || string.Equals((string)region.Attribute("Iso3"), country, StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool HasUserConfiguration
        {
            get { return File.Exists(_filesProvider.GetUserConfigurationFilePath()); }
        }

        public bool IsEnabledByUser
        {
            get
            {
                bool enabled;
                return HasUserConfiguration && bool.TryParse(File.ReadAllText(_filesProvider.GetUserConfigurationFilePath()).Trim(), out enabled) && enabled;
            }
        }

        public string GetAnalyticsServerUrl()
        {
            var regionFile = loadRegionFile();
            return regionFile == null ? null : (string)regionFile.Attribute("ServerUrl");
        }

        public void SaveUserSetting(bool isEnabled)
        {
            string path = _filesProvider.GetUserConfigurationFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, isEnabled.ToString());
        }

        private XElement loadRegionFile()
        {
            string path = _filesProvider.GetRegionConfigurationFilePath();
            return File.Exists(path) ? XElement.Load(path) : null;
        }
    }
}
