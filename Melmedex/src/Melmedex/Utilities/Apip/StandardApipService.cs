using System;
using Melmedex.Apip.Client;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// Default implementation for IApipService using the Apip client
    /// </summary>
    internal class StandardApipService : IDisposableApipService
    {
        /// <summary>
        /// The client is created once here and never replaced, so every call on this service goes
        /// to the same underlying client.
        /// </summary>
        private readonly ApipClient _apipClient;
        private readonly ApipCounter _apipCounter = new ApipCounter();
        private readonly IApipConfiguration _apipConfiguration;
        /// <summary>
        /// Guards the client's data and send calls; counter increments do not take this lock.
        /// </summary>
        private object _lockObj = new object();
        private bool _isDebugMode;

        /// <summary>Creates a new instance of <see cref="StandardApipService" /> type.</summary>
        /// <param name="apipClientInfo">The APIP client info container used for dependency injection.</param>
        /// <param name="apipConfiguration">The APIP configuration.</param>
        public StandardApipService(Func<IApipConfiguration, IApipClientInfo> apipClientInfo, IApipConfiguration apipConfiguration)
        {
            // The configuration is passed to the factory before it is stored, so the factory must
            // not rely on this instance.
            _apipClient = new ApipClient(apipClientInfo(apipConfiguration));
            _apipConfiguration = apipConfiguration;
            // Debug mode must be set before ShouldCollectData is read, because the test bench
            // check accepts debug mode as an override.
            initializeApipClient();

            // Collection only starts automatically when every gate allows it; otherwise Start must
            // be called explicitly.
            if (ShouldCollectData) {
                Start();
            }
        }

        private void initializeApipClient()
        {
            _apipClient.SetDebugServerUrl("debugserver.example:80/Endpoint");
            var featureManger = Features.Current;
            var feature = featureManger.GetFeatureState("Framework.APIP.DebugMode");
            // Debug mode is decided once at construction; toggling the feature later has no effect
            // on this instance.
            if (feature.IsEnabled) {
                _apipClient.SetEnableDebugMode(true);
                _isDebugMode = true;

                string envFolder = Environment.GetEnvironmentVariable(EnvInterface.MelvirenEnvConstants.MELMEDEX_FRAMEWORK_APIP_DUMP_FOLDER);
                // An unset or empty variable leaves the dump folder at whatever the client uses by
                // default.
                if (!string.IsNullOrEmpty(envFolder)) {
                    SetDebugDumpFolderPath(envFolder);
                }
            }

            // The certificate is only added on Unix; on other platforms the client uses its own
            // certificate handling.
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix) {
                const string UNIX_CB_SSLCERT = @"-----BEGIN CERTIFICATE-----\n
MIIENjCCAx6gAwIBAgIBATANBgkqhkiG9w0BAQUFADBvMQswCQYDVQQGEwJTRTEU\n
MBIGA1UEChMLQWRkVHJ1c3QgQUIxJjAkBgNVBAsTHUFkZFRydXN0IEV4dGVybmFs\n
IFRUUCBOZXR3b3JrMSIwIAYDVQQDExlBZGRUcnVzdCBFeHRlcm5hbCBDQSBSb290\n
MB4XDTAwMDUzMDEwNDgzOFoXDTIwMDUzMDEwNDgzOFowbzELMAkGA1UEBhMCU0Ux\n
FDASBgNVBAoTC0FkZFRydXN0IEFCMSYwJAYDVQQLEx1BZGRUcnVzdCBFeHRlcm5h\n
bCBUVFAgTmV0d29yazEiMCAGA1UEAxMZQWRkVHJ1c3QgRXh0ZXJuYWwgQ0EgUm9v\n
dDCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBALf3GjPm8gAELTngTlvt\n
H7xsD821+iO2zt6bETOXpClMfZOfvUq8k+0DGuOPz+VtUFrWlymUWoCwSXrbLpX9\n
uMq/NzgtHj6RQa1wVsfwTz/oMp50ysiQVOnGXw94nZpAPA6sYapeFI+eh6FqUNzX\n
mk6vBbOmcZSccbNQYArHE504B4YCqOmoaSYYkKtMsE8jqzpPhNjfzp/haW+710LX\n
a0Tkx63ubUFfclpxCDezeWWkWaCUN/cALw3CknLa0Dhy2xSoRcRdKn23tNbE7qzN\n
E0S3ySvdQwAl+mG5aWpYIxG3pzOPVnVZ9c0p10a3CitlttNCbxWyuHv77+ldU9U0\n
WicCAwEAAaOB3DCB2TAdBgNVHQ4EFgQUrb2YejS0Jvf6xCZU7wO94CTLVBowCwYD\n
VR0PBAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wgZkGA1UdIwSBkTCBjoAUrb2YejS0\n
Jvf6xCZU7wO94CTLVBqhc6RxMG8xCzAJBgNVBAYTAlNFMRQwEgYDVQQKEwtBZGRU\n
cnVzdCBBQjEmMCQGA1UECxMdQWRkVHJ1c3QgRXh0ZXJuYWwgVFRQIE5ldHdvcmsx\n
IjAgBgNVBAMTGUFkZFRydXN0IEV4dGVybmFsIENBIFJvb3SCAQEwDQYJKoZIhvcN\n
AQEFBQADggEBALCb4IUlwtYj4g+WBpKdQZic2YR5gdkeWxQHIzZlj7DYd7usQWxH\n
YINRsPkyPef89iYTx4AWpb9a/IfPeHmJIZriTAcKhjW88t5RxNKWt9x+Tu5w/Rw5\n
6wwCURQtjr0W4MHfRnXnJK3s9EK0hZNwEGe6nQY1ShjTK3rMUUKhemPR5ruhxSvC\n
Nr4TDea9Y355e6cJDUCrat2PisP29owaQgVR1EX1n6diIWgVIEM8med8vSTYqZEX\n
c4g/VhsxOBi0cQ+azcgOno4uG+GMmIPLHzHxREzGBHNJdmAPx/i9F4BrLunMTA5a\n
mnkPIAou1Z5jJh5VkpTYghdae9C8x49OhgQ=\n
-----END CERTIFICATE-----\n";
                _apipClient.AddSslCertificate(UNIX_CB_SSLCERT);
            }
        }

        /// <summary>
        /// Indicates whether apip data collection is allowed within CB Test Bench runs, CB Headless Server, or ARM
        /// </summary>
        /// <returns>Returns true, if debug mode active. If not, true if not in Test Bench run. Otherwise false.</returns>
        private bool isAllowedInTestBenchRun()
        {
            // For development purposes only
            return !ApplicationConfiguration.DefaultConfiguration.IsRunningWithinTestBenchOrArm() || _isDebugMode;
        }

        /// <summary>Starts the underlying apip client service.</summary>
        public void Start()
        {
            // Calling Start twice is harmless; the flag keeps the client from being started again.
            if (!IsStarted)
            {
                _apipClient.Start();
                IsStarted = true;
            }
        }

        /// <summary>Kills the underlying apip client service.</summary>
        public void Stop()
        {
            // Stop on a service that never started does nothing, so Dispose can always call it.
            if (IsStarted)
            {
                _apipClient.Stop();
                IsStarted = false;
            }
        }

        /// <summary>Indicates whether the APIP client service is already started.</summary>
        public bool IsStarted { get; private set; }

        /// <summary>Indicates whether data collection is allowed.</summary>
        public bool ShouldCollectData
        {
            // All five gates must hold; any one of them being false turns off collection and
            // sending through Send and SendAll.
            get { return _apipConfiguration.IsAllowedByGlobalConfiguration && _apipConfiguration.IsAllowedInRegion && _apipConfiguration.IsEnabledByUser && isAllowedInTestBenchRun() && !ApplicationConfiguration.DefaultConfiguration.IsRunningAsUpdateJob; }
        }

        /// <summary>The associated configuration object.</summary>
        public IApipConfiguration Configuration
        {
            get { return _apipConfiguration; }
        }

        /// <summary>
        /// Adds a key/value pair to the apip counter.
        /// In order to make a one time measurement, the value of <code>key</code> must be a constant across the whole APIP library.
        /// Repeated calls to <code>AddData</code> for the same key are summed up on <code>send</code>.
        /// After a call to <code>send</code> the count is reset to 0.
        /// </summary>
        /// <param name="key">Defines the key that should be reported</param>
        /// <param name="value">Defines the value of the key/value pair that should be reported</param>
        public void AddData(string key, string value)
        {
            // Each overload takes the same lock so data added from several threads does not
            // interleave with a send in progress.
            lock (_lockObj)
            {
                _apipClient.AddData(key, value);
            }
        }
        public void AddData(string key, int value)
        {
            lock (_lockObj)
            {
                _apipClient.AddData(key, value);
            }
        }
        public void AddData(string key, double value)
        {
            lock (_lockObj)
            {
                _apipClient.AddData(key, value);
            }
        }
        public void AddData(string key, bool value)
        {
            lock (_lockObj)
            {
                _apipClient.AddData(key, value);
            }
        }

        /// <summary>
        /// Adds a key to the apip usage counter.
        /// The value of the counter is incremented by <code>1</code>.
        /// In order to make a one time measurement, the value of <code>key</code> must be a constant across the whole APIP library.
        /// After a call to <code>send</code> the count is reset to 0.
        /// </summary>
        /// <param name="key">Defines the key that should be increased</param>
        public void IncrementCounter(string key)
        {
            // Counts are kept in the local counter and only handed to the client when the key is
            // sent.
            _apipCounter.Increment(key);
        }

        /// <summary>
        /// Adds a key to the apip usage counter.
        /// The value of the counter is incremented by <code>count</code>.
        /// In order to make a one time measurement, the value of <code>key</code> must be a constant across the whole APIP library.
        /// After a call to <code>send</code> the count is reset to 0.
        /// </summary>
        /// <param name="key">Defines the key that should be increased</param>
        /// <param name="count">Defines the number by which the counter <code>key</code> should be increased</param>
        public void IncrementCounterBy(string key, uint count)
        {
            _apipCounter.IncrementBy(key, count);
        }

        /// <summary>
        /// Sends the value of the key/value pair that was previously added by <see cref="AddData(string,int)"/> /Incremented via <see cref="IncrementCounter"/>/<see cref="IncrementCounterBy"/> to the apip client.
        /// APIP offers two types of keys:
        ///  1. Continuous keys are sent by setting the isOneTime attribute to false. The key is reported only the first time, and only the first time with value
        ///  2. One-time keys are sent by setting the isOneTime attribute to true. The key is reported multiple times, and every time the last value is reported 
        /// </summary>
        /// <param name="dataKey"> The key corresponding to a key/value pair previously added by <see cref="AddData"/> to send.</param>
        public void Send(string dataKey)
        {
            lock (_lockObj)
            {
                // The gate is checked at send time, so data added while collection was allowed is
                // dropped from sending if it is no longer allowed.
                if (ShouldCollectData)
                {
                    send(dataKey);
                }
            }
        }

        /// <summary>
        /// Sends all key/value pairs to the apip client at once.
        /// APIP offers two types of keys
        ///  1. Continuous keys are sent by setting the isOneTime attribute to false. The key is reported only the first time, and only the first time with value
        ///  2. One-time keys are sent by setting the isOneTime attribute to true. The key is reported multiple times, and every time the last value is reported 
        /// </summary>
        public void SendAll()
        {
            lock (_lockObj)
            {
                if (ShouldCollectData)
                {
                    sendAll();
                }
            }
        }

        /// <summary>
        /// With the flag false the gates are skipped and the key is sent regardless of user, region
        /// or global settings.
        /// </summary>
        public void Send(string dataKey, bool onlyIfApipDataCollectionIsEnabled)
        {
            lock (_lockObj)
            {
                if (onlyIfApipDataCollectionIsEnabled)
                {
                    // The lock is re-entered here; this works because C# monitors are re-entrant
                    // on the same thread.
                    Send(dataKey);
                }
                else
                {
                    send(dataKey);
                }
            }
        }

        private void send(string dataKey)
        {
            int count;
            // A pending count for the key is added as data just before sending, so counter and
            // data values for one key go out together. The sent count is then taken back off the
            // counter (the uint wraps to its negative), which resets it to 0 while keeping any
            // increment made meanwhile.
            if (_apipCounter.TryGet(dataKey, out count))
            {
                _apipClient.AddData(dataKey, count);
                _apipCounter.IncrementBy(dataKey, (uint)-count);
            }
            _apipClient.Send(dataKey);
        }

        private void sendAll()
        {
            // Counters are cleared as they are read, so a second SendAll without new increments
            // sends no counter values.
            foreach (var countPair in _apipCounter.GetAllAndClear())
            {
                _apipClient.AddData(countPair.Key, countPair.Value);
            }
            _apipClient.SendAll();
            //Do not stop the service here.
            //Disposing must be handled separately through Dispose method.
        }

        public void SetDebugDumpFolderPath(string debugDumpFolderPath)
        {
            _apipClient.SetDebugDumpFolderPath(debugDumpFolderPath);
        }

        public void Dispose()
        {
            // Disposing only stops the client; the service holds no other resources to release.
            Stop();
        }
    }
}
