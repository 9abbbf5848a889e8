using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace LormeLix
{
	/// <summary>
    /// Provides convenient methods for profiling the managed part of the existing code.
	/// Usage: simply call Profiler.Dump at the end of a series of profilings. 
    /// Profiles where using the Profiler.ProfileScope using construct does not take
    /// have significant performance impact.
	/// </summary>

public static class Profiler
{
    // Call this to reset the current state completely.
    static public void Reset()
    {
        lock (_lockObj)
        {
            // When profiling is disabled, Reset keeps the existing records.
            if (!_enabled)
                return;
            _records.Clear();
        }
    }

    // Enable or disable profiling. Sub-call this if you want to do some extra chores without affecting profiling stats.
    static public bool Enabled
    {
        get 
        { 
            bool settingIsEnabled; 
            lock (_lockObj)
            {
                settingIsEnabled = _enabled;
            }
            return settingIsEnabled;
        }
        set { lock (_lockObj) { _enabled = value; } }
    }

    // Compute the overhead of checking the Enabled flag, per iteration of a simple while loop
    // This is useful when you want to know how much you would slow down profiling by changing your code to profile more.
    // NOTE: This function is not multithread-safe. Simultaneous calls to ComputeProfilingOverhead() will diverge wildly...
    static public TimeSpan ComputeProfilingOverhead()
    {
        // Time the for loop
        Stopwatch sw = new Stopwatch();
        sw.Start();
        int numIterations = 1000;
        // numIterations is fixed at 1000, so this guard never fires.
        if (numIterations <= 1) // Avoid divide-by-0
            throw new Exception("Don't be silly...");
        String noname = "noname";
        for (int count = 0; count < numIterations; count++)
        {
            // The scope records under "<calling method> : overhead", and z.Name captures that full
            // key for removal.
            using (ProfileScope z = new ProfileScope("overhead"))
            {
                noname = z.Name;
            }
        }
        sw.Stop();
        
        // Remove the "overhead" entry from the table
        _records.Remove(noname);

        // Calculate overhead
        return new TimeSpan(sw.Elapsed.Ticks / numIterations);
    }

    // Compute the overhead of launching with profiling,
    // given overheadperusing (gathered with ComputeProfilingOverhead() above).
    static public TimeSpan ComputeTotalOverhead(TimeSpan overheadperusing)
    {
        // Calculate overhead
        long numUsingCalls = 0;
        foreach(ProfilerRecord r in _records.Values)
        {
            numUsingCalls += r.NumCalls;
        }

        // Example: 500 recorded calls at 2 ticks each gives 1000 ticks, or 0.1 ms.
        return new TimeSpan(numUsingCalls * overheadperusing.Ticks);
    }

    // Start a portion of code to be profiled. Sub-call this instead of using ProfileScope, maintaining code balance manually, if unable to use
    // the using/ProfileScope setup for some reason.
    // NOTE: this is internal instead of public because it's not part of the external API. 
    //       Users of Profiler are supposed to use either Profiler.ProfileScope's using statement usage, or build a new, higher-level
    //       profiler on top of Profiler.
    internal static void Start(string profilename)
    {
        ProfilerRecord record;
        lock(_lockObj)
        {
            if (!_enabled)
                return;
        
            // Records are created on first Start and reused by name, so stats accumulate until
            // Reset.
            if (!_records.TryGetValue(profilename, out record))
            {
                record = new ProfilerRecord();
                _records.Add(profilename, record);
            }
            record.Start();

            if (_outputRegionInfo.Enabled)
            {
                HierarchicalProfileEntry.WriteProfileLine("ProflRgnStart: '{0}'", profilename);
            }
        }
    }

    // Stop a portion of code being profiled. Sub-call this instead of using ProfileScope, maintaining code balance manually, if unable to use
    // the using/ProfileScope setup for some reason.
    // NOTE: this is internal instead of public because it's not part of the external API. 
    //       Users of Profiler are supposed to use either Profiler.ProfileScope's using statement usage, or build a new, higher-level
    //       profiler on top of Profiler.
    internal static void Stop(string profilename)
    {
        ProfilerRecord record;
        lock(_lockObj)
        {
            if (!_enabled)
                return;
    
            // A Stop with no matching Start for the name is ignored.
            if (_records.TryGetValue(profilename, out record))
            { 
                record.Stop();

                if (_outputRegionInfo.Enabled)
                {
                    HierarchicalProfileEntry.WriteProfileLine("ProflRgnEnd: '{0}': elapsed {1} ms", 
                                                              profilename, record.MostRecentElapsed);
                }
            }
        }
    }

    // Output of profiler is to console; may change this at some point; but that's what we do now
    static public void Dump()
    {
        lock(_lockObj)
        {
            if (!_enabled)
                return;

            Console.WriteLine("====================================================================================================================");
            Console.WriteLine("     Profile Name     All times are in milliseconds              Num calls  Total Time   Slowest   Fastest   Average");
            Console.WriteLine("====================================================================================================================");
            foreach (KeyValuePair<String, ProfilerRecord> entry in _records)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(entry.Key.PadRight(64));
                builder.Append(entry.Value.NumCalls.ToString().PadLeft(10));
                // TimeSpan ticks are 100 ns, so dividing by 10000 gives whole milliseconds,
                // truncated.
                builder.Append((entry.Value.Total.Ticks / 10000).ToString().PadLeft(12));
                builder.Append(((entry.Value.Slowest.Ticks / 10000)).ToString().PadLeft(10));
                builder.Append(((entry.Value.Fastest.Ticks / 10000)).ToString().PadLeft(10));
                // Average and AverageAllocationIncrease divide by NumCalls; records are created
                // only by Start, which sets NumCalls to at least 1 while enabled.
                builder.Append(((entry.Value.Average.Ticks) / 10000).ToString().PadLeft(10));
                Console.WriteLine(builder.ToString());
            }
            Console.WriteLine("====================================================================================================================");
            Console.WriteLine("     Profile Name     All allocations are in bytes               Num calls  Total Bytes  Highest   Lowest    Average");
            Console.WriteLine("====================================================================================================================");
            foreach (KeyValuePair<String, ProfilerRecord> entry in _records)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(entry.Key.PadRight(64));
                builder.Append(entry.Value.NumCalls.ToString().PadLeft(10));
                builder.Append(entry.Value.TotalAllocationIncrease.ToString().PadLeft(12));
                builder.Append(entry.Value.HighestAllocationIncrease.ToString().PadLeft(10));
                builder.Append(entry.Value.LowestAllocationIncrease.ToString().PadLeft(10));
                builder.Append(entry.Value.AverageAllocationIncrease.ToString().PadLeft(10));
                Console.WriteLine(builder.ToString());
            }
        }
    }

    //takes a snapshot of the current state of the profiler in the form of a dictionary of arrays of string for each profile
    static public Dictionary<string, string[]> Snapshot()
    {
        lock (_lockObj)
        {
            // Returns null when disabled; SnapshotInDelimitedFormat turns that into an empty
            // string.
            if (!_enabled)
                return null;
            Dictionary<string, string[]> d = new Dictionary<string, string[]>();

            foreach (KeyValuePair<String, ProfilerRecord> entry in _records)
            {
                StringBuilder builder = new StringBuilder();
                // Nine "$"-joined fields are split back into an array in the same order as the
                // Dump columns. The numbers contain no "$", so the split is exact.
                builder.Append(entry.Value.NumCalls.ToString() +"$");
                builder.Append(((entry.Value.Total.Ticks / 10000)).ToString() + "$");
                builder.Append(((entry.Value.Slowest.Ticks / 10000)).ToString() + "$");
                builder.Append(((entry.Value.Fastest.Ticks / 10000)).ToString() + "$");
                builder.Append((((entry.Value.Average.Ticks)) / 10000).ToString() + "$");
                builder.Append(entry.Value.TotalAllocationIncrease.ToString() + "$");
                builder.Append(entry.Value.HighestAllocationIncrease.ToString() + "$");
                builder.Append(entry.Value.LowestAllocationIncrease.ToString() + "$");
                builder.Append(entry.Value.AverageAllocationIncrease.ToString() );
                d.Add(entry.Key, builder.ToString().Split("$".ToCharArray()));
            }
            return d;
        }
    }

    static public string SnapshotInDelimitedFormat(string delimiter)
    {
        Dictionary<string, string[]> data = Snapshot();
        StringBuilder builder = new StringBuilder();
        if (data == null)
            return builder.ToString();
        foreach (KeyValuePair<string, string[]> kv in data)
        {
            builder.Append(kv.Key );
            foreach (string s in kv.Value)
                builder.AppendFormat("{0}{1}",delimiter, s);
            builder.AppendLine();
        }
        return builder.ToString();
    }

    static private object _lockObj = new object();
    static private bool _enabled = true;
    static private Dictionary<string, ProfilerRecord> _records = new Dictionary<string, ProfilerRecord>();

    // Output for each entry/exit of a marked region in the code when that marked region has taken a fair amount of time.
    // NOTE: Could be done via a StartActivity()/StopActivity()-type interface, too, but it's going to be tricky,
    // since we're already using the StartActivity()/StopActivity() stuff...

    private static DiagnosticSetting _outputRegionInfo = SimpleDiagnosticsManager.GetSetting("Utilities", "OutputProfileRegions");

// ==================================================
//              The ProfilerRecord class
// ==================================================
    internal class ProfilerRecord
    {
        // ProfilerRecords can be re-entrant (note, not re-patrant yet); this nesting level lets 
        // us know if we have unbalanced profiler Start/Stop
        long _nestinglevel;
        long _numCalls;
        Stopwatch _stopwatch;
        TimeSpan _fastest;
        TimeSpan _slowest;
        TimeSpan _total;
        long _mostRecentElapsed;
        // Allocation is not perfectly accounted for here; it's possible, though not 
        // likely that the garbage collector will run during a call
        // and make allocation values less than the base value. In practice,
        // asyncronous garbage collection makes it hard to be tightly accurate
        // in these statistics without roving breakpoints in the collector.
        long _allocatedAtStart;
        long _highestAllocationIncrease;
        long _lowestAllocationIncrease;
        long _totalAllocationIncrease;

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
            get { return _totalAllocationIncrease / _numCalls; }
        }

        public long MostRecentElapsed
        {
            get { return _mostRecentElapsed; }
        }

        // This should be accessed only while Profiler lock is being held
        internal void Start()
        {
            // Only increment when we're _not_ already counting -- this ensures re-entrancy, if that
            // ever becomes important...
            _nestinglevel ++;
            // Only the outermost Start of a nested pair counts a call and starts timing; inner
            // starts just deepen the level.
            if (_nestinglevel == 1)
            {
                _numCalls++;
                _stopwatch.Start();
                _allocatedAtStart = GC.GetTotalMemory(false);
            }
        }

        internal void Stop()
        {
            _nestinglevel--;
            // An extra Stop drives the level negative, and the next Start then does not start
            // timing.
            if (_nestinglevel == 0)
            {
                _stopwatch.Stop();

                if (_stopwatch.Elapsed > _slowest)
                    _slowest = _stopwatch.Elapsed;
                // Fastest starts at TimeSpan.MaxValue and Slowest at MinValue, so the first
                // completed call sets both.
                if (_stopwatch.Elapsed < _fastest)
                    _fastest = _stopwatch.Elapsed;

                // The delta can be negative if a collection runs during the region.
                long allocationDelta = GC.GetTotalMemory(false) - _allocatedAtStart;
                if (allocationDelta > _highestAllocationIncrease)
                    _highestAllocationIncrease = allocationDelta;
                if (allocationDelta < _lowestAllocationIncrease)
                    _lowestAllocationIncrease = allocationDelta;
                
                _total += _stopwatch.Elapsed;
                _totalAllocationIncrease += allocationDelta;


                _mostRecentElapsed = _stopwatch.ElapsedMilliseconds;
                
                // Reset clears the elapsed time so the next outermost call is timed from zero.
                _stopwatch.Reset();
            }
        }

        public ProfilerRecord()
        {
            _stopwatch = new Stopwatch();
            TimeSpan largetimespan = TimeSpan.MaxValue;
            _fastest = new TimeSpan(largetimespan.Ticks);
            TimeSpan smalltimespan = TimeSpan.MinValue;
            _slowest = new TimeSpan(smalltimespan.Ticks);
            _total = new TimeSpan(0);
            _highestAllocationIncrease = Int64.MinValue;
            _lowestAllocationIncrease = Int64.MaxValue;
        }
    }

// ==================================================
//              The ProfileScope class
// ==================================================

    /// <summary>
    /// The core mechanism : create a ProfileScope instance in a using() statement at the top of the 
    /// code section being profiled; this instance _must_ be disposed of; this profiler requires 
    /// strictly nested profiled regions.
    /// </summary>
    public class ProfileScope : IDisposable
    {
        private string _name;
        public string Name
        {
            get { return _name; }
        }

        private string FullMethodNameOnStack(int frameindex)
        {
            StackTrace st = new StackTrace();
            // Frame 0 is this method, frame 1 the ProfileScope constructor, and frame 2 its
            // caller. Inlining by the JIT can shift which method appears there.
            StackFrame sf = st.GetFrames()[frameindex];
            System.Reflection.MethodBase mb = sf.GetMethod();
            return mb.ReflectedType.FullName + "." + mb.Name;
        }

        public ProfileScope(string label)
        {
            // 2 here means "the method in the stack frame calling the _constructor_ of this thing".  Usually, this"ll be the method that instanced the ProfileScope.
            _name = FullMethodNameOnStack(2) + " : " + label;

            if (_name != null)
            {
                Profiler.Start(_name);
            }
        }

        public ProfileScope()
        {
            _name = FullMethodNameOnStack(2);

            if (_name != null)
            {
                Profiler.Start(_name);
            }
        }

        /// <summary>
        /// Dispose is idempotent: clearing _name stops a second Dispose from unbalancing the
        /// record's nesting level.
        /// </summary>
        public void Dispose()
        {
            if (_name != null)
            {
                Profiler.Stop(_name);
                _name = null;
            }
        }
    }


} // end of Profiler class 
}
