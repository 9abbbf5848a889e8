using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace Melmedex.Utilities
{
    /// <summary>
    /// A class to find and run a commandline program, from commmand line, on a path.
    ///</summary>
    public class RunAppOnPath
    {
        private static String _defpath = null;           // The PATH.
        /// <summary>
        /// Every instance built with the default path shares this list. The Path setter gives an
        /// instance a new list instead of changing this one.
        /// </summary>
        private static List<string> _defdirs = null;     // The PATH split at ;'s
        /// <summary>
        /// The static constructor overwrites this from PlatformSettings. The setter changes it for
        /// every instance.
        /// </summary>
        private static char _dirsep = '\\';              // It's Dos.

        private string _path;
        private List<string> _dirs;
        private string _exeExt;
        private string _stdout;
        private string _stderr;
        /// <summary>
        /// Relative to the current directory of this process.
        /// </summary>
        private string _workingDir="."; 
        private bool _useShellExecute;
        private bool _redirectStdInput;
        private bool _redirectStdOutput;
        private bool _redirectStdErr;
        private bool _createNoWindow=true;
        private System.Diagnostics.Process _curProcess;
        private bool _useMono;

        /**
         * Directory to start the program.
         **/
        public string WorkingDir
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

        /// <summary>
        /// Whether or not to use ShellExecute instead of CreateProcess for
        /// the underlying call to CreateProcess.
        /// 
        /// See http://msdn.microsoft.com/en-us/library/system.diagnostics.processstartinfo.useshellexecute.aspx
        /// and http://en.wikipedia.org/wiki/CreateProcess
        /// </summary>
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

        /// <summary>
        /// Whether or not redirect the standard input of the process. This 
        /// could be used if you need to write input through stdin.
        /// 
        /// See http://msdn.microsoft.com/en-us/library/system.diagnostics.process.standardinput.aspx
        /// </summary>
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

        /// <summary>
        /// Whether or not to redirect stdout and allow it to be read as
        /// a stream instead of directly writing it to stdout.
        /// 
        /// See http://msdn.microsoft.com/en-us/library/system.diagnostics.process.standardoutput.aspx
        /// </summary>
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

        /// <summary>
        /// Whether or not to redirect stderr and allow it to be read as
        /// a stream instead of directly writing it to stderr.
        /// 
        /// See http://msdn.microsoft.com/en-us/library/system.diagnostics.process.standarderror.aspx
        /// </summary>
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
        /// Whether or not to create a console window.
        /// </summary>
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

        /// <summary>
        /// The character that separates directory from file in
        /// a file system.
        /// </summary>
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

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                // Reparses on every assignment. The value must not be null, because ParsePath
                // reads its Length.
                ParsePath(_path, out _dirs);
            }
        }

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
        /// Only valid if RedirectStdOutput is true. You need to
        /// call RunDefault to get it to be set.
        /// </summary>
        public string Stdout
        {
            get
            {
                return _stdout;
            }
        }

        /// <summary>
        /// Only valid if RedirectStdErr is true. You need to
        /// call RunDefault to get it to be set.
        /// 
        /// </summary>
        public string StdErr
        {
            get
            {
                return _stderr;
            }
        }

        /// <summary>
        /// Returns the current process. You should only need to use
        /// the Run function with a null output specified if you do
        /// not want to wait for the process to complete before continuing.
        /// </summary>
        public System.Diagnostics.Process CurrentProcess
        {
            get
            {
                return _curProcess;
            }
        }

        /// <summary>
        /// If true, the app is run using the command 'mono' with the app
        /// as the first argument (before the arguments specified in the Run
        /// call. This could normally be expressed as the Path eg the Path
        /// might take the form of /path/to/runtime:/path/to/app:/usr/bin
        /// where /path/to/runtime holds the file 'mono'.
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
        /// This creates a default RunAppOnPath. It uses the PATH environment
        /// variable to find the application.
        /// </summary>
        static RunAppOnPath()
        {
            try
            {
                _defpath = PlatformSettings.GetEnvironmentVariable(PlatformSettings.ShobjPathVar);
            }
            catch
            {
                // With an empty default path, only the program name as given is tried.
                _defpath = "";
            }
            ParsePath(_defpath, out _defdirs);
            _dirsep = PlatformSettings.Dirsep;
        }

        /// <summary>
        /// This empry constructor creates a default RunAppOnPath that pulls the search
        /// path from the PATH environment variable.
        /// </summary>
        public RunAppOnPath()
        {
            _path = _defpath;
            _dirs = _defdirs;
            _exeExt = PlatformSettings.ExeSuffix;
        }

        /// <summary>
        /// This runs the specified prog with the specified arguments. It
        /// uses the default path. If you need a specific path, use the empty
        /// constructor and set the Path property before attempting to find or
        /// run an application.
        /// The working directory is the current folder.
        /// By default it does not use ShellExecute so it
        /// is equivalent to creating a new process on unix.
        /// 
        /// If you need platform independence, pass the arguments as a whitespace
        /// seperated string.
        /// Using this might create a shell window from which the application is executed.
        /// <param name="iProg">The name of the program to run without extension. It will attempt
        /// to run this program. The program can exist in any of the
        /// directories in the PATH.
        /// </param>
        /// <param name="iArgs">A collection of arguments that will be passed to the program.</param>
        /// </summary>
        public RunAppOnPath(string iProg, string iArgs)
        {
            _path = _defpath;
            _dirs = _defdirs;
            _exeExt = PlatformSettings.ExeSuffix;
            // Starts the program straight away, so a missing program throws out of the
            // constructor. This is the only place that sets CurrentProcess.
            _curProcess = Run(iProg, iArgs);
        }

        public static void ParsePath(string iPath, out List<string> oRet)
        {
            oRet = new List<string>();
            // An empty string gives an empty list, not the single empty entry Split would return.
            // Adjacent separators still leave empty entries, which FindProgOnPath turns into paths
            // that begin with the separator.
            if (iPath.Length == 0)
            {
                return;
            }

            string[] dirs =
                iPath.Split(new char[] { ShobjPathSep });

            for (int i = 0; i < dirs.Length; ++i)
            {
                oRet.Add(dirs[i]);
            }
        }



        /// <summary>
        /// This method finds program prog on "path" and returns it. If the
        /// program is not found, the function returns an empty string.
        /// </summary>
        public string FindProgOnPath(string iProg)
        {
            // A name that exists as given wins before any path entry. A relative name resolves
            // against this process's current directory, not WorkingDir.
            FileInfo prog = new FileInfo(iProg);
            if (prog.Exists) 
            {
                return iProg;
            }

            // Entries are tried in order, and in each one the bare name, then .exe, then ExeExt
            // when it differs. For example, with separator '\' and entry D, "tool" tries D\tool
            // and then D\tool.exe.
            foreach (string p in _dirs)
            {

                string file = p + _dirsep + iProg;
                FileInfo fullfile = new FileInfo(file);
                if (fullfile.Exists)
                {
                    return file;
                }
                string exefile = file + ".exe";
                fullfile = new FileInfo(exefile);
                if (fullfile.Exists)
                {
                    return exefile;
                }

                if (_exeExt != ".exe" && _exeExt != "")
                {
                    exefile = file + _exeExt;
                    fullfile = new FileInfo(exefile);
                    if (fullfile.Exists)
                    {
                        return exefile;
                    }
                }
            }
            // An empty string, not null, means not found; Run checks for it.
            return "";
        }

        /// <summary>
        /// Runs the specified program and puts stdout and stderr into the
        /// Stdout or StdErr properties.
        /// </summary>
        /// <param name="iProg">The name of the program to run without extension. It will attempt 
        /// to run this program. The program can exist in any of the 
        /// directories in the PATH.
        /// </param>
        /// <param name="iArgs">A collection of arguments that will be passed to the program.</param>
        public int RunDefault(string iProg, string iArgs)
        {
            // Stays set on the instance for later runs. Redirection needs UseShellExecute to be
            // false, or Process.Start throws.
            RedirectStdOutput = true;
            System.Diagnostics.Process curProcess = Run(iProg, iArgs);

            // StdErr is cleared here and filled from the child's error stream when it is redirected.
            _stderr = "";
            string err = "";
            System.Threading.Thread errThread = null;
            if (RedirectStdErr)
            {
                errThread = new System.Threading.Thread(() => { err = curProcess.StandardError.ReadToEnd(); });
                errThread.Start();
            }
            // Read to the end before waiting. A child that fills the output pipe blocks until the
            // pipe is drained, so waiting first could hang both processes.
            _stdout = curProcess.StandardOutput.ReadToEnd();

            curProcess.WaitForExit();
            if (errThread != null)
            {
                errThread.Join();
                _stderr = err;
            }
            return curProcess.ExitCode;
            
        }  

        private static string CommandLineArgument(string iArg)
        {
            // An empty argument yields an empty string, which CommandLineArguments drops.
            string argProcessed = string.Empty;
            bool needsEnclosingQuotes = false;

            foreach (char ch in iArg)
            {
                // Whitespace is checked before escaping, so tab, CR and LF still force quotes even
                // though they are written as \t, \r and \n. For example, say "hi" becomes "say
                // \"hi\"".
                if (Char.IsWhiteSpace(ch))
                {
                    needsEnclosingQuotes = true;
                }

                // Escape quotes and backslashes.
                if (ch == '"')
                {
                    argProcessed += "\\\"";
                }
                else if (ch == '\t')
                {
                    argProcessed += "\\t";
                }
                else if (ch == '\r')
                {
                    argProcessed += "\\r";
                }
                else if (ch == '\n')
                {
                    argProcessed += "\\n";
                }
                else
                {
                    argProcessed += ch.ToString();
                }
            }

            if (needsEnclosingQuotes)
            {
                string trailing = argProcessed.Substring(argProcessed.TrimEnd('\\').Length);
                return "\"" + argProcessed + trailing + "\"";
            }
            else
            {
                return argProcessed;
            }
        }

        public static string CommandLineArguments(IEnumerable<string> iArgs)
        {
            string cmdLineArguments = string.Empty;

            foreach(string arg in iArgs)
            {
                string argProcessed = CommandLineArgument(arg);

                // Empty results are dropped and the rest are joined by single spaces: ["a b", "",
                // "c"] gives "a b" c.
                if (argProcessed != string.Empty)
                {
                    if (cmdLineArguments != string.Empty)
                    {
                        cmdLineArguments += " ";
                    }

                    cmdLineArguments += argProcessed;
                }
            }

            return cmdLineArguments;
        }

        /// <summary>
        /// This function takes in the arguments as a collection and converts it into a command line arguments
        /// </summary>
        public System.Diagnostics.Process Run(string iProg, IEnumerable<string> iArgs)
        {
            string cmdLineArguments = CommandLineArguments(iArgs);
            return Run(iProg, cmdLineArguments);
        }

        /// <summary>
        /// Runs the specified program with the specified arguments and
        /// returns before the program ends.
        /// If you need platform independence, pass the arguments as a whitespace
        /// seperated string.
        /// This function uses the default working directory.
        /// By default it does not use ShellExecute so it
        /// is equivalent to creating a new process on unix.
        /// Using this might create a shell window from which the application is executed.
        /// </summary>
        /// <param name="iProg">The name of the program to run without extension. It will attempt 
        /// to run this program. The program can exist in any of the 
        /// directories in the PATH.
        /// </param>
        /// <param name="iArgs">A collection of arguments that will be passed to the program.</param>
        public System.Diagnostics.Process Run(string iProg, string iArgs)
        {
            string progfull = FindProgOnPath(iProg);
            if (progfull == "")
            {
                // Path in the message shows the search list that was in effect.
                throw new FileNotFoundException("The file was not found on path:" + Path, iProg);
            }

            string prog;
            string args;
            if (UseMono)
            {
                // mono is found by the operating system's own lookup, not by these entries. The
                // program path is quoted and placed before the caller's arguments.
                prog = "mono";
                args = "\"" + progfull + "\" "+iArgs;
            }
            else
            {
                prog = progfull;
                args = iArgs;
            }

            ProcessStartInfo pInfo = new ProcessStartInfo();
            pInfo.Arguments = args;
            pInfo.WorkingDirectory = WorkingDir;
            pInfo.FileName = prog;
            pInfo.UseShellExecute = UseShellExecute;
            pInfo.RedirectStandardInput = RedirectStdInput;
            pInfo.RedirectStandardOutput = RedirectStdOutput;
            pInfo.RedirectStandardError = RedirectStdErr;
            pInfo.CreateNoWindow = CreateNoWindow;
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            myProcess.StartInfo = pInfo;
            // Returns once the process has started, without waiting. CurrentProcess is not updated
            // here.
            myProcess.Start();
            return myProcess; 
        }


        /// <summary>
        /// This function takes in the arguments as a collection and converts it into a command line arguments and calls the
        /// RunOnAlbionPath overload that accepts the command line args as a string.
        /// </summary>
        public System.Diagnostics.Process RunOnAlbionPath(string iProg, IEnumerable<string> iArgs)
        {
            string cmdLineArguments = CommandLineArguments(iArgs);
            return RunOnAlbionPath(iProg, cmdLineArguments);
        }

        /// <summary>
        /// This is like the normal Run function, except that it adds the Albion dll and bin paths 
        /// to the path before searching for the program to run.
        /// </summary>
        public System.Diagnostics.Process RunOnAlbionPath(string iProg, string iArgs)
        {
            bool savedPath = false;
            string curpath = Path;
            string pathstr = PlatformSettings.ShobjPathVar;
            try
            {
                // Any failure in this block is swallowed, and the program is then searched on the
                // unchanged path.
                AlbionInfo info = DiscoverAlbionPath.DetermineAlbionInfo(false);

                // The search order becomes the current directory, then the DLL directory when
                // known, then the previous path, joined by ShobjPathSep.
                string newpath = ".";
                if (info.DllPath != String.Empty)
                {
                    newpath += ShobjPathSep;
                    newpath += info.DllPath;
                }
                if(curpath != String.Empty)
                {
                    newpath += ShobjPathSep;
                    newpath += curpath;
                }
                // Add the directories to search to the path variable.
                savedPath = true;
                // The environment variable is set too, so the started program inherits the longer
                // path. The change is process-wide until it is restored below.
                Path = newpath;
                Environment.SetEnvironmentVariable(pathstr, newpath);
            }
            catch
            {
                // If we can't find Albion dll, we give up on trying to set the path properly.
            }

            System.Diagnostics.Process retProc = null;
            try
            {
                retProc = Run(iProg, iArgs);
            }
            catch (Exception)
            {
                if (savedPath)
                {
                    Path = curpath;
                    // Restores the value read at type load, not the value the variable held before
                    // this call.
                    Environment.SetEnvironmentVariable(pathstr, _defpath);
                }
                throw;
            }
            // Restored only after Run returns, when the child has already started with the
            // extended variable.
            if (savedPath)
            {
                Environment.SetEnvironmentVariable(pathstr, _defpath);
                Path = curpath;
            }

            return retProc;
        }

    }
}
