namespace Melmedex.Utilities
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading;

    public static class LogFormatter
    {
        /// <summary>
        /// Generates a string representing a log entry suitable for use as a whole log entry,
        /// with a newline at the end.
        /// </summary>
        /// <param name="format">how to format the log entry</param>
        /// <param name="level">log level/ severity of the entry </param>
        /// <param name="msg">the message that the generate developer wishes to communicate</param>
        /// <param name="args">any format parameters to msg</param>
        /// <returns></returns>
        public static string Format(LogFormat format, LogLevel level, String msg, params Object[] args)
        {
            // Pieces are appended in a fixed order: time stamp, thread tag, level name, message.
            // No newline is added.
            StringBuilder sb = new StringBuilder();

            if (format.AddTimeStamp)
            {
                if (format.FullTimeStamp)
                {
                    // Includes milliseconds. The short form below uses the current culture's
                    // default date and time pattern.
                    sb.AppendFormat("{0}: ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                }
                else
                {

                    sb.AppendFormat("{0}: ", DateTime.Now.ToString());
                }
            }

            if (format.AddThreadId)
            {
                // fixed width formatting for better human readability of logs
                string threadTag = String.Format("t{0}:     ", Thread.CurrentThread.ManagedThreadId).Substring(0, 5);

                sb.Append(threadTag);
            }

            if (format.AddLogLevel) 
            {
                sb.AppendFormat("[{0}] ", Enum.GetName(typeof(LogLevel), level));
            }
            // Without args, msg is appended verbatim, so literal braces are harmless. With args, a
            // malformed placeholder throws FormatException, which Log catches.
            if (args == null || args.Length == 0)
            {
                // Allow client code to not bother to pass this empty array, in case they're not thinking about performance
                sb.Append(msg);
            }
            else
            {
                sb.Append(string.Format(msg, args));
            }

            return sb.ToString();
        }
    }
}
