/*
 * Process operations behind one interface: kill a process or test whether it has exited by its id,
 * enumerate processes starting from a given one (optionally recursively), and read a process's
 * arguments.
 */
using System.Collections.ObjectModel;

namespace Melmedex.Utilities.Process {
  /// <summary>
  /// Platform dependent utilities.
  /// </summary>
  interface IProcessUtils {
    void Kill(int pid);

    bool HasExited(int pid);

    ReadOnlyCollection<System.Diagnostics.Process> EnumerateProcesses(System.Diagnostics.Process process, bool recursive);

    ReadOnlyCollection<string> GetProcessArguments(int pid);
  }
}
