/*
 * Expands $(NAME) tokens in path strings into directory values. The constructor seeds tokens from
 * the application configuration and the file layout. TEMP, and HOME off Unix, are added on the
 * first Expand by probing candidate directories with a real file write. Names not in the table
 * fall back to the process environment through PlatformSettings. AddKnownToken can extend the
 * table but never overrides an existing entry.
 */
using Melmedex.Utilities.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace Melmedex.Utilities
{
    [Published]
    public class PathExpander
    {
        /// <summary>
        /// Token table keyed by the bare name without the $( ) wrapper; lookups are case-sensitive
        /// because the default string comparer is used.
        /// </summary>
        private Dictionary<string, KnownToken> _knownTokens;
        private ApplicationConfiguration _appConfig;

        /// <summary>
        /// Guards InitUserFolders so directory probing happens at most once per instance.
        /// </summary>
        private bool _userFoldersInited;

        internal PathExpander(ApplicationConfiguration appConfig)
        {
            _appConfig = appConfig;
            _userFoldersInited = false;
            _knownTokens = new Dictionary<string, KnownToken>();
            _knownTokens.Add("Albion_Running_Platform", new KnownToken(appConfig.Platform));
            _knownTokens.Add("Albion_Running_Target", new KnownToken(appConfig.Target));
            _knownTokens.Add("InstallDir", new KnownToken(appConfig.WorkbenchInstallRootDirectoryPath));
            // Installed layouts use Addins for both addin tokens and Framework for Services. The
            // other layout uses separate CoreAddins and Services folders and an Addins folder one
            // level up, all as relative paths.
            if(appConfig.IsInstallFileLayout)
            {
                _knownTokens.Add("CoreAddins", new KnownToken("Addins"));
                _knownTokens.Add("Addins", new KnownToken("Addins"));
                _knownTokens.Add("Services", new KnownToken("Framework"));
            }
            else
            {
                _knownTokens.Add("CoreAddins", new KnownToken("CoreAddins"));
                _knownTokens.Add("Addins", new KnownToken("../Addins"));
                _knownTokens.Add("Services", new KnownToken("Services"));
            }
        }

        /// <summary>
        /// Runs on every Expand call but does its work only once. Candidates are tried in order and
        /// the first existing, writable directory wins.
        /// </summary>
        private void InitUserFolders()
        {
            if (_userFoldersInited)
                return;

            _userFoldersInited = true;

            string tempPath = null;

            String workingDirFromRSM = null;
            // The RSM job directory, when there is one, is only a last-resort candidate after the
            // user-level locations.
            if(_appConfig.IsRunningAsRSMJob)
            {
                if (_appConfig.IsRunningAsRSMJobOnClusterNode)
                    workingDirFromRSM = _appConfig.RSMTempDirectoryOnClusterNode;
                else
                    workingDirFromRSM = _appConfig.RSMJobWorkingDirectory;
            }

            if (_appConfig.IsUnix)
            {
                // On Unix the TEMP value is null if no candidate is writable, and it is still
                // registered. No HOME token is added here, so $(HOME) falls through to the
                // environment lookup in Expand.
                tempPath = GetWritableDir(new string[] {
                    PlatformSettings.GetEnvironmentVariable("TEMP"),
                    PlatformSettings.GetEnvironmentVariable("TMP"),
                    Path.Combine(PlatformSettings.GetEnvironmentVariable("HOME"),".melmedex"),
                    PlatformSettings.GetEnvironmentVariable("HOME"),
                    workingDirFromRSM});
                _knownTokens.Add("TEMP", new KnownToken(tempPath));
            }
            else
            {
                string home_drive_from_api = PlatformSettings.GetEnvironmentVariable("HOMEDRIVE");
                string home_path_from_api = PlatformSettings.GetEnvironmentVariable("HOMEPATH");
                // HOMEDRIVE and HOMEPATH are concatenated, so C: plus \Users\x gives C:\Users\x as
                // the fourth candidate.
                string home = GetWritableDir(new string[] {
                    PlatformSettings.GetEnvironmentVariable("HOME"),
					System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
					System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                    home_drive_from_api + home_path_from_api,
                    workingDirFromRSM});

                // Without a usable home directory, the candidate values are logged and
                // initialization stops with an exception naming the user and host.
                if (home == null)
                {
                    LogService.Log(LogLevel.INFO, "HOME={0}", PlatformSettings.GetEnvironmentVariable("HOME"));
                    LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.MyDocuments={0}", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                    LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.Personal={0}", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                    LogService.Log(LogLevel.INFO, "HOMEDRIVE={0}", PlatformSettings.GetEnvironmentVariable("HOMEDRIVE"));
                    LogService.Log(LogLevel.INFO, "HOMEPATH={0}", PlatformSettings.GetEnvironmentVariable("HOMEPATH"));
                    LogService.Log(LogLevel.INFO, "RSMTempDirectoryOnClusterNode={0}", _appConfig.RSMTempDirectoryOnClusterNode);

                    throw new DirectoryNotFoundException(string.Format("The 'Home' directory for user \"{0}\" from machine \"{1}\" cannot be located or is not usable. Please make sure it exists and has proper permission set. Your \"HOMEDRIVE\" is {2}, \"HOMEPATH\" is {3}.",
                        WindowsIdentity.GetCurrent().Name, Dns.GetHostName(), PlatformSettings.GetEnvironmentVariable("HOMEDRIVE"), PlatformSettings.GetEnvironmentVariable("HOMEPATH")));
                }
                _knownTokens.Add("HOME", new KnownToken(home));
                LogService.Log(LogLevel.INFO, "HOME from PathExpander = {0}", home);

                // Windows TEMP tries the environment variables and the system temp path before
                // falling back to the resolved home directory as the last candidate.
                tempPath = GetWritableDir(new string[] {
					PlatformSettings.GetEnvironmentVariable("TEMP"),
					PlatformSettings.GetEnvironmentVariable("TMP"),
			        Path.GetTempPath(),
                    home});
                _knownTokens.Add("TEMP", new KnownToken(tempPath));
            }

            LogService.Log(LogLevel.INFO, "TEMP from PathExpander = {0}", tempPath);
        }

        /// <summary>
        /// Returns the first candidate that passes IsDirWritable after stripping surrounding double
        /// quotes, skipping null or empty entries; returns null when none qualify.
        /// </summary>
        private string GetWritableDir(string[] dirs)
        {
            foreach (string dir in dirs)
            {
                string noquotdir = dir;

                if (string.IsNullOrEmpty(noquotdir))
                    continue;

                // Environment values may be quoted, so "C:\Temp" becomes C:\Temp before probing;
                // only leading and trailing quotes are removed.
                noquotdir = noquotdir.Trim(new char[] { '"' });

                if (IsDirWritable(noquotdir))
                    return noquotdir;
            }

            return null;
        }

        /// <summary>
        /// Confirms writability by actually creating and deleting a file rather than reading
        /// permissions; an exception in either step yields false.
        /// </summary>
        internal bool IsDirWritable(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return false;

            if (!Directory.Exists(dir))
                return false;

            FileAttributes attrs;
            try
            {
                attrs = File.GetAttributes(dir);
            }
            catch
            {
                return false;
            }

            // Rejects paths that exist but are not directories.
            if ((attrs & FileAttributes.Directory) != FileAttributes.Directory)
                return false;

            System.Guid uniqueId=System.Guid.NewGuid();
            // A GUID in N format adds 32 hex digits, so concurrent probes of the same directory do
            // not collide.
            String testFile= "WBDirTest" + uniqueId.ToString("N") + ".tmp";
            testFile=Path.Combine(dir,testFile);
            try
            {
                File.CreateText(testFile).Close();
                File.Delete(testFile);
                FileSystemLogger.LogDeleted(LogLevel.DEBUG, false, testFile);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null or empty name or for one already present, leaving the existing
        /// value unchanged; true means the token was added.
        /// </summary>
        internal bool AddKnownToken(string token, string value)
        {
            if (token == null || token.Length == 0)
                return false;
            if (_knownTokens.ContainsKey(token))
                return false;

            KnownToken kt = new KnownToken(value);
            _knownTokens.Add(token, kt);
            return true;
        }

        /// <summary>Expands known and unknown tokens in the supplied input string.</summary>
        /// <param name="input">The input string to expand.</param>
        [Published]
        public String Expand(String input)
        {
            // Must run before matching so the TEMP and HOME tokens exist for lookup.
            InitUserFolders();

            if ((input == null) || input.Equals(string.Empty))
                return input;

            // The pattern takes $( and everything up to the next ), plus one more character, which
            // is normally that closing parenthesis; in $(TEMP)/log the match is $(TEMP).
            Regex rx = new Regex(@"\$\([^\)]*.");

            MatchCollection matches = rx.Matches(input);
            if (matches.Count > 0)
            {
                String expanded = input;

                // Matches come from the original input while replacements build up in expanded, so
                // token text that appears only inside a substituted value is not expanded again.
                // Replace swaps every occurrence, so the first match of a repeated token handles
                // all of them.
                foreach (Match match in matches)
                {
                    String token_name = input.Substring(match.Index, match.Length); // $(TOKEN)
                    // Drops the two-character prefix and the final character: $(TEMP) has length
                    // 7, so Substring(2, 4) yields TEMP.
                    String real_token_name = token_name.Substring(2, token_name.Length - 3); // TOKEN
                    KnownToken kt;
                    _knownTokens.TryGetValue(real_token_name, out kt);
                    if (kt != null)
                        expanded = expanded.Replace(token_name, kt.Value);
                    else
                    {
                        // if a token is not specifically defined in WB (see list above) then defer to OS     
                        String osvalue = PlatformSettings.GetEnvironmentVariable(real_token_name);

                        // An empty environment value removes the token from the result entirely.
                        if (osvalue == String.Empty)
                            expanded = expanded.Replace(token_name, "");
                        else 
                            expanded = expanded.Replace(token_name, osvalue);
                    }
                }
                input = expanded;
            }
            return input;
        }
    }
}
