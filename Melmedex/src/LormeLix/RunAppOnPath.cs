using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LormeLix;

namespace LormeLix
{
    /// <summary>
    /// This is a combination class with the ability to search a path for a given executable, 
    /// additionally, there are properties to store standard out and standard err.
    /// </summary>
    public class RunAppOnPath
    {
        /// <summary>
        /// Captured once by the static constructor from the environment; instances start from this
        /// value, and RunOnAlbionPath writes it back into the environment when it restores the
        /// variable.
        /// </summary>
        private static string _defpath;
        /// <summary>
        /// Shared by every instance built with a default constructor, so nothing may modify this
        /// list in place. Setting Path assigns a new list instead.
        /// </summary>
        private static List<string> _defdirs;
        private static char _dirsep;
        private string _path;
        private List<string> _dirs;
        private string _exeExt;
        private string _stdout;
        private string _stderr;

        /// <summary>
        /// Relative to the caller's current directory at the time Run starts the process.
        /// </summary>
        private string _workingDir = ".";

        /// <summary>
        /// Gets/sets the working directory in which programs are started.
        /// </summary>
        public String  WorkingDir
        {
            get
            {
                return _workingDir;
            }
            set
            {
                _workingDir = value;
            }
        }
        public bool UseShellExecute
        {
            get
            {
                return _useShellExecute;
            }
            set
            {
                _useShellExecute = value;
            }
        }

        public bool RedirectStdInput
        {
            get
            {
                return _redirectStdInput;
            }
            set
            {
                _redirectStdInput = value;
            }
        }

        public bool RedirectStdOutput
        {
            get
            {
                return _redirectStdOutput;
            }
            set
            {
                _redirectStdOutput = value;
            }
        }

        public bool RedirectStdErr
        {
            get
            {
                return _redirectStdErr;
            }
            set
            {
                _redirectStdErr = value;
            }
        }

        /// <summary>
        /// Defaults to true, so started programs get no console window unless a caller asks for
        /// one.
        /// </summary>
        private bool _createNoWindow = true;

        public bool CreateNoWindow
        {
            get
            {
                return _createNoWindow;
            }
            set
            {
                _createNoWindow = value;
            }
        }

        private bool _useShellExecute = false;
        private bool _redirectStdInput = false;
        private bool _redirectStdOutput = false;
        private bool _redirectStdErr = false;
        private Process _curProcess;
        private bool _useMono = false;

        // a static ctor to init the default path's and dirs
        static RunAppOnPath()
        {
            // If the platform lookup throws, the default path falls back to empty, and ParsePath
            // then yields no directories.
            try
            {
                string shobjPATH = PlatformSettings.ShobjPathVar;
                _defpath = PlatformSettings.GetEnvironmentVariable(shobjPATH);
            }
            catch
            {
                _defpath = "";
            }
            // ParsePath reads iPath.Length, so _defpath must not be null at this point.
            RunAppOnPath.ParsePath(_defpath, out _defdirs);
            _dirsep = PlatformSettings.Dirsep;
        }

        /// <summary>
        /// This ctor will use the current environment path
        /// </summary>
        public RunAppOnPath()
        {
            _path = _defpath;
            _dirs = _defdirs;
            _exeExt = PlatformSettings.ExeSuffix;
        }

        /// <summary>
        /// This ctor will use the current environment path and
        /// also run the program.  The started process is available
        /// through CurrentProcess.
        /// </summary>
        /// <param name="iProg">name of exe</param>
        /// <param name="iArgs">name of args</param>
        public RunAppOnPath(string iProg, string iArgs)
        {
            _path = _defpath;
            _dirs = _defdirs;
            _exeExt = PlatformSettings.ExeSuffix;

            // Run throws FileNotFoundException when the program cannot be found, so this
            // constructor can throw that too.
            _curProcess = this.Run(iProg, iArgs);
        }

        /// <summary>
        /// Split path into individual dirs.
        /// </summary>
        /// <param name="iPath">The (possibly empty) string which stores a path encoding.</param>
        /// <param name="oRet">Parsed list.</param>
        public static void ParsePath(string iPath, out List<string> oRet)
        {
            // An empty path gives an empty list. A null path throws on the Length check.
            oRet = new List<string>();
            if (iPath.Length == 0)
                return;
            char[] split_chars = { ShobjPathSep };
            // Empty entries are kept. For example, "a;;b" with ';' as the separator gives three
            // directories, and the middle one probes as _dirsep + iProg.
            string[] sstring = iPath.Split(split_chars);
            for(int i = 0;i < sstring.Length;i++)
            {
                oRet.Add(sstring[i]);
            }
        }

        /// <summary>
        /// Returns the fully resolved path denoted by path or "" if the program was not found.
        /// </summary>
        /// <param name="iProg">name of the program</param>
        /// <returns>The path</returns>
        public string FindProgOnPath(string iProg)
        {
            // A name that already resolves against the process's current directory wins before any
            // search-path directory is tried.
            FileInfo fiprog = new FileInfo(iProg);
            if(fiprog.Exists)
                return iProg;
            // Within each directory the order is: the bare name, then ".exe", then the platform
            // suffix. The first match wins, so directory order decides between duplicates.
            foreach (object probedir in _dirs)
            {
                string probepath = probedir.ToString() + _dirsep + iProg;
                fiprog = new FileInfo(probepath);
                if(fiprog.Exists)
                    return probepath;
                string tryexeExt = probepath + ".exe";
                fiprog = new FileInfo(tryexeExt);
                if(fiprog.Exists)
                    return tryexeExt;
                // Skipped when the suffix is ".exe" or empty, because the ".exe" probe above
                // already covers that case.
                if ((_exeExt != ".exe") && (_exeExt != ""))
                {
                    string tryLocalExe = probepath + _exeExt;
                    fiprog = new FileInfo(tryLocalExe);
                    if (fiprog.Exists) 
                      return tryLocalExe;
                }
            }
            // An empty string, not null, means the program was not found. Run tests for exactly
            // "".
            return "";
        }

        /// <summary>
        /// Runs a program, returning the exit code of the program.  Note that this method overrides the state of RedirectStdOut to true, as it is required to capture the output code.
        /// </summary>
        /// <param name="iProg">The program to run, this program must be follow existing os restrictions, such as .exe suffix for windows
        /// in both situations, the suffix does not need to be provided.</param>
        /// <param name="iArgs">The program arguments, with spaces.  Spaces are separators for arguments, unless quote delimited.</param>
        /// <returns></returns>
        public int RunDefault(string iProg, string iArgs)
        {
            // Output redirection stays on for this instance after the call, so later Run calls
            // also redirect.
            RedirectStdOutput = true;
            Process p = this.Run(iProg, iArgs);
            // StdErr is cleared here and filled from the child's error stream when it is redirected.
            _stderr = "";
            string err = "";
            System.Threading.Thread errThread = null;
            if (RedirectStdErr)
            {
                errThread = new System.Threading.Thread(() => { err = p.StandardError.ReadToEnd(); });
                errThread.Start();
            }
            // The output is read to the end before WaitForExit. Waiting first can deadlock once
            // the child fills the output pipe.
            _stdout = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (errThread != null)
            {
                errThread.Join();
                _stderr = err;
            }
            return p.ExitCode;
        }

        /// <summary>
        /// Return a version of the string iArg that conforms to C# string escape sequences,
        /// following the algorithm that Process.Start expects.
        /// May return the input if nothing needs changing.
        /// </summary>
        /// <param name="iArg">Cf. http://msdn2.microsoft.com/en-us/library/system.diagnostics.processstartinfo.arguments.aspx ("careful handling of quotation marks"</param>
        private static string CommandLineArgument(string iArg) {
          string output = string.Empty;
          
          bool needsQuotes = false;
          // Escaping is applied to every character whether or not quoting is needed. Only
          // whitespace triggers the surrounding quotes.
          foreach (char c in iArg) {
            if (Char.IsWhiteSpace(c)) {
              // See linkup above
              needsQuotes = true;
            }
            
            // In case we use quotes we need to escape internal quotes.
            if(c=='"') {
              // For example, say "x" becomes say \"x\" and is then wrapped in quotes, because the
              // argument contains a space.
              output += "\\\"";
            } else if (c=='\t') {
              output += "\\t";
            } else if (c=='\r') {
              output += "\\r";
            } else if (c=='\n') {
              output += "\\n";
            } else
              output += c;
          }
          
          // An empty argument returns "", so CommandLineArguments drops it rather than passing an
          // empty quoted argument.
          if (!needsQuotes)
            return output;
          else {
            // Trailing backslashes are doubled so that they do not escape the closing quote.
            int trailing = 0;
            while (trailing < output.Length && output[output.Length - 1 - trailing] == '\\')
              trailing++;
            return "\"" + output + new string('\\', trailing) + "\"";
          }
        }

        /// <summary>
        /// Joins the encoded arguments with single spaces. Empty arguments are skipped, so { "a",
        /// "", "b c" } gives a "b c".
        /// </summary>
        public static string CommandLineArguments(IEnumerable<string> iArgs) {
          string argStr = string.Empty;
          foreach (string arg in iArgs) {
            string quotedArg = CommandLineArgument(arg);
            if (quotedArg != string.Empty) {
              if (argStr != string.Empty)
                argStr += " ";
              argStr += quotedArg;
            }
          }
          return argStr;
        }

        /// <summary>
        /// Takes a list of input arguments and encodes them in the <see cref="Process.Start(string, string)"/> style
        /// argument syntax.  The syntax is such that you can pass the output of this method to the iArgs parameter of 
        /// <see cref="RunAppOnPath.Run"/> in order to run the executable iProg with the specified arguments that do not
        /// need to be further modified by having "" markers inserted into RunAppOnPath.Run() to handle arguments
        /// with spaces.  The arguments are treated as literal strings, so they are escaped with \ as necessary to satisfy
        /// the run-time string => argument decoder.
        /// </summary>
        /// <param name="iProg">The program to run, this program must be follow existing os restrictions, such as .exe suffix for windows
        /// in both situations, the suffix does not need to be provided.</param>
        /// <param name="iArgs">The arguments to the program, which can contain any string arguments, including special characters.</param>
        /// <returns>A process is started to run iProag and the returned process handle is a reference to that process.  It may be necessary to call WaitForExit, especially if Standard Output, Input, or
        /// Error are being used.</returns>
        public Process Run(string iProg, IEnumerable<string> iArgs)
        {
            string argString = CommandLineArguments(iArgs);
            return Run(iProg, argString);
        }

        /// <summary>
        /// Runs a program, returning the process that is running the program. 
        /// </summary>
        /// <param name="iProg">The program to run, this program must be follow existing os restrictions, such as .exe suffix for windows
        /// in both situations, the suffix does not need to be provided.</param>
        /// <param name="iArgs">The program arguments, with spaces.  Spaces are separators for arguments, unless quote delimited.</param>
        /// <returns>A process is started to run iProag and the returned process handle is a reference to that process.  It may be necessary to call WaitForExit, especially if Standard Output, Input, or
        /// Error are being used.</returns>
        public Process Run(string iProg, string iArgs)
        {
            string path = this.FindProgOnPath(iProg);
            if ("" == path)
            {
                // Reports the instance's Path, which can differ from the environment variable when
                // Path has been set.
                string msg = "The file was not found on path:" + this.Path;
                throw new FileNotFoundException(msg, iProg);
            }

            string thisUsesute = "";
            string thisArgs = "";
            // Under mono, the resolved program path becomes the first argument. It is quoted so
            // that directories containing spaces stay one argument.
            if (_useMono)
            {
                thisUsesute = "mono";
                thisArgs = "\"" + path +  "\" " + iArgs;
            }
            else
            {
                thisUsesute = path;
                thisArgs = iArgs;
            }
            // All settings are copied from the instance at call time. Changing properties later
            // does not affect a process that has already started.
            ProcessStartInfo pstart = new ProcessStartInfo();
            pstart.Arguments = thisArgs;
            pstart.WorkingDirectory = this.WorkingDir;
            pstart.FileName = thisUsesute;
            pstart.UseShellExecute = this.UseShellExecute;
            pstart.RedirectStandardInput = this.RedirectStdInput;
            pstart.RedirectStandardOutput = this.RedirectStdOutput;
            pstart.RedirectStandardError = this.RedirectStdErr;
            pstart.CreateNoWindow = this.CreateNoWindow;
            Process p = new Process();
            p.StartInfo = pstart;

            p.Start();
            return p;
        }

        /// <summary>
        /// Gets/sets the path attribute.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                // Setting Path re-parses it into a new directory list, and null throws inside
                // ParsePath.
                ParsePath(_path, out _dirs);
            }
        }

        /// <summary>
        /// Executable extension, set to the platform settings at init.  But can be changed by the user as needed.
        /// </summary>
        public string ExeExt
        {
            get
            {
                return _exeExt;
            }
            set
            {
                _exeExt = value;
            }
        }


        /// <summary>
        /// Gets the standard out from the last Run call.
        /// </summary>
        public string Stdout
        {
            get
            {
                return _stdout;
            }
        }

        /// <summary>
        /// Gets the standard err from the last Run call.
        /// </summary>
        public string StdErr
        {
            get
            {
                return _stderr;
            }
        }

        public static char Dirsep
        {
            get
            {
                return _dirsep;
            }
            set
            {
                _dirsep = value;
            }
        }

        public static char ShobjPathSep
        {
            get
            {
                return PlatformSettings.ShobjPathSep;
            }
        }

        public Process CurrentProcess
        {
            get
            {
                return _curProcess;
            }
        }

        /// <summary>
        /// Gets and sets the UseMono flag.  When set, this property changes the way programs are started on unix systems to include the mono virtual machine.
        /// </summary>
        public bool UseMono
        {
            get
            {
                return _useMono;
            }
            set
            {
                _useMono = value;
            }
        }

        /// <summary>
        /// The arguments are encoded the same way as Run(string, IEnumerable&lt;string&gt;).
        /// </summary>
        public Process RunOnAlbionPath(string iProg, IEnumerable<string> iArgs)
        {
            string argString = CommandLineArguments(iArgs);
            return RunOnAlbionPath(iProg, argString);
        }


        public Process RunOnAlbionPath( String iProg, String iArgs )
        {
            bool fEnvChanged=false;
            string lastPath = this.Path;
            string shobjPath = PlatformSettings.ShobjPathVar;
            AlbionInfo ai;
            string andPath;
            // Any failure while building the path, including failure to discover AlbionInfo, is
            // swallowed. The program then runs with the unchanged path.
            try {
                ai = DiscoverAlbionPath.DetermineAlbionInfo(/*verbose*/ false);
                // Search order is ".", then ai.DllPath when it is non-empty, then the previous
                // Path. For example, ".;D;P" when ';' is the separator.
                andPath = ".";
                if (ai.DllPath != String.Empty) {
                    andPath += ShobjPathSep;
                    andPath += ai.DllPath;
                }
              
                if (lastPath != String.Empty) {
                    andPath += ShobjPathSep;
                    andPath += lastPath;
                }
                // Set before the changes below, so a throw from the Path setter or from
                // SetEnvironmentVariable still triggers the restore.
                fEnvChanged = true;
                this.Path = andPath;
                // The environment variable is changed for the whole process, not just this
                // instance, and the started child inherits it.
                Environment.SetEnvironmentVariable(shobjPath, andPath);
            }
            catch {}

            Process ret = null;
            try
            {
                ret = this.Run(iProg, iArgs);
            }
            catch (Exception)
            {
                // The environment is reset to the default captured at type load, not to its value
                // before this call.
                if (fEnvChanged)
                {
                    this.Path = lastPath;
                    Environment.SetEnvironmentVariable(shobjPath, _defpath);
                }
                throw;
            }
            // Restoring right after Start is enough, because the child has already inherited its
            // environment.
            if (fEnvChanged)
            {
                // restore the path that was in environment before calling us
                Environment.SetEnvironmentVariable(shobjPath, _defpath);
                this.Path = lastPath;
            }
            return ret;
        }
    }
}
