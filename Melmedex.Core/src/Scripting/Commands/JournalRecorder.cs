/*
 * Records commands as a replayable Python journal. For attaches one recorder per context as an
 * execution adapter, and Start opens the file. While a file is open, PrepareInvokeConfiguration
 * writes a line for each command the context invokes, then returns the configuration unchanged.
 * Stop closes the file, but the recorder stays registered and can be started again. Replaying
 * raises a per-thread depth that stops lines being written, and Literal turns each argument into
 * Python source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.Scripting.Commands
{
    /// <summary>
    /// Writes each command run in a context to the journal file as the Python line that runs it
    /// again: Invoke("Name", {"Arg": value}). Commands run by a script being replayed are not
    /// written; the replay itself is.
    /// </summary>
    public class JournalRecorder : CommandExecutionAdapter
    {
        /// <summary>
        /// Shared by all threads and locked in For, so each context gets at most one recorder.
        /// </summary>
        private static readonly Dictionary<IProtectedContext, JournalRecorder> _recorders = new Dictionary<IProtectedContext, JournalRecorder>();
        /// <summary>
        /// Per thread, so a replay on one thread does not silence commands on another. It is a
        /// count, so nested replays stay silent until the outermost scope is disposed.
        /// </summary>
        [ThreadStatic]
        private static int _replayDepth;
        private TextWriter _writer;
        private string _path;

        internal static JournalRecorder For(IProtectedContext context)
        {
            lock (_recorders)
            {
                JournalRecorder recorder;
                if (!_recorders.TryGetValue(context, out recorder))
                {
                    _recorders[context] = recorder = new JournalRecorder();
                    // Registered inside the lock, so two callers cannot attach two recorders to
                    // one context.
                    context.AddExecutionAdapter(recorder);
                }
                return recorder;
            }
        }

        /// <summary>Commands run until the returned object is disposed are part of a replay and not written.</summary>
        internal static IDisposable Replaying()
        {
            // No lock is needed because the field is thread-static.
            _replayDepth++;
            return new Melmedex.Utilities.ScopedOperation(() => _replayDepth--);
        }

        internal void Start(string path)
        {
            lock (this)
            {
                // A second Start without a Stop throws instead of replacing the open file.
                if (_writer != null)
                    throw new InvalidOperationException("A journal is already being recorded to \"" + _path + "\".");
                // UTF-8 without a byte-order mark, matching the encoding line written next;
                // AutoFlush flushes each line to the file as it is written.
                _writer = new StreamWriter(path, false, new UTF8Encoding(false)) { AutoFlush = true };
                _path = path;
                _writer.WriteLine("# encoding: utf-8");
                _writer.WriteLine("# Journal recorded " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
        }

        internal void Stop()
        {
            lock (this)
            {
                // With no journal open, this only clears the fields.
                _writer?.Dispose();
                _writer = null;
                _path = null;
            }
        }

        public override InvokeConfiguration PrepareInvokeConfiguration(InvokeConfiguration invokeConfiguration, string activityName,
            IDictionary<string, object> arguments, CommandSpec commandSpec)
        {
            lock (this)
            {
                // The record and stop commands are left out, so replaying a journal does not start
                // or stop a recording. ProgressMonitor is dropped from the arguments. A typical
                // line is Invoke("Project.SetPreferenceValue", {"Name": "WrapTextInTable",
                // "Value": True}).
                if (_writer != null && _replayDepth == 0 && activityName != StopRecordingCommandsToFileCommand.Name && activityName != RecordCommandsToFileCommand.Name)
                    _writer.WriteLine("Invoke(" + Literal(activityName) + ", {" + string.Join(", ", arguments.Where(a => a.Key != "ProgressMonitor").Select(a => Literal(a.Key) + ": " + Literal(a.Value))) + "})");
            }
            // Recording never alters the configuration the command runs with.
            return invokeConfiguration;
        }

        /// <summary>The Python literal for a value; None for what a journal cannot hold.</summary>
        internal static string Literal(object value)
        {
            if (value == null) return "None";
            if (value is bool) return (bool)value ? "True" : "False";
            // Backslashes are escaped first, so those added for quotes and newlines are not
            // doubled; for example, C:\x"y becomes "C:\\x\"y".
            if (value is string) return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
            // The R format gives text that parses back to the same value.
            if (value is double || value is float) return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            // Other convertible values such as int and decimal are written in invariant culture.
            // char, DateTime and enums are excluded, so they fall through to the quoted ToString
            // at the end.
            if (value is IConvertible && !(value is char) && !(value is DateTime) && !value.GetType().IsEnum) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is DataReference)
            {
                var r = (DataReference)value;
                // Written as Entity(containerType, containerName, type, name), each part a quoted
                // string.
                return "Entity(" + Literal(r.Container.Type) + ", " + Literal(r.Container.BaseName) + ", " + Literal(r.Type) + ", " + Literal(r.BaseName) + ")";
            }
            if (value is DataContainerReference)
                return "Container(" + Literal(((DataContainerReference)value).Type) + ", " + Literal(((DataContainerReference)value).BaseName) + ")";
            // Dictionaries are tested before IEnumerable because a dictionary is also enumerable
            // and would otherwise become a list of entries.
            if (value is IDictionary) return "{" + string.Join(", ", ((IDictionary)value).Cast<DictionaryEntry>().Select(e => Literal(e.Key) + ": " + Literal(e.Value))) + "}";
            // Elements are converted recursively, so nested lists and dictionaries keep their
            // shape.
            if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Literal)) + "]";
            // Anything else becomes its ToString text as a quoted string, so an enum is written as
            // its name.
            return Literal(value.ToString());
        }
    }
}
