/*
 * Collects appended lines in memory and lets a background thread write them to the file in
 * batches. A shared lock guards the buffer and both flags, and an auto-reset event wakes the
 * thread when lines arrive or Close is called. Close only asks the thread to flush and stop;
 * IsClosed turns true once the thread has written its last batch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Melmedex.Utilities
{
	/// <summary>
	/// Efficiently writes strings to a file by buffering until needed. `Append` is fast, syncing the buffer to the disc is up to the implementation.
	/// The implementation tries to reduce the amount of disc writes / open / append / close operations so this is not guaranteed to be saved immediately.
	/// </summary>
	internal class FileWithFastWrites
    {
        public bool ForceSynchronousWrites { get; set; }

        public FileWithFastWrites(string fileName)
        {
            _fileName = fileName;

            var thread = new Thread(syncBufferToDisc) {IsBackground = true};
            thread.Start();
        }

        public void Close()
        {
            lock (_lock)
            {
                _isClosing = true;
                _newContentWaiting.Set();
            }
        }

        public bool IsClosed()
        {
            lock (_lock)
            {
                return _isClosed;
            }
        }

        public void AppendLine(string text)
        {
            lock (_lock)
            {
                if (_isClosing)
                {
                    throw new InvalidOperationException("Attempt to write to buffered file after close");
                }
                _buffer.Add(text);

                // When synchronous writes are forced or the diagnostic setting is on, the caller's
                // thread writes under the lock, including any earlier lines the background thread
                // has not yet taken.
                if (ForceSynchronousWrites || _synchronousDebugLog.Enabled)
                {
                    File.AppendAllLines(_fileName, _buffer);
                    _buffer = new List<string>();
                } else
                {
                    _newContentWaiting.Set();
                }
            }
        }

        private void syncBufferToDisc()
        {
            while (true)
            {
                List<string> bufferToWrite = null;

                bool isClosing;
                lock (_lock)
                {
                    // The full list is swapped for a new one under the lock, so the slow file
                    // write happens outside it and callers of AppendLine are not blocked.
                    if (_buffer.Count > 0)
                    {
                        bufferToWrite = _buffer;
                        _buffer = new List<string>();
                    }

                    // The closing flag is read in the same lock as the swap, and AppendLine throws
                    // once closing is set, so every accepted line is written before the loop ends.
                    isClosing = _isClosing;
                }

                if (bufferToWrite != null)
                {
                    File.AppendAllLines(_fileName, bufferToWrite);
                }

                if (isClosing)
                {
                    lock (_lock)
                    {
                        _isClosed = true;
                    }

                    break; // <--- thread END
                }

                // Several Set calls collapse into one wake-up here, which is harmless because each
                // pass drains the whole buffer.
                _newContentWaiting.WaitOne();
            }
        }

        private string _fileName;

        private List<string> _buffer = new List<string>();
        private readonly object _lock = new object();
        private readonly AutoResetEvent _newContentWaiting = new AutoResetEvent(false);
        private bool _isClosing;
        private bool _isClosed;
        private DiagnosticSetting _synchronousDebugLog = SimpleDiagnosticsManager.GetSetting("Utilities", "SynchronousDebugLog");
    }
}
