using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Melmedex.Utilities.Files
{
    using Process = System.Diagnostics.Process;
    /// <summary>
    /// Utility to inspect processes using a file
    /// </summary>
    /// <remarks>
    /// This class relies on results from a tool. See method <see cref="GetExpectedToolPath"/>
    /// and setup tasks which aim to automatically install the tool.
    /// </remarks>
    public static class FindProcessesUsingFile
    {
        public static void ToDebugLog(string path)
        {
            // hold off expensive calls unless request to log will be honored
            if (DebugLog.IsStarted)
            {
                if (CanBeCalled())
                {
                    LogService.Debug("{0}: searching for processes using {1}", typeof(FindProcessesUsingFile).Name, path);
                    LogService.Debug(GetForFile(path));
                }
                else
                {
                    var msg = GetLogMessageForToolInstallation();
                    if (msg != null)
                        LogService.Debug(msg);
                }
            }
        }

        public static bool CanBeCalled()
        {
            if (findToolPath() == null)
            {
                // the check is based on checking for a tool other than part of Windows OS
                // tool is manually part of the build process for development
                return false;
            }

            return true;
        }

        public static string GetForFile(string fileSubstring)
        {
            // A UNC path starting with two backslashes is cut to one before it is passed to the
            // tool.
            if (fileSubstring.StartsWith(@"\\"))
                fileSubstring = fileSubstring.Substring(1);
            var tool = new StringBuilder();

            // https://docs.microsoft.com/en-us/sysinternals/downloads/handle
            // handle
            var info = new ProcessStartInfo
            {
                FileName = findToolPath(),
                Arguments = quoteArgument(fileSubstring),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };

            // The command line is recorded first so the log shows exactly what was run.
            tool.AppendLine(string.Format("{0} {1}", info.FileName, info.Arguments));

            var p = new Process();
            p.StartInfo = info;
            using (p)
            {
                p.Start();
                // Output is read to the end before the process is disposed; the call blocks until
                // the tool closes its output.
                tool.Append(p.StandardOutput.ReadToEnd());
            };

            // When the full path matches nothing, the search is repeated with the bare file name,
            // which may find handles the full path missed; the recursion stops once the name has
            // no directory part.
            if (tool.ToString().Contains("No matching handles found."))
            {
                // directory? look for files in the directory
                var filename = Path.GetFileName(fileSubstring);
                if (filename != fileSubstring)
                    tool.Append(GetForFile(filename));
            }

            var currentProcessId = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
            var currentProcessName = Process.GetCurrentProcess().ProcessName;

            // Flags the case where the handle is held by this very process, found by its ID or
            // name appearing anywhere in the output.
            if (tool.ToString().Contains(currentProcessId) ||
                tool.ToString().Contains(currentProcessName))
            {
                tool.AppendLine(string.Format("NB the current process is {0} with ID {1}", currentProcessName, currentProcessId));
            }

            return tool.ToString();
        }

        public static string GetLogMessageForToolInstallation()
        {
            // Returns null on Unix, so the caller logs nothing there.
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
                return null; // no one uses *nix for live Launcher environments yet

            // https://docs.microsoft.com/en-us/sysinternals/downloads/handle
            return string.Format(
                "{0}: copy the Handle tool to {1} to get a list of processes using the handle{2}" +
                "{0}: see https://docs.microsoft.com/en-us/sysinternals/downloads/handle to download the tool",
                typeof(FindProcessesUsingFile).Name, GetExpectedToolPath(), Environment.NewLine);
        }

        private static string findToolPath()
        {
            var filePath = GetExpectedToolPath();
            if (File.Exists(filePath))
                return filePath;

            return null;
        }

        /// <summary>
        /// Embedded quotes are escaped and trailing backslashes are doubled, so a path such as
        /// C:\dir\ becomes "C:\dir\\" and the last backslash cannot escape the closing quote.
        /// </summary>
        private static string quoteArgument(string argument)
        {
            var trailingBackslashes = argument.Length - argument.TrimEnd('\\').Length;
            return "\"" + argument.Replace("\"", "\\\"") + new string('\\', trailingBackslashes) + "\"";
        }

        /// <summary>
        /// Returns expected location for Handle tool
        /// </summary>
        /// <remarks>
        /// Currently, the expectation is that this copy will be done outside of
        /// a standard ACT build process (so that ACT source is not infected with
        /// third party executables), on the workstations which are
        /// running live Launcher sessions and producing official builds.
        /// </remarks>
        internal static string GetExpectedToolPath()
        {
            // The tool is looked for only beside the executing assembly, never on the PATH.
            var filePath =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                         "handle.exe");
            return filePath;
        }
    }
}
