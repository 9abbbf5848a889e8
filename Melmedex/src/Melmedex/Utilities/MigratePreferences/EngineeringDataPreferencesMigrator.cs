/*
 * Migrates the user's locale-specific edPreferences.xml through Wb1PreferencesMigrationHelper. The
 * helper keeps the settings that differ from the old install's defaults and applies them to the
 * new default file before saving.
 */
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class EngineeringDataPreferencesMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "edPreferences.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldUserDir = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, info.Locale);
            string oldUserFile = Path.Combine(oldUserDir, this.Subject);
            if (!Directory.Exists(oldUserDir) || !File.Exists(oldUserFile))
                return Status.SourceDoesNotExist;
            // The same relative path under each install root locates the old and new default
            // files. If the old default file is missing, the helper keeps every user setting as
            // non-default.
            string relPath = Path.Combine("aisol", "EDServices", "EDPages", "Language", info.Locale, "xml", this.Subject);
            string oldDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.OldVxxx, relPath);
            string newDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, relPath);
            string newUserFile = Path.Combine(info.Wb1UserDataRoot, info.NewVxxx, info.Locale, this.Subject);
            Wb1PreferencesMigrationHelper helper = new Wb1PreferencesMigrationHelper(oldUserFile, oldDefaultFile, info);
            return helper.Migrate(newDefaultFile, newUserFile);
        }
    }
}
