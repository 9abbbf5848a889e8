/*
 * Copies every file under the old version's Applets/DSApplet/UserRibbons folder, including
 * subfolders, to the same relative path under the new version folder, overwriting existing files.
 * A missing source folder yields SourceDoesNotExist. The first failed copy returns Failed, with
 * earlier copies left in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class DSAppletUserRibbonsMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "DSApplet RibbonUsers Preferences"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldUserRibbinDir = Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, "Applets", "DSApplet", "UserRibbons");
            if (oldUserRibbinDir == null || !Directory.Exists(oldUserRibbinDir))
                return Status.SourceDoesNotExist;

            bool atLeastOneMigrated = false;

            // An existing but empty UserRibbons folder leaves the loop unrun, so the result is
            // NoNeedToMigrate.
            var oldFiles = new List<string>(Directory.GetFiles(oldUserRibbinDir, "*", SearchOption.AllDirectories));

            foreach (var oldFile in oldFiles)
            {
                // The destination is formed by replacing every occurrence of the old version name
                // in the path.
                string newFile = oldFile.Replace(info.OldVxxx, info.NewVxxx);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(newFile));
                    File.Copy(oldFile, newFile, true);
                }
                catch (Exception e)
                {
                    info.Log(LogLevel.ERROR, "ERROR: Failed to copy '{0}' to '{1}' : {2}", oldFile, newFile, e.Message);
                    return Status.Failed;
                }
                atLeastOneMigrated = true;
                info.Log(LogLevel.DEBUG, "File {0} is copied to {1}", oldFile, newFile);
            }

            if (!atLeastOneMigrated)
                return Status.NoNeedToMigrate;

            return Status.Successful;
        }
    }
}
