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
        FATAL,
        // Another name for DEBUG (the UI writes it so); declared last so that DEBUG stays the name printed.
        Debug = DEBUG
    }
}
