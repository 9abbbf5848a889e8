/*
 * Migrates RSM configuration by running the new install's rsm.exe with a "migration config"
 * command that names the old version. It does so only when the old version's RSM folder exists
 * under the Melmedex data root. The process is awaited without a timeout. Exit code 0 yields
 * Successful; a nonzero code, a failed start or an exception yields Failed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    using Process = System.Diagnostics.Process;
    class RsmConfigMigrator : IPreferenceMigrator
    {
        public string Subject
        {
            get { return "RSM configuration"; }
        }

        public Status Migrate(IMigrationInfo info)
        {
            string oldFile = Path.Combine(info.MelmedexDataRoot, info.OldVxxx, "RSM");
            if (!Directory.Exists(oldFile))
            {
                info.Log(LogLevel.DEBUG, "{0} does not exist", oldFile);
                return Status.SourceDoesNotExist; // no old RSM preferences so no migration needed
            }

            string rsmExe = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, "RSM", "bin", "rsm.exe");

            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = false;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
 
            // OldVxxx already starts with "v", so the option reads like "-vNNN", followed by
            // -silent.
            string arg = string.Format("migration config -{0} -silent", info.OldVxxx);
            // On Unix the process launched is the bundled mono from the new install's Tools
            // folder. The quoted rsm.exe path is its first argument, and the quotes keep paths
            // with spaces intact.
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                string runRsmexeWithMono = Path.Combine(info.MelmedexInstallRoot, info.NewVxxx, "Tools", "mono",
                    ApplicationConfiguration.DefaultConfiguration.Platform, "bin", "mono");
                process.StartInfo.FileName = runRsmexeWithMono;
                process.StartInfo.Arguments = string.Format("\"{0}\" {1}", rsmExe, arg);
            }
            else
            {
                process.StartInfo.FileName = rsmExe;
                process.StartInfo.Arguments = arg;
            }

            try
            {
                info.Log(LogLevel.DEBUG, "Running: '{0} {1}'", process.StartInfo.FileName, process.StartInfo.Arguments);
                if (process.Start())
                {
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        info.Log(LogLevel.DEBUG, "{0} was successful", rsmExe);
                        return Status.Successful;
                    }
                    else
                    {
                        info.Log(LogLevel.ERROR, "ERROR: {0} failed with return code '{1}'", rsmExe, process.ExitCode);
                        return Status.Failed;
                    }
                }
                else
                {
                    info.Log(LogLevel.ERROR, "ERROR: Failed to start '{0}'", rsmExe);
                    return Status.Failed;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged here, without its stack trace.
                info.Log(LogLevel.ERROR, "ERROR: Failed to start '{0} {1}': {2}", process.StartInfo.FileName, process.StartInfo.Arguments, e.Message);
                return Status.Failed;
            }
        }
    }
}
