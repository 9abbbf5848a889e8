using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace LormeLix
{
  public class ProcessManager
  {
    /// <summary> Executes <paramref name="cmd"/> in shell and redirects the commands output to 
    /// <paramref name="outputStream"/>. Returns after the Process has exited.
    /// </summary><default><paramref name="cmd"/> is executed in shell, ignoring the 
    /// <paramref name="outputStream"/>, wait till it is finished. </default>
    public static void ExecShellCommand(string cmd, Stream outputStream)
    {
      Process p = new Process();
      ProcessOutputMonitor monitor = null;

      // Without a stream, output is not redirected, and the child writes to the parent's console.
      if (outputStream != null) {
        monitor = new ProcessOutputMonitor(p, outputStream);
      }

      p.StartInfo.UseShellExecute = false;
	  // The command is wrapped in double quotes unescaped, so embedded quotes in cmd change how
	  // the shell splits it. SHELL or COMSPEC being unset leaves FileName null, and Start then
	  // throws.
	  if (Environment.OSVersion.Platform == PlatformID.Unix) {
        p.StartInfo.FileName = Environment.GetEnvironmentVariable("SHELL");
        p.StartInfo.Arguments = "-c \"" + cmd + "\"";
      }
      else {
        p.StartInfo.FileName = Environment.GetEnvironmentVariable("COMSPEC");
        p.StartInfo.Arguments = "/C \"" + cmd + "\"";
      }

      p.Start();

      if (monitor != null) {
        // Run blocks until both stdout and stderr report end of stream, and it runs before
        // WaitForExit, so the output is fully drained first.
        monitor.Run();
      }

      p.WaitForExit();
      p.Close();
    }

    /// <summary>
    /// Monitors stdout/stderr ouput from a process using asynchronous 
    /// monitoring and passes it on to a given stream (that could end up
    /// being a file, or a DevEnvironment Log). This class uses two
    /// threads to manage the synchronization of process data coming from
    /// stdout/stderr and the main thread. Going through a designated thread 
    /// for accessing the output stream is intended as a defense mechanism
    /// against deadlock risk in .NET 
    /// </summary>
    public class ProcessOutputMonitor
    {
        /// <summary>
        /// ProcessOutputMonitor ctor
        /// </summary>
        /// <param name="p">process</param>
        /// <param name="stream">output stream</param>
        public ProcessOutputMonitor(Process p, Stream stream)
        {
            // The constructor must run before Start; redirection settings are ignored once the
            // process has started.
            _process = p;
            // set these properties before _process is started
            _process.StartInfo.RedirectStandardOutput = true;
            _process.StartInfo.RedirectStandardError = true;
            _process.OutputDataReceived
              += new DataReceivedEventHandler(OnOutputDataReceived);
            _process.ErrorDataReceived
              += new DataReceivedEventHandler(OnErrorDataReceived);
            _outputStream = new StreamWriter(stream);
            _readyWaitHandle = new AutoResetEvent(false);
            _dataWaitHandle = new AutoResetEvent(false);
        }

    /// <summary>
    /// Invoking the Run command starts the process wait loop. The process
    /// must be started before calling this function, and the redirectStandardOut
    /// and ErrorStandardError flags should be set before startup. see CTOR.
    /// </summary>
    public void Run()
    {
      // The two AutoResetEvents act as a handshake. One reader callback at a time takes "ready",
      // stores one line in _data, and signals "data". That line is written before the next
      // handshake, so _data is never overwritten unread.
      _stderrClosed = _stdoutClosed = false;
      _process.BeginOutputReadLine();
      _process.BeginErrorReadLine();

      while (true)
      {
        // tell other threads we're waiting for data from the process
        _readyWaitHandle.Set();

        // wait until other threads have written data from process
        _dataWaitHandle.WaitOne();

        // other threads are now waiting for us to be ready to receive their
        // data, so we need a lock when accessing the output stream
        lock (_outputStream)
        {
          // A null _data is an end-of-stream marker, so nothing is written for it.
          if (_data != null)
          {
            _outputStream.WriteLine(_data);
          }

          // Lines arrive interleaved from both streams in handshake order. The loop ends only
          // after both null end markers are seen.
          if (_stdoutClosed && _stderrClosed)
          {
            // flush end of buffer
            _outputStream.Flush();
            // we're done, no more data to send
            break;
          }
        }
      }
    }
    
    private void OnErrorDataReceived(object sender, DataReceivedEventArgs args)
    {
        // wait for other thread to tell us it's ready for stderr data from process
        _readyWaitHandle.WaitOne();


        // no one else can accesss _outputStream until we're done with it.
        lock (_outputStream)
        {

            // The callback blocks on the ready handle, so it holds its reader thread until Run
            // consumes the previous line.
            _data = args.Data;
            if (args.Data == null)
            {
                _stderrClosed = true;
            }

            // tells main thread data is ready
            _dataWaitHandle.Set();
        }
    }
    private void OnOutputDataReceived(object sender, DataReceivedEventArgs args)
    {
        // wait for other thread to tell us it's ready for stdout data from process
        _readyWaitHandle.WaitOne();


        // no one else can accesss _outputStream until we're done with it.
        lock (_outputStream)
        {

            _data = args.Data;
            if (args.Data == null)
            {
                _stdoutClosed = true;
            }

            // tells main thread data is ready
            _dataWaitHandle.Set();
        }
    }
    
    private Process _process;
    private StreamWriter _outputStream;
    private AutoResetEvent _readyWaitHandle;
    private AutoResetEvent _dataWaitHandle;
    private String _data;
    private bool _stderrClosed;
    private bool _stdoutClosed; 
    }
  }
}
