using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Melmedex.Utilities
{
	public class PerformanceLogger
	{
		/// <summary>
		/// Nothing is recorded until Initialize is called; every other method returns at once while
		/// the logger is disabled.
		/// </summary>
		public PerformanceLogger()
		{ }

		Dictionary<string, Stack<Stopwatch>> _timers = new Dictionary<string, Stack<Stopwatch>>();
		bool _enabled;
		bool _eventEnabled;
		Dictionary<string, int> _eventCount = new Dictionary<string, int>();
		string _callerName;
		XmlWriter _writer;
		object _lockObj = new object();

		public void Initialize(PerformanceLoggerInfo info)
		{
			lock (_lockObj)
			{
				var settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";
				// The root "test" element stays open until Close, and every result element is
				// written inside it.
				_writer = XmlWriter.Create(info.FilePath, settings);
				_writer.WriteStartElement("test");
				_writer.WriteAttributeString("name", info.TestName);
				_writer.WriteAttributeString("testset", info.TestSetName);
				_writer.WriteAttributeString("computername", info.ComputerName);
				// The fixed format string keeps dates the same in every log, whatever the current
				// culture.
				_writer.WriteAttributeString("builddate", info.BuildDate.ToString("yyyy-MM-dd HH:mm:ss"));
				_writer.WriteAttributeString("rundate", info.RunDate.ToString("yyyy-MM-dd HH:mm:ss"));
				_writer.WriteAttributeString("version", info.Version);
				_writer.WriteAttributeString("product", info.Product);

				_enabled = true;
			}
		}



		/// <summary>
		/// Flush the content to the file.
		/// </summary>
		public void Flush()
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				_writer.Flush();
			}
		}

		/// <summary>
		/// Begins counting some sort of event that occurs within some named code. 
		/// </summary>
		/// <param name="callerName"></param>
		/// <param name="eventNames"></param>
		public void StartEventCount(string callerName, params string[] eventNames)
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				// Only one count session is active at a time; starting a new one drops any counts
				// not yet written by StopEventCount.
				_eventCount.Clear();
				foreach (string name in eventNames)
				{
					// Duplicate event names are counted only once.
					if (_eventCount.ContainsKey(name) == false)
						_eventCount.Add(name, 0);
				}
				_callerName = callerName;
				_eventEnabled = true;
			}
		}

		/// <summary>
		/// Stops counting the events that have been happening. The number counted is recorded to the log file with the caller name.
		/// </summary>
		public void StopEventCount()
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				// Writes a "result" for every registered name, including those still at zero; the
				// name is written as caller + "." + event.
				foreach (var kvp in _eventCount)
				{
					_writer.WriteStartElement("result");
					_writer.WriteAttributeString("name", _callerName + "." + kvp.Key); 
					_writer.WriteAttributeString("value", kvp.Value.ToString("F0"));
					_writer.WriteAttributeString("unit", "Count");
					_writer.WriteEndElement();
				}


				_eventCount.Clear();
				_eventEnabled = false;
			}
		}

		/// <summary>
		/// Adds to the named count, only when enabled.
		/// </summary>
		/// <param name="name"></param>
		public void AddEventCount(string name)
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				if (_eventEnabled == false)
					return;

				int count;
				// Names not registered by StartEventCount are ignored, and nothing is counted once
				// StopEventCount has run.
				if (_eventCount.TryGetValue(name, out count) == false)
					return;

				_eventCount[name] = ++count;
			}
		}

		/// <summary>
		/// Starts the specified timer (created if it doesn't exist).
		/// </summary>
		/// <param name="name"></param>
		public void StartTimer(string name)
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				Stack<Stopwatch> gates;
				// Each name keeps a stack, so nested starts of the same name are supported: each
				// stop ends the most recent start.
				if (_timers.TryGetValue(name, out gates) == false)
				{
					gates = new Stack<Stopwatch>();
					_timers.Add(name, gates);
				}

				var stopwatch = new Stopwatch();
				stopwatch.Start();
				// The stopwatch is started before it is pushed, so the time spent creating the
				// stack is not measured.
				gates.Push(stopwatch);
			}
		}

		/// <summary>
		/// Stops the specified timer and records the result to the log file
		/// </summary>
		/// <param name="name"></param>
		public void StopTimer(string name)
		{
			StopTimer(name, string.Empty);
		}

		/// <summary>
		/// Stops the specified timer and records the result to the log file.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="info"></param>
		public void StopTimer(string name, string info)
		{
			lock (_lockObj)
			{
				if (_enabled == false)
					return;

				Stack<Stopwatch> gates;
				// A stop with no matching start is ignored, and nothing is written.
				if (_timers.TryGetValue(name, out gates) == false)
					return;
				if (gates.Count == 0)
					return;
				var stopwatch = gates.Pop();
				_writer.WriteStartElement("result");
				_writer.WriteAttributeString("name", name);
				// The stopwatch is not stopped; the reading is the time elapsed up to this call,
				// in whole milliseconds.
				_writer.WriteAttributeString("value", stopwatch.ElapsedMilliseconds.ToString("F0"));
				_writer.WriteAttributeString("unit", "Time [ms]");

				if (string.IsNullOrEmpty(info) == false)
				{
					_writer.WriteAttributeString("info", info);
				}
				_writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Closes and disables the logger. Any further calls will be ignored.
		/// </summary>
		public void Close()
		{
			lock (_lockObj)
			{
				// A second Close, or a Close before Initialize, does nothing. Initialize can be
				// called again afterwards to start a new file.
				if (_enabled == false)
					return;

				if (_writer != null)
					_writer.Close();
				_timers.Clear();
				_enabled = false;
			}
		}
	}

	/// <summary>
	/// Settings for initialising the performance logger.
	/// </summary>
	public class PerformanceLoggerInfo
	{
		public PerformanceLoggerInfo()
		{ }

		public string FilePath;
		public string TestName;
		public string TestSetName;
		public string ComputerName;
		public DateTime BuildDate;
		public DateTime RunDate;
		public string Version;
		public string Product;
	}
}
