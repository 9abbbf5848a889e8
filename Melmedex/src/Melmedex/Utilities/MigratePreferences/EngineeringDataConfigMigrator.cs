/*
 * Copies EngineeringData.config from the old to the new version folder under the WB2 user data
 * root, overwriting any existing file. Copy errors are not caught here; PreferenceMigration turns
 * them into Failed.
 */
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class EngineeringDataConfigMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "EngineeringData.config"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldFile = Path.Combine(info.Wb2UserDataRoot, info.OldVxxx, this.Subject);
            if (!File.Exists(oldFile))
                return Status.SourceDoesNotExist;
            string newFile = Path.Combine(info.Wb2UserDataRoot, info.NewVxxx, this.Subject);
            Directory.CreateDirectory(Path.GetDirectoryName(newFile));
            File.Copy(oldFile, newFile, true);
            info.Log(LogLevel.DEBUG, "File {0} is copied to {1}", oldFile, newFile);
            return Status.Successful;
        }
    }
}
