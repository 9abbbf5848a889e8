namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// The usage-report (APIP) service: data added under a key goes to the analytics server when the key is sent.
    /// </summary>
    public interface IApipService
    {
        bool IsStarted { get; }

        void Start();

        void Stop();

        void AddData(string key, string value);

        /// <summary>
        /// Sends the key; with the flag false it is sent whether or not data collection is enabled.
        /// </summary>
        void Send(string dataKey, bool onlyIfApipDataCollectionIsEnabled);
    }
}
