namespace Melmedex.Utilities
{
    /// <summary>
    /// Option bag read by LogFormatter.Format on every call. A new instance has every flag false,
    /// which yields the bare message. FullTimeStamp matters only when AddTimeStamp is set.
    /// </summary>
    public class LogFormat
    {
        /// <summary>
        /// Indicates whether a log message should have a time stamp included
        /// </summary>
        public bool AddTimeStamp { get; set; }

        /// <summary>
        /// If adding a timestamp, should it be a fully expanded resolution down to fractions of a second
        /// </summary>
        public bool FullTimeStamp { get; set; }

        /// <summary>
        /// Indicates whether a log entry should be decorated with its logging severity (useful
        /// when a user is sent a log that might not have its log level configured to production defaults)
        /// </summary>
        public bool AddLogLevel { get; set; }

        /// <summary>
        /// Indicates whether a log entry should be decorated with thread id
        /// (which is somewhat verbose, but it's really a low-level debug tool, and useful for threaded concerns)
        /// </summary>
        public bool AddThreadId { get; set; }
    }
}
