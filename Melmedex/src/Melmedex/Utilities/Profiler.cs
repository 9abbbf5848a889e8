/*
 * Collects named timing and memory statistics for code regions in one process-wide table, with a
 * single lock guarding it. ProfileScope, used in a using block, names itself from the call stack
 * and calls Start when constructed and Stop when disposed. Start creates a ProfilerRecord the
 * first time a name is seen, and each record measures only the outermost of nested starts. JSScope
 * instead pushes timings measured elsewhere, in milliseconds, into JSRecord entries through Push.
 * Dump, Snapshot and SnapshotInDelimitedFormat read the table, while Start, Stop, Push and Reset
 * do nothing when Enabled is false; ApplicationStarting and ApplicationAvailable must be called in
 * that order to time startup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Melmedex.Utilities
{
    /// <summary>
    ///  Use this to profile things in your code.
    /// </summary>
    public static class Profiler
    {
        /// <summary>
        /// Key of the startup record; ApplicationAvailable stops and then reads the record stored
        /// under exactly this name.
        /// </summary>
        public const string StartupProfileName = "Application Startup";

        #region Record interface

        //Does not include time taken by the Profiler itself.
        internal interface Record
        {
            //Get NumCalls
            long NumCalls { get; set; }

            //Get individual call times.
            TimeSpan Fastest { get; }
            TimeSpan Slowest { get; }
            TimeSpan Total { get; }
            /// <summary>
            /// Both implementations divide Total ticks by NumCalls, so read this only after at
            /// least one call has been counted.
            /// </summary>
            TimeSpan Average { get; }

            //Get individual call memory usage
            long HighestAllocationIncrease { get; }
            long LowestAllocationIncrease { get; }
            long TotalAllocationIncrease { get; }
            /// <summary>
            /// Bytes per call, from differences of GC.GetTotalMemory; JSRecord reports -1 for all
            /// four of these values.
            /// </summary>
            long AverageAllocationIncrease { get; }

            //Get method calling profiler
            string DataOrCallingMethod { get; }

            //Get the time last call took
            long MostRecentElapsed { get; }
        }

        #endregion

        /// <summary>
        /// Snapshot checks this through RecordMemory to choose between real memory numbers and
        /// "---" placeholders.
        /// </summary>
        private static readonly bool _recordMemory = true;
        public static bool RecordMemory
        {
            get { return _recordMemory; }
        }

        #region Static members

        /// <summary>
        /// One lock guards _enabled, _records and _inApplicationStartup; every method that reads or
        /// changes them takes it.
        /// </summary>
        private static object _lockObj = new object();

        /// <summary>
        /// Profiling is on only when the variable is set to a non-empty value; the Enabled setter
        /// can change this at runtime.
        /// </summary>
        private static bool _enabled = !String.IsNullOrEmpty(
            Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_DEVELOPMENT"));
        /// <summary>
        /// Maps a profile name to its record. A name keeps the record type that first created it,
        /// and Start and Push each cast to their own type, so the two must not share names.
        /// </summary>
        private static Dictionary<string, Record> _records = new Dictionary<string, Record>();


        /// <summary>
        /// When this diagnostic setting is enabled, Start and Stop also write region start and end
        /// lines through HierarchicalProfileEntry.
        /// </summary>
        private static DiagnosticSetting _outputRegionInfo = SimpleDiagnosticsManager.GetSetting("Utilities", "OutputProfileRegions");

        /// <summary>
        /// Drops every record, but only while profiling is enabled; when disabled the table is left
        /// as it is.
        /// </summary>
        public static void Reset()
        {
            lock (_lockObj)
            {
                if (!_enabled)
                    return;

                _records.Clear();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enabled or not.
        /// </summary>
        /// <value>
        /// 	<see langword="true" /> if enabled; otherwise, <see langword="false" />.
        /// </value>
        public static bool Enabled
        {
            get { lock (_lockObj) { return _enabled; } }
            set { lock (_lockObj) { _enabled = value; } }
        }

        /// <summary>
        /// Computes the profiling overhead per using.
        /// </summary>
        /// <returns>Amount of overhead per single using.</returns>
        public static TimeSpan ComputeProfilingOverhead()
        {
            // Times the whole loop and then divides, so the result covers scope construction,
            // stack walking, Start and Stop. For example, 50 ms over 1000 iterations gives 50 µs
            // per using.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int iterations = 1000;
            if (iterations <= 1)
                throw new InvalidOperationException("Don't be silly...");

            string profname = "noname";
            for(int i = 0; i<iterations; i++)
            {
                // The scope builds its key from the calling frame plus the label, so profname
                // captures the real key to remove afterwards; when profiling is disabled, Name
                // stays null.
                using (ProfileScope p = new ProfileScope("overhead"))
                    profname = p.Name;
            }
            sw.Stop();
            lock (_lockObj)
            {
                // Removes the calibration record so it does not appear in dumps or add its 1000
                // calls to ComputeTotalOverhead.
                if (profname != null)
                    _records.Remove(profname);
            }
            // Integer tick division, so any fraction of a tick per using is dropped.
            return new TimeSpan(sw.Elapsed.Ticks / iterations);
        }

        /// <summary>
        /// Multiplies the calls summed over all records, JavaScript records included, by the
        /// per-using cost. For example, 2,000 calls at 50 µs give 100 ms.
        /// </summary>
        public static TimeSpan ComputeTotalOverhead(TimeSpan overheadperusing)
        {
            long numusings = 0;
            lock (_lockObj)
            {
                foreach (Record rec in _records.Values)
                    numusings += rec.NumCalls;
            }

            return new TimeSpan(numusings * overheadperusing.Ticks);
        }

        /// <summary>
        /// Works under the lock, so concurrent scopes with the same name update one record in turn.
        /// </summary>
        internal static void Start(string profilename, string callingMethod)
        {
            lock (_lockObj)
            {
                if (!_enabled)
                    return;

                Record rec;
                // Only the first Start for a name creates the record, so the calling method passed
                // by later callers is not stored.
                if (!_records.TryGetValue(profilename, out rec))
                {
                    rec = new ProfilerRecord(callingMethod);
                    _records.Add(profilename, rec);
                }

                ((ProfilerRecord)rec).Start();

                // Region lines are written only when the diagnostic setting is on; the debug log
                // line below is written on every enabled call.
                if(_outputRegionInfo.Enabled)
                    HierarchicalProfileEntry.WriteProfileLine("ProflRgnStart: '{0}'", profilename);

                LogService.Debug("Started: {0}", profilename);
            }
        }

        /// <summary>
        /// Stopping a name that has no record only logs. With nested starts, only the Stop that
        /// balances the first Start ends the timing.
        /// </summary>
        internal static void Stop(string profilename)
        {
            lock (_lockObj)
            {
                if (!_enabled)
                    return;

                Record r;
                if (_records.TryGetValue(profilename, out r))
                {
                    ((ProfilerRecord)r).Stop();

                    // MostRecentElapsed holds whole milliseconds of the last completed outermost
                    // call.
                    if (_outputRegionInfo.Enabled)
                        HierarchicalProfileEntry.WriteProfileLine("ProflRgnEnd: '{0}': elapsed {1} ms", profilename, ((ProfilerRecord)r).MostRecentElapsed);
                }

                LogService.Debug("Finished: {0}", profilename);
            }
        }

        // Added support for JavaScript profiling
        internal static void Push(string profilename, string data, long time)
        {
            lock (_lockObj)
            {
                if (!_enabled) return;

                Record record;
                // The first push for a name stores its data; every push, the first included, then
                // adds one call through Update.
                if (!_records.TryGetValue(profilename, out record))
                {
                    record = new JSRecord(data, time);
                    _records.Add(profilename, record);
                }

                ((JSRecord)record).Update(time);
            }
        }

        /// <summary>
        /// Writes two fixed-width tables to the console, times in milliseconds and then allocations
        /// in bytes. Tick division truncates the times, so 1.9 ms prints as 1.
        /// </summary>
        public static void Dump()
        {
            lock (_lockObj)
            {
                if (!_enabled)
                    return;

                Console.WriteLine("====================================================================================================================");		
                Console.WriteLine("     Profile Name     All times are in milliseconds              Num calls  Total Time   Slowest   Fastest   Average");
                Console.WriteLine("====================================================================================================================");
                foreach (KeyValuePair<string, Record> kvp in _records)
                {
                    StringBuilder sb = new StringBuilder();
                    // Names are padded to 64 characters but not cut, so longer names push the
                    // numeric columns to the right.
                    sb.Append(kvp.Key.PadRight(64));
                    sb.Append(kvp.Value.NumCalls.ToString().PadLeft(10));
                    sb.Append((kvp.Value.Total.Ticks / TimeSpan.TicksPerMillisecond).ToString().PadLeft(12));
                    sb.Append((kvp.Value.Slowest.Ticks / TimeSpan.TicksPerMillisecond).ToString().PadLeft(10));
                    sb.Append((kvp.Value.Fastest.Ticks / TimeSpan.TicksPerMillisecond).ToString().PadLeft(10));
                    sb.Append((kvp.Value.Average.Ticks / TimeSpan.TicksPerMillisecond).ToString().PadLeft(10));
                    Console.WriteLine(sb.ToString());
                }

                //Memory

                Console.WriteLine("====================================================================================================================");
                Console.WriteLine("     Profile Name     All allocations are in bytes               Num calls  Total Bytes  Highest   Lowest    Average");
                Console.WriteLine("====================================================================================================================");
                foreach (KeyValuePair<string, Record> kvp in _records)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(kvp.Key.PadRight(64));
                    sb.Append(kvp.Value.NumCalls.ToString().PadLeft(10));
                    // JavaScript records print -1 in each of these memory columns.
                    sb.Append(kvp.Value.TotalAllocationIncrease.ToString().PadLeft(12));
                    sb.Append(kvp.Value.HighestAllocationIncrease.ToString().PadLeft(10));
                    sb.Append(kvp.Value.LowestAllocationIncrease.ToString().PadLeft(10));
                    sb.Append(kvp.Value.AverageAllocationIncrease.ToString().PadLeft(10));
                    Console.WriteLine(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Returns null when disabled. Otherwise each name maps to ten strings: calls, then total,
        /// slowest, fastest and average in ms, then four memory values or "---", and last the data
        /// or calling method.
        /// </summary>
        public static Dictionary<string, string[]> Snapshot()
        {
            lock (_lockObj)
            {
                if (!_enabled)
                    return null;

                Dictionary<string, string[]> output = new Dictionary<string, string[]>();

                foreach (KeyValuePair<string, Record> kvp in _records)
                {
                    StringBuilder sb = new StringBuilder();
                    // To support callers who expect the '$' delimiter, we can't change this to anything else without segregating the profiler calls
                    // for time and memory. The other option is to split it here, but that might confuse other callers.
                    sb.Append(kvp.Value.NumCalls.ToString() + "$");
                    sb.Append((kvp.Value.Total.Ticks / TimeSpan.TicksPerMillisecond).ToString() + "$");
                    sb.Append((kvp.Value.Slowest.Ticks / TimeSpan.TicksPerMillisecond).ToString() + "$");
                    sb.Append((kvp.Value.Fastest.Ticks / TimeSpan.TicksPerMillisecond).ToString() + "$");
                    sb.Append((kvp.Value.Average.Ticks / TimeSpan.TicksPerMillisecond).ToString() + "$");
                    if (RecordMemory)
                    {
                        sb.Append(kvp.Value.TotalAllocationIncrease.ToString() + "$");
                        sb.Append(kvp.Value.HighestAllocationIncrease.ToString() + "$");
                        sb.Append(kvp.Value.LowestAllocationIncrease.ToString() + "$");
                        sb.Append(kvp.Value.AverageAllocationIncrease.ToString() + "$");
                    }
                    else
                    {
                        sb.Append("---$");
                        sb.Append("---$");
                        sb.Append("---$");
                        sb.Append("---$");
                    }
                    sb.Append(kvp.Value.DataOrCallingMethod);

                    // Splitting on '$' means a '$' inside DataOrCallingMethod yields more than ten
                    // elements for that entry.
                    output.Add(kvp.Key, sb.ToString().Split("$".ToCharArray()));
                }

                return output;
            }
        }

        /// <summary>
        /// Creates a string containg profiling results, delimited by the specified value.
        /// </summary>
        /// <param name="delimiter">The delimiter to use.</param>
        /// <returns>String of profiler results.</returns>
        public static string SnapshotInDelimitedFormat(string delimiter)
        {
            // A disabled profiler gives null here, and the method returns an empty string.
            Dictionary<string, string[]> results = Profiler.Snapshot();
            StringBuilder output = new StringBuilder();
            if (results == null)
                return output.ToString();
            foreach (KeyValuePair<string, string[]> probe in results)
            {
                output.Append(probe.Key);
                foreach (string datum in probe.Value)
                    output.AppendFormat("{0}{1}", delimiter, datum);
                output.AppendLine();
            }
            return output.ToString();
        }

        /// <summary>
        /// Throws if called again before ApplicationAvailable clears the flag; the flag is set even
        /// when profiling is disabled.
        /// </summary>
        public static void ApplicationStarting()
        {
            lock (_lockObj)
            {
                if (_inApplicationStartup)
                    throw new InvalidOperationException("Already in application startup");
                _inApplicationStartup = true;
            }
            // Called after the lock is released; Start takes the lock itself and returns early
            // when disabled.
            Start(StartupProfileName, "Application Start");
        }
        /// <summary>
        /// Does nothing unless ApplicationStarting ran first.
        /// </summary>
        public static void ApplicationAvailable()
        {
            bool started;
            lock (_lockObj)
            {
                started = _inApplicationStartup;
            }

            if (started)
            {
                // Stop runs before the flag is cleared under the lock, and clearing the flag
                // allows a later ApplicationStarting.
                Stop(StartupProfileName);
                lock (_lockObj)
                {
                    _inApplicationStartup = false;

                    if (!_enabled)
                        return;

                    // Startup is timed once per record, so Average here is the startup duration
                    // when only one start has been counted.
                    Record r = _records[StartupProfileName];
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat("{0}: ", StartupProfileName);
                    message.AppendFormat("{0:0.000} s, ", r.Average.TotalSeconds);
                    // Integer division by 1024 truncates, so 3,000,000 bytes print as 2929 kb.
                    message.AppendFormat("{0} kb delta, {1} kb total", r.AverageAllocationIncrease / 1024, GC.GetTotalMemory(false) / 1024);

                    TraceWriter.WriteLine();
                    Console.WriteLine(message.ToString());
                    TraceWriter.WriteLine();

                }               
            }
        }

        /// <summary>
        /// True between ApplicationStarting and ApplicationAvailable.
        /// </summary>
        private static bool _inApplicationStartup = false;

        #endregion

        // Named for JavaScript Record... added to support JavaScript profiling
        internal class JSRecord : Record
        {
            private long _numCalls = 0;
            private long _mostRecentElapsed;

            /// <summary>
            /// Fastest starts at the largest value and Slowest at the smallest, so the first Update
            /// replaces both.
            /// </summary>
            private TimeSpan _fastest = new TimeSpan(TimeSpan.MaxValue.Ticks);
            private TimeSpan _slowest = new TimeSpan(TimeSpan.MinValue.Ticks);
            private TimeSpan _total = new TimeSpan(0);

            private string _data;

            /// <summary>
            /// Only the data is kept here; Push calls Update straight after construction to count
            /// the time.
            /// </summary>
            public JSRecord(string data, long time)
            {
                TimeSpan t = TimeSpan.FromMilliseconds(time);

                _data = data;
            }



            #region Record interface

            public long NumCalls
            {
                get { return _numCalls; }
                set { _numCalls = value; }
            }
            public TimeSpan Fastest
            {
                get { return _fastest; }
            }
            public TimeSpan Slowest
            {
                get { return _slowest; }
            }

            public TimeSpan Total
            {
                get { return _total; }
            }
            public TimeSpan Average
            {
                get { return new TimeSpan(_total.Ticks / _numCalls); }
            }

            //Memory profiling
            public long HighestAllocationIncrease
            {
                // JavaScript timings carry no memory data, so every memory value is -1, and Dump
                // and Snapshot show -1.
                get { return -1; }
            }
            public long LowestAllocationIncrease
            {
                get { return -1; }
            }
            public long TotalAllocationIncrease
            {
                get { return -1; }
            }
            public long AverageAllocationIncrease
            {
                get { return -1; }
            }

            /// <summary>
            /// This is not part of Record; DataOrCallingMethod returns the pushed data instead.
            /// </summary>
            public string CallingMethod
            {
                get { return "JavaScript"; }
            }

            public long MostRecentElapsed
            {
                get { return _mostRecentElapsed; }
            }

            public string DataOrCallingMethod
            {
                get { return _data; }
            }

            #endregion

            /// <summary>
            /// Converts milliseconds to a TimeSpan and folds it in. For example, pushes of 10 and
            /// 30 give Total 40, Fastest 10, Slowest 30 and Average 20 ms.
            /// </summary>
            internal void Update(long time)
            {

                TimeSpan t = TimeSpan.FromMilliseconds(time);
                ++_numCalls;
                _total += t;
                _mostRecentElapsed = time;
                if (_fastest > t) _fastest = t;
                if (_slowest < t) _slowest = t;
            }
        }

        /// <summary>
        /// Internal class containing the profiling data.
        /// </summary>
        internal class ProfilerRecord : Record
        {
            /// <summary>
            /// Reads the instance field, which the constructor copies from Profiler.RecordMemory.
            /// </summary>
            private bool RecordMemory
            {
                get { return _recordMemory; }
            }


            /// <summary>
            /// Depth of Start calls on this record without a matching Stop; only the changes from 0
            /// to 1 and from 1 to 0 measure anything.
            /// </summary>
            private long _nestinglevel;

            //Time
            private long _numCalls;
            /// <summary>
            /// One stopwatch per record, reset after each outermost call, so Elapsed always covers
            /// a single call.
            /// </summary>
            private Stopwatch _stopwatch;
            private TimeSpan _fastest;
            private TimeSpan _slowest;
            private TimeSpan _total;
            private long _mostRecentElapsed;

            //Memory
            private long _allocatedAtStart;
            /// <summary>
            /// The allocation fields start at zero.
            /// </summary>
            private long _highestAllocationIncrease;
            private long _lowestAllocationIncrease;
            private long _totalAllocationIncrease;
            private bool _recordMemory;

            private string _callingMethod;



            public ProfilerRecord(string callingMethod)
            {
                _stopwatch = new Stopwatch();
                _fastest = new TimeSpan(TimeSpan.MaxValue.Ticks);
                _slowest = new TimeSpan(TimeSpan.MinValue.Ticks);
                _total = new TimeSpan(0);
                _recordMemory = true;
                _callingMethod = callingMethod;
                // Replaces the value assigned above with the profiler-wide setting.
                _recordMemory = Profiler.RecordMemory;
            }



            #region Record interface

            public long NumCalls
            {
                get { return _numCalls; }
                set { _numCalls = value; }
            }
            public TimeSpan Fastest
            {
                get { return _fastest; }
            }
            public TimeSpan Slowest
            {
                get { return _slowest; }
            }

            public TimeSpan Total
            {
                get { return _total; }
            }
            public TimeSpan Average
            {
                get { return new TimeSpan(_total.Ticks / _numCalls); }
            }

            //Memory profiling
            public long HighestAllocationIncrease
            {
                get { return _highestAllocationIncrease; }
            }
            public long LowestAllocationIncrease
            {
                get { return _lowestAllocationIncrease; }
            }
            public long TotalAllocationIncrease
            {
                get { return _totalAllocationIncrease; }
            }
            public long AverageAllocationIncrease
            {
                // Integer division; for example, 1000 bytes over 3 calls gives 333.
                get { return _totalAllocationIncrease / _numCalls; }
            }

            public string DataOrCallingMethod
            {
                get { return _callingMethod; }
            }

            public long MostRecentElapsed
            {
                get { return _mostRecentElapsed; }
            }
            #endregion

            /// <summary>
            /// A method that re-enters the same scope three levels deep counts one call, timed from
            /// the outer entry.
            /// </summary>
            internal void Start()
            {
                ++_nestinglevel;
                if (_nestinglevel != 1)
                    return;

                ++_numCalls;

                _stopwatch.Start();

                // GetTotalMemory(false) does not force a collection, so a collection between Start
                // and Stop can make the difference negative.
                _allocatedAtStart = GC.GetTotalMemory(false);
            }

            internal void Stop()
            {
                --_nestinglevel;
                if (_nestinglevel != 0)
                    return;

                _stopwatch.Stop();
                if (_stopwatch.Elapsed > _slowest)
                    _slowest = _stopwatch.Elapsed;
                if (_stopwatch.Elapsed < _fastest)
                    _fastest = _stopwatch.Elapsed;

                if (RecordMemory)
                {
                    long currAlloc = GC.GetTotalMemory(false);
                    // Bytes gained between the outermost Start and this Stop.
                    long allocDiff = currAlloc - _allocatedAtStart;
                    if (allocDiff > _highestAllocationIncrease)
                        _highestAllocationIncrease = allocDiff;
                    if (allocDiff < _lowestAllocationIncrease)
                        _lowestAllocationIncrease = allocDiff;
                    _totalAllocationIncrease += allocDiff;
                }

                // Total grows only on outermost stops, matching the count kept in Start.
                _total += _stopwatch.Elapsed;

                // ElapsedMilliseconds truncates to whole milliseconds.
                _mostRecentElapsed = _stopwatch.ElapsedMilliseconds;
                // Zeroing the stopwatch makes the next outermost Start measure from nothing.
                _stopwatch.Reset();
            }
        }

        /// <summary>
        /// Records a JavaScript timing that was measured elsewhere.
        /// </summary>
        public class JSScope : IDisposable
        {

            /// <summary>
            /// The prefix keeps these names apart from ProfileScope names. The push happens at
            /// construction and Dispose does nothing, so the using block body is not timed.
            /// </summary>
            public JSScope(string profilename, string data, long time)
            {
                Profiler.Push("JavaScript: " + profilename, data, time);
            }

            public void Dispose()
            { }
        }

        /// <summary>
        /// A type you can use in a using statement to profile a block of code.
        /// </summary>
        public class ProfileScope : IDisposable
        {
            private string _name;
            private string _callingMethod;
            public string Name { get { return _name; } }
            public string CallingMethod { get { return _callingMethod; } }

            /// <summary>
            /// Frame 0 is this method, 1 the scope constructor, 2 the code creating the scope and 3
            /// that code's caller; the indexes depend on these frames being present.
            /// </summary>
            private string FrameInfo(int index)
            {
                System.Reflection.MethodBase mi = new StackTrace().GetFrame(index).GetMethod();
                return mi.ReflectedType.FullName + "." + mi.Name;
            }

            public ProfileScope(string label)
            {
                if (!Enabled) return;
                // Produces a key like "Namespace.Type.Method : label", so scopes with the same
                // label in different methods stay separate.
                _name = FrameInfo(2) + " : " + label;
                _callingMethod = FrameInfo(3);
                if (_name != null)
                    Start(_name, _callingMethod);
            }

            /// <summary>
            /// Without a label the key is just the creating method, so every unlabelled scope in
            /// that method shares one record.
            /// </summary>
            public ProfileScope()
            {
                if (!Enabled) return;
                _name = FrameInfo(2);
                _callingMethod = FrameInfo(3);
                if (_name != null)
                    Start(_name, _callingMethod);
            }

            public void Dispose()
            {
                // If Enabled is switched off between construction and Dispose, Stop is not called
                // and the record's nesting depth stays raised.
                if (!Enabled) return;
                if (_name != null)
                {
                    Stop(_name);
                    // Clearing the name makes a second Dispose skip Stop, so the nesting depth is
                    // not lowered twice.
                    _name = null;
                }

                _callingMethod = null;
            }
        }
    }
}
