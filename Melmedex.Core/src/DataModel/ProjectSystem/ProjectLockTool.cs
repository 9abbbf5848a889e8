using System;
using System.Globalization;
using System.IO;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>
    /// The lock a session keeps beside an open project file ("name.lock": user, machine, time and
    /// process id, one a line), so that a second session sees the project is in use.
    /// </summary>
    public class ProjectLockTool
    {
        private readonly string _lockPath;

        private ProjectLockTool(string lockPath, string userName, string machineName, DateTime lockTime)
        {
            _lockPath = lockPath;
            UserName = userName;
            MachineName = machineName;
            LockTime = lockTime;
        }

        public string UserName { get; }
        public string MachineName { get; }
        public DateTime LockTime { get; }

        private static string GetLockPath(string projectFilePath) => projectFilePath + ".lock";

        /// <summary>The lock another session holds on the project; null when there is none or it is this session's.</summary>
        public static ProjectLockTool CheckForExternalProjectLock(string projectFilePath)
        {
            string path = GetLockPath(projectFilePath);
            if (!File.Exists(path))
                return null;
            string[] lines = File.ReadAllLines(path);
            string user = lines.Length > 0 ? lines[0] : string.Empty;
            string machine = lines.Length > 1 ? lines[1] : string.Empty;
            DateTime time;
            if (lines.Length < 3 || !DateTime.TryParse(lines[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
                time = File.GetLastWriteTime(path);
            int pid;
            if (user == Environment.UserName && machine == Environment.MachineName && lines.Length > 3 && int.TryParse(lines[3], out pid) && pid == System.Diagnostics.Process.GetCurrentProcess().Id)
                return null;
            return new ProjectLockTool(path, user, machine, time);
        }

        /// <summary>Removes the other session's lock; false when it cannot be removed.</summary>
        public bool ForceUnlock()
        {
            try
            {
                File.Delete(_lockPath);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
