/*
 * Migrates the user's locale-specific dsPreferences.xml. Wb1PreferencesMigrationHelper keeps only
 * the settings that differ from the old install's defaults and writes them onto the new install's
 * default file. This runs after LanguageSettingMigrator, once Locale has been set.
 */
using System.Collections.Generic;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class DesignSpacePreferencesMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "dsPreferences.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldUserDir = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, info.Locale);
            string oldUserFile = Path.Combine(oldUserDir, this.Subject);
            if (!Directory.Exists(oldUserDir) || !File.Exists(oldUserFile))
                return Status.SourceDoesNotExist;
            string relPath = Path.Combine("aisol", "DesignSpace", "DSPages", "Language", info.Locale, "xml", this.Subject);
            string oldDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.OldVxxx, relPath);
            string newDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, relPath);
            string newUserFile = Path.Combine(info.Wb1UserDataRoot, info.NewVxxx, info.Locale, this.Subject);
            Wb1PreferencesMigrationHelper helper = new Wb1PreferencesMigrationHelper(oldUserFile, oldDefaultFile, info);
            // The lambda drops PID_FirstMechanicalSession from the kept settings, so the written
            // file keeps the new default value for it.
            helper.PreMigrate((Dictionary<string, string> dict) => { dict.Remove("PID_FirstMechanicalSession"); }); // bug 135170
            return helper.Migrate(newDefaultFile, newUserFile);
        }
    }
}
