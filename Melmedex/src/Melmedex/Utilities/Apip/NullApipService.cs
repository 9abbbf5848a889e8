using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// NullApipService is a "required" implementer which simply does nothing. While "IApipManager" testing is
    /// in-house only, client applications such as the In-App will unit test their implementations of the interface
    /// in their code.
    /// </summary>
    public class NullApipService : IDisposableApipService
    {
        /// <summary>
        /// Every member is a no-op or returns false, so callers can use it wherever a service is
        /// required without any data being collected.
        /// </summary>
        public NullApipService() : base() { }

        /// <summary>
        /// False, so callers that check this before gathering data skip the work.
        /// </summary>
        public bool ShouldCollectData { get { return false; } }

        public void AddData(string key, string value)
        {
        }

        public void AddData(string key, int value)
        {
        }

        public void AddData(string key, double value)
        {
        }

        public void AddData(string key, bool value)
        {
        }

        public void IncrementCounter(string key) { }

        public void IncrementCounterBy(string key, uint count)
        {
        }

        public void Send(string dataKey)
        {
        }

        public void SendAll()
        {
        }

        public void SetDebugDumpFolderPath(string debugDumpFolderPath) { }

        /// <summary>
        /// A new instance on each access, with every check false and an empty server URL.
        /// </summary>
        public IApipConfiguration Configuration { get { return new AlwaysOffApipConfiguration(); } }

        public void Dispose() { }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Stays false even after Start, which does nothing.
        /// </summary>
        public bool IsStarted { get { return false; } }

        public void Send(string dataKey, bool onlyIfApipDataCollectionIsEnabled)
        {
        }
    }
}
