/*
 * Works out where the Albion tree lives and which folders hold its native DLLs, starting from the
 * folder of the executing assembly. DetermineAlbionInfo is the entry point.
 * CheckForValidInstallDirectory splits a folder path into config, platform, module and root, using
 * a bin/platform[/config] layout and three probes of the folders above it. If that fails, each
 * loaded assembly whose name starts with LormeLix is tried instead. DetermineDefaultDllPath then
 * lists the existing bin/platform[/config] folders under the root, and a version-specific
 * environment variable can add a second root, with PathSeperationChar choosing the separator for
 * every joined list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melmedex.Utilities
{
	public class DiscoverAlbionPath
	{
        /// <summary>
        /// This assumes that iDir looks like $(ALBION)/bin/$(ARCH)/$(CONFIG)
        /// </summary>
        /// <param name="iDir"></param>
        public static bool CheckForAlbionSubDir(System.IO.DirectoryInfo iDir, out System.IO.DirectoryInfo albiondir)
        {
            // The parent's name is matched case-sensitively, and the Albion folder returned is the
            // parent of iDir, not iDir itself. iDir must have a parent, because Parent is used
            // without a check.
            if (iDir.Parent.Name == "Albion")
            {
                albiondir = iDir.Parent;
                return true;
            }
            albiondir = null;
            return false;
        }
        public static bool CheckForAlbionIsASubDir(System.IO.DirectoryInfo iDir, out System.IO.DirectoryInfo albiondir)
        {
            // Only immediate children are scanned, with a case-sensitive name match, and the first
            // one named Albion in GetDirectories order is returned.
            DirectoryInfo[] childDir = iDir.GetDirectories();
            foreach (var d in childDir)
            {
                if (d.Name == "Albion")
                {
                    albiondir = d;
                    return true;
                }
            }
            albiondir = null;
            return false;
        }
        public static bool CheckForIsInstallDir(System.IO.DirectoryInfo iDir, out System.IO.DirectoryInfo albiondir)
        {
            // Unlike the other probes, success returns iDir itself: any immediate child named
            // Framework (case-sensitive) marks iDir as the root.
            DirectoryInfo[] childDir = iDir.GetDirectories();
            foreach (var d in childDir)
            {
                if (d.Name == "Framework")
                {
                    albiondir = iDir;
                    return true;
                }
            }
            albiondir = null;
            return false;
        }
        public static List<string> DetermineAssemblyPaths()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var result = new List<string>();
            // Collects Location for every assembly loaded into the current domain; the caller
            // skips null or empty entries.
            foreach (Assembly a in domain.GetAssemblies())
            {
                string location = a.Location;
                result.Add(location);
            }
            return result;
        }
        public class AlbionInstallDirInfo
        {
            /// <summary>
            /// All four fields start empty. config stays empty when the DLL folder sits directly
            /// under bin, and albionroot is set only when the method returns true.
            /// </summary>
            public string config = string.Empty;
            public string platform = string.Empty;
            public string module = string.Empty;
            public string albionroot = string.Empty;
        }

        public static bool CheckForValidInstallDirectory (string iDir, out AlbionInstallDirInfo info)
        {
            StringComparison comp = StringComparison.InvariantCultureIgnoreCase;
            info = new AlbionInstallDirInfo();
            DirectoryInfo dllDir = new DirectoryInfo(iDir);
            DirectoryInfo binDir = null;
            DirectoryInfo dllParentDir = dllDir.Parent;

            // Two layouts are accepted, with bin matched ignoring case. For .../bin/Win64 the DLL
            // folder is the platform and config is empty. Otherwise the path must look like
            // .../bin/Win64/Release, and anything else returns false with config already filled
            // in.
            if (dllParentDir.Name.Equals("bin", comp))
            {
                binDir = dllParentDir;
                info.config = string.Empty;
                info.platform = dllDir.Name;                
            }
            else
            { 
                info.config = dllDir.Name;
                binDir = dllParentDir.Parent;
                if (!binDir.Name.Equals("bin", comp))
                    return false;
                // Platform is taken from the folder above config here. For a path ending in
                // bin/Win64/Release, platform is "Win64" and config is "Release".
                info.platform = dllParentDir.Name;
            }
            DirectoryInfo moduleDir = binDir.Parent;
            info.module = moduleDir.Name;
            DirectoryInfo albionDir = null;
            DirectoryInfo rootContainerDir = moduleDir.Parent;
            DirectoryInfo grandParentDirInfo = rootContainerDir.Parent;

            // The probes run in this order and the first hit wins. For G/R/Mod/bin/Win64/Release:
            // if G is named Albion, the root is G. Otherwise, if G has a child named Albion, the
            // root is that child. Otherwise, if G has a child named Framework, the root is G.
            if (CheckForAlbionSubDir(rootContainerDir, out albionDir))
            {
                info.albionroot = albionDir.FullName;
                return true;
            }

            if (CheckForAlbionIsASubDir(grandParentDirInfo, out albionDir))
            { 
                info.albionroot = albionDir.FullName;
                return true;
            }

            // newly added for new install : MelmedexRoot/Framework/bin/Win64/RelWithDebugInfo/LormeLix.dll
            if (CheckForIsInstallDir(grandParentDirInfo, out albionDir))
            {
                info.albionroot = albionDir.FullName;
                return true;
            }

            return false;
        }

        public static AlbionInfo DetermineAlbionInfo(bool iUseSemi)
        {
            AlbionInfo result = new AlbionInfo();
            char pathSeparator = PathSeperationChar(iUseSemi);
            result.DllPath = PlatformSettings.GetEnvironmentVariable("ALBION_REGISTRY");

            string config = result.ConfigName;
            string platform = result.PlatformName;
            StringComparison comp = StringComparison.InvariantCultureIgnoreCase;
            // With shadow copying, the executing assembly's Location points into the shadow-copy
            // cache, so the application base directory is used instead; DirectoryName then reduces
            // an assembly path to its folder.
            string path = AppDomain.CurrentDomain.ShadowCopyFiles ? AppDomain.CurrentDomain.BaseDirectory : System.Reflection.Assembly.GetExecutingAssembly().Location;
            FileInfo fi = new FileInfo(path);
            path = fi.DirectoryName;
            AlbionInstallDirInfo info;
            bool validPath = CheckForValidInstallDirectory(path, out info);
            if (!validPath)
            {
                // Fallback when the executing location is not a recognised layout. The first
                // loaded assembly whose file name begins with LormeLix and sits in a
                // valid layout is used.
                foreach (var p in DetermineAssemblyPaths())
                {
                    if (string.IsNullOrEmpty(p))
                        continue;
                    FileInfo assemblyInfo = new FileInfo(p);
                    if (assemblyInfo.Name.IndexOf("LormeLix", comp) == 0)
                    {
                        if (CheckForValidInstallDirectory(assemblyInfo.DirectoryName, out info))
                        {
                            validPath = true;
                            break;
                        }
                    }
                }
            }

            string pathsAdded = string.Empty;
            if (validPath)
            {
                // A config from the layout is used only when none is already set. It must be empty
                // or start with Debug or Release, ignoring case: ReleaseFast passes, while Profile
                // throws.
                if (config == string.Empty)
                {
                    if (info.config != string.Empty && !info.config.StartsWith("Debug", comp) && !info.config.StartsWith("Release", comp))
                        throw new System.InvalidOperationException("Does not look like Albion Standard");
                    config = info.config;
                }

                result.AlbionRoot = info.albionroot;
                if (platform == string.Empty)
                {
                    platform = info.platform;
                }
                else
                {
                    // When a platform is already set and the layout names a different one, the
                    // layout's platform wins and the mismatch is traced. An empty layout platform
                    // keeps the preset one.
                    if (info.platform != string.Empty && !result.PlatformName.Equals(info.platform, comp))
                    {
                        TraceWriter.Write("Platform " + info.platform + " != " + result.PlatformName);
                        TraceWriter.WriteLine("!  Will use executing assembly platform " + info.platform);
                        platform = info.platform;
                    }
                }

                // Search folders are appended after any value taken from ALBION_REGISTRY. A
                // separator is added only when DllPath already holds something, so the list never
                // starts with one.
                pathsAdded = DetermineDefaultDllPath(info.albionroot, platform, config, iUseSemi);
                if (pathsAdded != string.Empty)
                {
                    if (result.DllPath != string.Empty)
                        result.DllPath += pathSeparator.ToString();
                    result.DllPath += pathsAdded;
                }
            }

            // the version must take priority
            var albion_root = PlatformSettings.GetEnvironmentVariable("ALBION_ROOT_V" + ApplicationConfiguration.DefaultConfiguration.VersionInfo.MajorVersionString);
            // The root from the variable named by appending the major version string is adopted
            // only when no root was found. If a root was found, it stays in AlbionRoot, and the
            // variable's root only adds DLL folders. The two are compared by full path, ignoring
            // case, so the same folder is not listed twice.
            if (albion_root != string.Empty)
            {
                bool roots_differ;
                if (result.AlbionRoot == string.Empty)
                {
                    result.AlbionRoot = albion_root;
                    roots_differ = true;
                }
                else
                {
                    DirectoryInfo dir1 = new DirectoryInfo(albion_root);
                    DirectoryInfo dir2 = new DirectoryInfo(result.AlbionRoot);
                    roots_differ = !string.Equals(dir1.FullName, dir2.FullName, comp);
                }
                if (roots_differ)
                {
                    // Config is passed empty here, so only bin/platform folders under this root
                    // are listed, even when a config was found.
                    pathsAdded = DetermineDefaultDllPath(albion_root, platform, string.Empty, iUseSemi);
                    if (pathsAdded != string.Empty)
                    {
                        if (result.DllPath != string.Empty)
                            result.DllPath += pathSeparator.ToString();
                        result.DllPath += pathsAdded;
                    }
                }
            }

            // Neither the layout nor the version-specific variable gave a root, so the caller gets
            // an exception rather than an empty result.
            if (result.AlbionRoot == string.Empty)
                throw new System.InvalidOperationException("Does not look like Albion Standard");

            return result;
        }

        public static string DetermineDefaultDllPath(string iRoot, string iPlat, string iConfig, bool iUseSemi)
        {
            char dirsep = PlatformSettings.Dirsep;
            string result = string.Empty;
            char pathSeparator = PathSeperationChar(iUseSemi);

            DirectoryInfo[] pathDirs = null;

            try
            {
                // Only the listing of the root is guarded. A missing or unreadable root yields an
                // empty string, while an error listing a child folder propagates to the caller.
                DirectoryInfo dirInfo = new DirectoryInfo(iRoot);
                pathDirs = dirInfo.GetDirectories();

            }
            catch
            {
                return string.Empty;
            }

            StringComparison comp = StringComparison.InvariantCultureIgnoreCase;
            // Searches two levels down. For root R containing R/Core/Lib and R/Core/bin, with
            // platform Win64 and config Release, the candidates are R/Core/Lib/bin/Win64/Release
            // and R/Core/bin/Win64/Release. Each one that exists is kept, in enumeration order,
            // joined by the separator.
            foreach (var d in pathDirs)
            {
                // a hidden dir will never pan out
                if (d.Attributes == FileAttributes.Hidden)
                    continue;
                // the Tools dir will have no bin directory underneath it
                if (d.Name.Equals("Tools", comp))
                    continue;

                foreach (var childDir in d.GetDirectories())
                {
                    // a hidden dir will never pan out
                    if (childDir.Attributes == FileAttributes.Hidden)
                        continue;

                    string pathadd = childDir.FullName;
                    // This name test is case-sensitive, so a child named Bin gets another bin
                    // appended below it.
                    if (childDir.Name != "bin")
                    {
                        pathadd += dirsep.ToString();
                        pathadd += "bin";
                    }
                    pathadd += dirsep.ToString();
                    pathadd += iPlat;
                    if (iConfig != string.Empty)
                    {
                        pathadd += dirsep.ToString();
                        pathadd += iConfig;
                    }

                    DirectoryInfo diProposal = new DirectoryInfo(pathadd);
                    if (diProposal.Exists)
                    {
                        if (result != string.Empty)
                            result += pathSeparator.ToString();
                        result += pathadd;
                    }
                }
            }

            return result;
        }

        public static char PathSeperationChar(bool iUseSemi)
        {
            char pathSeparator;
            // A semicolon is used when asked for; otherwise the separator comes from
            // PlatformSettings.
            if (iUseSemi)
                pathSeparator = ';';
            else
                pathSeparator = PlatformSettings.ShobjPathSep;
            return pathSeparator;
        }
    }
}
