using System;
using System.IO;

namespace LormeLix
{
public class PlatformSettings
{
	
    private static String _libprefix;
    private static String _libsuffix;
    private static String _exesuffix;
    private static char   _dirsep;    
    private static String _shobjpathvar;
    private static char _shobjpathsep;

	
    static PlatformSettings()
    {
        OperatingSystem osInfo = Environment.OSVersion;
        // a) owning PlatForm object knows what to expect wrt executables / DLL naming conventions ("lib" prefix, ".so" or ".dll" suffix, ".exe" suffix)
        // b) owning PlatForm object knows what dir separate to use ("/" or "\")
        _dirsep = Path.DirectorySeparatorChar;
        // Every non-Unix platform, including macOS reported as MacOSX, gets the Windows naming
        // rules.
        if (osInfo.Platform == PlatformID.Unix)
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

    /// <summary>
    /// These settings are static and writable, so a setter changes the rules for the whole process.
    /// </summary>
    public static String LibPrefix
    {
        get {return _libprefix;}
        set {_libprefix = value;}
    }

    public static String LibSuffix
    {
        get {return _libsuffix;}
        set {_libsuffix = value;}
    }

    public static String ExeSuffix
    {
        get {return _exesuffix;}
        set {_exesuffix = value;}
    }

    public static char Dirsep
    {
        get {return _dirsep;}
        set {_dirsep = value;}
    }

    public static String ShobjPathVar
    {
        get {return _shobjpathvar;}
        set {_shobjpathvar = value;}
    }

    public static char ShobjPathSep
    {
        get {return _shobjpathsep;}
        set {_shobjpathsep = value;}
    }
  
    static public String GetEnvironmentVariable(String iVar)
    {
      // Unlike the System.Environment.GetEnvironmentVariable it will not return null if the 
      // environment variable is not defined, but just empty string.
      //
      String result = System.Environment.GetEnvironmentVariable(iVar);
      // Callers compare the result against string.Empty, so it must never be null.
      if (result == null)
      {
        result = String.Empty;
      }

      return result;
    }
}

}
