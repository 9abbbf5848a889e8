/*
 * Works out, once per process, where the installation lives and which OS, pointer width and
 * runtime it runs on, starting from the folder that holds the executing assembly. The private
 * constructor runs once to build the static Default instance. It derives the root, config,
 * registry, Mono and user-data folders in a fixed order, because later steps read what earlier
 * ones set. The results go into readonly fields that the properties return unchanged.
 * GetModuleRoot and GetModuleBinDir build module paths from that root, with separate rules for the
 * central install layout and the per-module build layout. Language lookup reads lang.xml files
 * under the Core module's Language folder, and the locale helpers share one environment variable
 * whose name carries the version string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;

namespace LormeLix
{
    /// <summery>
    /// The AppConfig class stores the entire environment of the MELMEDEX Utilities module.
    /// It contains the path to the Albion installation and some predefined component paths
    /// together with version information.
    /// </summery>
    public class AppConfig
    {
        //path stuff
        readonly string _root;
        /// <summary>
        /// This is either the folder holding a config.melmedex_addins file or, without one, the
        /// Framework/Program folder under the root.
        /// </summary>
        readonly string _appConfigDir;
        /// <summary>
        /// Built from AlbionRoot, so it can only be computed after the root and any config-file
        /// override are final.
        /// </summary>
        readonly string _registryDir;
        readonly string _userDataDir;
        /// <summary>
        /// The running OS is Linux or Win plus the pointer width, for example Win64; it is compared
        /// with _loadedPlatform only to log a warning.
        /// </summary>
        readonly string _osname;
        readonly string _melmedexPlatform;
        /// <summary>
        /// _targetDir is the last folder of the assembly path and _loadedPlatform the one above it,
        /// except in the central layout, where the last folder is the platform and the target is
        /// empty.
        /// </summary>
        readonly string _targetDir;
        readonly string _loadedPlatform;
        /// <summary>
        /// These are filled only when Mono.Runtime is found; the matching properties throw
        /// otherwise.
        /// </summary>
        readonly string _monoLibDirectory;
        readonly string _monoEtcDirectory;
        readonly string _monoBinDirectory;
        /// <summary>
        /// True when the assembly sits directly in a bin/&lt;platform&gt; folder; this decides how
        /// module, bin and registry paths are built.
        /// </summary>
        readonly bool _isCentralInstallLayout;
        readonly bool _runtimeIsMono;
        readonly PathExpander _pathExpander;
        readonly bool _isUnix;
        /// <summary>
        /// Set when the MELMEDEX_FRAMEWORK_DEVELOPMENT variable is non-empty at startup; it is not
        /// re-read later.
        /// </summary>
        readonly bool _enableDevelopmentFunctionality;
        readonly VersionInfo _versionInfo;

        /// <summery>
        /// This function is a simple debugging function which dumps the 
        /// environment to the standard trace output
        /// </summery>
        public void Dump()
        {
            // Writes only a subset of the fields; the registry, user data and Mono folders are not
            // included.
            TraceWriter.WriteLine("Root: {0}", _root);
            TraceWriter.WriteLine("AppConfigDir: {0}", _appConfigDir);
            TraceWriter.WriteLine("OSName: {0}", _osname);
            TraceWriter.WriteLine("TargetDir: {0}", _targetDir);
            TraceWriter.WriteLine("LoadedPlatform: {0}", _loadedPlatform);
            TraceWriter.WriteLine("IsMono: {0}", _runtimeIsMono);
        }

        /// <summary>
        /// Built by the type initializer on first use of AppConfig. Any exception from the
        /// constructor, such as the Mono or OS checks, surfaces as a TypeInitializationException
        /// and leaves the type unusable for the rest of the process.
        /// </summary>
        static readonly AppConfig _default = new AppConfig();
        public static AppConfig Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Depends on _default being declared above it: static fields initialize in text order, so
        /// moving this line higher would find Default still null. Because the name includes the
        /// version string, each version keeps its own locale value.
        /// </summary>
        static string LOCALE_ENV = "AWP_LOCALE" + Default.VersionInfo.VersionString;

        private AppConfig()
        {
            string LoadedPathFixedOS;

            // Under shadow copying the assembly Location points into the shadow-copy cache, so the
            // application base folder is used to find the real install instead.
            if (AppDomain.CurrentDomain.ShadowCopyFiles)
                LoadedPathFixedOS = AppDomain.CurrentDomain.BaseDirectory;
            else
                LoadedPathFixedOS = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            _targetDir = Path.GetFileName(LoadedPathFixedOS);
            _loadedPlatform = Path.GetFileName(Path.GetDirectoryName(LoadedPathFixedOS));

            string root;
            // Example: for /opt/app/Framework/bin/Win64 the parent folder is bin, so the platform
            // becomes Win64, the target becomes empty, and the root candidate is
            // /opt/app/Framework.
            if (_loadedPlatform.ToLower() == "bin")
            {
                _loadedPlatform = _targetDir;
                _targetDir = "";
                _isCentralInstallLayout = true;
                root = Path.GetDirectoryName(Path.GetDirectoryName(LoadedPathFixedOS));
            }
            else
            {
                _isCentralInstallLayout = false;
                // Example: for /r/Framework/Core/bin/Win64/Release the target is Release, the
                // platform is Win64, and climbing three levels gives /r/Framework/Core.
                root = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(LoadedPathFixedOS)));
            }

            // If the folder reached is named Framework in any case, the root is its parent;
            // otherwise two more levels are climbed. In the examples above, /opt/app/Framework
            // becomes /opt/app and /r/Framework/Core becomes /r.
            string root2 = Path.GetFileName(root).ToLower() != "framework" ? Path.GetDirectoryName(Path.GetDirectoryName(root)) : Path.GetDirectoryName(root);
            _root = root2;

            if (_appConfigDir == null)
            {
                // A "config.melmedex_addins" file beside the assembly marks its folder as the
                // config folder and overrides the computed root.
                if (File.Exists(LoadedPathFixedOS + Path.DirectorySeparatorChar + "config.melmedex_addins"))
                {
                    _appConfigDir = LoadedPathFixedOS;
                    string proposed = LoadedPathFixedOS;
                    // Checks the four ancestors above the assembly folder. Every one that holds a
                    // Framework subfolder replaces _root, so the highest such ancestor wins.
                    for (int i = 1; i < 5; i++)
                    {
                        proposed = Path.GetDirectoryName(proposed);
                        if (Directory.Exists(proposed + Path.DirectorySeparatorChar + "Framework"))
                        {
                            _root = proposed;
                        }
                    }
                }
                else
                {
                    // Built with forward slashes whatever the OS, unlike the registry path below.
                    _appConfigDir = _root + "/Framework/Program";
                }
            }

            _isUnix = Environment.OSVersion.Platform == PlatformID.Unix;

            if (_registryDir == null)
            {
                if (_isCentralInstallLayout)
                {
                    string platform = getMelmedexPlatformName();
                    // Example: on 64-bit Windows this gives <root>/commonfiles/registry/winx64.
                    _registryDir = AlbionRoot + Path.DirectorySeparatorChar + "commonfiles" + Path.DirectorySeparatorChar + "registry" + Path.DirectorySeparatorChar + platform;

                }
                else
                {
                    _registryDir = AlbionRoot + Path.DirectorySeparatorChar + "Framework" + Path.DirectorySeparatorChar + "Utilities" + Path.DirectorySeparatorChar + "Utilities" + Path.DirectorySeparatorChar +
                        "Utilities" + Path.DirectorySeparatorChar + "Registry" + Path.DirectorySeparatorChar + "RegistryFiles";
                }
            }

            // Type.GetType returns null unless the Mono runtime type is loaded, which is how the
            // runtime is detected.
            Type MonoType = Type.GetType("Mono.Runtime");
            if (MonoType != null)
            {
                _runtimeIsMono = true;

                _monoLibDirectory = "";
                _monoEtcDirectory = "";
                _monoBinDirectory = "";

                string fullNameMonoRuntimeDotNetAssemblyLocation = Assembly.GetAssembly(MonoType).Location;
                // Splits the location of the assembly that defines Mono.Runtime at each /lib/
                // segment, using the OS separator, to recover the install prefix.
                string[] stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location = fullNameMonoRuntimeDotNetAssemblyLocation.Split(
                    new string[] { Path.DirectorySeparatorChar + "lib" + Path.DirectorySeparatorChar }, 
                    StringSplitOptions.None);
                if (stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location.Length > 1)
                {
                    // A location that starts with /lib/ yields an empty first chunk; it is
                    // replaced by the separator so the prefix becomes the filesystem root.
                    if (stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[0] == "")
                        stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[0] = Path.DirectorySeparatorChar.ToString();
                    // Example: /usr/lib/mono/4.5/mscorlib.dll splits into /usr and
                    // mono/4.5/mscorlib.dll. The chunk before the last /lib/ is /usr, which gives
                    // /usr/etc, /usr/lib and /usr/bin with no loop passes.
                    int index = stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location.Length - 2;
                    fullNameMonoRuntimeDotNetAssemblyLocation = stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[index];
                    index--;
                    _monoEtcDirectory = Path.Combine(fullNameMonoRuntimeDotNetAssemblyLocation, "etc");
                    _monoLibDirectory = Path.Combine(fullNameMonoRuntimeDotNetAssemblyLocation, "lib");
                    _monoBinDirectory = Path.Combine(fullNameMonoRuntimeDotNetAssemblyLocation, "bin");
                    // Earlier chunks are joined back, each followed by lib, restoring every /lib/
                    // the split removed. For /opt/lib/x/lib/mono/..., chunk x first gives x/etc,
                    // and the pass for /opt turns it into /opt/lib/x/etc.
                    for (; index >= 0; index--)
                    {
                        _monoEtcDirectory = Path.Combine(
                            Path.Combine(stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[index], "lib"),
                            _monoEtcDirectory);

                        _monoLibDirectory = Path.Combine(
                            Path.Combine(stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[index], "lib"),
                            _monoLibDirectory);

                        _monoBinDirectory = Path.Combine(
                            Path.Combine(stringPathChunks_FilePartOmitted_FullMACHINE_MonoNet_Location[index], "lib"),
                            _monoBinDirectory);
                    }

                    // All three folders must exist, or construction fails with this exception.
                    if (!Directory.Exists(_monoEtcDirectory) ||
                        !Directory.Exists(_monoLibDirectory) ||
                        !Directory.Exists(_monoBinDirectory))
                        throw new DirectoryNotFoundException("The installed mono directories could not be located.  Please check your Mono installation!");
                }
                else
                    throw new FileNotFoundException("Mono mscorlib.dll not found in installation specified location.  Please check your Mono installation!");
            }


            // getRunningOSName throws on pointer sizes other than 4 or 8 and on Unix major
            // versions other than 2, which aborts construction.
            _osname = getRunningOSName();
            _melmedexPlatform = getMelmedexPlatformName();

            // Example: a 64-bit process loaded from a Win32 folder only logs this warning and
            // carries on.
            if (_osname != _loadedPlatform)
                TraceWriter.WriteLine("Warning: running for OS {0}, from directory {1}", _osname, _loadedPlatform);

            // The expander receives this instance while construction is still running; the version
            // info and user data folder assigned below are still unset at that point.
            _pathExpander = new PathExpander(this);

            _enableDevelopmentFunctionality = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_DEVELOPMENT"));
            _versionInfo = new VersionInfo();
            // This is a per-user folder under the application-data folder,
            // <AppData>/Melmedex/<DirectoryString>, with a separate folder for each directory
            // string.
            _userDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("Melmedex", _versionInfo.DirectoryString));
        }

        /// <summary>
        /// Builds the OS label from the platform and pointer size. A 64-bit Unix process with OS
        /// major version 2 gives Linux64, and any non-Unix platform gives Win32 or Win64.
        /// </summary>
        private static string getRunningOSName()
        {
            string arch;

            switch (System.IntPtr.Size)
            {
                case 4: arch = "32"; break;
                case 8: arch = "64"; break;
                default: throw new NotSupportedException("Pointer size should be 4 or 8: got " + System.IntPtr.Size.ToString());
            }

            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
                if (Environment.OSVersion.Version.Major == 2)
                    return "Linux" + arch;
                else
                    throw new NotSupportedException("UNIX OS version " + Environment.OSVersion.Version.Major + " is not recognised.");

            return "Win" + arch;
        }

        /// <summary>
        /// Unlike getRunningOSName, this never throws and ignores the Unix version; 32-bit Windows
        /// maps to intel.
        /// </summary>
        private static string getMelmedexPlatformName()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                if (System.IntPtr.Size == 8)
                    return "linx64";
                else
                    return "linia32";
            }
            else
            {
                if (System.IntPtr.Size == 8)
                    return "winx64";
                else
                    return "intel";
            }
        }

        public bool IsRuntimeMono
        {
            get
            {
                return _runtimeIsMono;
            }
        }

        public PathExpander PathExpander
        {
            get { return _pathExpander; }
        }

        /// <summary>
        /// Each Mono folder property throws InvalidOperationException unless Mono.Runtime was found
        /// at startup, so callers check IsRuntimeMono first.
        /// </summary>
        public string MonoLibDirectory
        {
            get
            {
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoLibDirectory;
            }
        }

        public string MonoEtcDirectory
        {
            get
            {
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoEtcDirectory;
            }
        }

        public string MonoBinDirectory
        {
            get
            {
                if (!_runtimeIsMono)
                    throw new InvalidOperationException("Access to mono properties are prohibited when not running the mono runtime environment!");
                return _monoBinDirectory;
            }
        }

        public string AlbionRoot
        {
            get { return _root; }
        }

        public string AppConfigDir
        {
            get { return _appConfigDir; }
        }

        public string RegistryDir
        {
            get { return _registryDir; }
        }

        public string UserDataDir
        {
            get { return _userDataDir; }
        }

        public string Platform
        {
            get { return _osname; }
        }

        public string MelmedexPlatform
        {
            get { return _melmedexPlatform; }
        }

        public string Target
        {
            get { return _targetDir; }
        }

        /// <summery>
        /// This is used for an XPlatform test
        /// You can come here and get the operating system
        /// if you cannot find an OS platform method
        /// </summery>
        public bool IsUnix
        {
            get { return _isUnix; }
        }

        public bool IsInstallFileLayout
        {
            get { return _isCentralInstallLayout; }
        }

        /// <summary>
        /// Maps a module path such as Framework/Core to its folder. In the central layout, every
        /// Framework/ or Services/ module shares &lt;root&gt;/Framework, CoreAddins/X becomes
        /// &lt;root&gt;/Addins/X by dropping the first four characters, and anything else is
        /// appended to the root. In the other layout the module is always appended.
        /// </summary>
        public string GetModuleRoot(string module)
        {
            //normalise slashes
            string m = module.Replace('\\', '/');

            if (_isCentralInstallLayout)
            {
                if (m.StartsWith("Framework/") || m.StartsWith("Services/"))
                    return AlbionRoot + "/Framework";
                else if (m.StartsWith("CoreAddins/"))
                    return AlbionRoot + "/" + module.Substring(4);
                else
                    return AlbionRoot + "/" + module;
            }
            else
            {
                return AlbionRoot + "/" + module;
            }
        }

        /// <summary>
        /// The central layout gives &lt;module root&gt;/bin/&lt;platform&gt;, for example
        /// &lt;root&gt;/Framework/bin/Win64. The other layout adds the target folder, for example
        /// &lt;root&gt;/Framework/Core/bin/Win64/Release.
        /// </summary>
        public string GetModuleBinDir(string module)
        {
            if (_isCentralInstallLayout)
            {
                return GetModuleRoot(module) + "/bin/" + _loadedPlatform;
            }
            else
            {
                return GetModuleRoot(module) + "/bin/" + _loadedPlatform + "/" + Target;
            }
        }

        /// <summary>
        /// As an iterator, this lists folders only when enumeration starts, and
        /// Directory.GetDirectories throws at that point if the Language folder is missing. Each
        /// subfolder name is taken as the language code, and folders whose lang.xml yields no
        /// native name are skipped.
        /// </summary>
        public IEnumerable<Pair<string, string>> GetInstalledLanguages()
        {
            foreach (var dir in Directory.GetDirectories(Path.Combine(GetModuleRoot("Framework/Core"), "Language")))
            {
                string code = Path.GetFileName(dir);

                string langFile = Path.Combine(dir, "lang.xml");

                string name = GetLangNameFromMetaDataFile(code, langFile);
                if (!string.IsNullOrEmpty(name))
                    yield return Pair.Make(code, name);
            }
        }

        /// <summary>
        /// Scans Language elements in document order and stops at the first whose Code attribute
        /// matches; the name comes from the next NativeName element after it. Returns null when the
        /// file is absent, nothing matches or the XML cannot be read.
        /// </summary>
        private string GetLangNameFromMetaDataFile(string langCode, string langMetaDataFile)
        {

            string name = null;
            try
            {
                if (File.Exists(langMetaDataFile))
                {
                    using (XmlReader r = XmlReader.Create(langMetaDataFile))
                    {
                        while (r.ReadToFollowing("Language"))
                        {
                            if (r.GetAttribute("Code") == langCode)
                            {
                                if (r.ReadToFollowing("NativeName"))
                                    name = r.ReadElementContentAsString();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                //eat exceptions, because the language module operates without XML in the worst-case
                name = null;
            }
            return name;

        }

        /// <summary>
        /// A user-level value takes precedence over a machine-level one, and the result is null
        /// when neither is set. The process-level value written by SetMelmedexLocaleEnvironment is
        /// not read here.
        /// </summary>
        public static string GetMelmedexLocaleEnvironment()
        {
            string t = Environment.GetEnvironmentVariable(LOCALE_ENV, EnvironmentVariableTarget.User);
            string r = Environment.GetEnvironmentVariable(LOCALE_ENV, EnvironmentVariableTarget.Machine);
            return t == null ? r : t;
        }

        /// <summary>
        /// Persists the value for the user and also sets it in the current process, so child
        /// processes started afterwards see it.
        /// </summary>
        public static void SetMelmedexLocaleEnvironment(string value)
        {
            Environment.SetEnvironmentVariable(LOCALE_ENV, value, EnvironmentVariableTarget.User);
            Environment.SetEnvironmentVariable(LOCALE_ENV, value, EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// When enabled this property determines whether to activate functionality which is only useful during framework development.
        /// </summary>
        public bool EnableDevelopmentFunctionality
        {
            get { return _enableDevelopmentFunctionality; }
        }

        /// <summary>
        /// Returns an object for quick evaluation of version info.
        /// </summary>
        public VersionInfo VersionInfo
        {
            get
            {
                return _versionInfo;
            }
        }
    }
}
