/*
 * Collects values under keys, turns each sent key into a JSON record and posts the records from a
 * background thread. AddData writes into a locked dictionary, and Send or SendAll take the values
 * out of it and hand them to enqueue. enqueue serializes each value, may write a copy to disk, and
 * adds it to a blocking queue. The worker started by Start drains that queue, picking the URL anew
 * for each record. Stop completes the queue and waits for the worker, so Start must come first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace Melmedex.Apip.Client
{
    /// <summary>
    /// Stands in for the outside usage-report (APIP) client library. It keeps the values added under each key; sending a
    /// key turns it into a JSON record that a worker thread, running between Start and Stop, posts to the analytics
    /// server URL of the client info (in debug mode to the debug server URL, with a copy in the dump folder). Stop
    /// posts what is still queued. stubs/ApipServer is a stand-in server that keeps the records it receives.
    /// </summary>
    public class ApipClient
    {
        /// <summary>
        /// Supplies the application fields of every record, plus the fallback URL and the SSL
        /// choice for URLs given without a scheme.
        /// </summary>
        private readonly IApipClientInfo _clientInfo;
        /// <summary>
        /// Holds one value per key, so a later AddData under the same key replaces the earlier
        /// value.
        /// </summary>
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();
        /// <summary>
        /// Compared by thumbprint against each element of the server's certificate chain during
        /// validation.
        /// </summary>
        private readonly List<X509Certificate2> _certificates = new List<X509Certificate2>();
        /// <summary>
        /// A queue is replaced rather than reused once CompleteAdding has run, because it then
        /// refuses further adds.
        /// </summary>
        private BlockingCollection<string> _queue;
        private Thread _worker;
        private string _debugServerUrl;
        private bool _debugMode;
        private string _debugDumpFolderPath;
        /// <summary>
        /// Incremented atomically so dump files written in the same second still get distinct
        /// names.
        /// </summary>
        private int _recordNumber;

        public ApipClient(IApipClientInfo clientInfo)
        {
            _clientInfo = clientInfo;
        }

        public void AddData(string key, string value) { add(key, value); }

        public void AddData(string key, int value) { add(key, value); }

        public void AddData(string key, double value) { add(key, value); }

        public void AddData(string key, bool value) { add(key, value); }

        private void add(string key, object value)
        {
            // The same lock guards Send and SendAll, so a value cannot change between being read
            // and being removed.
            lock (_data)
                _data[key] = value;
        }

        /// <summary>
        /// Trusts servers whose certificate chain holds this (PEM) certificate.
        /// </summary>
        public void AddSslCertificate(string certificate)
        {
            // Removes literal backslash-n pairs, the PEM header and footer lines, and all
            // whitespace, leaving only base64 to decode.
            string base64 = Regex.Replace(certificate.Replace(@"\n", ""), "-----[A-Z ]+-----|\\s", "");
            _certificates.Add(new X509Certificate2(Convert.FromBase64String(base64)));
        }

        public void SetDebugServerUrl(string url) { _debugServerUrl = url; }

        public void SetEnableDebugMode(bool enable) { _debugMode = enable; }

        public void SetDebugDumpFolderPath(string folderPath) { _debugDumpFolderPath = folderPath; }

        public void Start()
        {
            // A queue that still accepts adds is kept, so records sent before Start are posted
            // once the worker runs.
            if (_queue == null || _queue.IsAddingCompleted)
                _queue = new BlockingCollection<string>();
            _worker = new Thread(postQueued) { IsBackground = true, Name = "ApipClient" };
            // The worker gets this queue instance and keeps draining it even if enqueue later
            // swaps the _queue field.
            _worker.Start(_queue);
        }

        public void Stop()
        {
            // CompleteAdding lets GetConsumingEnumerable finish once the queued records are
            // posted; Join then waits for that.
            _queue.CompleteAdding();
            _worker.Join();
        }

        public void Send(string key)
        {
            object value;
            lock (_data)
            {
                // An unknown key sends nothing, and removing the key means each value is sent only
                // once.
                if (!_data.TryGetValue(key, out value))
                    return;
                _data.Remove(key);
            }
            enqueue(key, value);
        }

        public void SendAll()
        {
            KeyValuePair<string, object>[] all;
            lock (_data)
            {
                // The values are copied and cleared under one lock, and serialization happens
                // outside it.
                all = _data.ToArray();
                _data.Clear();
            }
            foreach (var pair in all)
                enqueue(pair.Key, pair.Value);
        }

        private void enqueue(string key, object value)
        {
            // The value keeps its JSON type: an int 3 is written as 3, and a bool as true or
            // false.
            var record = new JavaScriptSerializer().Serialize(new Dictionary<string, object>
            {
                { "ApplicationGuid", _clientInfo.ApplicationGuid },
                { "ApplicationName", _clientInfo.ApplicationName },
                { "ApplicationVersion", _clientInfo.ApplicationVersion },
                { "Time", DateTime.UtcNow.ToString("o") },
                { "Key", key },
                { "Value", value }
            });
            if (_debugMode && !string.IsNullOrEmpty(_debugDumpFolderPath))
            {
                Directory.CreateDirectory(_debugDumpFolderPath);
                File.WriteAllText(Path.Combine(_debugDumpFolderPath, string.Format("apip-{0:yyyyMMddHHmmss}-{1}.json", DateTime.UtcNow, Interlocked.Increment(ref _recordNumber))), record);
            }
            // Records sent while the client is stopped wait for the next Start.
            if (_queue == null || _queue.IsAddingCompleted)
                _queue = new BlockingCollection<string>();
            _queue.Add(record);
        }

        private void postQueued(object queue)
        {
            foreach (var record in ((BlockingCollection<string>)queue).GetConsumingEnumerable())
            {
                // The URL is chosen per record, so a debug-mode change also affects records
                // already queued; with no URL, the record is dropped.
                string url = _debugMode ? _debugServerUrl : _clientInfo.AnalyticsServerUrl;
                if (string.IsNullOrEmpty(url))
                    continue;
                if (!url.Contains("://"))
                    url = (_clientInfo.UseSsl ? "https://" : "http://") + url;
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Timeout = 10000;
                    // A certificate passes if it has no policy errors or if any chain element
                    // matches an added certificate.
                    request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                        errors == System.Net.Security.SslPolicyErrors.None ||
                        chain.ChainElements.Cast<X509ChainElement>().Any(element => _certificates.Any(trusted => trusted.Thumbprint == element.Certificate.Thumbprint));
                    byte[] body = Encoding.UTF8.GetBytes(record);
                    using (var stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                    // The response is closed without being read, and only a WebException is caught
                    // below.
                    request.GetResponse().Close();
                }
                catch (WebException ex)
                {
                    // A report that cannot be delivered is dropped; the application goes on.
                    global::Melmedex.Utilities.LogService.Debug("ApipClient: could not send to {0}: {1}", new object[] { url, ex.Message });
                }
            }
        }
    }
}
