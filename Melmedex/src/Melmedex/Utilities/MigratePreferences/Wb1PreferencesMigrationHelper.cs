namespace Melmedex.Utilities.MigratePreferences
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    // This file contains helper functions for the following type of WB1 preferences files:
    // Examples:
    // - files have many 'Preferenece' elements. Each 'Preference' element has a 'PreferenceID' attribute being a propID and a 'value' attribute containing the value.
    // Files:
    // edPreferences.xml
    // globalPreferences.xml
    // dsPreferences.xml
    // Shared environment file: UserFile.xml
    // project environment file: PRE10423.xml

    internal class Wb1PreferencesMigrationHelper
    {
        private IMigrationInfo _info;
        private string _oldUserFile;
        /// <summary>
        /// Filled in by the constructor. Maps PreferenceID to value, where null means empty or
        /// missing.
        /// </summary>
        internal Dictionary<string, string> _nonDefaultSettings = null;

        /// <summary>
        /// The constructor reads the old user file straight away, so a missing or malformed file
        /// throws here rather than in Migrate.
        /// </summary>
        public Wb1PreferencesMigrationHelper(string userFile, string defaultFile, IMigrationInfo info)
        {
            this._info = info;
            this._oldUserFile = userFile;

            // retrieve non-default settings from old userFile. The result is stored in a dictionary mapping 'propertyID' to 'value'.
            retrieveNonDefaultSettings(defaultFile);
        }

        internal static Dictionary<string, string> GetAllPreferenceValues(string prefFile)
        {
            // get all preference settings from a file, sucha as global user file, DS user file, engineering data user file, project file.
            // the result is stored in a dictionary mapping 'propertyID' to 'value'.
            Dictionary<string, string> allPreferences = new Dictionary<string, string>();

            // The DTD is parsed, but a null resolver means no external entities or DTDs are
            // fetched.
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            XPathDocument doc;
            using (XmlReader reader = XmlReader.Create(prefFile, readerSettings))
            {
                doc = new XPathDocument(reader);
            }
            XPathNavigator nav = doc.CreateNavigator();
            // Only elements three levels under the root /Preferences that carry PreferenceID are
            // read. A later duplicate ID overwrites an earlier one.
            foreach (XPathNavigator pref in nav.Select("/Preferences/*/*/*[@PreferenceID]"))
            {
                // An empty or missing value is stored as null, so "" and absent compare equal
                // during filtering.
                string value = pref.GetAttribute("value", "");
                if (string.IsNullOrEmpty(value))
                    value = null;
                allPreferences[pref.GetAttribute("PreferenceID", "")] = value;
            }

            return allPreferences;
        }

        private void retrieveNonDefaultSettings(string defaultFile)
        {
            // read all settings from the user preferences file
            Dictionary<string, string> userPreferences = GetAllPreferenceValues(this._oldUserFile);

            Dictionary<string, string> dictNonDefaultSettings = userPreferences; // initially assume all is non-default

            // filter out default settings from the user preferences
            if (File.Exists(defaultFile))
            {
                // there is a default preferences file to filter out default settings and values
                Dictionary<string, string> dictDefaultSettings = GetAllPreferenceValues(defaultFile);

                // first step in filtering is filter out the default values of default settings.
                // this could filter out some of the non-default settings that happen to have the same values as default settings (e.g. MeshPre tools -> Alpha 5).
                dictNonDefaultSettings = new Dictionary<string, string>();
                // With a default file present, a user setting whose ID is not in the defaults is
                // dropped, not kept.
                foreach (KeyValuePair<string, string> pair in userPreferences)
                {
                    string defaultValue;
                    if (dictDefaultSettings.TryGetValue(pair.Key, out defaultValue))
                    {
                        if (defaultValue != pair.Value)
                            dictNonDefaultSettings[pair.Key] = pair.Value;
                    }
                }
            }

            // second step in filtering is filtering out possible incorrect preferences settings saved to the new preferences file paths in the .wbpj.
            
            this._nonDefaultSettings = new Dictionary<string, string>();
            // The exclusion is a plain substring match on "<OldVxxx>\aisol" (with the platform
            // separator). Values pointing into the old install are left out so they don't point at
            // it after migration.
            string isolatedVInstallPath = Path.Combine(this._info.OldVxxx, "aisol");
            foreach (KeyValuePair<string, string> pair in dictNonDefaultSettings)
            {
                // Null values are always kept. They later write an empty value over a non-empty
                // default.
                if (pair.Value == null || !pair.Value.Contains(isolatedVInstallPath))
                {
                    // we are only saving settings that does not contain a path relative to the old Vxxx install dir.
                    this._nonDefaultSettings[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Lets a caller edit the filtered settings before Migrate writes them.
        /// </summary>
        public void PreMigrate(Action<Dictionary<string, string>> action)
        {
            action(this._nonDefaultSettings);
        }

        public Status Migrate(string newDefaultFile, string newUserFileToWrite)
        {
            if (doMigrate(newDefaultFile, newUserFileToWrite))
            {
                this._info.Log(LogLevel.DEBUG, "File {0} is migrated to {1}", this._oldUserFile, newUserFileToWrite);
                return Status.Successful;
            }
            else
            {
                this._info.Log(LogLevel.DEBUG, "File {0} contains no non-default setting and is not migrated", this._oldUserFile);
                return Status.NoNeedToMigrate;
            }
        }

        // Apply the non-default settings to the new default preferences file, resulting in a new preferences file to write to APPDATA\Melmedex directory.
        private bool doMigrate(string defaultFile, string newUserFileToWrite)
        {
            // An empty filtered set means the new default file is not even opened.
            if (this._nonDefaultSettings.Count == 0)
                return false; // no need to migrate

            int migratedSettingsCount = 0;

            // apply the non-default settings to the current default config XML
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(defaultFile);
            // Only IDs already present in the new default file are applied. Settings that no
            // longer exist are silently dropped.
            foreach (XmlNode node in xmlDoc.DocumentElement.SelectNodes("/Preferences/*/*/*[@PreferenceID]"))
            {
                var attributes = node.Attributes;
                string newValue;
                if (this._nonDefaultSettings.TryGetValue(attributes["PreferenceID"].Value, out newValue))
                {
                    var attribute = attributes["value"];
                    if (attribute == null)
                    {
                        // WB1 hack: if the value attribute is not set (e.g. very first login to Melmedex Cloud Directory), 
                        // create the 'value' attribute with an actual value
                        var valueAttribute = xmlDoc.CreateAttribute("value");
                        valueAttribute.Value = newValue;
                        attributes.Append(valueAttribute);
                        migratedSettingsCount++;
                    }
                    else if (newValue != attribute.Value)
                    {
                        attribute.Value = newValue;
                        migratedSettingsCount++;
                    }
                }
            }

            // The file is written only if at least one value differs from the new default.
            // Otherwise any existing new user file is left untouched.
            if (migratedSettingsCount > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(newUserFileToWrite));
                xmlDoc.Save(newUserFileToWrite);
                return true;
            }
            else
                return false;
        }
    }
}
