namespace Melmedex.Utilities
{
    /// <summary>
    /// Severity of a log entry; LogService passes on entries at or above its LogLevel.
    /// </summary>
    public enum LogLevel
    {
        DEBUG_LEVEL_3,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }
}
