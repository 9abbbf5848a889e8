#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Policy;
using System.Xml.XPath;

using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provides access to configuration information about the Melmedex Workbench Environment
    /// </summary>
    [Published]
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        #region Attributes

        private readonly string _root;
        private readonly string _appConfigDir;
        private readonly string _registryDir;
        private readonly string _userDataDir;
        private readonly string _rsmTempDirOnClusterNode;
        private readonly string _rsmJobWorkingDirectory;
        private readonly string _osname;
        private readonly string _melmedexPlatform;
        private readonly string _targetDir;
        private readonly string _loadedPlatform;
        private readonly string _monoLibDirectory;
        private readonly string _monoEtcDirectory;
        private readonly string _monoBinDirectory;

        private readonly bool _isCentralInstallLayout;
        private readonly bool _runtimeIsMono;
        private readonly bool _runningKDE4;
        private readonly PathExpander _pathExpander;

        private readonly bool _isUnix;
        private readonly bool _isQaServicesMode;

        private bool _enableDevelopmentFunctionality;
        private readonly OverridableValue<bool> _isRunningAsRSMJob;
        private readonly bool _isRunningAsRSMJobOnClusterNode;
        private readonly VersionInfo _versionInfo;
        private readonly ReleaseInformation _releaseInfo;
        public string MachineList;
        public string WorkbenchStartupLicense;

        /// <summary>
        /// _default must stay declared above LOCALE_ENV: static initializers run in textual order,
        /// and LOCALE_ENV reads DefaultConfiguration. While this constructor runs,
        /// DefaultConfiguration is still null, so nothing it calls may go through
        /// DefaultConfiguration. An exception thrown here surfaces as TypeInitializationException
        /// on first use of the type.
        /// </summary>
        private static readonly ApplicationConfiguration _default = new ApplicationConfiguration();
        private static string _appDataDir = null;
        private static string _autoDetectedInitialFolder = null;
        private static string LOCALE_ENV = "AWP_LOCALE" + DefaultConfiguration.VersionInfo.VersionString;
        private static string currentLocaleSetting = "";
        private static string localeFileName = "languagesettings.txt";
        private static string localeKey = "lang";
        private static string localeKeySep = "=";
        #endregion

        /// <summary>
        ///
        /// </summary>
        public bool ForceBetaOn { get; set; }

        /// <summary>
        ///
        /// </summary>
        public void Dump()
        {
            TraceWriter.WriteLine("Root: {0}", _root);
            TraceWriter.WriteLine("AppConfigDir: {0}", _appConfigDir);
            TraceWriter.WriteLine("OSName: {0}", _osname);
            TraceWriter.WriteLine("TargetDir: {0}", _targetDir);
            TraceWriter.WriteLine("LoadedPlatform: {0}", _loadedPlatform);
            TraceWriter.WriteLine("IsMono: {0}", _runtimeIsMono);
        }

        /// <summary>
        ///
        /// </summary>
        public string LicenseMode = "";

        #region Constructors

        /// <summary>
        /// Runs from the static _default initializer. The steps are ordered on purpose. Paths come
        /// first, then platform names and RSM flags. Then the path expander and RSM folders are
        /// set, because GetAppDataDirectory reads them. Only then is the user data folder built.
        /// </summary>
        private ApplicationConfiguration()
        {
            string pdir;

            // Under shadow copying the assembly Location points into the cache, so the application
            // base folder is used to find the install.
            if (AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                // Melmedex.Utilities.dll is being shadow copied to a cache folder
                pdir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            }
            else
            {
                pdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            // Development layout example: pdir C:\WB\Framework\bin\Win64\Release gives _targetDir
            // Release and _loadedPlatform Win64. In the central layout this yields Win64 and bin,
            // which the block below swaps.
            _targetDir = Path.GetFileName(pdir);
            _loadedPlatform = Path.GetFileName(Path.GetDirectoryName(pdir));

            string parent;
            // Central layout: pdir is <X>/bin/<platform>, so the last folder is the platform and
            // there is no target folder. The comparison ignores case, so BIN matches too.
            if (_loadedPlatform.ToLowerInvariant() == "bin")
            {
                _loadedPlatform = _targetDir;
                _targetDir = "";
                _isCentralInstallLayout = true;
                parent = Path.GetDirectoryName(Path.GetDirectoryName(pdir));
            }
            else
                parent = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(pdir)));

            // If <X> is named Framework (any case), root is its parent. Otherwise root is two
            // levels above <X>. Example: C:\WB\Framework\bin\Win64 gives C:\WB, and
            // D:\src\A\B\bin\Win64\Debug gives D:\src.
            if (Path.GetFileName(parent).ToLowerInvariant() != "framework")
                _root = Path.GetDirectoryName(Path.GetDirectoryName(parent));
            else
                _root = Path.GetDirectoryName(parent);

            // Some other code assumes that _appConfigDir isn't null.
            if (_appConfigDir == null)
            {
                // First check for a config.melmedex_addins file next to the executing assembly.
                if (File.Exists(pdir + Path.DirectorySeparatorChar + "config.melmedex_addins"))
                {
                    _appConfigDir = pdir;

                    string d = pdir;
                    // Walk up the tree looking for a Framework sub directory so we can set the root directory correctly
                    for (int i = 1; i < 5; i++)
                    {
                        d = Path.GetDirectoryName(d);

                        if (Directory.Exists(d + Path.DirectorySeparatorChar + "Framework"))
                        {
                            // The loop never breaks, so of the next four ancestors the highest one
                            // holding a Framework subfolder wins. It replaces the root computed
                            // above.
                            _root = d;
                        }
                    }
                }
                else
                {
                    // Forward slashes are also accepted by the .NET file APIs on Windows.
                    _appConfigDir = _root + "/Framework/Program";
                }
            }

            _isUnix = Environment.OSVersion.Platform == PlatformID.Unix;
            _runningKDE4 = false;
            if (_isUnix) {
                try {
                    // Any value of 4 or more counts as KDE 4. A non-numeric value makes int.Parse
                    // throw, which is swallowed and leaves the flag false.
                    string kdeSessionVersion = Environment.GetEnvironmentVariable ("KDE_SESSION_VERSION");
                    if (!string.IsNullOrEmpty (kdeSessionVersion))
                        _runningKDE4 = int.Parse (kdeSessionVersion) > 3;
                }
                catch (Exception)
                {
                    
                }
                
            }
                

            if (_registryDir == null)
            {
                // Calls getMelmedexPlatformName directly because _melmedexPlatform is assigned
                // later. A 64-bit Windows process gets <root>/commonfiles/registry/winx64.
                if (_isCentralInstallLayout)
                {
                    // Running from central install layout =>
                    // Registry dir is at <MELMEDEX_INSTALL_ROOT>/commonfiles/registry/<cpu-win-platform>
                    _registryDir =
                        _root + Path.DirectorySeparatorChar +
                        "commonfiles" + Path.DirectorySeparatorChar +
                        "registry" + Path.DirectorySeparatorChar +
                        getMelmedexPlatformName();
                }
                else
                {
                    // Running from development layout =>
                    // Registry dir is at <MELMEDEX_INSTALL_ROOT>/Framework/Utilities/Utilities.Registry/RegistryFiles
                    _registryDir =
                        _root + Path.DirectorySeparatorChar +
                        "Framework" + Path.DirectorySeparatorChar +
                        "Utilities" + Path.DirectorySeparatorChar +
                        "Utilities.Registry" + Path.DirectorySeparatorChar +
                        "RegistryFiles";
                }
            }

            // mono
            Type monoType = Type.GetType("Mono.Runtime");
            // Mono is detected by the presence of the Mono.Runtime type. On .NET Framework
            // Type.GetType returns null here.
            if (monoType != null)
            {
                _runtimeIsMono = true;
                _monoLibDirectory = "";
                _monoEtcDirectory = "";
                _monoBinDirectory = "";
                string t = Assembly.GetAssembly(monoType).Location;
                // Everything before the last /lib/ is kept as the Mono prefix. Example:
                // /usr/lib/mono/4.5/mscorlib.dll splits into /usr and mono/4.5/mscorlib.dll,
                // giving /usr/etc, /usr/lib and /usr/bin.
                var splits = t.Split(new string[] { Path.DirectorySeparatorChar + "lib" + Path.DirectorySeparatorChar }, StringSplitOptions.None);
                if (splits.Length > 1)
                {
                    // A location that starts with /lib/ leaves an empty first part, so it is
                    // replaced by the separator to keep the path rooted.
                    if (splits[0] == "")
                        splits[0] = Path.DirectorySeparatorChar.ToString();
                    int j = splits.Length - 2;
                    t = splits[j--]; // The second-from-last split is the unique mono directory
                    // A /usr prefix (Debian's packaged Mono) keeps its configuration in /etc.
                    _monoEtcDirectory = Path.Combine(t == "/usr" ? "/" : t, "etc");
                    _monoLibDirectory = Path.Combine(t, "lib");
                    _monoBinDirectory = Path.Combine(t, "bin");
                    // Puts lib back between the earlier parts. Example:
                    // /opt/lib/mono/lib/mono/4.5/mscorlib.dll splits into /opt, mono and the rest,
                    // giving /opt/lib/mono/etc, /opt/lib/mono/lib and /opt/lib/mono/bin.
                    while (j >= 0)
                    {
                        _monoEtcDirectory = Path.Combine(Path.Combine(splits[j], "lib"), _monoEtcDirectory);
                        _monoLibDirectory = Path.Combine(Path.Combine(splits[j], "lib"), _monoLibDirectory);
                        _monoBinDirectory = Path.Combine(Path.Combine(splits[j], "lib"), _monoBinDirectory);
                        j--;
                    }
                    // Sanity check that these directories actually exist
                    if (!Directory.Exists(_monoEtcDirectory) || !Directory.Exists(_monoLibDirectory) || !Directory.Exists(_monoBinDirectory))
                        throw new DirectoryNotFoundException("The installed mono directories could not be located.  Please check your Mono installation!");
                }
                else
                    throw new FileNotFoundException("Mono mscorlib.dll not found in installation specified location.  Please check your Mono installation!");
            }

            _osname = getRunningOSName();
            _melmedexPlatform = getMelmedexPlatformName();
            // A mismatch is only traced and does not stop start-up.
            if (_osname != _loadedPlatform)
                TraceWriter.WriteLine("Warning: running for OS {0}, from directory {1}", _osname, _loadedPlatform);

            // Any non-empty value counts, including 0 or false.
            _isRunningAsRSMJob = new OverridableValue<bool>(!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_UNDER_RSM")));
            // Computed once from the initial flag. OverrideIsRunningAsRSMJob changes neither this
            // nor the cluster-node scratch folder chosen below.
            _isRunningAsRSMJobOnClusterNode = _isRunningAsRSMJob.Value && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RSM_CLUSTER_TYPE"));

            if (_isRunningAsRSMJob.Value)
            {
                // When running as a potential parallel RSM job, disable time stamps so that we don't silently diverge
                // in log file output if the two RSM processes run for any length of time
                LogService.LogFormat.AddTimeStamp = false;
            }

            // Must come before the GetAppDataDirectory call below, which uses
            // _pathExpander.IsDirWritable on the RSM path.
            this._pathExpander = new PathExpander(this);

            _enableDevelopmentFunctionality = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_DEVELOPMENT"));

            // When running under a cluster queued by RSM, there is no user directory.  The default user directory created
            // is placed in a local share directory.  If being run as a cluster job start from the temporary
            // local scratch directory.
            _rsmTempDirOnClusterNode = null;
            // This field and _rsmJobWorkingDirectory must be set before GetAppDataDirectory runs,
            // because it reads them through their properties.
            if (_isRunningAsRSMJobOnClusterNode)
            {
                string scratchDir = Environment.GetEnvironmentVariable("RSM_LOCAL_SCRATCH_DIRECTORY");
                // NOSCRATCH is matched exactly and is case-sensitive. The staging variable may
                // itself be unset, which leaves null.
                if (!string.IsNullOrEmpty(scratchDir) && !scratchDir.Equals(@"NOSCRATCH"))
                {
                    _rsmTempDirOnClusterNode = scratchDir;
                }
                else
                {
                    // Under HPD, scratch can be NOSCRATCH.  In this case use the shared staging directory instead.
                    _rsmTempDirOnClusterNode = Environment.GetEnvironmentVariable("RSM_SHARE_STAGING_DIRECTORY");
                }
            }

            _rsmJobWorkingDirectory = Environment.GetEnvironmentVariable("RSM_TASK_WORKING_DIRECTORY");

            // Needs to be before user dir is built. Should not be built when running repeated processes from RSM
            _releaseInfo = new ReleaseInformation();
            _versionInfo = new VersionInfo();
            // Needs _versionInfo from the line above and gives
            // <AppData>/Melmedex/<DirectoryString>. Creation failures are ignored, so the folder
            // may not exist afterwards.
            _userDataDir = Path.Combine(GetAppDataDirectory(), Path.Combine(@"Melmedex",this._versionInfo.DirectoryString));
            if (!Directory.Exists(_userDataDir))
            {
                try
                {
                    Directory.CreateDirectory(_userDataDir);
                }
                catch (Exception)
                {
                }
            }

            // Uses Platform, the running OS name such as Win64, not the folder the assembly was
            // loaded from. It must therefore follow the _osname assignment.
            FrameworkBaseDirectory = _root + Path.DirectorySeparatorChar + @"Framework";
            FrameworkBinaryDirectory = FrameworkBaseDirectory + Path.DirectorySeparatorChar + "bin"
                + Path.DirectorySeparatorChar + Platform;

            this._isQaServicesMode = false;
            // The name carries the version string, like QaServicesModeEnvironmentVariableName.
            // That property cannot be used here because it goes through DefaultConfiguration. Only
            // the exact value 1 enables QA mode; unset or any other value leaves it off.
            var envVarValue = Environment.GetEnvironmentVariable("ENABLE_MELMEDEX_QA_SERVICES" + this._versionInfo.VersionString);
            if (envVarValue != null)
            {
                this._isQaServicesMode = (envVarValue == @"1");
            }
        }

        /// <summary>
        ///
        /// </summary>
        /// <returns>The AppDataDirectory</returns>
        public string GetAppDataDirectory()
        {
            // Only Windows RSM jobs get a fallback, and only when ApplicationData is empty,
            // missing or not writable. An explicit APPDATA is tried first, then the RSM folder:
            // cluster-node scratch or staging, otherwise the task working directory. If neither
            // works, the unusable value is kept and returned, possibly empty. The result is held
            // in the static _appDataDir and reused while it is non-null.
            if (_appDataDir == null)
            {
                _appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.ApplicationData = {0}", _appDataDir);
                // default to client appdata directory (Linux don't have client appdata folder, fall back to login node case)
                if (!_isUnix && this._isRunningAsRSMJob.Value)
                {
                    // For HPC jobs or an IntegratedJob, appdata is not allowed on the file system
                    // In these cases, the earlier call to GetFolderPath returns the caller's
                    // AppData location which is disallowed.  Override this to be something allowable.
                    LogService.Log(LogLevel.INFO, "Workbench is running on Windows Compute Server.");

                    bool appdataPathNotEmpty = !string.IsNullOrEmpty(_appDataDir);
                    if (!appdataPathNotEmpty)
                    {
                        LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.ApplicationData path is empty.");
                    }
                    bool appdataPathisExists = true;
                    if (appdataPathNotEmpty)
                    {
                        appdataPathisExists = Directory.Exists(_appDataDir);
                        if (!appdataPathisExists)
                        {
                            LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.ApplicationData path is set but this directory does not exist.");
                        }
                    }
                    bool appdataDirIsRO = false;
                    if (appdataPathNotEmpty && appdataPathisExists)
                    {
                        appdataDirIsRO = (!_pathExpander.IsDirWritable(_appDataDir));
                        if (appdataDirIsRO)
                        {
                            LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.ApplicationData directory exists, but is read-only.");
                        }
                    }

                    if (!appdataPathNotEmpty || !appdataPathisExists || appdataDirIsRO)
                    {
                        string tmpDir = null;
                        if (_isRunningAsRSMJob.Value)
                        {
                            if (_isRunningAsRSMJobOnClusterNode)
                            {
                                LogService.Log(LogLevel.INFO, "Workbench is running on Windows cluster node.");
                                tmpDir = RSMTempDirectoryOnClusterNode;
                            }
                            else
                                tmpDir = RSMJobWorkingDirectory;
                        }

                        string appDataEnvVarValue = Environment.GetEnvironmentVariable("APPDATA", EnvironmentVariableTarget.Process);
                        if (!string.IsNullOrEmpty(appDataEnvVarValue))
                        {
                            LogService.Log(LogLevel.INFO, "%APPDATA% environment variable found = {0}", appDataEnvVarValue);
                            try
                            {
                                // Creation failures and a failed writable check both land in the
                                // catch. The thrown Exception only routes control there.
                                System.IO.Directory.CreateDirectory(appDataEnvVarValue);
                                if (_pathExpander.IsDirWritable(appDataEnvVarValue) == false)
                                    throw new Exception("User specified APPDATA is not writable");
                                _appDataDir = appDataEnvVarValue;
                            }
                            catch
                            {
                                // On any failure the RSM folder is used and APPDATA is rewritten
                                // at process scope, so child processes started later inherit it.
                                // Without an RSM folder the unusable value stays.
                                if (!String.IsNullOrEmpty(tmpDir))
                                {
                                    // user specified APPDATA dir is not usable, overwrite it.
                                    Environment.SetEnvironmentVariable("APPDATA", tmpDir, EnvironmentVariableTarget.Process);
                                    LogService.Log(LogLevel.INFO, "APPDATA explicitly sets to be RSM temp working directory {0}", tmpDir);
                                    _appDataDir = tmpDir;
                                }
                                else
                                    LogService.Log(LogLevel.WARN, "APPDATA cannot be set, no RSM temp working diretory is found.");
                            }

                        }
                        else
                        {
                            // APPDATA is not set explicitly
                            LogService.Log(LogLevel.INFO, "APPDATA environment variable Not found ");
                            // Same fallback and process-scope rewrite when APPDATA is unset.
                            if (!String.IsNullOrEmpty(tmpDir))
                            {
                                _appDataDir = tmpDir;
                                Environment.SetEnvironmentVariable("APPDATA", tmpDir, EnvironmentVariableTarget.Process);
                                LogService.Log(LogLevel.INFO, "APPDATA explicitly sets to be RSM temp working directory {0}", tmpDir);
                            }
                            else
                                LogService.Log(LogLevel.WARN, "APPDATA cannot be set, no RSM temp working diretory is found.");
                        }

                    }

                }

                LogService.Log(LogLevel.INFO, "ApplicationData directory is: {0}", _appDataDir);


                LogService.Log(LogLevel.INFO, "Checking environment variables ...");
                LogService.Log(LogLevel.INFO, "Environment.SpecialFolder.ApplicationData = {0}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                LogService.Log(LogLevel.INFO, "APPDATA environment variable={0}", Environment.GetEnvironmentVariable("APPDATA"));

            } // end of if (_appDataDir == null)


            return _appDataDir;
        } // end of GetAppDataDirectory

        /// <summary>
        /// Set-once: the first non-empty value sticks and later sets are ignored, while setting
        /// null or empty leaves it open. It is backed by a static field.
        /// </summary>
        public string AutoDetectedInitialFolder
        {
            get { return _autoDetectedInitialFolder; }
            set
            {
                if (string.IsNullOrEmpty(_autoDetectedInitialFolder))
                    _autoDetectedInitialFolder = value;
            }
        }

        /// <summary>
        /// Reports the bitness of the process, not of the OS, so a 32-bit process on 64-bit Windows
        /// gives Win32.
        /// </summary>
        private static string getRunningOSName()
        {
            string machine;
            switch (IntPtr.Size)
            {
                case 4:
                    machine = "32";
                    break;
                case 8:
                    machine = "64";
                    break;
                default:
                    throw new InvalidOperationException("Pointer size should be 4 or 8: got " + System.IntPtr.Size);
            }
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return "Linux" + machine;

            return "Win" + machine;
        }

        /// <summary>
        /// Also keyed on process bitness. Unlike getRunningOSName, any pointer size other than 8
        /// maps to the 32-bit names instead of throwing.
        /// </summary>
        private static string getMelmedexPlatformName()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                if (System.IntPtr.Size != 8)
                    return "linia32";
                return "linx64";
            }

            if (System.IntPtr.Size != 8)
                return "intel";
            return "winx64";
        }
        #endregion

        /// <summary>
        ///
        /// </summary>
        [Published]
        public static ApplicationConfiguration DefaultConfiguration
        {
            get { return _default; }
        }

        /// <summary>
        /// Gets or sets IsASimMode.
        /// </summary>
        [Published(Level = SupportLevel.MelmedexInternal)]
        public bool IsASimMode { get; set; }

        /// <summary>
        /// Gets or sets the configuration of the addin that is executing.
        /// </summary>
        [Published(Level = SupportLevel.MelmedexInternal)]
        public string ExecutingAddInConfiguration { get; set; }

        #region Properties

        /// <summary>
        ///
        /// </summary>
        [Published]
        public string WorkbenchInstallRootDirectoryPath
        {
            get { return _root; }
        }

        /// <summary>
        /// Use WorkbenchInstallRootDirectoryPath instead of this
        /// </summary>
        public string FrameworkBaseDirectory { get; private set; }

        /// <summary>
        /// Use FrameworkBaseDirectory instead of this
        /// </summary>
        public string FrameworkBinaryDirectory { get; private set; }

        /// <summary>
        ///
        /// </summary>
        public string AppConfigDir
        {
            get { return _appConfigDir;}
        }

        /// <summary>
        ///
        /// </summary>
        public string RegistryDir
        {
            get { return _registryDir; }
        }

        /// <summary>
        ///
        /// </summary>
        [Published]
        public string UserDataDirectoryPath
        {
            get { return _userDataDir; }
        }

        /// <summary>
        ///
        /// </summary>
        [Published]
        public string Platform
        {
            get { return _osname; }
        }

        /// <summary>
        ///
        /// </summary>
        [Published(Level = SupportLevel.MelmedexInternal)]
        public string MelmedexPlatform
        {
            get { return _melmedexPlatform; }
        }

        /// <summary>
        ///
        /// </summary>
        public string Target
        {
            get { return _targetDir; }
        }

        /// <summary>
        ///
        /// </summary>
        [Published]
        public bool IsUnix
        {
            get { return _isUnix; }
        }

        /// <summary>
        ///
        /// </summary>
        public bool IsRunningKDE4
        {
            get { return _runningKDE4; }
        }

        /// <summary>
        ///
        /// </summary>
        public bool IsInstallFileLayout
        {
            get { return _isCentralInstallLayout; }
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="module"></param>
        /// <returns>interim until full deprecation plan is worked out</returns>
        [Published]
        public string GetModuleRoot(string module)
        {
            // Backslashes are normalised only for the prefix tests, and the returned path is built
            // from the original string. A null module throws NullReferenceException.
            string moduleName = module.Replace('\\', '/');
            // Special case for certain framework components mapping to different locations
            if (_isCentralInstallLayout)
            {
                // Every module under Framework/ or Services/ maps to the single <root>/Framework
                // folder, whatever follows the prefix. The prefix test is case-sensitive.
                if (moduleName.StartsWith("Framework/") || moduleName.StartsWith("Services/"))
                    return WorkbenchInstallRootDirectoryPath + "/Framework";

                // The 4 characters of "Core" are trimmed off for "CoreAddins"
                if (moduleName.StartsWith("CoreAddins/"))
                {
                    // Example: CoreAddins/Mesh becomes <root>/Addins/Mesh.
                    return WorkbenchInstallRootDirectoryPath + "/" + module.Substring(4);
                }
                return WorkbenchInstallRootDirectoryPath + "/" + module;
            }
            else
                return WorkbenchInstallRootDirectoryPath + "/" + module;
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public string GetModuleBinDir(string module)
        {
            // Central layout gives <module root>/bin/Win64. The development layout adds the target
            // folder, e.g. <module root>/bin/Win64/Release.
            if (_isCentralInstallLayout)
                return GetModuleRoot(module) + "/bin/" + _loadedPlatform;

            return GetModuleRoot(module) + "/bin/" + _loadedPlatform + "/" + Target;
        }

        /// <summary>
        /// Creates an new enttires of installed melmedex supported languages that
        /// containts pairs of key-vaulues pair const of key and language name:
        /// [("zh-cn", "Simplified Chinese"), ("en-us", "English"), ("jp", "Japanese"), ]
        /// </summary>
        public System.Collections.Generic.IEnumerable<Pair<string, string>> GetAvailableLanguages()
        {
            InstalledLanguages installed = new InstalledLanguages(this);
            return installed.GetAvailableLanguages();
        }

        /// <summary>
        /// Creates the folder as a side effect. Here the failure is not caught, so
        /// GetMelmedexLocaleEnvironment can throw from it, while SetMelmedexLocaleEnvironment calls
        /// it inside its try.
        /// </summary>
        private static string buildUserLocaleFilePath()
        {
            string localAppDataDir = DefaultConfiguration.MelmedexApplicationDataDirectoryPath;

            Directory.CreateDirectory(localAppDataDir);

            return Path.Combine(localAppDataDir, localeFileName);
        }

        /// <summary>
        /// Reads only the first line and returns the text after the first '=', without checking the
        /// key. Example: lang=zh-cn gives zh-cn and a=b=c gives b. A missing or empty file, or a
        /// line without '=', yields an empty string.
        /// </summary>
        private static string getLocaleFromFile(string filename)
        {
            string locale = string.Empty;

            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(filename);
                string line = reader.ReadLine();
                reader.Close();

                locale = line.Split(localeKeySep.ToCharArray())[1];
            }
            catch (Exception)
            {
            }

            return locale;
        }

        /// <summary>
        /// Returns null for no parts. An empty first part makes the result relative, e.g. "",
        /// commonfiles, language gives commonfiles/language under the current directory. A rooted
        /// later part discards everything before it, as Path.Combine does.
        /// </summary>
        private static string CombinePathParts(params string[] parts)
        {
            string result = null;

            foreach (string part in parts)
            {
                if (result == null)
                {
                    result = part;
                }
                else
                {
                    result = Path.Combine(result, part);
                }
            }

            return result;
        }

        public string GetInstalledMelmedexLocale()
        {
            // Uses the AWP_ROOT<version> environment variable, not the computed install root.
            string melmedexRoot = this.AwpRootEnvironmentVariableValue;

            // deal with possible null and just search the current directory
            // in this case
            if (melmedexRoot == null)
            {
                melmedexRoot = string.Empty;
            }

            return getLocaleFromFile(CombinePathParts(melmedexRoot, "commonfiles", "language", localeFileName));
        }

        /// <summary>
        /// The first result is stored in currentLocaleSetting and returned on every later call. The
        /// last step always supplies en-us, so the lookup runs once per process.
        /// </summary>
        public static string GetMelmedexLocaleEnvironment()
        {
            // locale preferences are retrieved in this order:
            // 1. user preference <user application data directory>/languagesettings.txt
            // 2. install directory <install>/commonfiles/language/languagesettings.txt
            // 3. user variable AWP_LOCALE
            // 4. machine variable AWP_LOCALE
            // 5. process variable AWP_LOCALE
            // 6. if all else fails en-us
            if (string.IsNullOrEmpty(currentLocaleSetting))
            {
                string localeValue = getLocaleFromFile(buildUserLocaleFilePath());

                if (string.IsNullOrEmpty(localeValue))
                {
                    localeValue=DefaultConfiguration.GetInstalledMelmedexLocale();
                }

                if (string.IsNullOrEmpty(localeValue))
                {
                    // User and machine scopes are checked before the process, so a value set only
                    // for this process is used only when neither of the others has one.
                    localeValue = System.Environment.GetEnvironmentVariable(LOCALE_ENV, EnvironmentVariableTarget.User);

                    if (string.IsNullOrEmpty(localeValue))
                    {
                        localeValue = System.Environment.GetEnvironmentVariable(LOCALE_ENV, EnvironmentVariableTarget.Machine);

                        if (string.IsNullOrEmpty(localeValue))
                        {
                            localeValue = System.Environment.GetEnvironmentVariable(LOCALE_ENV);
                        }
                    }
                }

                if (string.IsNullOrEmpty(localeValue))
                {
                    localeValue = "en-us";
                }

                currentLocaleSetting = localeValue;
            }

            return currentLocaleSetting;
        }

        /// <summary>
        /// Writes to three places: the user-scope variable (only when it differs), the
        /// process-scope variable, and the settings file that GetMelmedexLocaleEnvironment reads
        /// first.
        /// </summary>
        public static void SetMelmedexLocaleEnvironment(string value)
        {
            // set user environment variable because writing to processor scope won't propagate
            string oldLocale = System.Environment.GetEnvironmentVariable(LOCALE_ENV, EnvironmentVariableTarget.User);
            if ((oldLocale == null) || (oldLocale != value))
            {
                try
                {
                    // Only SecurityException is caught. Any other failure propagates and skips the
                    // process variable and the file.
                    System.Environment.SetEnvironmentVariable(LOCALE_ENV, value, EnvironmentVariableTarget.User);
                }
                catch (SecurityException)
                {
                    // unable to stomp on env, not a problem
                }
            }

            // set process environment variable for child processes to propagate change
            System.Environment.SetEnvironmentVariable(LOCALE_ENV, value);

            // store for retrieval later in any way, preferably used first, ideal
            try
            {
                System.IO.StreamWriter writer = new System.IO.StreamWriter(buildUserLocaleFilePath());
                // Same key=value form that getLocaleFromFile parses. StreamWriter replaces any
                // previous content.
                writer.WriteLine(localeKey + localeKeySep + value);
                writer.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads only the first line of
        /// &lt;AWP_ROOT&gt;/commonfiles/globalsettings/globalsettings.txt. Only exactly
        /// rss=disabled, case-sensitive, returns true. A missing or empty file, or a line without
        /// '=', returns false. Text after a second '=' is ignored, so rss=disabled=x also counts.
        /// </summary>
        public bool IsRssFeedDisabled()
        {
            string melmedexRoot = this.AwpRootEnvironmentVariableValue;
            if (melmedexRoot == null)
            {
                melmedexRoot = string.Empty;
            }

            var settingsFile = CombinePathParts(melmedexRoot, "commonfiles", "globalsettings", "globalsettings.txt");

            string key = string.Empty;
            string value = string.Empty;
            
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(settingsFile);
                string line = reader.ReadLine();
                reader.Close();

                var bits = line.Split(new char[] { '=' });
                key = bits[0];
                value = bits[1];
            }
            catch (Exception)
            {
                return false;
            }

            if ((key == @"rss") && (value == @"disabled"))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Environment - the appconfig has environment access to simplify expansion with env vars

        [Published(SupportLevel.MelmedexInternal)]
        public string AwpRootEnvironmentVariableValue
        {
            get
            {
                // Null when the variable is unset. The callers above then search relative to the
                // current directory.
                return System.Environment.GetEnvironmentVariable(this.AwpRootEnvironmentVariableName);
            }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public string QaServicesModeEnvironmentVariableName
        {
            get
            {
                // Reads DefaultConfiguration, so this and AwpRootEnvironmentVariableName throw
                // NullReferenceException if used while the default instance is still being
                // constructed.
                return "ENABLE_MELMEDEX_QA_SERVICES" + DefaultConfiguration.VersionInfo.VersionString;
            }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public string AwpRootEnvironmentVariableName
        {
            get
            {
                return "AWP_ROOT" + DefaultConfiguration.VersionInfo.VersionString;
            }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public string MelmedexApplicationDataDirectoryPath
        {
            get
            {
                // Computed on every call, not cached. On Unix it is
                // $HOME/.melmedex/<DirectoryString>, and with HOME unset it becomes
                // /.melmedex/<DirectoryString> at the filesystem root. On Windows it is built from
                // GetAppDataDirectory like UserDataDirectoryPath.
                string appDataDir = String.Empty;
                // <users appdir> / commonfiles
                if (System.Environment.OSVersion.Platform == PlatformID.Unix)
                    appDataDir = System.Environment.GetEnvironmentVariable("HOME") + System.IO.Path.DirectorySeparatorChar + ".melmedex" + System.IO.Path.DirectorySeparatorChar + DefaultConfiguration.VersionInfo.DirectoryString;
                else
                    appDataDir = GetAppDataDirectory() + System.IO.Path.DirectorySeparatorChar + "Melmedex" + System.IO.Path.DirectorySeparatorChar + DefaultConfiguration.VersionInfo.DirectoryString;

                return appDataDir;
            }
        }
        #endregion

        #region Images

        /// <summary>
        /// Search order: &lt;root&gt;/Images, then Addins/Images, then Images under each subfolder
        /// of Addins, then Addins/TestingAddin/Images. The first existing file wins, otherwise
        /// null. A rooted imageFileName makes Path.Combine ignore the folder, so an existing
        /// absolute path comes back unchanged.
        /// </summary>
        public string GetImageFilePath(string imageFileName)
        {
            string melmedexRoot = this.WorkbenchInstallRootDirectoryPath;

            // deal with possible null and just search the current directory
            // in this case
            if (melmedexRoot == null)
            {
                melmedexRoot = string.Empty;
            }

            var dirs = new List<string>();
            dirs.Add(System.IO.Path.Combine(melmedexRoot, "Images"));
            var testingAddinDir = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(melmedexRoot, "Addins"), "TestingAddin"), "Images");

            // When <root>/Addins/Images is missing, the Addins/Images under the AWP_ROOT variable
            // is used instead. That choice also decides which Addins folder is scanned below. An
            // unset variable gives a path relative to the current directory.
            var addinRoot = System.IO.Path.Combine(System.IO.Path.Combine(melmedexRoot, "Addins"), "Images");
            if (!System.IO.Directory.Exists(addinRoot))
            {
                string awproot = this.AwpRootEnvironmentVariableValue;
                if (awproot == null)
                {
                    awproot = string.Empty;
                }
                addinRoot = System.IO.Path.Combine(System.IO.Path.Combine(awproot, "Addins"), "Images");
            }
            dirs.Add(addinRoot);

            // find first directory matching imageFileName
            foreach (var dir in dirs)
            {
                var fileName = System.IO.Path.Combine(dir, imageFileName);
                if (System.IO.File.Exists(fileName))
                {
                    return fileName;
                }
            }

            // Directory.GetDirectories gives no order guarantee, so when several add-ins hold the
            // same name the match depends on the filesystem. A missing Addins folder throws and is
            // swallowed.
            try
            {
                // check to see if there is l10n directory for the addins
                foreach (var pathDir in System.IO.Directory.GetDirectories(System.IO.Path.GetDirectoryName(addinRoot)))
                {
                    var addinsPath = System.IO.Path.Combine(pathDir, "Images");
                    if (System.IO.Directory.Exists(addinsPath))
                    {
                        var fileName = System.IO.Path.Combine(addinsPath, imageFileName);
                        if (System.IO.File.Exists(fileName))
                        {
                            return fileName;
                        }
                    }
                }
            }
            catch
            {
            }

            // TestingAddin is looked up under the install root even when the scan above used the
            // AWP_ROOT folder.
            var testingAddinFileName = System.IO.Path.Combine(testingAddinDir, imageFileName);
            if (System.IO.File.Exists(testingAddinFileName))
            {
                return testingAddinFileName;
            }

            return null;
        }
        #endregion

        /// <summary>
        ///
        /// </summary>
        public bool IsRuntimeMono
        {
            get { return _runtimeIsMono; }
        }

        /// <summary>
        ///
        /// </summary>
        [Published]
        public PathExpander PathExpander
        {
            get { return this._pathExpander; }
        }

        /// <summary>
        ///
        /// </summary>
        public string MonoLibDirectory
        {
            get
            {
                // The Mono folders are filled in only under Mono. Reading them otherwise throws
                // instead of returning empty strings.
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoLibDirectory;
            }
        }
        /// <summary>
        ///
        /// </summary>
        public string MonoEtcDirectory
        {
            get
            {
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoEtcDirectory;
            }
        }
        /// <summary>
        ///
        /// </summary>
        public string MonoBinDirectory
        {
            get
            {
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoBinDirectory;
            }
        }

        #region RSM Support

        /// <summary>
        ///
        /// </summary>
        public bool IsQaServicesMode
        {
            get { return this._isQaServicesMode; }
        }

        /// <summary>
        ///
        /// </summary>
        public bool IsRunningAsRSMJob
        {
            get { return this._isRunningAsRSMJob.Value; }
        }

        /// <summary>
        ///
        /// </summary>
        public bool IsRunningAsDpdbJob
        {
            get
            {
                // Option controlling DPDB behavior
                return SimpleDiagnosticsManager.GetSetting("Dpdb", "EvaluatorRun").Enabled;
            }
        }

        public bool IsRunningAsUpdateJob
        {
            get
            {
                // Evaluated on every read, so it follows an active OverrideIsRunningAsRSMJob
                // scope.
                return IsRunningAsRSMJob || IsRunningAsDpdbJob || SimpleDiagnosticsManager.GetSetting("RunMode", "Update").Enabled;
            }
        }

        /// <summary>
        /// Override if we are running as RSM job.
        /// DpdbEvaluatorRunner will not be a RSM job, so with this method,
        /// we can let it behave in an reasonable manner
        /// </summary>
        /// <param name="temporarySetting">IsRunningAsRSMJob setting</param>
        /// <returns>
        /// an IDisposalbe object: In your code you could use a 'using'
        /// clause, which makes it convenient:
        ///
        /// using (OverrideIsRunningAsRSMJob(true))
        /// {
        ///     // code to evaluate DPDB
        /// } // Here, we leave the using scope and automatically the overriden flag is reset.
        /// </returns>
        public IDisposable OverrideIsRunningAsRSMJob(bool temporarySetting)
        {
            // Affects IsRunningAsRSMJob and IsRunningAsUpdateJob only. Cluster-node state, the app
            // data folder and the log time-stamp choice made at construction keep their original
            // values.
            return this._isRunningAsRSMJob.OverrideValue(temporarySetting);
        }

        /// <summary>
        ///
        /// </summary>
        public bool IsRunningAsRSMJobOnClusterNode
        {
            get { return this._isRunningAsRSMJobOnClusterNode; }
        }

        /// <summary>
        ///
        /// </summary>
        public string RSMTempDirectoryOnClusterNode
        {
            get { return this._rsmTempDirOnClusterNode; }
        }

        /// <summary>
        ///
        /// </summary>
        public string RSMJobWorkingDirectory
        {
            get { return this._rsmJobWorkingDirectory; }
        }
        #endregion

        /// <summary>
        ///
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public bool EnableDevelopmentFunctionality
        {
            get { return this._enableDevelopmentFunctionality; }
        }

        /// <summary>
        /// Use this method to temporary suspend the setting of the development
        /// functionality flag so that when the code is run that it
        /// does not emulate a runtime environment but a production
        /// environment.
        /// </summary>
        /// <returns>
        /// an IDisposalbe object: In your code you could use a 'using'
        /// clause, which makes it convenient:
        ///
        /// using (SuspendDevelopmentFunctionalityForTesting())
        /// {
        ///     // code using ApplicationConfiguration as if it was a production environment
        /// }
        /// </returns>
        public IDisposable SuspendDevelopmentFunctionalityForTesting()
        {
            // Disposing restores the value captured here. Nested scopes must be disposed in
            // reverse order, or an outer value is overwritten by a stale one.
            var oldValue = this._enableDevelopmentFunctionality;
            this._enableDevelopmentFunctionality = false;
            return new ScopedOperation(() => this._enableDevelopmentFunctionality = oldValue);
        }

        /// <summary>
        /// Use this method to temporary set the development
        /// functionality flag so that when the code is run that it
        /// emulates a development environment.
        /// </summary>
        /// <returns>
        /// an IDisposalbe object: In your code you could use a 'using'
        /// clause, which makes it convenient:
        ///
        /// using (ScopedEnableDevelopmentFunctionalityForTesting())
        /// {
        ///     // code using ApplicationConfiguration as if it was a develpoment environment
        /// }
        /// </returns>
        public IDisposable ScopedEnableDevelopmentFunctionalityForTesting()
        {
            // Same restore rule as SuspendDevelopmentFunctionalityForTesting.
            var oldValue = this._enableDevelopmentFunctionality;
            this._enableDevelopmentFunctionality = true;
            return new ScopedOperation(() => this._enableDevelopmentFunctionality = oldValue);
        }

		/// <summary>
		///
		/// </summary>
		public ReleaseInformation ReleaseInformation
		{
			get { return this._releaseInfo; }
		}

        /// <summary>
        ///
        /// </summary>
        [Published]
        public VersionInfo VersionInfo
        {
            get { return this._versionInfo; }
        }

        /// <summary>
        ///
        /// </summary>
        public bool UserRequestedMesa { get; set; }

        /// <summary>
        ///
        /// </summary>
        /// <returns></returns>
        public string GetTempPath()
        {
            // Goes through the default instance's PathExpander, not this one. An empty or null
            // expansion throws instead of falling back.
            string directoryPath = DefaultConfiguration.PathExpander.Expand("$(TEMP)");
            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new InvalidOperationException("Could not locate the temporary directory.");
            }

            return directoryPath;
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="createFile"></param>
        /// <returns></returns>
        public string GetTempFileName(bool createFile)
        {
            // Names are GetRandomFileName output plus .tmp, e.g. abcd1234.xyz.tmp. The loop
            // retries until no file of that name exists, and without createFile nothing is written
            // to disk.
            var tempDir = this.GetTempPath();

            // create the string for the path
            var path = System.IO.Path.Combine(tempDir, System.IO.Path.GetRandomFileName() + ".tmp");

            // try to get a unique file name
            while (System.IO.File.Exists(path))
            {
                path = System.IO.Path.Combine(tempDir, System.IO.Path.GetRandomFileName() + ".tmp");
            }

            // create the file on disk if we are requested to
            if (createFile)
            {
                // Close releases the handle at once so callers can open the empty file themselves.
                System.IO.File.Create(path).Close();
            }

            return path;
        }

        /// <summary>
        ///
        /// </summary>
        /// <returns></returns>
        public bool IsRunningWithinTestBenchOrArm()
        {
            // Any non-empty value of either variable counts, including 0.
            if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable(@"TESTBENCH_RUN")))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable(@"ARM_RUN")))
            {
                return true;
            }

            return false;
        }
    }
}
