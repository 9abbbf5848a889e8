/*
 * Sends diagnostic text to the console when the "TraceToConsole" setting under "Utilities" is
 * enabled, and to System.Diagnostics.Trace otherwise; every message is also passed to
 * LogService.Debug. The formatting overloads build the string with String.Format and then call the
 * plain writers.
 */
using System;
using System.Diagnostics;

using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
   [Published(SupportLevel.MelmedexInternal)]
   public static class TraceWriter
   {
      #region Public methods
      /// <summary>
      /// Looked up once, when the class is first used; Enabled is read again on every write.
      /// </summary>
      static DiagnosticSetting _toConsole = SimpleDiagnosticsManager.GetSetting("Utilities", "TraceToConsole");

      private static bool _outputToConsole
      {
         get
         {
			 // A missing setting (null) means trace output.
			 return _toConsole != null && _toConsole.Enabled;
         }
      }

      [Published(SupportLevel.MelmedexInternal)]
      public static void WriteLine(string content)
      {
         if (_outputToConsole)
            Console.WriteLine(content);
         else
            Trace.WriteLine(content);

		 LogService.Debug(content);
      }

      [Published(SupportLevel.MelmedexInternal)]
      public static void Write(string content)
      {
         if (_outputToConsole)
            Console.Write(content);
         else
            Trace.Write(content);

		 LogService.Debug(content);
      }
	  
      [Published(SupportLevel.MelmedexInternal)]
      public static void WriteLine(string format, params object[] arguments)
      {
         // String.Format throws FormatException when the placeholders do not match the arguments,
         // before anything is written.
         WriteLine(String.Format(format, arguments));
      }

      [Published(SupportLevel.MelmedexInternal)]
      public static void Write(string format, params object[] arguments)
      {
         Write(String.Format(format, arguments));
      }	  

      [Published(SupportLevel.MelmedexInternal)]
      public static void WriteLine()
      {
         WriteLine("");
      }
      #endregion Public methods
   }
}
