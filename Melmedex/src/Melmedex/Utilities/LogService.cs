namespace Melmedex.Utilities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;

    /// <summary>
    /// Manages access to the message logging capability.
    /// </summary>
    public static class LogService
    {
        /// <summary>
        /// Runs once, before the first use of any LogService member. When
        /// MELMEDEX_FRAMEWORK_LOGFILE holds a non-empty path, entries go to that file, which is
        /// truncated at startup. Otherwise they go to standard output. Either way, Log writes
        /// nothing to that destination until the Utilities.Logging setting is enabled.
        /// </summary>
        static LogService()
        {
            // The default level will be INFO so that it will typically be in a debug build
            // and will not use significant resources to generate in typical release builds.
            _level = LogLevel.INFO;

            // The default logger is no logger (cheapest when not supporting logging)
            _logger = new NullLogger();

            // by default logging is turned off
            _enabled = SimpleDiagnosticsManager.GetSetting("Utilities", "Logging");

            // formatting

            _format = new LogFormat();

            // Log format to use when logging to debugger
            
            _debugLogFormat = new LogFormat()
            {
                AddLogLevel = true,
                AddThreadId = true,
                AddTimeStamp = true,
                FullTimeStamp = true
            };

            //showing debug on console can be turned on exclusively, with no need for logging containing the show console setting

            _showDebugOnConsole = SimpleDiagnosticsManager.GetSetting("Utilities", "ShowDebugOnConsole");

            // Check runtime environment instructions about logging
            String logFile = System.Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_LOGFILE");
            if (!String.IsNullOrEmpty(logFile))
            {
                _logger = new FileLogger(logFile, false);
            }
            else
            {
                _logger = new ConsoleLogger();
            }

            // Default log format. For most users will only want the log level and the time stamp
            _format.AddLogLevel = true;
            _format.AddTimeStamp = true;

        }

        /// <summary>
        /// Attributes controlling the format of log entries written to the log.
        /// </summary>
        public static LogFormat LogFormat
        {
            get
            {
                return _format;
            }
        }

        /// <summary>
        /// Constrains encoding of log statements requested by authors to only
        /// request logging at a certain level or higher, which is chosen by users
        /// </summary>
        public static LogLevel LogLevel
        {
            get { return _level; }
            // Levels are compared with >=, so a message passes when its level's enum value is at
            // least this one. Only the primary logger applies this filter.
            set { _level = value;}
        }

        /// <summary>
        /// Destination for log entries
        /// </summary>
        public static ILogger Logger
        {
            get { return _logger; }
            // Null becomes a NullLogger, so Log and StartNewLog never have to test the destination
            // for null.
            set { _logger = value ?? new NullLogger(); }
        }

        /// <summary>
        /// Suppress or enable output of log entries (in case Log infrastructure - shipped, not shell - controls suppression instead)
        /// </summary>
        public static bool Enabled
        {
            // Wraps the shared Utilities.Logging setting, so this property and the diagnostics
            // manager switch the same flag.
            get { return _enabled.Enabled; }
            set { _enabled.Enabled = value; }
        }

        /// <summary>
        /// Example declaration of logging statements aimed at developers
        /// </summary>
        /// <param name="msg">String for stuff probably only an author of code would want to see</param>
        /// <param name="args">Values of expressions if you can avoid making a temporary for some, put them here. Everything should work fine with this omitted, but it's longer to type and slower to run (which only matters when logging level >= DEBUG)</param>
        public static void Debug(String msg, params object[] args)
        {
            Log(LogLevel.DEBUG, msg, args);
        }

        // Simple convenience shorthands
        public static void Info(String msg, params object[] args)
        {
            Log(LogLevel.INFO, msg, args);
        }
        public static void Warn(String msg, params object[] args)
        {
            Log(LogLevel.WARN, msg, args);
        }
        public static void Error(String msg, params object[] args)
        {
            Log(LogLevel.ERROR, msg, args);
        }
        public static void Fatal(String msg, params object[] args)
        {
            Log(LogLevel.FATAL, msg, args);
        }

        /// <summary>
        /// Enabled and LogLevel gate only the primary logger. The debug log, console echo and
        /// debugger copies ignore both and use the fuller debug format. Every exception is
        /// swallowed, so logging never fails its caller.
        /// </summary>
        public static void Log(LogLevel level, String msg, params object[] args)
        {
            try
            {
                if (_enabled.Enabled && level >= _level)
                {
                    _logger.Log(level, LogFormatter.Format(_format, level, msg, args));
                }

                // If using DebugLog, dump that information now

                // always dump to DebugLog if enabled
                Lazy<String> formattedLog = new Lazy<String>(() => LogFormatter.Format(_debugLogFormat, level, msg, args), LazyThreadSafetyMode.None);
                // The Lazy formats the text at most once, and only if one of these three sinks
                // needs it. It is local to this call and read on one thread, so
                // LazyThreadSafetyMode.None is enough.
                if (DebugLog.IsStarted)
                {

                    DebugLog.Log(formattedLog.Value);
                }

                // show on console if enabled, but only for this flavor of log statement that can be turned on/off independently of the rest
                if (_showDebugOnConsole.Enabled)
                {
                    System.Console.WriteLine(formattedLog.Value);
                }

                // Also, if under debugger, emit that message
                // Save some time by only generating if we have to.

                if (Debugger.IsLogging())
                {
                    // always dump to debugger if under it
                    Debugger.Log(0, "Framework-Debug", formattedLog.Value + Environment.NewLine);
                }
            }
            catch (System.Exception e)
            {
                // This function must not generate exceptions.
                try
                {
                    // Only if we could print msg
                    if (msg != null && !_reportingLogError)
                    {
                        // The failure is reported through Log itself. The original msg goes in as
                        // an argument, so braces inside it cannot break this second format.
                        _reportingLogError = true;
                        try
                        {
                            Log(LogLevel.ERROR, "Error logging message: {0}, \n{1}", msg, e.Message);
                        }
                        finally
                        {
                            _reportingLogError = false;
                        }
                    }
                }
                catch
                {
                    // ignored. nothing else we can do most likely we did not get initialized correctly.
                }
            }

        }

        /// <summary>
        /// For the scope of the calling code, forces show debug output on console,
        /// regardless of other logging behavior.
        /// </summary>
        /// <returns></returns>
        public static IDisposable WithShowDebugOnConsole()
        {
            return SimpleDiagnosticsManager.ScopedSetEnabled(_showDebugOnConsole.Namespace, _showDebugOnConsole.Name, true);
        }

        /// <summary>
        /// Close off the current log and start a new log file.
        /// </summary>
        /// <param name="fileName">path to which the new log will be written</param>
        public static void StartNewLog(String fileName)
        {
            // The old destination is closed before it is replaced. The new file is truncated, not
            // appended to.
            _logger.Close();
            _logger = new FileLogger(fileName, false);

            // just in case we might have lost it.
            _enabled.Enabled = true;
        }

        /// <summary>
        /// Predicate for performance-tweaking or to avoid constructing inputs to Log calls in less significant situations.
        /// </summary>
        /// <param name="level">Proposed Log Level (Severity) for a Log message</param>
        /// <returns>true iff a call to Log with this Log Level could result in additional output, i.e., whether the Log system is accepting messages at that level</returns>
        public static Boolean LevelEnabled(LogLevel level)
        {
            // Mirrors the primary-logger condition in Log. The debug log, console and debugger
            // copies can still be produced when this returns false.
            return _enabled.Enabled && level >= _level;
        }

        /// <summary>
        /// Temporarily diverts trace/log messages to a distinct log while operating within the scope in which returned value is in effect
        /// </summary>
        /// <param name="logger">Recipient of log messages while this scope is active</param>
        /// <returns>Object to use with using statement to scope the installation of logger</returns>
        public static IDisposable ScopedLogTo(ILogger logger)
        {
            // Both values are captured so that disposing the result restores them. Nested scopes
            // restore correctly only when disposed in reverse order of creation. Enabled is forced
            // on so the diverted logger receives messages even if logging was off.
            ILogger originalLogger = Logger;
            

            bool originallyEnabled = Enabled;
            
            
            Logger = logger;
            Enabled = true;

            return new ScopedOperation(() => { Logger = originalLogger; Enabled = originallyEnabled; });
        }

        /// <summary>
        /// Destination for log messages
        /// </summary>
        private static ILogger _logger;

        /// <summary>
        /// Severity level of log messages already coded as favoring more severe log messages over less during display. Log messages are still displayed according to Logger's Level
        /// </summary>
        private static LogLevel _level;
        
        /// <summary>
        /// Whether log infrastructure (shipped) should actually record messages
        /// </summary>
        private static DiagnosticSetting _enabled;

        /// <summary>
        /// How log messages are decorated for better human readability
        /// </summary>
        private static LogFormat _format;

        /// <summary>
        /// Log format that is appropriate to write directly to debuggers
        /// </summary>
        private static LogFormat _debugLogFormat;

        /// <summary>
        /// Special setting solely to modify diagnostic output to console
        /// </summary>
        private static DiagnosticSetting _showDebugOnConsole;

        /// <summary>
        /// True while this thread is reporting a logging failure through Log
        /// </summary>
        [ThreadStatic]
        private static bool _reportingLogError;
    }
}
