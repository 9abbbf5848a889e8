using System;
using System.Diagnostics;

namespace LormeLix
{
    public static class TraceWriter
    {
        /// <summary>
        /// Evaluated when TraceWriter is first used. This forces the diagnostics manager to load,
        /// which may trace through this class.
        /// </summary>
        private static DiagnosticSetting _toConsole = SimpleDiagnosticsManager.GetSetting("Utilities", "TraceToConsole");
        private static bool _outputToConsole
        {
          get { return _toConsole != null && _toConsole.Enabled; }
        }

        /// <summary>
        /// Write a line to the console or to the trace listeners, depending on the TraceToConsole setting.
        /// </summary>
        /// <param name="format"></param>
        public static void WriteLine(string format)
        {
          if (_outputToConsole)
          {
            Console.WriteLine(format);
          }
          else
          {
            Trace.WriteLine(format);
          }
        }

        /// <summary>
        /// Write a message to the console or to the trace listeners without adding a trailing newline.
        /// </summary>
        /// <param name="str"></param>
        public static void Write(string str)
        {
          if (_outputToConsole)
          {
            Console.Write(str);
          }
          else
          {
            Trace.Write(str);
          }
        }

        public static void WriteLine(string format, params object[] args)
        {
          // The format string is also used as-is by the one-argument overload, so braces are
          // interpreted only here.
          WriteLine(string.Format(format, args));
        }
        public static void Write(string format, params object[] args)
        {
          Write(string.Format(format, args));
        }

        public static void WriteLine()
        {
          WriteLine("");
        }
    }
}
