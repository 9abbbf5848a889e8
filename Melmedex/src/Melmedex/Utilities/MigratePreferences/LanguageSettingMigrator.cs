/*
 * Copies languagesettings.txt from the old to the new version folder under the Melmedex data root,
 * overwriting any existing copy.
 */
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class LanguageSettingMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "languagesettings.txt"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            // This migrator runs first and uses no Locale, because PreferenceMigration sets Locale
            // only after the first migrator finishes.
            string oldFile = Path.Combine(info.MelmedexDataRoot, info.OldVxxx, this.Subject);
            if (!File.Exists(oldFile))
            {
                info.Log(LogLevel.DEBUG, "{0} does not exist", oldFile);
                return Status.SourceDoesNotExist;
            }
            string newFile = Path.Combine(info.MelmedexDataRoot, info.NewVxxx, this.Subject);
            Directory.CreateDirectory(Path.GetDirectoryName(newFile));
            File.Copy(oldFile, newFile, true);
            return Status.Successful;
        }
    }
}
