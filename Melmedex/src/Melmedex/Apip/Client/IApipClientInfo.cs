namespace Melmedex.Apip.Client
{
    /// <summary>
    /// What the usage-report client tells the server about the application, and where the server is.
    /// </summary>
    public interface IApipClientInfo
    {
        /// <summary>
        /// The server URL: scheme (http/https; when missing, <see cref="UseSsl"/> picks it), host, port and path.
        /// </summary>
        string AnalyticsServerUrl { get; }

        string ApplicationGuid { get; }

        string ApplicationName { get; }

        string ApplicationVersion { get; }

        bool UseSsl { get; }
    }
}
