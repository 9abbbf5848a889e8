/*
 * Copies the full contents of every folder named Layouts, at any depth under the old version's
 * Applets/DSApplet user folder, into the same relative place under the new version folder.
 * Subfolders are created as needed and existing files are overwritten. The first copy that throws
 * ends the migrator with Failed, and files copied before it stay in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    class DSAppletLayoutsMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "DSApplet Layouts Preferences"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            // The "Layouts" pattern is matched against directory names, so nested Layouts folders
            // are each listed. A missing DSApplet folder makes this call throw rather than return
            // empty.
            List<string> oldLayoutDirs = new List<string>(
                Directory.GetDirectories(
                Path.Combine(info.Wb1UserDataRoot, info.OldVxxx, "Applets", "DSApplet"),
                "Layouts",
                SearchOption.AllDirectories)
                );

            if (oldLayoutDirs.Count == 0)
                return Status.SourceDoesNotExist;

            bool atLeastOneMigrated = false; 

            foreach (var oldDir in oldLayoutDirs)
            {
                var oldLayoutFiles = new List<string>(Directory.GetFiles(oldDir, "*", SearchOption.AllDirectories));

                foreach (var oldFile in oldLayoutFiles)
                {
                    // Replace swaps every occurrence of the old version name in the path to form
                    // the destination.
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
                    
            }

            if (!atLeastOneMigrated)
                return Status.NoNeedToMigrate;

            return Status.Successful;
        }
    }
}
