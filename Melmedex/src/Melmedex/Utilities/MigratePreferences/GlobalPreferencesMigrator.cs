/*
 * Migrates the user's locale-specific globalPreferences.xml. Wb1PreferencesMigrationHelper filters
 * out values equal to the old install's CommonPages defaults and applies the rest to the new
 * default file.
 */
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class GlobalPreferencesMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "globalPreferences.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldUserDir = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, info.Locale);
            string oldUserFile = Path.Combine(oldUserDir, this.Subject);
            if (!Directory.Exists(oldUserDir) || !File.Exists(oldUserFile))
                return Status.SourceDoesNotExist;
            string relPath = Path.Combine("aisol", "CommonFiles", "CommonPages", "Language", info.Locale, "xml", this.Subject);
            string oldDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.OldVxxx, relPath);
            string newDefaultFile = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, relPath);
            string newUserFile = Path.Combine(info.Wb1UserDataRoot, info.NewVxxx, info.Locale, this.Subject);
            Wb1PreferencesMigrationHelper helper = new Wb1PreferencesMigrationHelper(oldUserFile, oldDefaultFile, info);
            // Returns NoNeedToMigrate, and writes nothing, when no kept setting changes a value in
            // the new default file.
            return helper.Migrate(newDefaultFile, newUserFile);
        }
    }
}
