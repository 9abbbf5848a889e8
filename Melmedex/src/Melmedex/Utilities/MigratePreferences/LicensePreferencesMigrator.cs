/*
 * Hands license preference migration to the licensing utility shipped with the new install, but
 * only when the old version's licensing/license.preferences.xml exists. The utility gets the old
 * revision number and is awaited until it exits. Exit code 0 gives Successful; a nonzero code, a
 * failed start or any exception gives Failed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    using Process = System.Diagnostics.Process;
    class LicensePreferencesMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "license.preferences.xml"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldFile = Path.Combine(info.MelmedexDataRoot, info.OldVxxx, "licensing", this.Subject);
            if (!File.Exists(oldFile))
            {
                info.Log(LogLevel.DEBUG, "{0} does not exist", oldFile);
                return Status.SourceDoesNotExist; // no old license file so no migration is needed
            }

            // The platform folder and the executable name come from ApplicationConfiguration; on
            // Unix the name has no .exe suffix.
            string util = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, "licensingclient", ApplicationConfiguration.DefaultConfiguration.MelmedexPlatform, ApplicationConfiguration.DefaultConfiguration.IsUnix ? "ansysli_util" : "ansysli_util.exe");

            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = false;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.FileName = util;
            // Substring(1) drops the leading "v" that PreferenceMigration puts on version folder
            // names, so the argument carries only the digits.
            process.StartInfo.Arguments = string.Format("-updateuserprefs -fromrevn {0}", info.OldVxxx.Substring(1));
            try
            {
                info.Log(LogLevel.DEBUG, "Running: '{0} {1}'", process.StartInfo.FileName, process.StartInfo.Arguments);
                if (process.Start())
                {
                    // WaitForExit has no timeout, so migration waits for as long as the utility
                    // runs.
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        info.Log(LogLevel.DEBUG, "{0} was successful", util);
                        return Status.Successful;
                    }
                    else
                    {
                        info.Log(LogLevel.ERROR, "{0} failed with return code '{1}'", util, process.ExitCode);
                        return Status.Failed;
                    }
                }
                else
                {
                    info.Log(LogLevel.ERROR, "Failed to start '{0}'", util);
                    return Status.Failed;
                }
            }
            catch (Exception e)
            {
                // A missing executable surfaces here as an exception from Start and is logged with
                // its full trace.
                info.Log(LogLevel.ERROR, "Failed to start '{0} {1}': \n{2}", process.StartInfo.FileName, process.StartInfo.Arguments, Diagnostics.FullExceptionTrace(e)); 
                return Status.Failed;
            }
        }
    }
}
