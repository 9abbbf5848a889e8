/*
 * Lets the runtime find assemblies it cannot locate by probing a list of directories, and
 * separately logs assembly loads and exceptions. Directories are added with AddSearchDirectory;
 * AsmResolvEventHandler, shaped for AssemblyResolve, turns the requested name into a file name and
 * tries each existing file that LocateAssembly yields until one loads.
 * LogDebugInfoUponAssemblyLoad is static and independent, and each call subscribes its three
 * handlers again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Melmedex.Utilities
{
    /// <summary>
    /// AssemblyResolveHandler 
    /// </summary>
    public class AssemblyResolveHandler
    {
        /// <summary>
        /// Probe order follows insertion order, so earlier directories win; duplicates are probed
        /// repeatedly.
        /// </summary>
        private List<string> _searchDirectories = new List<string>();

        /// <summary>
        /// Log debug information upon assembly load.
        /// </summary>
        public static void LogDebugInfoUponAssemblyLoad()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (object sender, AssemblyLoadEventArgs args) =>
            {
                // IsDynamic is tested before Location because a dynamic assembly has no file and
                // reading its Location throws.
                if (args != null && args.LoadedAssembly != null && !args.LoadedAssembly.IsDynamic && args.LoadedAssembly.Location != null)
                    LogService.Debug("[loaded assembly] {0} [context={1}]", args.LoadedAssembly.Location, args.LoadedAssembly.HostContext );
                else
                    LogService.Debug("[loaded assembly] (anonymous/dynamic)");
            };

            AppDomain.CurrentDomain.FirstChanceException += (object sender, FirstChanceExceptionEventArgs args) =>
            {
                LogService.Debug("[first chance exception] {0}", args.Exception.Message);
            };

            AppDomain.CurrentDomain.UnhandledException += (object sender, UnhandledExceptionEventArgs args) =>
            {
                Exception exception = (Exception)args.ExceptionObject;
                LogService.Debug("[unhandled exception] {0} [terminating={1}]", exception.Message, args.IsTerminating.ToString());
            };
        }// LogDebugInfoUponAssemblyLoad

        /// <summary>
        /// AssemblyResolveHandler: load requested assembly from any of searched directories
        /// </summary>
        public Assembly AsmResolvEventHandler(Object sender, ResolveEventArgs args)
        {
            string sAssemblyFilename = args.Name.Split(",".ToCharArray())[0] + ".dll";
            string sRequestingAssembly = (args.RequestingAssembly == null) ? string.Empty :
                                         string.Format("{0}", args.RequestingAssembly.FullName);
            string sTraceMessage = string.Format("AssemblyResolveHandler: [fw find assembly] {0} -> {1} ... ", sRequestingAssembly, sAssemblyFilename);
            foreach (string sAssemblyPath in LocateAssembly(sAssemblyFilename))
            {
                try
                {
                    // A candidate that fails to load is logged and skipped, so the next directory
                    // still gets a chance.
                    Assembly foundAssembly = Assembly.LoadFrom(sAssemblyPath);
                    if (foundAssembly != null)
                    {
                        LogService.Debug("{0} load found '{1} [context={2}]'", sTraceMessage, foundAssembly.Location, foundAssembly.HostContext);
                        return foundAssembly;
                    }
                }
                catch (Exception exception)
                {
                    LogService.Debug("{0} {1} FAILED: {2}", sTraceMessage, sAssemblyPath, exception.Message);
                }
            }
            // Returning null tells the runtime this handler could not resolve the request.
            return null;
        }// AsmResolvEventHandler

        /// <summary>
        /// Find assembly on search path
        /// </summary>
        private IEnumerable<string> LocateAssembly(string filename)
        {
            // Lazy: directories after the first loadable hit are never checked, since the caller
            // returns early.
            foreach (var m_spath in _searchDirectories)
            {
                var m_dllPath = Path.Combine(m_spath, filename);
                if (File.Exists(m_dllPath))
                    yield return m_dllPath;
            }
        }// LocateAssembly


        /// <summary>
        /// Add a location to the internal search paths
        /// </summary>
        public void AddSearchDirectory(string directory) { _searchDirectories.Add(directory); }
    }
}
