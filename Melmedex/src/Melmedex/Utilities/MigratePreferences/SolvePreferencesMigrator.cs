/*
 * Copies SolveHandlers.xml from the old to the new WB1 version folder, overwriting any existing
 * file, and stamps fresh creation and write times on the copy.
 */
using System;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class SolvePreferencesMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "SolveHandlers.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldFile = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, this.Subject);
            string oldSubDir = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, info.Locale);
            // The old version's locale subfolder must also exist. Locale is set by
            // PreferenceMigration only after the first migrator, and this migrator runs later.
            if (!File.Exists(oldFile) || !Directory.Exists(oldSubDir))
                return Status.SourceDoesNotExist;
            string newFile = Path.Combine(info.Wb1UserDataRoot, info.NewVxxx, this.Subject);
            Directory.CreateDirectory(Path.GetDirectoryName(newFile));
            File.Copy(oldFile, newFile, true);
            File.SetCreationTime(newFile, DateTime.Now); // Bug 132236 if creation time on old preferences file is before Workbench install then it is used over the default preferences.
            File.SetLastWriteTime(newFile, DateTime.Now);
            info.Log(LogLevel.DEBUG, "File {0} is copied to {1}", oldFile, newFile);
            return Status.Successful;
        }
    }
}
