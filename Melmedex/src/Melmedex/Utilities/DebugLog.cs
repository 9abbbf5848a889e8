using System;

namespace Melmedex.Utilities
{
    /// <summary>
    /// The debug log: a copy of every log entry in the fuller debug format, written to the standard error
    /// stream while the Utilities.DebugLog diagnostic is enabled.
    /// </summary>
    public static class DebugLog
    {
        private static readonly DiagnosticSetting _setting = SimpleDiagnosticsManager.GetSetting("Utilities", "DebugLog");

        public static bool IsStarted
        {
            get { return _setting.Enabled; }
        }

        public static void Log(string msg)
        {
            Console.Error.WriteLine(msg);
        }
    }
}
