using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace LormeLix
{
  /// <summary>
  /// A class used to expand signalling expressions into their corresponding absolute paths.
  /// </summary>
  public class PathExpander
  {
    private Dictionary<string, KnownToken> _knownTokens;
    private AppConfig _appConfig;
    private bool _userFoldersInited;

    internal PathExpander (AppConfig appConfig)
    {
      _appConfig = appConfig;
      // InitUserFolders keys off this flag; it must be false before any Expand call.
      _userFoldersInited = false; // Keep this at the top
      // This is needed by WB build.
      _knownTokens = new Dictionary<string, KnownToken> ();
      _knownTokens.Add ("Albion_Running_Platform", new KnownToken (appConfig.Platform));
      _knownTokens.Add ("Albion_Running_Target", new KnownToken (appConfig.Target));
      _knownTokens.Add ("InstallDir", new KnownToken (appConfig.AlbionRoot));
      // The install layout and the development tree put add-ins and services in different relative
      // folders. Only the folder names differ.
      if (appConfig.IsInstallFileLayout)
      {
        _knownTokens.Add ("CoreAddins", new KnownToken ("Addins"));
        _knownTokens.Add ("Addins", new KnownToken ("Addins"));
        _knownTokens.Add ("Services", new KnownToken ("Framework"));
      }
      else
      {
        _knownTokens.Add ("CoreAddins", new KnownToken ("CoreAddins"));
        _knownTokens.Add ("Addins", new KnownToken ("../Addins"));
        _knownTokens.Add ("Services", new KnownToken ("Services"));
      }
    }

    private void InitUserFolders ()
    {
      if (_userFoldersInited)
        return;

      // The flag is set before probing, so a thrown DirectoryNotFoundException is not retried on
      // the next Expand and HOME stays undefined.
      _userFoldersInited = true;

      if (_appConfig.IsUnix)
      {
          // Candidates are tried in order. If none is writable, TEMP maps to an empty string
          // through KnownToken. With HOME unset, Path.Combine yields just ".melmedex", a relative
          // path.
          _knownTokens.Add ("TEMP", new KnownToken (GetWritableDir (new string[] {PlatformSettings.GetEnvironmentVariable ("TEMP"),
                                                                                  PlatformSettings.GetEnvironmentVariable ("TMP"),
                                                                                  Path.Combine(PlatformSettings.GetEnvironmentVariable ("HOME"), ".melmedex"),
                                                                                  PlatformSettings.GetEnvironmentVariable ("HOME") })));
      }
      else
      {
          // On Windows System.Environment.SpecialFolder.Personal returns $HOME
          string home = GetWritableDir(new string[] { PlatformSettings.GetEnvironmentVariable("HOME"),
                                                      Environment.GetFolderPath(Environment.SpecialFolder.Personal)});

          if (home == null)
            throw new DirectoryNotFoundException(string.Format("The 'My Documents' directory \"{0}\" cannot be located or is not usable. Please make sure it exists and has proper permission set.", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));

          // HOME is registered as a token only on Windows; on Unix, $(HOME) falls through to the
          // environment variable.
          _knownTokens.Add("HOME", new KnownToken(home));

          _knownTokens.Add("TEMP", new KnownToken(GetWritableDir(new string[] {PlatformSettings.GetEnvironmentVariable("TEMP"),
                                                                               PlatformSettings.GetEnvironmentVariable("TMP"),
                                                                               Path.GetTempPath() , home })));            
      }
      
    }

    /// <summary>
    /// Check all the dirs in the array and try to open a readable and writable file in it.
    /// If the test suceeds then return the path of that dir. Otherwise return null.
    /// </summary>
    /// <param name="dirs">The array of directories to test</param>
    /// <returns>The readable and writable dir or null</returns>
    private string GetWritableDir (string[] dirs)
    {
      // go thru the dirs array and test the dir
      // if any of the dir in the array is readble and writable then break the loop
      // and use it as user folder for that app

      foreach (string dir in dirs)
      {
        // Null or empty entries come from unset environment variables, which PlatformSettings
        // reports as empty strings.
        if (string.IsNullOrEmpty(dir))
            continue;              

        if (IsDirWritable(dir))
          return dir;
        
      }

      return null;

    }

    // This fn tests a dir if it's writable for a user
    // retrun: true if writable
    //        false if cant read, write or its not a directory  
    private bool IsDirWritable (string dir)
    {
      FileAttributes attributes;

      try
      {
        attributes = File.GetAttributes(dir);
      }
      catch
      {
        // dir may not exist or have read permission

        return false;
      }

      if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
        return false;

      // A unique name keeps the probe from colliding with an existing file or a concurrent probe.
      string filename = "WBDirTest" + Guid.NewGuid().ToString("N") + ".tmp";
      filename = Path.Combine(dir, filename);

      // try to write something
      StreamWriter sw;
      try
      {
        sw = File.CreateText (filename);
        sw.Close ();
        File.Delete (filename);
      }
      catch
      {
        // cant write in that dir
        return false;
      }

      return true;
    }

    internal bool AddKnownToken (string token, string value)
    {
      // First registration wins; tokens added in the constructor or by InitUserFolders cannot be
      // overridden.
      if (token == null || token.Length == 0 || _knownTokens.ContainsKey (token))
        return false;

      _knownTokens.Add (token, new KnownToken (value));
      return true;
    }


    /// <summary>
    /// Main function that expands the signaling expressions.
    /// </summary>
    public string Expand (string strInput)
    {
        
      // User-folder tokens are resolved lazily on first expansion, so the file probes run only
      // when paths are actually expanded.
      InitUserFolders (); // Keep this at the top
      if (strInput == null || strInput.Equals (string.Empty))
        return strInput;

      // Matches "$(" up to the first ")", plus one more character, normally that ")". Example:
      // "$(InstallDir)/bin" matches "$(InstallDir)", and the name "InstallDir" is taken by
      // stripping 2 leading and 1 trailing characters.
      Regex regex = new Regex ("\\$\\([^\\)]*.");
      MatchCollection mc = regex.Matches (strInput);
      if (mc.Count > 0)
      {
        string strReturn = strInput;
        foreach (Match m in mc)
        {
          string strToken = strInput.Substring (m.Index, m.Length);
          string strNoSignal = strToken.Substring (2, strToken.Length - 3);
          KnownToken tokenObject;
          _knownTokens.TryGetValue (strNoSignal, out tokenObject);
          if (tokenObject != null)
          {
            // Replace substitutes every occurrence, so a token repeated in the input is replaced
            // on its first match. Later matches of the same token then find nothing left to
            // replace.
            strReturn = strReturn.Replace (strToken, tokenObject.Value);
          }
          else
          {
            // Unknown names fall back to environment variables; an undefined variable expands to
            // nothing.
            string strTokenValue = PlatformSettings.GetEnvironmentVariable (strNoSignal);
            if (strTokenValue == string.Empty)
            {
              strReturn = strReturn.Replace (strToken, "");
            }
            else
            {
              strReturn = strReturn.Replace (strToken, strTokenValue);
            }
          }
        }
        strInput = strReturn;
      }
      return strInput;
    }

  }

  internal class KnownToken
  {
    private string _value;

    internal KnownToken (string value)
    {
      // treat null strings as an empty string
      //
      if (null == value)
      {
        value = string.Empty;
      }
      _value = value;
    }

    internal string Value
    {
      get
      {
        return _value;
      }
    }
  }
}
