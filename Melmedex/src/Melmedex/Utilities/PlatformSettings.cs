/*
 * Holds process-wide naming conventions for shared libraries, executables, the directory separator
 * and the shared-library search path variable. The static constructor picks them once from the
 * operating system. Unix gets the lib prefix, .so and .out suffixes, and LD_LIBRARY_PATH with
 * colon separators; any other platform gets the Windows-style values. Every value has a public
 * static setter, so an assignment overrides the detected default for all later callers.
 */
using System;
using System.IO;


namespace Melmedex.Utilities
{
	public class PlatformSettings
	{
		#region File naming 
		static string _libprefix;
		static string _libsuffix;
		static string _exesuffix;
		static char   _dirsep;
		static string _shobjpathvar;
		static char   _shobjpathsep;

		static PlatformSettings()
		{
			OperatingSystem os = Environment.OSVersion;

			// The directory separator comes from Path on every platform, not from the branch
			// below.
			_dirsep = Path.DirectorySeparatorChar;

			if(os.Platform == PlatformID.Unix)
			{
				_libprefix = "lib";
				_libsuffix = ".so";
				_exesuffix = ".out";
				_shobjpathvar = "LD_LIBRARY_PATH";
				_shobjpathsep = ':';
			}
			else
			{
				_libprefix = "";
				_libsuffix = ".dll";
				_exesuffix = ".exe";
				_shobjpathvar = "PATH";
				_shobjpathsep = ';';
			}
		}

		public static string LibPrefix
		{
			get { return _libprefix; }
			set { _libprefix = value; }
		}
		
		public static string LibSuffix
		{
			get { return _libsuffix; }
			set { _libsuffix = value; }
		}
		
		public static string ExeSuffix
		{
			get { return _exesuffix; }
			set { _exesuffix = value; }
		}
		
		public static char Dirsep
		{
			get { return _dirsep; }
			set { _dirsep = value; }
		}

		public static string ShobjPathVar
		{
			get { return _shobjpathvar; }
			set { _shobjpathvar = value; }
		}
		
		public static char ShobjPathSep
		{
			get { return _shobjpathsep; }
			set { _shobjpathsep = value; }
		}

		/// <summary>
		/// An unset variable yields string.Empty, so callers can split or concatenate the result
		/// without a null check.
		/// </summary>
		public static string GetEnvironmentVariable(string iVar)
		{
			string env = Environment.GetEnvironmentVariable(iVar);
			// always give back an empty string
			if ( env == null ) env = string.Empty;
			return env;
		}

		#endregion
	}
}
