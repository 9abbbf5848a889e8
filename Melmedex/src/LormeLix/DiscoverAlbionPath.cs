using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Reflection;



namespace LormeLix
{
    /// <summary>
    /// Helper class for discovering the albion root directory.. 
    /// </summary>
	public class DiscoverAlbionPath
	{
		/// <summary>
		/// This class is used by CheckForAlbionSubDir..  
		/// </summary>
		public class AlbionInstallDirInfo
		{
			/// <summary>
			/// Configuration [the directory up from the platform (e.g. debug, release) directory]
			/// </summary>
			public string config = string.Empty;		//--- the directory up from platform....
			/// <summary>
			/// Platform (x86, x86_64, ...)  [should match the climb up from the assembly location..]
			/// </summary>
			public string platform = string.Empty;		//--- maybe you are not doing this platform
			/// <summary>
			/// Module name [supposedly the root  Albion Module]
			/// </summary>
			public string module = string.Empty;		
			/// <summary>
			/// What we hope this really is.   [the Albion root directory]
			/// </summary>
			public string albionroot = string.Empty;	//--- not necessarily what you wanted
		}

		/// <summary>
		/// This function determines if the current working directory is Albion, and
		/// if it is Albion from an IDE Build [if the executing assembly is directly
		/// Albion]...   this does not work from the runtime environment... but that 
		/// is not supported anyway... 
		/// </summary>
		/// <param name="iDir">The folder to check.</param>
		/// <returns>true if the parent folder is the Albion folder</returns>
		public static bool CheckForAlbionSubDir(DirectoryInfo iDir, out DirectoryInfo albiondir)
		{
            // Parent is null when iDir is a drive root, so this line throws there instead of
            // returning false; the name match is case sensitive.
            if (iDir.Parent.Name == "Albion")
            {
				albiondir = iDir.Parent;	// I am working directory in the build directory...  Albion is parent...
				return true;
			}
			albiondir = null;
			return false;
		}

		/// <summary>
		/// this function checks if the sub-directories of the passed directory contains the directory Albion...   
		/// </summary>
		/// <param name="iDir">The folder to check.</param>
		/// <returns>the folder path to the Albion folder</returns>
		public static bool CheckForAlbionIsASubDir(DirectoryInfo iDir, out DirectoryInfo albiondir)
		{
			//--- the directory passed is presumably the working directory...    I am in the bin->release->whatever directory..
			foreach(DirectoryInfo dir in iDir.GetDirectories())
			{
                if (dir.Name == "Albion")		//--- Albion..
				{
					albiondir = dir;
					return true;
				}
			}
			albiondir = null;
			return false;
		}

		/// <summary>
		/// Check if the passed directory is the Albion install/build dir
		/// </summary>
		public static bool CheckForIsInstallDir(DirectoryInfo iDir, out DirectoryInfo albiondir)
		{
			//--- the directory passed is presumably the working directory...    I am in the bin->release->whatever directory..
			foreach(DirectoryInfo dir in iDir.GetDirectories())
			{
				// Any folder that has a direct child named "Framework" counts as the install root,
				// whatever its own name is.
				if (dir.Name == "Framework")
				{
					albiondir = iDir;
					return true;
				}
			}
			albiondir = null;
			return false;
		}

        /// <summary>
        /// Determines all of the current Assemblies
        /// </summary>
        public static List<string> DetermineAssemblyPaths()
        {
            List<string> assyPaths = new List<string>();
            Assembly[] dAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assy in dAssemblies)
            {
                string assyLoc = assy.Location;
                assyPaths.Add(assyLoc);
            }

            return assyPaths;
        }

		/// <summary>
		/// Determine if this is an install directory
		/// </summary>
		public static bool CheckForValidInstallDirectory(string iDir, out AlbionInstallDirInfo info)
		{
			// Folder names such as "bin", "Debug" and "Release" match here without regard to case.
			StringComparison sc = StringComparison.InvariantCultureIgnoreCase;

			info = new AlbionInstallDirInfo();
			DirectoryInfo workingDir = new DirectoryInfo(iDir);			// albion/bin/<platform>/<config>
			DirectoryInfo testBinDir = null;


			// Two layouts are accepted: <module>/bin/<platform> with no configuration folder, or
			// <module>/bin/<platform>/<config>.
			DirectoryInfo testConfigDir = workingDir.Parent;
			if (testConfigDir.Name.Equals("bin", sc))					//--  using platform: win32, win64, ... (no configuration...)
			{
				testBinDir = testConfigDir;
				info.config = string.Empty;
				info.platform = workingDir.Name;
			}
			else
			{
				info.config = workingDir.Name;
				testBinDir = testConfigDir.Parent;
				if (!testBinDir.Name.Equals("bin", sc))
				{
					return false;
				}
				// In the config layout the working folder is the config and its parent the platform.
				info.platform = testConfigDir.Name;
			}

			DirectoryInfo modDir = testBinDir.Parent;	
			info.module = modDir.Name;
			DirectoryInfo maybeAlbiondir = modDir.Parent;
			// upDir is the folder two levels above the module; each Parent step throws if the
			// climb reaches the drive root.
			DirectoryInfo upDir = maybeAlbiondir.Parent;

			DirectoryInfo resDir;
            // Order matters: the name "Albion" two levels above the module wins first, then an
            // "Albion" child of upDir, then a folder that holds "Framework".
            if (CheckForAlbionSubDir(maybeAlbiondir, out resDir))	//--- the parent is ALBION_...   Assume module is worldmap, actors, etc...
			{
				info.albionroot = resDir.FullName;
				return true;
			}									
            if (CheckForAlbionIsASubDir(upDir, out resDir))			//--- the parent has ALBION_...  		   Assume module is albion
			{
				info.albionroot = resDir.FullName;
				return true;
			}
			if (CheckForIsInstallDir(upDir, out resDir))
			{
				info.albionroot = resDir.FullName;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determine Albion Information
		/// </summary>
		/// <param name="iUseSemi">use semicolon as the dll separator should be true for win32</param>
		/// <returns>an AlbionInfo structure</returns>
		public static AlbionInfo DetermineAlbionInfo(bool iUseSemi)
		{
			AlbionInfo info = new AlbionInfo();

			char PathSeperationChar = DiscoverAlbionPath.PathSeperationChar(iUseSemi);

		//--- if the path is specified, use it..   
			info.DllPath = PlatformSettings.GetEnvironmentVariable("ALBION_REGISTRY");

			// Values already set on info win; empty values are filled from the folder layout
			// below.
			string confname = info.ConfigName;
			string platform = info.PlatformName;		// skip this to start with..

			StringComparison sc = StringComparison.InvariantCultureIgnoreCase;

			string testpath;
            // Under shadow copying the assembly Location points into the shadow cache, so the
            // application base folder gives the real build layout instead.
            if ( AppDomain.CurrentDomain.ShadowCopyFiles )
            {
                testpath = AppDomain.CurrentDomain.BaseDirectory;
            }
            else
            {
                testpath = Assembly.GetExecutingAssembly().Location;
            }
			FileInfo fi = new FileInfo(testpath);				// start with configured... e.g. is it Albion....
			testpath = fi.DirectoryName;

			AlbionInstallDirInfo albioninfo;
			bool dirIsValid = CheckForValidInstallDirectory(testpath, out albioninfo);
			if (!dirIsValid)
			{
				// Fallback: scan the loaded assemblies whose file name begins with
				// "LormeLix", compared without case, and take the first one that sits in
				// a valid layout.
				List<string> assyPaths = DetermineAssemblyPaths();
				foreach(string path in assyPaths)
				{
					if (string.IsNullOrEmpty(path))
						continue;
					FileInfo txfi = new FileInfo(path);
					string name = txfi.Name;
					if (name.IndexOf("LormeLix", sc) == 0)
					{
						// The folder holding the file is the platform level in the climb.
						if (CheckForValidInstallDirectory(txfi.DirectoryName, out albioninfo))
						{
							dirIsValid = true;
							break;
						}
					}
				}
			}


			string basePluginDir = string.Empty;
			if (dirIsValid)
			{
				//--- ok our assumed install directory is valid, and the config has been verified 
				//---	similarly the albion root has been verified...
				if (confname == string.Empty)
				{
					//--- back up one from platform
					if (albioninfo.config != string.Empty)
					{
						// Only configuration folders starting with Debug or Release are accepted;
						// any other name makes the build layout count as foreign.
						if (! (albioninfo.config.StartsWith("Debug", sc) || albioninfo.config.StartsWith("Release", sc)))
						{
                            throw new ApplicationException("Does not look like Albion Standard");
						}
						confname = albioninfo.config;
					}
				}

				info.AlbionRoot = albioninfo.albionroot;
				if (platform == string.Empty)
					platform = albioninfo.platform;
				else
				{
					// A platform read from the layout overrides a different configured one, so
					// plugins match the binaries actually running.
					if ((albioninfo.platform != string.Empty) && (info.PlatformName.Equals(albioninfo.platform, sc) == false))
					{
						TraceWriter.Write("Platform " + albioninfo.platform + " != " + info.PlatformName);
						TraceWriter.WriteLine("!  Will use executing assembly platform " + albioninfo.platform);
						platform = albioninfo.platform;		// use the one whose assembly we are using...
					}
				}

				//--- from the root, construct default plugins location
				basePluginDir = DetermineDefaultDllPath(albioninfo.albionroot, platform, confname, iUseSemi);
				// Plugin folders are appended after any list taken from ALBION_REGISTRY, so
				// entries from the registry come first.
				if (basePluginDir != string.Empty)
				{
					if (info.DllPath != string.Empty)
					{
						info.DllPath += PathSeperationChar;
					}
					info.DllPath += basePluginDir;
				}
			}

			// The variable name carries the major version, e.g. major version "3" gives
			// ALBION_ROOT_V3.
			string pfn = "ALBION_ROOT_V" + AppConfig.Default.VersionInfo.MajorVersionString;	

			string pRoot = PlatformSettings.GetEnvironmentVariable(pfn);	// version specific root...
			if (pRoot != string.Empty)
			{
				bool addPlugins;
				if (info.AlbionRoot == string.Empty)
				{
					info.AlbionRoot = pRoot;
					addPlugins = true;
				}
				else
				{
					DirectoryInfo dir1 = new DirectoryInfo(pRoot);
					DirectoryInfo dir2 = new DirectoryInfo(info.AlbionRoot);

					// Paths are normalised with FullName and compared without case, so the same
					// root is never added twice.
					addPlugins = !dir1.FullName.Equals(dir2.FullName, sc);		//--- first position taken...
				}
				if (addPlugins)
				{
					// The version root is searched with an empty config, giving
					// <module>/bin/<platform> folders only.
					basePluginDir = DetermineDefaultDllPath(pRoot, platform, string.Empty, iUseSemi);
					if (basePluginDir != string.Empty)
					{
						if (info.DllPath != string.Empty)
						{
							info.DllPath += PathSeperationChar;
						}
						info.DllPath += basePluginDir;
					}
				}
			}

			// Neither the build layout nor the environment variable produced a root, so no result
			// is returned.
			if (info.AlbionRoot == string.Empty)
			{
				throw new ApplicationException("Does not look like Albion Standard");
			}

			return info;
		}

		/// <summary>
		/// Construct the default plugin directory from the Albion Root directory.. this probably should not be assumed...
		/// </summary>
		public static string DetermineDefaultDllPath(string iRoot, string iPlat, string iConfig, bool iUseSemi)
		{
			char PathSep = PlatformSettings.Dirsep;
			string retpath = string.Empty;
			char charSep = DiscoverAlbionPath.PathSeperationChar(iUseSemi);

			DirectoryInfo dirRoot = null;
			DirectoryInfo[] baseFolders = null;
			try
			{
				// A missing or unreadable root gives an empty list instead of an exception.
				dirRoot = new DirectoryInfo(iRoot);
				baseFolders = dirRoot.GetDirectories();
			}
			catch
			{
				return string.Empty;
			}

			StringComparison sc = StringComparison.InvariantCultureIgnoreCase;

			foreach(DirectoryInfo dir in baseFolders)
			{
				if ((dir.Attributes & FileAttributes.Hidden) == 0)
				{
					// Hidden folders and a top-level "tools" folder are never searched for
					// plugins.
					if (dir.Name.Equals("tools", sc))
						continue;

					DirectoryInfo[] allDirs = dir.GetDirectories();
					foreach(DirectoryInfo d in allDirs)
					{
						if ((d.Attributes & FileAttributes.Hidden) == 0)
						{
							string testdir = d.FullName;
							// A child named "bin" is used as is; any other child gets "bin"
							// appended. E.g. root/libs/foo gives root/libs/foo/bin/x64/Release.
							if (d.Name != "bin")
							{
								testdir += PathSep;
								testdir += "bin";
							}
							testdir += PathSep;
							testdir += iPlat;

							if (iConfig != string.Empty)
							{
								testdir += PathSep;
								testdir += iConfig;
							}

							DirectoryInfo td = new DirectoryInfo(testdir);
							// Only folders that exist are listed, joined by the separator with no
							// trailing one.
							if (td.Exists)
							{
								if (retpath != string.Empty)
								{
									retpath += charSep;
								}
								retpath += testdir;
							}
						}
					}	// inner
				}	// hidden
			}	// outer	
			
			return retpath;
		}

		/// <summary>
		/// Get the correct char for the path separation depending on the platform...
		/// </summary>
		public static char PathSeperationChar(bool iUseSemi)
		{
			// The semicolon is used when asked for; otherwise the platform's shared-object path
			// separator is used.
			return (iUseSemi) ? ';' : PlatformSettings.ShobjPathSep;
		}


	}
}
