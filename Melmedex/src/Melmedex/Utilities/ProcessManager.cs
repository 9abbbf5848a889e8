/*
 * Runs a command line through the platform shell and blocks until it exits, optionally copying its
 * output into a caller-supplied stream. ProcessOutputMonitor redirects stdout and stderr. A
 * two-event handshake passes each line from the asynchronous read callbacks to the calling thread,
 * so lines are written one at a time and interleaved in arrival order. The monitor must be created
 * before Start, because it sets the redirection flags, and Run completes before WaitForExit is
 * called.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace Melmedex.Utilities
{
    public class ProcessManager
    {
        public static void ExecShellCommand(String cmd, System.IO.Stream outputStream)
        {
            ExecShellCommand(cmd, outputStream, false);
        }

        public static void ExecShellCommand(String cmd, System.IO.Stream outputStream, Boolean hidden)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            ProcessOutputMonitor monitor = null;

            // Without an output stream nothing is redirected and the child inherits this process's
            // standard streams.
            if (outputStream != null)
            {
                monitor = new ProcessOutputMonitor(process, outputStream);
            }

            // Redirecting output requires UseShellExecute to be false.
            process.StartInfo.UseShellExecute = false;

            if (hidden)
            {
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            // Unix uses $SHELL -c and other platforms %COMSPEC% /C, with cmd wrapped in double
            // quotes as one argument; ls -l becomes -c "ls -l".
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                process.StartInfo.FileName = Environment.GetEnvironmentVariable("SHELL");
                process.StartInfo.Arguments = "-c \"" + cmd + "\"";
            }
            else
            {
                process.StartInfo.FileName = Environment.GetEnvironmentVariable("COMSPEC");
                process.StartInfo.Arguments = "/C \"" + cmd + "\"";
            }

            process.Start();

            if (monitor != null)
            {
                // Blocks until both output streams report end of data.
                monitor.Run();
            }

            process.WaitForExit();

            process.Close();
        }

        public class ProcessOutputMonitor
        {
            System.Diagnostics.Process _process = null;
            StreamWriter _outputStream = null;
            AutoResetEvent _readyWaitHandle = null;
            AutoResetEvent _dataWaitHandle = null;
            /// <summary>
            /// Holds the single line in transit between a callback and Run; null marks the end of
            /// one stream.
            /// </summary>
            String _data = null;
            Boolean _stderrClosed = false;
            Boolean _stdoutClosed = false;

            public ProcessOutputMonitor(System.Diagnostics.Process p, System.IO.Stream stream)
            {
                _process = p;

                _process.StartInfo.RedirectStandardOutput = true;
                _process.StartInfo.RedirectStandardError = true;

                _process.OutputDataReceived += OnOutputDataReceived;
                _process.ErrorDataReceived += OnErrorDataReceived;

                // The writer is flushed but never disposed, so the underlying stream stays open
                // and belongs to the caller.
                _outputStream = new StreamWriter(stream);

                _readyWaitHandle = new AutoResetEvent(false);
                _dataWaitHandle = new AutoResetEvent(false);
            }

            public void Run()
            {
                _stdoutClosed = _stderrClosed = false;

                _process.BeginOutputReadLine();
                _process.BeginErrorReadLine();

                while (true)
                {
                    // Allows one callback to deliver a line, then waits for it. At most one line
                    // sits in _data at a time, so none is overwritten before it is written.
                    _readyWaitHandle.Set();
                    _dataWaitHandle.WaitOne();

                    lock (_outputStream)
                    {
                        // End-of-stream nulls are not written; Run exits only after stdout and
                        // stderr have both sent their null.
                        if (_data != null)
                            _outputStream.WriteLine(_data);

                        if (_stdoutClosed && _stderrClosed)
                        {
                            _outputStream.Flush();
                            break;
                        }
                    }
                }
            }

            void OnErrorDataReceived(object sender, DataReceivedEventArgs args)
            {
                // Each callback waits for Run's permission before storing, so a reader thread
                // blocks here until the previous line has been written.
                _readyWaitHandle.WaitOne();
                lock (_outputStream)
                {
                    _data = args.Data;
                    if (args.Data == null)
                    {
                        _stderrClosed = true;
                    }
                    _dataWaitHandle.Set();
                }
            }

            void OnOutputDataReceived(object sender, DataReceivedEventArgs args)
            {
                // Uses the same handshake as the stderr callback, for standard output.
                _readyWaitHandle.WaitOne();
                lock (_outputStream)
                {
                    _data = args.Data;
                    if (args.Data == null)
                    {
                        _stdoutClosed = true;
                    }
                    _dataWaitHandle.Set();
                }
            }
        }
    }
}
