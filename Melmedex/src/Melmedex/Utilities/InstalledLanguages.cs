/*
 * Lists the installed languages under the Framework/Core module's Language folder that apply to
 * the running application. Each subfolder name is taken as a language code, and its lang.xml is
 * parsed into an InstalledLanguage. GetAvailableLanguages then keeps the languages whose
 * configuration and platform rules match the application and yields code/native-name pairs.
 * Metadata can also be parsed from a string through the same parser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Melmedex.Utilities
{
    internal class InstalledLanguages
    {
        private readonly ApplicationConfiguration _app;
        /// <summary>
        /// A null Platforms or ConfigurationSupported means the metadata set no restriction.
        /// ConfigurationSupported maps a configuration name to an optional feature name.
        /// </summary>
        internal struct InstalledLanguage
        {
            public string Code;
            public string Name;
            public List<string> Platforms;
            public Dictionary<string, string> ConfigurationSupported;
        }

        public InstalledLanguages(ApplicationConfiguration app)
        {
            _app = app;
        }

        public IEnumerable<Pair<string, string>> GetAvailableLanguages()
        {
            var currentConfig = _app.IsASimMode ? "AIM" : "General";
            foreach (var lang in GetInstalledLanguages())
            {
                string feature;
                // A language passes if it declares no configurations, or declares the current one
                // with no feature, or with a feature that is enabled. Declaring configurations but
                // not the current one excludes it.
                var enabled = (lang.ConfigurationSupported == null || (lang.ConfigurationSupported.TryGetValue(currentConfig, out feature) && (feature == null || Features.Current.GetFeatureState(feature).IsEnabled)));
                var platform = (lang.Platforms == null || lang.Platforms.Contains(_app.Platform));
                if (enabled && platform)
                    yield return Pair.Make(lang.Code, lang.Name);
            }
        }

        private IEnumerable<InstalledLanguage> GetInstalledLanguages()
        {
            var langRoot = Path.Combine(_app.GetModuleRoot("Framework/Core"), "Language");
            // Each subfolder, such as Language/de, gives code "de". Folders without lang.xml are
            // skipped, and work happens lazily as the sequence is enumerated.
            foreach (var pov in Directory.GetDirectories(langRoot))
            {
                var langCode = Path.GetFileName(pov);
                var metaFile = Path.Combine(pov, "lang.xml");
                var lang = GetLangInfoFromMetaDataFile(langCode, metaFile);
                if (lang != null)
                    yield return lang.Value;
            }
        }

        private InstalledLanguage? GetLangInfoFromMetaDataFile(string langCode, string langMetaDataFile)
        {
            if (!File.Exists(langMetaDataFile))
                return null;
            var root = XElement.Load(langMetaDataFile);
            return GetLangInfoFromMetaData(langCode, root);
        }

        internal InstalledLanguage? GetLangInfoFromMetaDataString(string langCode, string langMetaDataString)
        {
            var stringReader = new StringReader(langMetaDataString);
            var root = XElement.Load(stringReader);
            stringReader.Close();
            return GetLangInfoFromMetaData(langCode, root);
        }

        private InstalledLanguage? GetLangInfoFromMetaData(string langCode, XElement root)
        {
            var lang = new InstalledLanguage {Code = langCode};

            var supported = false;
            string nativeName = null;
            List<string> platforms = null;
            Dictionary<string, string> configs = null;
            // Only the first Language element whose Code equals the folder name is read. First
            // throws if none matches.
            foreach (var e in root.Elements("Language").Where(l => l.Attribute("Code").Value == langCode).First().Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "NativeName":
                        nativeName = e.Value;
                        // NativeName alone marks the language as supported. Without it the method
                        // returns null even if other elements were read.
                        supported = true;
                        break;
                    case "Platforms":
                        // Entries are not trimmed, so "Windows,Linux" gives two names, but
                        // "Windows, Linux" keeps " Linux" with its space, which will not match.
                        platforms = e.Value.Split(',').ToList();
                        break;
                    case "Configurations":
                        foreach (var c in e.Elements("Configuration"))
                        {
                            var f = c.Attribute("Feature");
                            if (configs == null)
                                configs = new Dictionary<string, string>();
                            // A repeated configuration name makes Add throw.
                            configs.Add(c.Value, f == null ? null : f.Value);
                        }
                        break;
                }
            }
            if (supported)
            {
                lang.Name = nativeName;
                lang.Platforms = platforms;
                lang.ConfigurationSupported = configs;
                return lang;
            }
            return null;
        }
    }
}
