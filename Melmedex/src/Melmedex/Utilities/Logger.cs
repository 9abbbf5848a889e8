/*
 * Provides ILogger destinations that each take a finished log line and its level: two discard
 * everything, and the others write to standard output, a file or a caller-supplied stream. The
 * writing loggers ignore the level, write msg as a single line, and skip null or empty messages.
 */
namespace Melmedex.Utilities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Do nothing logger in case no other logging system is needed
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Log(LogLevel level, string msg)
        {
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// Something that mostly goes through effort to mimic proper behavior
    /// </summary>
    public class DebugLogger : ILogger
    {
        public void Log(LogLevel level, string msg)
        {
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// Default log utilized by initial launch scripts
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public ConsoleLogger()
        {
            // AutoFlush sends each line to standard output at once; the writer is static, so every
            // ConsoleLogger instance shares it and this setting.
            standardOutput.AutoFlush = true;
        }

        static StreamWriter standardOutput = new StreamWriter(Console.OpenStandardOutput());

        public void Log(LogLevel level, string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                standardOutput.WriteLine(msg);
            }
        }

        public void Close()
        {
            standardOutput.Close();
        }
    }

    /// <summary>
    /// Simple file-based logger
    /// </summary>
    public class FileLogger : ILogger, IDisposable
    {
        private StreamWriter _writer;
        private bool _isDisposed = false;

        public FileLogger(String filePath, Boolean append)
        {
            try
            {
                // With append false, an existing file is overwritten; with true, new lines go
                // after its current contents.
                _writer = new StreamWriter(filePath, append);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // If the file cannot be opened, the logger stays usable: a null writer makes Log
                // and Close do nothing, and the reason is printed to the console instead.
                _writer = null;
                System.Console.WriteLine("***** Unable to create log file from {0}, file logging is not available. {1}", filePath, e.Message);
            }
        }

        /// <summary>
        /// Triggers file close
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected method for disposal
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Dispose can run after Close has set the writer to null, so this check keeps
                    // that path from throwing.
                    if (_writer != null)
                    {
                        _writer.Flush();
                        _writer.Close();
                    }
                }
            }
            _isDisposed = true;
        }

        // Destructor
        ~FileLogger()
        {
            // Call the Dispose method
            Dispose(false);
        }

        public void Log(LogLevel level, string msg)
        {
            if (_writer != null && !String.IsNullOrEmpty(msg))
            {
                _writer.WriteLine(msg);
                // Flushing after every line keeps entries already written even if the process ends
                // without Close or Dispose.
                _writer.Flush();
            }
        }

        public void Close()
        {
            if (_writer != null)
            {
                _writer.Close();
                // Clearing the writer turns later Log and Close calls into no-ops.
                _writer = null;
            }
        }
    }

    /// <summary>
    /// Simple writer for any given stream
    /// </summary>
    public class StreamLogger : ILogger
    {
        private StreamWriter _writer;

        public StreamLogger(Stream stream)
        {
            _writer = new StreamWriter(stream);
        }

        public void Log(LogLevel level, string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                _writer.WriteLine(msg);
                // This writer has no AutoFlush, so flushing here pushes each entry into the
                // supplied stream right away.
                _writer.Flush();
            }
        }

        public void Close()
        {
            _writer.Close();
        }
    }
}
