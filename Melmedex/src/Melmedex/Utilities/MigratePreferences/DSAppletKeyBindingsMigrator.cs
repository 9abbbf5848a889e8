/*
 * Copies every KeyBindings.xml found at any depth under the old version's Applets/DSApplet user
 * folder to the matching path under the new version folder, overwriting existing copies. The
 * destination is derived by text substitution of the version folder name, and the first copy that
 * throws ends the migrator with Failed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class DSAppletKeyBindingsMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "KeyBindings.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            // If the DSApplet folder itself is absent, GetFiles throws DirectoryNotFoundException
            // instead of returning an empty list; PreferenceMigration catches that and records
            // Failed.
            List<string> oldKeyBindingsFiles = new List<string>(
                Directory.GetFiles(
                Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, "Applets", "DSApplet"), 
                this.Subject, 
                SearchOption.AllDirectories)
                );

            if (oldKeyBindingsFiles.Count == 0)
                return Status.SourceDoesNotExist;

            bool atLeastOneMigrated = false;

            foreach (var oldFile in oldKeyBindingsFiles)
            {
                // String.Replace swaps every occurrence of the old version name in the full path,
                // not only the version segment.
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
