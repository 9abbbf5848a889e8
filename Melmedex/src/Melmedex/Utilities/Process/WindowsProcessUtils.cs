/*
 * Implements the process utilities on Windows by combining System.Diagnostics.Process with native
 * kernel32 calls and a WMI query. EnumerateProcesses walks a process snapshot and turns each
 * entry's process and parent IDs into Process objects. It then either keeps the direct children of
 * the given process or builds a parent-to-child map that EnumerateProcessesRecursive walks
 * depth-first. GetProcessArguments reads a process's command line through System.Management,
 * loaded by reflection, and hands it to GetArgList, which splits on spaces outside double quotes.
 * Kill and HasExited look a process up by ID and absorb lookup failures instead of passing them
 * on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Melmedex.Utilities.Process
{
    using Process = System.Diagnostics.Process;

    /// <summary>
    /// Implementation of the IProcessUtils for Windows platform
    /// </summary>
    internal class WindowsProcessUtils : IProcessUtils
    {
        /// <summary>
        /// See https://msdn.microsoft.com/en-us/library/windows/desktop/ms682489(v=vs.85).aspx
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PROCESSENTRY32
        {
            /// <summary>
            /// The struct is marshalled sequentially to the native snapshot functions, so the field
            /// order and types below must stay as declared; MAX_PATH sets the inline character
            /// length of szExeFile.
            /// </summary>
            const Int32 MAX_PATH = 260;
            internal UInt32 dwSize;
            internal UInt32 cntUsage;
            internal UInt32 th32ProcessID;
            internal IntPtr th32DefaultHeapID;
            internal UInt32 th32ModuleID;
            internal UInt32 cntThreads;
            internal UInt32 th32ParentProcessID;
            internal Int32 pcPriClassBase;
            internal UInt32 dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string szExeFile;
        }

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        /// <summary>
        /// Process32First fills lppe with the snapshot's first entry and Process32Next with each
        /// following one; both return false once no entry is left, which ends the loop in
        /// EnumerateProcesses.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        public WindowsProcessUtils()
        {
        }

        public void Kill(int pid)
        {
            try
            {
                // Any exception, whether the ID is not running or Kill itself fails, is swallowed,
                // so the caller cannot tell a killed process from one that was never found.
                Process.GetProcessById(pid).Kill();
            }
            catch (Exception)
            {
            }
        }

        public bool HasExited(int pid)
        {
            bool has_exited;

            try
            {
                // GetProcessById throws ArgumentException when no process with that ID is running,
                // which is reported as exited; any other exception still propagates to the caller.
                has_exited = Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                has_exited = true;
            }

            return has_exited;
        }
        
        public ReadOnlyCollection<Process> EnumerateProcesses(Process proc, bool recursive)
        {
            List<Process> proc_list = new List<Process>();
            Dictionary<Process, Process> proc_map = new Dictionary<Process, Process>();
            PROCESSENTRY32 pe32 = new PROCESSENTRY32();

            // The native functions expect dwSize to hold the marshalled size of the struct before
            // the first call.
            pe32.dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32));

            // Take a snapshot of all processes that are in the system
            // See https://msdn.microsoft.com/en-us/library/windows/desktop/ms686701(v=vs.85).aspx
            IntPtr hProcessSnap = CreateToolhelp32Snapshot(0x02, (uint)proc.Id);

            // A failed first read yields an empty collection.
            if (!Process32First(hProcessSnap, ref pe32) )
            {
                return ListOperations.GetReadOnlyCollection<Process>(proc_list);
            }

            do
            {
                Process pchild;
                Process pparent;

                // Inside a do-while, continue jumps to the Process32Next condition, so an entry
                // whose process or parent has already exited is skipped and the walk still
                // advances.
                try
                {
                    pchild = Process.GetProcessById((int)pe32.th32ProcessID);
                }
                catch (System.ArgumentException)
                {
                    continue;
                }

                try
                {
                    pparent = Process.GetProcessById((int)pe32.th32ParentProcessID);
                }
                catch (System.ArgumentException)
                {
                    continue;
                }

                // In recursive mode every surviving entry goes into the map keyed by its parent's
                // Process object, and filtering happens later during the walk; each GetProcessById
                // call returns its own object, so siblings sharing a parent ID do not collide as
                // keys.
                if( recursive )
                {
                    // Add to the collection
                    proc_map.Add(pparent, pchild);
                }
                else
                {
                    // Non-recursive mode keeps only entries whose parent ID equals the given
                    // process's ID, that is, its direct children.
                    if( pparent.Id == proc.Id )
                    {
                        proc_list.Add(pchild);
                    }
                }
            }
            while (Process32Next(hProcessSnap, ref pe32));

            if( recursive )
            {
                // Add children recursively
                EnumerateProcessesRecursive((uint)proc.Id, ref proc_map, ref proc_list);
            }

            return ListOperations.GetReadOnlyCollection<Process>(proc_list);
        }

        public ReadOnlyCollection<string> GetProcessArguments(int pid)
        {
            string cmdLine = string.Empty;

            // Use WMI to get the process CmdLine by PID
            {
                // System.Management is loaded from the runtime directory and used only through
                // reflection; the query selects the CommandLine column of the Win32_Process rows
                // whose ProcessId equals pid.
                Assembly asm = Assembly.LoadFrom(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "System.Management.dll"));
                Type searcher = asm.GetType("System.Management.ManagementObjectSearcher");
                ConstructorInfo searcher_cons = searcher.GetConstructor(new Type[] { typeof(string) });
                object searcher_inst = searcher_cons.Invoke(new object[] { string.Format("SELECT CommandLine FROM Win32_Process WHERE ProcessId={0}", pid) });
                object searcher_inst_get = searcher.GetMethod("Get", new Type[] { }).Invoke(searcher_inst, null);
                Type managementObject = asm.GetType("System.Management.ManagementObject");
                MethodInfo managementObjectGetProperty = managementObject.GetMethod("GetPropertyValue");

                // With no rows cmdLine stays empty, and with several rows the last one's value
                // wins; a null CommandLine also reaches GetArgList, which returns an empty list
                // for null or empty input.
                foreach (object item in (System.Collections.IEnumerable)searcher_inst_get)
                {
                    cmdLine = (string)managementObjectGetProperty.Invoke(item, new object[] { "CommandLine" });
                }
            }

            // Parse the command line to extract the arguments
            List<string> arguments = GetArgList(cmdLine);

            // The first token is the executable path, so it is dropped; for example "app.exe -v x"
            // returns [-v, x].
            if (arguments.Count > 0)
            {
                // Remove the executable and return from this method
                arguments.RemoveAt(0);
            }

            return ListOperations.GetReadOnlyCollection<string>(arguments);
        }

        /// <summary>
        /// Scans the whole map for entries whose parent ID equals ppid, adds each such child and
        /// immediately recurses on its ID, so a child's descendants are appended right after it.
        /// </summary>
        void EnumerateProcessesRecursive(uint ppid, ref Dictionary<Process, Process> proc_map, ref List<Process> proc_list)
        {
            foreach (KeyValuePair<Process, Process> kvp in proc_map)
            {
                var parentId = kvp.Key.Id;
                var childId = kvp.Value.Id;

                if (parentId == ppid)
                {
                    proc_list.Add(kvp.Value);
                    EnumerateProcessesRecursive((uint)childId, ref proc_map, ref proc_list);
                }
            }
        }

        /// <summary>
        /// Splits the string command line to a list of arguments
        /// </summary>
        /// <param name="input">The string containing the command line</param>
        /// <returns>List of the arguments specified in string</returns>
        public List<string> GetArgList(string input)
        {
            List<string> arguments = new List<string>();
            if (string.IsNullOrEmpty(input))
            {
                return arguments;
            }
            else
            {
                StringBuilder eachArg = new StringBuilder();
                bool quotation_marks_open = false;

                for (int p = 0; p < input.Length; p++)
                {
                    // A quote only toggles the quoted state; an opening quote mid-token does not
                    // split, so a"b c" becomes the single argument "ab c".
                    if (input[p] == '"')
                    {
                        if (quotation_marks_open)
                        {
                            // A closing quote ends the argument even when nothing was collected,
                            // so "" produces an empty-string argument.
                            arguments.Add(eachArg.ToString());
                            eachArg = new StringBuilder();
                        }


                        quotation_marks_open = !quotation_marks_open;
                    }
                    else if (input[p] == ' ' && !quotation_marks_open)
                    {
                        // Spaces outside quotes end the current token, and a run of spaces adds
                        // nothing extra because empty builders are skipped; for example "-a  b"
                        // yields [-a, b].
                        if (eachArg.Length > 0)
                        {
                            arguments.Add(eachArg.ToString());
                        }

                        eachArg = new StringBuilder();
                    }
                    else
                    {
                        eachArg.Append(input[p]);
                    }
                }

                // The last token has no trailing space to flush it, so it is added here; an
                // unclosed quote still keeps whatever was collected.
                if (eachArg.Length > 0)
                {
                    arguments.Add(eachArg.ToString());
                }
            }

            return arguments;
        }
    }
}
