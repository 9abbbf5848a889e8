namespace Melmedex.Utilities
{
    /// <summary>
    /// A destination of the LogService: receives each entry already formatted.
    /// </summary>
    public interface ILogger
    {
        void Log(LogLevel level, string msg);

        void Close();
    }
}
