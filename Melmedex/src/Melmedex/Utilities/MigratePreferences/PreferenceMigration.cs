/*
 * Runs a fixed chain of migrators, at most once per installed version, to carry user preferences
 * from the newest earlier version folder to the current one. Migrate checks the feature switch and
 * a marker file, resolves the data roots and the old and new version names, then calls each
 * migrator in registration order with itself as IMigrationInfo. Each status goes into a summary
 * and a buffered log. The marker file is created at the end and receives that log, and its
 * existence stops later runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Melmedex.Utilities.MigratePreferences
{
    /// <summary>
    /// Manages the migration of most WB1/WB2 user preferences per feature request 123914.
    /// </summary>
    public class PreferenceMigration : IMigrationInfo
    {
        /// <summary>
        /// Marker file whose existence blocks later migrations; it also receives the debug log.
        /// </summary>
        private string _attemptedCheckFile;
        private List<IPreferenceMigrator> _migrators = new List<IPreferenceMigrator>();

        public PreferenceMigration()
        {
            this._attemptedCheckFile = Path.Combine(ApplicationConfiguration.DefaultConfiguration.MelmedexApplicationDataDirectoryPath, "MigratePreferences.txt");
            this._debugLogBuilder = new StringBuilder();
            this._debugLogFormat = new LogFormat
            {
                AddLogLevel = true,
                AddTimeStamp = true,
                FullTimeStamp = true
            };
        }

        public PreferenceMigrationResult Migrate()
        {
            string summary = string.Empty;
            
            if (shouldPerformMigration() == false)
                return new PreferenceMigrationResult() 
                { 
                    MigrationWasExecuted = false, 
                    Summary = summary, 
                    MigratedFromVersion = this.OldVxxx 
                };

            try
            {
                // This must run before OldVxxx is checked, because it sets every root and both
                // version names.
                loadConfigurations();

                // No earlier version folder was found. The finally block still creates the marker,
                // so migration is not attempted again.
                if (this.OldVxxx == null)
                {
                    this.Log(LogLevel.DEBUG, "No old user appdata directory found");
                    return new PreferenceMigrationResult() 
                    { 
                        MigrationWasExecuted = false, 
                        Summary = summary, 
                        MigratedFromVersion = this.OldVxxx 
                    };
                }

                registerMigrators();

                bool firstRun = true;
                // An exception from one migrator becomes Failed with its trace, and the remaining
                // migrators still run.
                foreach (var m in this._migrators)
                {
                    Status status;
                    string stackTrace = string.Empty;
                    try
                    {
                        status = m.Migrate(this);
                    }
                    catch (Exception e)
                    {
                        stackTrace = Environment.NewLine + Diagnostics.FullExceptionTrace(e);
                        status = Status.Failed;
                    }

                    string log = string.Format("Migration for {0} : {1}", m.Subject, status);

                    // Only a thrown exception raises the entry to ERROR; a migrator that returns
                    // Failed is logged at DEBUG here.
                    this.Log(stackTrace == string.Empty ? LogLevel.DEBUG : LogLevel.ERROR, log + stackTrace);

                    summary += log + Environment.NewLine;

                    // Locale is read only after the first migrator has run. It is therefore null
                    // during that call and set for every later one.
                    if (firstRun)
                    {
                        this.Locale = ApplicationConfiguration.GetMelmedexLocaleEnvironment();
                        firstRun = false;
                    }
                }
            }
            finally
            {
                // The finally runs on every path past the initial check, including exceptions and
                // the early return. File.Create makes or empties the marker before the log is
                // written into it.
                Directory.CreateDirectory(Path.GetDirectoryName(this._attemptedCheckFile));
                File.Create(this._attemptedCheckFile).Dispose();
                writeDebugLog();
            }

            summary += Environment.NewLine + string.Format("See preference migration log file located at {0} for more information.", this._attemptedCheckFile);
            
            return new PreferenceMigrationResult()
            {
                MigrationWasExecuted = true,
                Summary = summary,
                MigratedFromVersion = this.OldVxxx
            };
        }

        private bool shouldPerformMigration()
        {
            //check whether the feature is turned on/off
            if (!Features.Current.GetFeatureState("Framework.MigratePreferences").IsEnabled)
                return false;

            // if migration was performed once by this version of WB2 then do not do it again
            if (File.Exists(this._attemptedCheckFile))
            {
                this.Log(LogLevel.DEBUG, "{0} exists, skipping migration", this._attemptedCheckFile);
                return false;
            }
            else
            {
                this.Log(LogLevel.DEBUG, "{0} does not exist, migration continues", this._attemptedCheckFile);
            }

            return true;
        }

        private void loadConfigurations()
        {
            // VersionString must be a plain integer, because findLastOldVersion parses it with
            // Convert.ToInt32.
            this.NewVxxx = "v" + ApplicationConfiguration.DefaultConfiguration.VersionInfo.VersionString;

            // global config stuff
            ApplicationConfiguration ac = ApplicationConfiguration.DefaultConfiguration;
            // Each root is the parent of a configured directory, so version folders are looked up
            // as siblings of the current one.
            this.MelmedexInstallRoot = Path.GetDirectoryName(ac.WorkbenchInstallRootDirectoryPath);
            this.MelmedexDataRoot = Path.GetDirectoryName(ac.MelmedexApplicationDataDirectoryPath);
            this.Wb2UserDataRoot = Path.GetDirectoryName(ac.UserDataDirectoryPath);
            // On Unix, WB1 data lives under HOME/.mw/Application Data/Melmedex; elsewhere it
            // shares the WB2 root.
            this.Wb1UserDataRoot = ac.IsUnix ? Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mw", "Application Data", "Melmedex") : this.Wb2UserDataRoot;
            this.OldVxxx = findLastOldVersion();
        }

        /// <summary>
        /// Migrators run in exactly this order. Any migrator that combines Locale into a path must
        /// come after the first entry.
        /// </summary>
        private void registerMigrators()
        {
            // +++ IMPORTANT +++ The order in which these migrators are registered is important. 

            // langSettings needs to be early.  Other ones query it
            this._migrators.Add(new LanguageSettingMigrator());
	        
            // simple migrators
            this._migrators.Add(new DesignSpacePreferencesMigrator());
            this._migrators.Add(new GlobalPreferencesMigrator());
            this._migrators.Add(new EngineeringDataPreferencesMigrator());
            this._migrators.Add(new SolvePreferencesMigrator());
            this._migrators.Add(new EngineeringDataConfigMigrator());
            this._migrators.Add(new LicensePreferencesMigrator());
            this._migrators.Add(new RsmConfigMigrator());
            this._migrators.Add(new Wb2PreferencesMigrator());
            this._migrators.Add(new DSAppletUserRibbonsMigrator());
            this._migrators.Add(new DSAppletKeyBindingsMigrator());
        }

        public string Wb1UserDataRoot { get; private set; }
        public string Wb2UserDataRoot { get; private set; }
        public string MelmedexDataRoot { get; private set; }
        public string MelmedexInstallRoot { get; private set; }
        public string NewVxxx { get; private set; }
        public string OldVxxx { get; private set; }
        public string Locale { get; private set; }
        internal bool DoLog { get; set; }
        private StringBuilder _debugLogBuilder;
        private LogFormat _debugLogFormat;

        /// <summary>
        /// Each entry is buffered with its level and a full timestamp; nothing reaches disk until
        /// writeDebugLog runs.
        /// </summary>
        public void Log(LogLevel level, string format, params object[] args)
        {
                this._debugLogBuilder.AppendLine(LogFormatter.Format(_debugLogFormat, level, format, args));
        }

        /// <summary>
        /// Searches the WB2 user data root from the newest version down. With current version N it
        /// tries vN-1, vN-2 and so on, returning the first folder that exists. The counter stops at
        /// 169, so v169 and older are never checked.
        /// </summary>
        private string findLastOldVersion()
        {
            int curVer = Convert.ToInt32(ApplicationConfiguration.DefaultConfiguration.VersionInfo.VersionString);
            while ((--curVer) > 169) // 2013 support ends with v169
            {
                string versionDirName = "v" + curVer.ToString();
                if (Directory.Exists(Path.Combine(this.Wb2UserDataRoot, versionDirName)))
                    return versionDirName;
            }
            return null;
        }

        private void writeDebugLog()
        {
            string debugLog = this._debugLogBuilder.ToString();
            try
            {
                // The marker normally exists here because Migrate creates it first; otherwise the
                // log goes to LogService.
                if (File.Exists(this._attemptedCheckFile))
                {
                    File.WriteAllText(this._attemptedCheckFile, debugLog);
                }
                else
                {
                    LogService.Debug(debugLog);
                }
            }
            catch (Exception e)
            {
                LogService.Error("Error while writing preference migration log, \n{0}", Diagnostics.FullExceptionTrace(e));
            }
            // Emptying the buffer keeps text already written from being repeated by a later call.
            this._debugLogBuilder.Clear();
        }
        
    }
}
