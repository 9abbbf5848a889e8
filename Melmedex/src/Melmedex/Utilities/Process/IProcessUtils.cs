using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Melmedex.Utilities.Process
{
    using Process = System.Diagnostics.Process;

    /// <summary>
    /// An interface that specifies a common set of utilities for operating with native OS processes
    /// </summary>
    public interface IProcessUtils
    {
        /// <summary>
        /// Kills the process with specified PID
        /// </summary>
        /// <param name="pid">PID of the process</param>
        void Kill(int pid);

        /// <summary>
        /// Indicates whether a given process has exited
        /// </summary>
        /// <param name="pid">PID of the process</param>
        /// <returns>Bool value specifying if the process has exited</returns>
        bool HasExited(int pid);

        /// <summary>
        /// Enumerates all underlying processes recursively starting from the specified process. Can be used to obtain a process tree
        /// </summary>
        /// <param name="proc">The process to start from</param>
        /// <param name="recursive">If true, the enumeration is recursive</param>
        /// <returns>A <see cref="ReadOnlyCollection{Process}">collection</see> of the underlying processes</returns>
        ReadOnlyCollection<Process> EnumerateProcesses(Process proc, bool recursive);

        /// <summary>
        /// Extracts the command line of the specified process and splits it into the separate arguments
        /// </summary>
        /// <param name="pid">PID of the process</param>
        /// <returns>A <see cref="ReadOnlyCollection{string}">collection</see> of the arguments</returns>
        ReadOnlyCollection<string> GetProcessArguments(int pid);
    }
}
