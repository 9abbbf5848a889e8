using System;
using System.Collections.Generic;

namespace Melmedex.Core.ProgressMonitoring
{
    /// <summary>
    /// What the desktop shell shows of the program: the overall progress of its running tasks and
    /// its recently opened projects.
    /// </summary>
    public static class ShellUtil
    {
        private static readonly List<string> _recentProjects = new List<string>();

        /// <summary>The overall progress in percent, or null when no task runs.</summary>
        public static int? Progress { get; private set; }

        public static IList<string> RecentProjects
        {
            get { return _recentProjects.AsReadOnly(); }
        }

        public static void StartProgress()
        {
            Progress = 0;
        }

        public static void SetProgress(int percent)
        {
            Progress = Math.Max(0, Math.Min(100, percent));
        }

        public static void EndProgress()
        {
            Progress = null;
        }

        public static void AddRecentProject(string filePath)
        {
            lock (_recentProjects)
            {
                _recentProjects.Remove(filePath);
                _recentProjects.Insert(0, filePath);
            }
        }
    }
}
